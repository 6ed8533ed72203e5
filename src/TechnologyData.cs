using UnityEngine;

namespace NORDEREN{
	/// <summary>
	/// A technology level: the requirements for the next one, and the level id (unchainlevel) it
	/// unlocks.
	/// </summary>
	public class TechnologyData : BasicData {
		[ConfigData]
		public int level;
		[ConfigData]
		public int nextID;
		[ConfigData]
		public int goldCost;
		[ConfigData]
		public int unchainlevel;
		[ConfigData]
		public int levelTask;
		[ConfigData]
		public int taskCountRequire;
		[ConfigData]
		public int animalLevelUpCountRequire;
		[ConfigData]
		public int speciesIDRequire;
		[ConfigData]
		public int speciesLevelRequire;
		[ConfigData]
		public int mapIDRequire;
		[ConfigData]
		public int mapSpeciesLevelUpCountRequire;
	}
}
