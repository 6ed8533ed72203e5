/*
 * Declares integer codes for achievement target kinds, and a config record that pairs one of those
 * codes in type with an int data value and treasure and gold prizes.
 */
using UnityEngine;

namespace NORDEREN{
	/// <summary>
	/// Plain int constants, so they compare directly against the int type field.
	/// </summary>
	public class AchievementTargetType{
		public const int SAVE_ANIMAL = 0;
		public const int KILL_ENEMY = 1;
		public const int DISTANCE = 2;
		public const int COLLECT_ANIMAL = 3;
		public const int LEVELUP_ANIMAL = 4;
		public const int MISSILE_HURT = 5; 
		public const int COLLECT_PET = 6;
		public const int COLLECT_GOLD = 7;
		public const int LEVELUP_TECHNOLOGY = 8;
		public const int ENTER_LEVEL = 9;
		public const int USE_RELIVE = 10;
		public const int PHOTP = 11;
	}

	public class AchievementData : BasicData {
		[ConfigData]
		public int type;
		[ConfigData]
		public int data;
		[ConfigData]
		public int treasurePrize;
		[ConfigData]
		public int goldPrize;
	}
}
