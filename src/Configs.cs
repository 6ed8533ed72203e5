using UnityEngine;

namespace NORDEREN
{
	/// <summary>
	/// Holds every config table as JSON text: an array of row objects whose keys are the field
	/// names of the matching data class. ConfigManager.loadConfig parses them.
	/// </summary>
	public class Configs : MonoBehaviour
	{
		public string mapData;
		public string levelData;
		public string speciesData;
		public string animalData;
		public string animalLevelUpData;
		public string animalWeightData;
		public string heroData;
		public string petData;
		public string technologyData;
		public string errorCMDData;
		public string taskData;
		public string discreteData;
		public string achievementData;
		public string characterSlotData;
		public string atlasData;
		public string slotsData;
		public string dressItemData;
		public string guideData;
		public string maincityGuideData;
		public string effectData;
		public string productsData;
		public string guideTextData;
		public string guideImgData;
	}
}
