using UnityEngine;

namespace NORDEREN{
	/// <summary>
	/// A species: its animals, and one AnimalLevelUpData id per species level (index level-1).
	/// </summary>
	public class SpeciesData : BasicData {
		[ConfigData]
		public int mapID;
		[ConfigData]
		public int ecotope;
		[ConfigData]
		public int[] animalID;
		[ConfigData]
		public int[] animalLevelUpID;
		[ConfigData]
		public int unchainlevel;
	}
}
