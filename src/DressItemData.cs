using UnityEngine;

namespace NORDEREN{
	/// <summary>
	/// An outfit item: type 0 head, 1 cloth, 2 trouser, 3 board (DressUpUI.OpenDress order).
	/// </summary>
	public class DressItemData : BasicData {
		[ConfigData]
		public int type;
		[ConfigData]
		public int atlasId;
		[ConfigData]
		public int goldCost;
		[ConfigData]
		public int treasureCost;
		[ConfigData]
		public string display;
		[ConfigData]
		public float[] imgPos;
		[ConfigData]
		public float[] imgSize;
		[ConfigData]
		public string board;
		[ConfigData]
		public int[] dynamicEffects;
		[ConfigData]
		public int[] uiPreviewEffects;
	}
}
