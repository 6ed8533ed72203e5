using UnityEngine;

namespace NORDEREN{
	/// <summary>
	/// A map: its level ids in play order. name and mapAnimal are language keys.
	/// </summary>
	public class MapData : BasicData {
		[ConfigData]
		public int[] levels;
		[ConfigData]
		public string residentArea;
		[ConfigData]
		public string mapAnimal;
	}
}
