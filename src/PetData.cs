using UnityEngine;

namespace NORDEREN{
	/// <summary>
	/// A pet: levelRequire is a level id, animalsRequire animal ids; both zero/empty means
	/// unlocked.
	/// </summary>
	public class PetData : BasicData {
		[ConfigData]
		public string display;
		[ConfigData]
		public int goldCost;
		[ConfigData]
		public int treasureCost;
		[ConfigData]
		public int levelRequire;
		[ConfigData]
		public int[] animalsRequire;
		[ConfigData]
		public float uiOffsetY;
		[ConfigData]
		public float uiScale;
	}
}
