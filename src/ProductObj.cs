/*
 * Keeps the iOS and Android purchase receipt strings in the product_receipt QuickSave store. Save
 * writes both keys, Load reads them back, and Clear blanks both and saves.
 */
using SimpleJSON;
using MoreMountains.Tools;

namespace NORDEREN
{
	public class ProductObj : BasicData
	{
		public string receipt_ios;
		public string receipt_adr;

		QuickSave SaveUtil;

		bool isADR = false;

		public ProductObj ()
		{
			SaveUtil = QuickSave.CreateQuickSave ("product_receipt");
		}

		public void Save() 
		{
			SaveUtil.SetString ("receipt_ios", receipt_ios);
			SaveUtil.SetString ("receipt_adr", receipt_adr);
			SaveUtil.Save ();
		}

		public void Load() 
		{
			SaveUtil.Load ();
			receipt_ios = SaveUtil.GetString ("receipt_ios");
			receipt_adr = SaveUtil.GetString ("receipt_adr");
		}

		public void Clear() {
			receipt_ios = string.Empty;
			receipt_adr = string.Empty;
			Save ();
		}

	}
}
