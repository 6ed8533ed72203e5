/*
 * Shows one dress entry. DressObj holds the config, the entry's state and a click callback, and
 * DressItem draws it with a price plate, a currency icon and an equipped toggle. SetData draws
 * everything from a DressObj, the button passes clicks to the object's callback, and SetType only
 * allows a change from Equip to UnEquip.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace NORDEREN
{
	public class DressObj
	{
		public DressItemData dressData;
		public GV.ItemType type;
		public DressItemEvent callBack;
		public DressObj (DressItemData vItemData, GV.ItemType vType, DressItemEvent vCallBack)
		{ 
			this.dressData = vItemData;
			this.type = vType;
			this.callBack = vCallBack;
		}
		/// <summary>
		/// Changes only the stored type; a DressItem showing this object is not redrawn until
		/// SetData or SetType runs.
		/// </summary>
		public void RefreshObj (GV.ItemType vType)
		{
			this.type = vType;
		}
	}

	public class DressItem : MonoBehaviour
	{
		public Image ItemBG;
		public Image ItemImag;
		public RectTransform PrizePlate;
		public Text PrizeText;
		public Image CurrencyImg;
		public Sprite goldSprite;
		public Sprite treasureSprite;
		public Button ItemBtn;
		public Image Toggle;

		protected ShadowText _prizeText;
		protected DressObj _dressObj;
		
		public DressObj MyDressObj
		{
			get{ return _dressObj; }
		}

		private void Awake ()
		{

			if (PrizeText != null) {
				_prizeText = new ShadowText (PrizeText);				
			}
		}

		public void SetType (GV.ItemType vType)
		{
			// Any other change is ignored; for example, UnEquip to Equip leaves the display as it
			// was.
			if (_dressObj.type == GV.ItemType.Equip && vType == GV.ItemType.UnEquip) {
				_dressObj.type = vType;
				RefreshUI ();
			}
		}

		public void SetData (DressObj vDObj)
		{
			_dressObj = vDObj;
			// Gold cost takes precedence over treasure cost. Treasure is checked only when
			// goldCost is zero or less, and when both costs are zero the price text and currency
			// icon keep their earlier values.
			PlayerObj player = PersistentSingleton<GameManager>.Instance.player;
			//刷新特殊属性
			if (_dressObj.dressData.goldCost > 0) {
				//金币
				if (player.gold >= _dressObj.dressData.goldCost) {
					_prizeText.SetColor (Color.white);
				} else {
					_prizeText.SetColor (Color.red);
				}
				_prizeText.SetContent (_dressObj.dressData.goldCost + "");
				//刷新货币
				if (CurrencyImg != null && goldSprite != null) {
					CurrencyImg.sprite =goldSprite;
				}
			} else if (_dressObj.dressData.treasureCost > 0) {
				//宝石
				if (player.treasure >= _dressObj.dressData.treasureCost) {
					_prizeText.SetColor (Color.white);
				} else {
					_prizeText.SetColor (Color.red);
				}
				_prizeText.SetContent (_dressObj.dressData.treasureCost + "");
				//刷新货币
				if (CurrencyImg != null && treasureSprite != null) {
					CurrencyImg.sprite =treasureSprite;
				}
			}
			string path = "UI/Sprites/" + _dressObj.dressData.display;
			// Resources.Load returns null when no sprite exists at the path, and the cast then
			// leaves ItemImag with no sprite.
			UnityEngine.Object icon = Resources.Load (path, typeof(Sprite));

			ItemImag.sprite = icon as Sprite;
			ItemImag.rectTransform.anchoredPosition = _dressObj.dressData.SwithToVector3 (_dressObj.dressData.imgPos);
			ItemImag.rectTransform.sizeDelta = _dressObj.dressData.SwitchToVector2 (_dressObj.dressData.imgSize);
			// Removing old listeners first keeps exactly one listener when SetData is called again
			// on a reused item.
			ItemBtn.onClick.RemoveAllListeners ();
			ItemBtn.onClick.AddListener (this.OnItemBtnClick);
			RefreshUI ();
		}
		
		private void OnItemBtnClick ()
		{
			
			if (_dressObj.callBack != null) {
				_dressObj.callBack (this);
			}
		}
		
		private void RefreshUI ()
		{
			HideAllItem ();
			// UnObtain shows the price plate, Equip shows the toggle on a gray background, and
			// UnEquip shows neither.
			if (_dressObj.type == GV.ItemType.UnObtain) {
				PrizePlate.gameObject.SetActive (true);
				ItemBG.color = UnityEngine.Color.white;
			} else if (_dressObj.type == GV.ItemType.UnEquip) {
				ItemBG.color = UnityEngine.Color.white;
			} else if (_dressObj.type == GV.ItemType.Equip) {
				Toggle.gameObject.SetActive (true);
				ItemBG.color = UnityEngine.Color.gray;
			}
		}

		private void HideAllItem ()
		{
			PrizePlate.gameObject.SetActive (false);
			Toggle.gameObject.SetActive (false);
		}
		
	}
}
