using UnityEngine;

namespace NORDEREN{
	/// <summary>
	/// A task: targetType uses the AchievementTargetType values; des is a language key with "{0}"
	/// for targetData.
	/// </summary>
	public class TaskData : BasicData {
		[ConfigData]
		public int targetType;
		[ConfigData]
		public int targetData;
		[ConfigData]
		public int rideSpecies;
		[ConfigData]
		public int saveSpecies;
		[ConfigData]
		public int difficulty;
		[ConfigData]
		public int goldPrize;
	}
}
