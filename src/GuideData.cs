using UnityEngine;

namespace NORDEREN{
	/// <summary>
	/// A level guide step. completeGuide 0 ends the step when the popup closes, 1 when an animal is
	/// saved; uiEndType 0 click, 1 press, 2 release.
	/// </summary>
	public class GuideData : BasicData {
		[ConfigData]
		public int nextGuideID;
		[ConfigData]
		public bool endGuide;
		[ConfigData]
		public int completeGuide;
		[ConfigData]
		public float extrudeDelay;
		[ConfigData]
		public bool pauseGame;
		[ConfigData]
		public bool dontResume;
		[ConfigData]
		public string imgSprite;
		[ConfigData]
		public string guideContent;
		[ConfigData]
		public int uiEndType;
		[ConfigData]
		public string[] showObjs;
	}
}
