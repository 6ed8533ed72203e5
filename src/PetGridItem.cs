/*
 * Drives one pet card: InitialItem stores the PetData, works out which currency the pet costs and
 * builds the card, then RefreshUI shows only the controls for the current item type (locked, not
 * obtained, unequipped or equipped). Clicks reach the card through a UIEventListener on the equip
 * or purchase button, whose bound handler is swapped when the type changes. The card then raises
 * OnPurchase, OnEquip or OnCanlcleEquip with itself. SetItemType accepts only some type changes,
 * and RefreshPurchaseBtn colours the price against the player's gold or treasure.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace NORDEREN
{
    public class PetGridItem : MonoBehaviour
    {
        [SerializeField]
        private Button equipBtn;
        [SerializeField]
        private Text equipBtnText;

        [SerializeField]
        private Button purchaseBtn;
        [SerializeField]
        private Text purchaseBtnText;
        [SerializeField]
        private Image purchaseBtnImage;

        [SerializeField]
        private Text desText;
        [SerializeField]
        private Image toggleFlag;
        [SerializeField]
        private RectTransform disPlayNode;
        [SerializeField]
        private Text title;

        [SerializeField]
        private Sprite GoldSprite;
        [SerializeField]
        private Sprite TreasureSprite;

        [SerializeField]
        private Button OpenDetailBtn;
        [SerializeField]
        private Button DetailBtn;
        [SerializeField]
        private Button OpenCommonBtn;


        [SerializeField]
        private GameObject UnlockObj;
        [SerializeField]
        private Text UnlockLable;
        

        /// <summary>
        /// Set by InitialItem and afterwards changed only through SetItemType, which checks
        /// CanSwitchType first.
        /// </summary>
        protected GV.ItemType _itemType;
        protected GV.CurrencyType _currencyType;

        protected PetData _pd;

        public delegate void PetGridItemDelegate(PetGridItem arg);
        public event PetGridItemDelegate OnPurchase;
        public event PetGridItemDelegate OnEquip;
        public event PetGridItemDelegate OnCanlcleEquip;

        public void InitialItem(PetData vPD, GV.ItemType vIType)
        {
            _itemType = vIType;
            // A cost of zero means the pet is not paid for in that currency: no costs gives Free,
            // only treasure gives Treasure, only gold gives Gold, and both costs give Union.
            if(vPD.goldCost == 0)
            {
                if(vPD.treasureCost == 0)
                {
                    _currencyType = GV.CurrencyType.Free;
                }
                else
                {
                    _currencyType = GV.CurrencyType.Treasure;
                }
            }
            else
            {
                if(vPD.treasureCost == 0)
                {
                    _currencyType = GV.CurrencyType.Gold;
                }
                else
                {
                    _currencyType = GV.CurrencyType.Union;
                }
            }
            _pd = vPD;
            InitUI();
        }

        public void SetItemType(GV.ItemType vIType)
        {
            if (!CanSwitchType(vIType))
            {
                return;
            }      

            _itemType = vIType;
            RefreshUI();
        }

        /// <summary>
        /// A change must go to a different type. Lock can only become UnObtain and UnObtain can
        /// only become UnEquip, while Equip and UnEquip can move to any other type. A rejected call
        /// leaves the card untouched.
        /// </summary>
        private bool CanSwitchType(GV.ItemType vIType)
        {
            if (_itemType == vIType)
            {
                return false;
            }

            if (_itemType == GV.ItemType.Lock && vIType != GV.ItemType.UnObtain)
            {
                return false;
            }
            if (_itemType == GV.ItemType.UnObtain && vIType != GV.ItemType.UnEquip)
            {
                return false;
            }
            return true;
        }

        public GV.ItemType GetItemType()
        {
            return _itemType;
        }

        private void InitUI()
        {
            if(_pd == null)
            {
                Debug.LogError("UIpetitem have no petdata");
                return;
            }

            // RefreshUI runs first, so the type's controls are set before the model and the texts
            // are loaded.
            RefreshUI();
            //具体animal的图片
            LoadDisplayAnimal();
            //初始化按钮事件
            title.text = LanguageManager.Instance.getLanguage(_pd.name);

            OpenDetailBtn.onClick.AddListener(OnOpenDetailBtnsClick);
            DetailBtn.onClick.AddListener(OnOpenDetailBtnsClick);
            OpenCommonBtn.onClick.AddListener(OnOpenCommonBtnBtnsClick);

            //添加描述
            OpenCommonBtn.GetComponentInChildren<Text>().text = LanguageManager.Instance.getLanguage(_pd.des);

            // The card starts with the description collapsed and the detail buttons usable.
            OnOpenCommonBtnBtnsClick();
        }

        void OnOpenDetailBtnsClick()
        {
            CommonSound.Instance.PlayUIClickSound();
            DetailBtn.gameObject.SetActive(false);
            OpenDetailBtn.interactable = false;
            OpenCommonBtn.gameObject.SetActive(true);
            // TweenItem is asked to grow the description button from zero to full scale, with 0.2
            // as its time argument.
            TweenItem.ScaleTo(OpenCommonBtn.gameObject, new Vector3[] { Vector3.zero, Vector3.one }, 0.2f);
        }

        public void OnOpenCommonBtnBtnsClick()
        {
            DetailBtn.gameObject.SetActive(true);
            OpenDetailBtn.interactable = true;
            OpenCommonBtn.gameObject.SetActive(false);
        }

        private void RefreshUI()
        {
            // Everything is hidden first, so each type shows only its own controls; a type not
            // matched below leaves the card with none.
            HideAllUIItem();
            if (_itemType == GV.ItemType.Lock)
            {
                UnlockObj.SetActive(true);
                // When no level is required the label keeps its previous text. Otherwise the level
                // name has its "%" replaced by the level number and is appended to the
                // "MaincityUI22" text.
                if (_pd.levelRequire > 0)
                {
                    LevelData _ld = ConfigManager.Instance.getLevelData(_pd.levelRequire);
                    UnlockLable.text = LanguageManager.Instance.getLanguage("MaincityUI22") + LanguageManager.Instance.getLanguage(_ld.name).Replace("%", _ld.level.ToString());
                }
            }
            else if (_itemType == GV.ItemType.Equip)
            {
                SetToggleActive(true);
                equipBtnText.text = LanguageManager.Instance.getLanguage("UnEquip");
                UIEventListener EventListener = GetUIListenerByBtn(equipBtn);
                EventListener.petGridItem = this;
                // The listener on a button is reused across type changes, so the other two
                // handlers are removed before this one is added, leaving one bound handler;
                // removing a handler that is not bound does nothing.
                EventListener.OnClick -= PurchaseHandler;
                EventListener.OnClick -= EquipHandler;
                EventListener.OnClick += CancleEquipHandler;
                equipBtn.gameObject.SetActive(true);
            }
            else if (_itemType == GV.ItemType.UnEquip)
            {          
                equipBtnText.text = LanguageManager.Instance.getLanguage("Equip");
                UIEventListener EventListener = GetUIListenerByBtn(equipBtn);
                EventListener.petGridItem = this;
                EventListener.OnClick -= PurchaseHandler;
                EventListener.OnClick -= CancleEquipHandler;
                EventListener.OnClick += EquipHandler;
                equipBtn.gameObject.SetActive(true);
            }
            else if (_itemType == GV.ItemType.UnObtain)
            {
                UIEventListener EventListener = GetUIListenerByBtn(purchaseBtn);
                EventListener.petGridItem = this;
                EventListener.OnClick -= EquipHandler;
                EventListener.OnClick -= CancleEquipHandler;
                EventListener.OnClick += PurchaseHandler;
                RefreshPurchaseBtn();
                purchaseBtn.gameObject.SetActive(true);
            }
        }

        public void RefreshPurchaseBtn()
        {
            // Only unobtained items show a price.
            if(_itemType != GV.ItemType.UnObtain)
            {
                return;
            }
            PlayerObj _player = GameManager.Instance.player;
            // Treasure cost wins when both costs are set, so a Union item shows only its treasure
            // price, and a Free item leaves the text and icon unchanged. Red marks a price the
            // player cannot afford, e.g. 50 treasure with 30 held.
            if(_pd.treasureCost > 0)
            {
                purchaseBtnText.text = _pd.treasureCost.ToString();
                if(_player.treasure < _pd.treasureCost)
                {
                    purchaseBtnText.color = Color.red;
                }
                else
                {
                    purchaseBtnText.color = Color.white;
                }
                purchaseBtnImage.overrideSprite = TreasureSprite;
                purchaseBtnImage.gameObject.SetActive(true);
            }
            else if(_pd.goldCost > 0)
            {
                purchaseBtnText.text = _pd.goldCost.ToString();
                if (_player.gold < _pd.goldCost)
                {
                    purchaseBtnText.color = Color.red;
                }
                else
                {
                    purchaseBtnText.color = Color.white;
                }
                purchaseBtnImage.overrideSprite = GoldSprite;
                purchaseBtnImage.gameObject.SetActive(true);
            }
        }

        private void HideAllUIItem()
        {
            toggleFlag.gameObject.SetActive(false);
            equipBtn.gameObject.SetActive(false);
            purchaseBtn.gameObject.SetActive(false);
            UnlockObj.SetActive(false);
        }

        /// <summary>
        /// Reuses the listener already on the button, or adds one the first time, so handlers bound
        /// earlier can still be found and removed.
        /// </summary>
        private UIEventListener GetUIListenerByBtn(Button vBtn)
        {
            UIEventListener EventListener = vBtn.gameObject.GetComponent<UIEventListener>();
            if(EventListener == null)
            {
                EventListener = vBtn.gameObject.AddComponent<UIEventListener>();
            }
            return EventListener;
        }

        private void LoadDisplayAnimal()
        {
            if (_pd != null)
            {
                GameObject go = ResManager.Instance.Load("UI/DisplayAnimals/" + _pd.display);
                if (go != null)
                {
                    // The scale is read before SetParent because SetParent keeps world scale by
                    // default and rewrites localScale. The model then gets its own scale times
                    // uiScale and sits uiOffsetY above the node's origin.
                    Vector3 orignScale = go.transform.localScale;
                    go.transform.SetParent(disPlayNode);
                    go.transform.localPosition = Vector3.zero + new Vector3(0, _pd.uiOffsetY, 0);
                    go.transform.localScale = orignScale * _pd.uiScale;
                }
            }
        }

        /// <summary>
        /// The argument passed by the listener is ignored, and the event is raised with this card.
        /// </summary>
        private void PurchaseHandler(PetGridItem vItem)
        {
            CommonSound.Instance.PlayUIClickSound();
            if (OnPurchase != null)
            {
                OnPurchase(this);
            }
        }

        private void EquipHandler(PetGridItem vItem)
        {
            CommonSound.Instance.PlayUIClickSound();
            if (OnEquip != null)
            {
                OnEquip(this);
            }
        }

        private void CancleEquipHandler(PetGridItem vItem)
        {
            CommonSound.Instance.PlayUIClickSound();
            if (OnCanlcleEquip != null)
            {
                OnCanlcleEquip(this);
            }
        }

        public PetData getItemData()
        {
            return _pd;
        }

        private void SetToggleActive(bool vFlag)
        {
            // Skips when there is no toggle image or when it is already in the wanted state.
            if (toggleFlag == null || toggleFlag.gameObject.activeSelf == vFlag)
            {
                return;
            }
            toggleFlag.gameObject.SetActive(vFlag);
        }
    }
}
