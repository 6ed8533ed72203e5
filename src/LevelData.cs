using UnityEngine;

namespace NORDEREN{
	/// <summary>
	/// A level: level is the number shown, levelName the scene to load. name is a language key
	/// where "%" stands for the number.
	/// </summary>
	public class LevelData : BasicData {
		[ConfigData]
		public int level;
		[ConfigData]
		public string levelName;
		[ConfigData]
		public string levelBG;
	}
}
