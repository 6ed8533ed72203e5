using UnityEngine;

namespace NORDEREN{
	/// <summary>
	/// A main-city guide step: Img shows guideContent on the level panel, Guide shows GuideImgData
	/// and GuideTextData rows.
	/// </summary>
	public class MaincityGuideData : BasicData {
		[ConfigData]
		public mainCityGuideType type;
		[ConfigData]
		public bool closeBeforImgs;
		[ConfigData]
		public string guideContent;
		[ConfigData]
		public int[] guideImgs;
		[ConfigData]
		public int[] guideTips;
		[ConfigData]
		public int uiEndType;
	}

	public enum mainCityGuideType
	{
		Img,
		Guide
	}
}
