using UnityEngine;

namespace NORDEREN{
	/// <summary>
	/// Movement values shared by the hero and the rideable animals; InitialCharactorData reads
	/// them.
	/// </summary>
	public class CharactorData : BasicData {
		[ConfigData]
		public float jumpForce;
		[ConfigData]
		public int jumpNum;
		[ConfigData]
		public float jumpCoolDown;
		[ConfigData]
		public bool jumpGroundOnly;
		[ConfigData]
		public float jumpReleaseSpeed;
		[ConfigData]
		public bool shouldResetPos;
		[ConfigData]
		public float resetPosSpeed;
		[ConfigData]
		public float levelAccelerate;
		[ConfigData]
		public float levelMaxSpeed;
	}
}
