/*
 * Holds one purchase's product id, order id, signed data and signature in the purchase_cache
 * QuickSave store. SetInfo fills the fields, Save writes all four keys and saves, and Load reads
 * them back.
 */
using SimpleJSON;
using MoreMountains.Tools;

namespace NORDEREN
{
	public class PurchaseCache : BasicData
	{
		QuickSave SaveUtil;

		public string productID;

		public string orderId;

		public string signedData;

		public string signature;

		public PurchaseCache ()
		{
			SaveUtil = QuickSave.CreateQuickSave ("purchase_cache");
		}

		public void SetInfo(string productID,string orderId,string signedData,string signature){
			this.productID = productID;
			this.orderId = orderId;
			this.signedData = signedData;
			this.signature = signature;
		}

		public void Save() 
		{
			SaveUtil.SetString ("productID", productID);
			SaveUtil.SetString ("orderId", orderId);
			SaveUtil.SetString ("signedData", signedData);
			SaveUtil.SetString ("signature", signature);
			SaveUtil.Save ();
		}

		public void Load() 
		{
			SaveUtil.Load ();
			productID = SaveUtil.GetString ("productID");
			orderId = SaveUtil.GetString ("orderId");
			signedData = SaveUtil.GetString ("signedData");
			signature = SaveUtil.GetString ("signature");
		}

		/// <summary>
		/// Blanks the fields in memory only; the stored values remain until Save is called
		/// afterward.
		/// </summary>
		public void Clear() {
			productID = string.Empty;
			orderId = string.Empty;
			signedData = string.Empty;
			signature = string.Empty;
		}
	}
}
