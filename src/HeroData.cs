/*
 * A hero configuration row that adds a display string, skill force values, cooldown, duration,
 * move wait and damage timing to CharactorData.
 */
using UnityEngine;

namespace NORDEREN{
	public class HeroData : CharactorData {
		[ConfigData]
		public string display;
		[ConfigData]
		public float[] skillForce;
		[ConfigData]
		public float skillCoolDown;
		[ConfigData]
		public float skillDuration;
		[ConfigData]
		public float skillWaitMove;
		[ConfigData]
		public float damageActiveTime;
	}
}
