using UnityEngine;

namespace NORDEREN{
	/// <summary>
	/// A shop offer: type 0 buys treasure in the store (product ids), type 1 exchanges treasureCost
	/// for goldReward.
	/// </summary>
	public class ProductsData : BasicData {
		[ConfigData]
		public int type;
		[ConfigData]
		public string ProductID;
		[ConfigData]
		public string appleProductID;
		[ConfigData]
		public string googleProductID;
		[ConfigData]
		public int treasureCost;
		[ConfigData]
		public int goldReward;
		[ConfigData]
		public int treasureReward;
		[ConfigData]
		public int sale;
		[ConfigData]
		public string img;
		[ConfigData]
		public float[] imgPos;
		[ConfigData]
		public float[] imgSize;
	}
}
