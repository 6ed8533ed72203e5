/*
 * Runs a wardrobe screen: config dress items are listed under the selected tab, each marked
 * equipped, owned or unobtained against the player's state, and clicking one previews it on the
 * ShipManager player model shown through a look-at camera's render texture. Clicks send purchase,
 * equip or unequip requests through GameManager, and the public On*Receive and OnPurchaseFail
 * methods then update the list and the preview. open must run InitData before InitUI, because the
 * tab switch reads the loaded item list. close runs OnClose, which restores the preview, destroys
 * the pooled item views, clears the per-tab caches and resets the tab, so the next open rebuilds
 * everything.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;

namespace NORDEREN
{
    //换装界面
    public class DressUpUI : BaseUI
    {
        /// <summary>
        /// The first four members' ordinals 0 to 3 are compared with DressItemData.type in
        /// ItemDataFilter, so their order must match the config type codes. None marks that no tab
        /// is selected, which forces the first SwapPanel after open to build the list.
        /// </summary>
        public enum OpenDress
        {
            Head,
            Cloth,
            Trouser,
            Board,
            None
        }

        #region var
        //返回按钮（由遮罩接管）
        public Button RuturnMaskBtn;
        //关闭按钮
        public Button CloseBtn;
        //换装界面
        public Button HeadBtn;
        /// <summary>
        /// Each tab button's image and child Text are recoloured together by SelectBtn and
        /// UnSelectAllBtn.
        /// </summary>
        public Button ClothBtn;
        public Button TrouserBtn;
        public Button BoardBtn;

        public Sprite BtnUnSelectImg;
        public Sprite BtnSelectImg;

        /// <summary>
        /// Parent under which CreatDressItem instantiates DressItemPrefab; if either is unassigned,
        /// no view is created.
        /// </summary>
        public RectTransform Grid;//换装界面
        public GameObject DressItemPrefab;

        /// <summary>
        /// DressPanel and DetailPanel are shown one at a time: OpenDetailPanel hides the dress
        /// panel and CloseDetailPanel shows it again.
        /// </summary>
        public RectTransform DressPanel;//换装Panel
        public RectTransform DetailPanel;

        /// <summary>
        /// Used for both the button image and its label text of the active tab; UnSelectCol is used
        /// for all the others.
        /// </summary>
        public Color SelectCol;//选中颜色
        public Color UnSelectCol;//未选中颜色

        /// <summary>
        /// Gets the look camera's targetTexture in InitPlayer and is cleared in OnClose.
        /// </summary>
        public RawImage _playerShowImg;//玩家预览图
        [Header("detail panel")]
        public Sprite goldSprite;//金币图
        /// <summary>
        /// Shown as the currency icon only when the item has no gold cost but a positive treasure
        /// cost.
        /// </summary>
        public Sprite treasureSprite;//钻石图

        public Text ItemNameText;//道具name
        public Text ItemDesText;//道具des
        /// <summary>
        /// Coloured white when the player can afford the cost and red when not; OnGoldExchange
        /// recolours it against the gold cost.
        /// </summary>
        public Text ItemPrizeText;//道具花费
        public Image CurrencyImg;//道具花费货币图

        /// <summary>
        /// Its listeners are reset each time the detail panel opens, so one click sends one
        /// purchase request.
        /// </summary>
        public Button PurchseBtn;//购买按钮
        public Button ReturnBtn;//详细面板返回按钮

        //当前页签
        protected OpenDress _dressType = OpenDress.None;
        //列表上物件数据
        protected List<DressItemData> _dressItemDataList = new List<DressItemData>();

        /// <summary>
        /// Pool of instantiated views shared by all tabs; it only grows while the screen is open,
        /// and OnClose destroys every entry.
        /// </summary>
        protected List<DressItem> _dressItemList = new List<DressItem>();
        //头饰内容列表缓存
        protected List<DressObj> _headDressCaches = new List<DressObj>();
        //衣服内容列表缓存
        protected List<DressObj> _clothDressCaches = new List<DressObj>();
        //裤子内容列表缓存
        protected List<DressObj> _trouserDressCaches = new List<DressObj>();
        //主板内容列表缓存
        protected List<DressObj> _boardDressCaches = new List<DressObj>();

        /// <summary>
        /// These ids track what the preview model wears, which can differ from what the player has
        /// equipped while browsing. They start from the player's equipped ids in InitData,
        /// DressPlayer returns early when a slot's id is unchanged, and an id of 0 adds no effects
        /// for that slot.
        /// </summary>
        protected int _headShowId;//当前展示头部穿戴id
        protected int _clothShowId;//当前展示衣服穿戴id
        protected int _trouserShowId;//当前展示裤子穿戴id
        protected int _boardShowId;//当前展示物件穿戴id

        /// <summary>
        /// The last clicked item, set in DressBtnHandler and read by the send and receive methods,
        /// DressDown and the detail panel.
        /// </summary>
        protected DressItem _curDressItem;//当前dress物件

        protected RenderTexture _playerCamTexture;//相机渲染纹理
        #endregion

        #region Life

        /// <summary>
        /// Listeners are registered here, not in open, so reopening the screen does not add them
        /// again.
        /// </summary>
        protected override void OnAwake()
        {
            base.OnAwake();
            InitListener();
        }

        #endregion

        #region Init

        private void InitListener()
        {
            RuturnMaskBtn.onClick.AddListener(onRuturnMaskBtnClick);//默认返回按钮监听接管
            CloseBtn.onClick.AddListener(OnCloseBtnClick);//关闭界面
            HeadBtn.onClick.AddListener(OnHeadBtnClick);//头部穿戴
            ClothBtn.onClick.AddListener(OnClothBtnClick);//衣服穿戴
            TrouserBtn.onClick.AddListener(OnTrouserBtnClick);//裤子穿戴
            BoardBtn.onClick.AddListener(OnBoardBtnClick);//物件穿戴
            ReturnBtn.onClick.AddListener(OnDetailReturnBtnClick);//详细面板中的返回按钮监听
        }

        /// <summary>
        /// Because OnClose resets _dressType to None, this SwapPanel call always rebuilds the Head
        /// list on open.
        /// </summary>
        private void InitUI()
        {
            SetDressPanelActive(true);
            SetDetailPanelActive(false);
            //默认头部穿戴展示
            SwapPanel(OpenDress.Head);
        }

        /// <summary>
        /// Show ids are seeded from the player's equipped dress so that later DressDown and
        /// DressPlayer comparisons start in sync with the model.
        /// </summary>
        private void InitData()
        {
            PlayerObj player = PersistentSingleton<GameManager>.Instance.player;
            _dressItemDataList = PersistentSingleton<ConfigManager>.Instance.getDressItemList();
            _headShowId = player.GetCurHeadDress();
            _clothShowId = player.GetCurClothDress();
            _trouserShowId = player.GetCurTrouserDress();
            _boardShowId = player.GetCurBoardDress();
        }

        /// <summary>
        /// Only runs when a ShipManager player and the raw image both exist. GetComponentInChildren
        /// also searches the player's own GameObject, and the camera is left disabled until this
        /// point.
        /// </summary>
        private void InitPlayer()
        {
            if (MoreMountains.Tools.Singleton<ShipManager>.Instance.player != null && _playerShowImg)
            {
                Resident player = MoreMountains.Tools.Singleton<ShipManager>.Instance.player;
                Camera lookCam = player.GetComponentInChildren<Resident>().lookAtCamera;
                if(lookCam != null)
                {
                    lookCam.enabled = true;
                    _playerShowImg.texture = lookCam.targetTexture;
                }
            }
        }

        #endregion

        #region Click

        private void OnCloseBtnClick()
        {
            PersistentSingleton<CommonSound>.Instance.PlayUIBackSound(0);
            HomeOnClick();
        }

        /// <summary>
        /// With the detail panel open, a back press closes it and restores the preview, because the
        /// item being previewed there was not bought; otherwise it closes the whole screen.
        /// </summary>
        private void onRuturnMaskBtnClick()
        {
            PersistentSingleton<CommonSound>.Instance.PlayUIBackSound(0);

            if (DetailPanel.gameObject.activeSelf)
            {
                CloseDetailPanel();
                DressDown();
            }
            else
            {
                HomeOnClick();
            }
        }

        /// <summary>
        /// Goes through close so that OnClose cleanup and the event unsubscribe both run.
        /// </summary>
        private void HomeOnClick()
        {
            close();
        }

        private void OnHeadBtnClick()
        {
            PersistentSingleton<CommonSound>.Instance.PlayUIClickSound(0);
            SwapPanel(OpenDress.Head);
        }

        private void OnClothBtnClick()
        {
            PersistentSingleton<CommonSound>.Instance.PlayUIClickSound(0);
            SwapPanel(OpenDress.Cloth);
        }

        private void OnTrouserBtnClick()
        {
            PersistentSingleton<CommonSound>.Instance.PlayUIClickSound(0);
            SwapPanel(OpenDress.Trouser);
        }

        private void OnBoardBtnClick()
        {
            PersistentSingleton<CommonSound>.Instance.PlayUIClickSound(0);
            SwapPanel(OpenDress.Board);
        }

        /// <summary>
        /// Same steps as the mask's detail branch: hide the details, then put the player's equipped
        /// dress back on the preview.
        /// </summary>
        private void OnDetailReturnBtnClick()
        {
            PersistentSingleton<CommonSound>.Instance.PlayUIBackSound(0);

            CloseDetailPanel();

            DressDown();
        }

        #endregion

        #region Select
        //选中按钮
        private void SelectBtn(OpenDress vDress)
        {
            // Does nothing for None. Callers clear every highlight first with UnSelectAllBtn, so
            // exactly one tab ends up highlighted.
            if (vDress == OpenDress.Head)
            {
                HeadBtn.image.color = SelectCol;
                HeadBtn.GetComponentInChildren<Text>().color = SelectCol;
            }
            else if (vDress == OpenDress.Cloth)
            {
                ClothBtn.image.color = SelectCol;
                ClothBtn.GetComponentInChildren<Text>().color = SelectCol;
            }
            else if (vDress == OpenDress.Trouser)
            {
                TrouserBtn.image.color = SelectCol;
                TrouserBtn.GetComponentInChildren<Text>().color = SelectCol;
            }
            else if (vDress == OpenDress.Board)
            {
                BoardBtn.image.color = SelectCol;
                BoardBtn.GetComponentInChildren<Text>().color = SelectCol;
            }
        }
        //全部未选中
        private void UnSelectAllBtn()
        {
            HeadBtn.image.color = UnSelectCol;
            HeadBtn.GetComponentInChildren<Text>().color = UnSelectCol;

            ClothBtn.image.color = UnSelectCol;
            ClothBtn.GetComponentInChildren<Text>().color = UnSelectCol;

            TrouserBtn.image.color = UnSelectCol;
            TrouserBtn.GetComponentInChildren<Text>().color = UnSelectCol;

            BoardBtn.image.color = UnSelectCol;
            BoardBtn.GetComponentInChildren<Text>().color = UnSelectCol;
        }
        #endregion

        /// <summary>
        /// 实例化dress item物体
        /// </summary>
        /// <returns></returns>
        private DressItem CreatDressItem()
        {
            GameObject item = null;
            if (DressItemPrefab != null && Grid != null)
            {
                // The copy is parented to Grid, so its layout places it in the list.
                item = Instantiate(DressItemPrefab, Grid);
            }

            return item != null ? item.GetComponent<DressItem>() : null;
        }
        //页签切换
        private void SwapPanel(OpenDress vWantDress)
        {
            // Clicking the tab that is already active neither rebuilds the list nor replays the
            // highlight.
            if (_dressType == vWantDress)
            {
                return;
            }

            UnSelectAllBtn();
            SelectBtn(vWantDress);
            _dressType = vWantDress;
            // With an empty config list the tab is highlighted, but the grid keeps whatever views
            // it already showed.
            if (_dressItemDataList != null && _dressItemDataList.Count > 0)
            {
                SwapDress(vWantDress);
            }
        }
        //请求换装服装
        private void SwapDress(OpenDress vWantDress)
        {
            // On a tab's first visit, one DressObj is created per matching config entry, in config
            // order. Later visits refresh those cached objects in place, by the same order, so the
            // config list must keep its order and length between visits.
            bool vIsCached = false;
            List<DressObj> vDressCaches = GetCacheByDress(vWantDress);
            if (vDressCaches.Count > 0)
            {
                vIsCached = true;
            }
            int i = 0;
            for (int j = 0; j < _dressItemDataList.Count; j++)
            {
                DressItemData vItemData = _dressItemDataList[j];

                if (ItemDataFilter(vWantDress,vItemData))
                {
                    continue;
                }
                // Equipped takes precedence over owned, which takes precedence over unobtained, so
                // an equipped item is never shown as merely owned.
                GV.ItemType vItemType;
                if (ComparePlayerCurDress(vItemData))
                {
                    vItemType = GV.ItemType.Equip;
                }
                else if (ExistPlayerDress(vItemData))
                {
                    vItemType = GV.ItemType.UnEquip;
                }
                else
                {
                    vItemType = GV.ItemType.UnObtain;
                }

                // i counts only entries that pass the filter, so it indexes the cache in the same
                // order the entries were added.
                if (vIsCached)
                {
                    vDressCaches[i++].RefreshObj(vItemType);
                }
                else
                {
                    // DressBtnHandler is given to each DressObj as the click callback for its
                    // view.
                    vDressCaches.Add(new DressObj(vItemData, vItemType, DressBtnHandler));
                }
            }

            DressItemSetData(vDressCaches);
        }
        //筛选道具
        private bool ItemDataFilter(OpenDress vWantDress,DressItemData vItemData)
        {
            // Returns true to skip an entry. For example, on the Cloth tab (ordinal 1) only
            // entries with type 1 return false and are kept.
            bool vResult = true;

            if((int)vWantDress == vItemData.type)
            {
                vResult = false;
            }
            return vResult;
        }
        //按穿戴类型获取道具
        private List<DressObj> GetCacheByDress(OpenDress vDress)
        {
            // Returns the field's own list, so additions in SwapDress persist as the tab cache.
            // For None, a fresh empty list is returned and then dropped.
            List<DressObj> vResult = new List<DressObj>();
            if (vDress == OpenDress.Head)
            {
                vResult = _headDressCaches;
            }
            else if (vDress == OpenDress.Cloth)
            {
                vResult = _clothDressCaches;
            }
            else if (vDress == OpenDress.Trouser)
            {
                vResult = _trouserDressCaches;
            }
            else if (vDress == OpenDress.Board)
            {
                vResult = _boardDressCaches;
            }
            return vResult;
        }
        //比较玩家装备与物体装备
        private bool ComparePlayerCurDress(DressItemData vItemData)
        {
            // Checks against the player's equipped ids, not the preview ids, so an item being
            // previewed is not reported as equipped.
            bool vResult = false;

            PlayerObj player = PersistentSingleton<GameManager>.Instance.player;
            if (vItemData.type == 0 && player.GetCurHeadDress() == vItemData.id)
            {
                vResult = true;
            }
            else if (vItemData.type == 1 && player.GetCurClothDress() == vItemData.id)
            {
                vResult = true;
            }
            else if (vItemData.type == 2 && player.GetCurTrouserDress() == vItemData.id)
            {
                vResult = true;
            }
            else if (vItemData.type == 3 && player.GetCurBoardDress() == vItemData.id)
            {
                vResult = true;
            }

            return vResult;
        }
        //检查是否已购买
        private bool ExistPlayerDress(DressItemData vItemData)
        {
            // Ownership is decided by id alone, whatever the item's slot type.
            bool vResult = false;
            PlayerObj player = PersistentSingleton<GameManager>.Instance.player;
            if (player.GetDressIdExist(vItemData.id))
            {
                vResult = true;
            }
            return vResult;
        }

        /// <summary>
        /// 设置列表数据
        /// </summary>
        /// <param name="dataList"></param>
        private void DressItemSetData(List<DressObj> dataList)
        {
            // Grows the pool to the data count. For example, with 3 views and 5 entries, i is 3
            // and j runs over 0 and 1, adding 2 views. All views are then hidden and only the
            // first 5 are shown with data.
            if (dataList.Count > _dressItemList.Count)
            {
                for (int i = _dressItemList.Count, j = 0; j < dataList.Count - i; ++j)
                {
                    _dressItemList.Add(CreatDressItem());
                }
            }
            // Hiding every view first ensures that views left over from a longer tab do not stay
            // visible.
            foreach (DressItem item in _dressItemList)
            {
                item.gameObject.SetActive(false);
            }
            for (int i = 0; i < dataList.Count; i++)
            {
                _dressItemList[i].gameObject.SetActive(true);
                _dressItemList[i].SetData(dataList[i]);
            }
        }
        //佩戴下来
        private void DressDown()
        {
            // Puts the player's equipped dress for the current item's slot back on the preview
            // model. It does nothing until an item has been clicked.
            PlayerObj player = PersistentSingleton<GameManager>.Instance.player;
            if(_curDressItem != null)
            {
                DressItemData vItemData = _curDressItem.MyDressObj.dressData;
                int vDressId = 0;//要穿上的dress
                int vAtlasId = 0;//穿上的dress Atlas
                if (vItemData.type == 0)
                {
                    vDressId = player.GetCurHeadDress();
                }
                else if (vItemData.type == 1)
                {
                    vDressId = player.GetCurClothDress();
                }
                else if (vItemData.type == 2)
                {
                    vDressId = player.GetCurTrouserDress();
                }
                else if (vItemData.type == 3)
                {
                    vDressId = player.GetCurBoardDress();
                }

                AtlasData vAtlasData = null;//穿戴图集配置
                DressItemData vData = PersistentSingleton<ConfigManager>.Instance.getDrawItemData(vDressId);
                if (vData != null)
                {
                    vAtlasData = PersistentSingleton<ConfigManager>.Instance.getAtlasData(vData.atlasId);
                }
                // When no config entry is found for the equipped id, the first entry of the
                // HERO_DEFAULT_ATLAS discrete data is used as the atlas.
                vAtlasId = vAtlasData != null ? vAtlasData.id : PersistentSingleton<ConfigManager>.Instance.getDiscreteData(Discrete.HERO_DEFAULT_ATLAS)[0];
                // If the slot already shows this id, DressPlayer returns without changing
                // anything.
                DressPlayer(vItemData.type, vDressId, vAtlasId);
            }
        }
        //按照dress穿上
        private void DressUp(DressItemData vItemData)
        {
            // Previews the clicked item whether or not it is owned; buying or equipping happens
            // afterwards through the send methods.
            int vType = vItemData.type;
            // Requires the item's atlasId to resolve to atlas data, as there is no default-atlas
            // fallback here as there is in DressDown.
            int vAtlasId = PersistentSingleton<ConfigManager>.Instance.getAtlasData(vItemData.atlasId).id;

            DressPlayer(vType, vItemData.id, vAtlasId);
        }
        //佩戴服装相关
        private void DressPlayer(int type,int itemId,int atlasId)
        {
            //重要！玩家默认应当为需要呈现的播放形态，在此假设ShipManager的玩家为默认形态
            Resident player = MoreMountains.Tools.Singleton<ShipManager>.Instance.player;
            // The dress interface is searched for among the player's children, while the effect
            // interface is read from the player object itself.
            DressUpInterface vDress = player.GetComponentInChildren<DressUpInterface>();
            EffectInterface2 vEffect = player.GetComponent<EffectInterface2>();

            List<int> vEffects = new List<int>();

            // Only the slot named by type changes. An unchanged id returns before the effects are
            // rebuilt, and a type outside 0 to 3 changes no slot but still rebuilds them.
            if (type == 0)
            {
                if (_headShowId == itemId)
                {
                    return;
                }
                _headShowId = itemId;
                vDress.ChangeHead(atlasId);
            }
            else if (type == 1)
            {
                if (_clothShowId == itemId)
                {
                    return;
                }
                _clothShowId = itemId;
                vDress.ChangeCloth(atlasId);
            }
            else if (type == 2)
            {
                if (_trouserShowId == itemId)
                {
                    return;
                }
                _trouserShowId = itemId;
                vDress.ChangeTrouser(atlasId);
            }
            else if (type == 3)
            {
                if (_boardShowId == itemId)
                {
                    return;
                }
                _boardShowId = itemId;
                vDress.ChangeBoard(atlasId);
            }

            //播放特效
            if(_headShowId != 0)
            {
                // The effect list is rebuilt from scratch by combining the uiPreviewEffects of all
                // four shown ids, not just the slot that changed.
                int[] vHeadEffects = PersistentSingleton<ConfigManager>.Instance.getDrawItemData(_headShowId).uiPreviewEffects;
                if (vHeadEffects != null && vHeadEffects.Length > 0)
                {
                    vEffects.AddRange(vHeadEffects);
                }
            }
            if (_clothShowId != 0)
            {
                int[] vClothEffects = PersistentSingleton<ConfigManager>.Instance.getDrawItemData(_clothShowId).uiPreviewEffects;
                if (vClothEffects != null && vClothEffects.Length > 0)
                {
                    vEffects.AddRange(vClothEffects);
                }
            }
            if (_trouserShowId != 0)
            {
                int[] vTrouserEffects = PersistentSingleton<ConfigManager>.Instance.getDrawItemData(_trouserShowId).uiPreviewEffects;
                if (vTrouserEffects != null && vTrouserEffects.Length > 0)
                {
                    vEffects.AddRange(vTrouserEffects);
                }
            }
            // The board slot differs from the others: with no board shown, the main-city board
            // effects from the discrete data are used instead.
            if (_boardShowId != 0)
            {
                int[] vBoardEffects = PersistentSingleton<ConfigManager>.Instance.getDrawItemData(_boardShowId).uiPreviewEffects;
                if (vBoardEffects != null && vBoardEffects.Length > 0)
                {
                    vEffects.AddRange(vBoardEffects);
                }
            } 
            else
            {
                int[] vBoardEffects = PersistentSingleton<ConfigManager>.Instance.getDiscreteData(Discrete.BOARD_EFFECTS_MAINCITY);
                if(vBoardEffects != null && vBoardEffects.Length > 0)
                {
                    vEffects.AddRange(vBoardEffects);
                }
            }
            // Receives the combined list, which can be empty when no slot contributes effects.
            vEffect.SetEffects(vEffects);
        }

        /// <summary>
        /// 显示换装panel
        /// </summary>
        /// <param name="value"></param>
        private void SetDressPanelActive(bool value)
        {
            // Only calls SetActive when the state actually changes, and a missing panel is
            // ignored.
            if (DressPanel != null && DressPanel.gameObject.activeSelf != value)
            {
                DressPanel.gameObject.SetActive(value);
            }
        }

        /// <summary>
        /// 开关详细信息界面显示
        /// </summary>
        /// <param name="value"></param>
        private void SetDetailPanelActive(bool value)
        {
            if (DetailPanel != null && DetailPanel.gameObject.activeSelf != value)
            {
                DetailPanel.gameObject.SetActive(value);
            }
        }

        /// <summary>
        /// 开启详细面板
        /// </summary>
        private void OpenDetailPanel()
        {
            // The close button is hidden while details are open, so back and return go through the
            // detail-aware handlers.
            CloseBtn.gameObject.SetActive(false);
            //隐藏换装按钮面板
            SetDressPanelActive(false);
            //显示详细信息列表
            SetDetailPanelActive(true);
            //添加购买监听
            if (PurchseBtn != null)
            {
                // Clearing first ensures that repeated detail openings do not stack several
                // SendPurchase listeners.
                PurchseBtn.onClick.RemoveAllListeners();
                PurchseBtn.onClick.AddListener(SendPurchase);
            }
            //显示商品名字
            if (ItemNameText != null)
            {
                // Name and description are language keys that LanguageManager resolves.
                ItemNameText.text = PersistentSingleton<LanguageManager>.Instance.getLanguage(_curDressItem.MyDressObj.dressData.name);
            }
            //显示商品简介
            if (ItemDesText != null)
            {
                ItemDesText.text = PersistentSingleton<LanguageManager>.Instance.getLanguage(_curDressItem.MyDressObj.dressData.des);
            }
            if (ItemPrizeText != null)
            {
                PlayerObj vplayer = PersistentSingleton<GameManager>.Instance.player;
                //根据商品花费类型进行调整
                if (_curDressItem.MyDressObj.dressData.goldCost > 0)
                {
                    // A gold cost takes priority over a treasure cost. For example, with 80 gold
                    // and a gold cost of 100, the price shows "100" in red.
                    if(vplayer.gold>= _curDressItem.MyDressObj.dressData.goldCost)
                    {
                        ItemPrizeText.color = Color.white;
                    }
                    else
                    {
                        ItemPrizeText.color = Color.red;
                    }
                    ItemPrizeText.text = _curDressItem.MyDressObj.dressData.goldCost.ToString();
                    if (CurrencyImg != null && goldSprite != null)
                    {
                        CurrencyImg.sprite = goldSprite;
                    }
                }
                else if (_curDressItem.MyDressObj.dressData.treasureCost > 0)
                {
                    // If both costs are 0, neither branch runs, and the price text and icon keep
                    // their previous contents.
                    if (vplayer.treasure >= _curDressItem.MyDressObj.dressData.treasureCost)
                    {
                        ItemPrizeText.color = Color.white;
                    }
                    else
                    {
                        ItemPrizeText.color = Color.red;
                    }
                    ItemPrizeText.text = _curDressItem.MyDressObj.dressData.treasureCost.ToString();
                    if (CurrencyImg != null && treasureSprite != null)
                    {
                        CurrencyImg.sprite = treasureSprite;
                    }
                }
            }
        }

        /// <summary>
        /// 关闭详细面板
        /// </summary>
        private void CloseDetailPanel()
        {
            // Reverses each change OpenDetailPanel made to the panels and the close button.
            CloseBtn.gameObject.SetActive(true);
            SetDressPanelActive(true);
            SetDetailPanelActive(false);
        }

        #region Close
        /// <summary>
        /// Restores the preview to the equipped dress and resets the tab so the next open rebuilds
        /// the list. It then destroys all pooled views and clears the caches, so new DressObj
        /// states are computed on reopen, and finally switches off the look camera.
        /// </summary>
        private void OnClose()
        {
            DressDown();
            _dressType = OpenDress.None;

            if (_dressItemList.Count > 0)
            {
                // Iterates backwards so that RemoveAt does not shift the indices still to be
                // visited.
                for (int i = _dressItemList.Count - 1; i >= 0; i--)
                {
                    Destroy(_dressItemList[i].gameObject);
                    _dressItemList.RemoveAt(i);
                }
            }

            _headDressCaches.Clear();
            _clothDressCaches.Clear();
            _trouserDressCaches.Clear();
            _boardDressCaches.Clear();

            Resident player = MoreMountains.Tools.Singleton<ShipManager>.Instance.player;
            Camera lookCam = player.GetComponentInChildren<Resident>().lookAtCamera;
            if(lookCam != null)
            {
                lookCam.enabled = false;
            }
            _playerShowImg.texture = null;
        }
        #endregion

        #region 选中一个dress后的逻辑

        /// <summary>
        /// 点击后逻辑
        /// </summary>
        /// <param name="item"></param>
        private void DressBtnHandler(DressItem item)
        {
            // Every click previews the item first; its state then decides the request: unobtained
            // opens the purchase details, owned sends equip and equipped sends unequip.
            _curDressItem = item;
            DressUp(item.MyDressObj.dressData);
            if (item.MyDressObj.type == GV.ItemType.UnObtain)
            {
                OpenDetailPanel();
            }
            else if (item.MyDressObj.type == GV.ItemType.UnEquip)
            {
                SendEquip();
            }
            else if (item.MyDressObj.type == GV.ItemType.Equip)
            {
                SendUnEquip();
            }
        }
        //购买道具
        private void SendPurchase()
        {
            // Only sends the request; the outcome is applied in OnPurchaseReceive or
            // OnPurchaseFail.
            PersistentSingleton<GameManager>.Instance.BuyFashion(_curDressItem.MyDressObj.dressData.id);
        }
        //响应购买道具后的数据请求
        public void OnPurchaseReceive()
        {
            // After a purchase, the detail panel closes, the item is redrawn as owned if the
            // player now has its id, and an equip request is sent, so buying also tries to wear
            // the item.
            if (_curDressItem != null)
            {
                PersistentSingleton<CommonSound>.Instance.PlayUIRewardSound(0);
                CloseDetailPanel();

                if (_curDressItem != null && _curDressItem.MyDressObj.type == GV.ItemType.UnObtain)
                {
                    PlayerObj player = PersistentSingleton<GameManager>.Instance.player;
                    if (player.GetDressIdExist(_curDressItem.MyDressObj.dressData.id))
                    {
                        _curDressItem.MyDressObj.RefreshObj(GV.ItemType.UnEquip);
                        _curDressItem.SetData(_curDressItem.MyDressObj);
                    }
                }
                // Is sent even when the ownership check above fails. OnEquipReceive only acts on
                // an item whose state is UnEquip.
                SendEquip();
            }
        }
        //购买失败
        public void OnPurchaseFail(int type)
        {
            // Per the codes: 1 requests a gold-from-treasure exchange for the item's gold cost, 2
            // offers a confirm box that leads to treasure recharge, and 3 does nothing.
            string vContent = string.Empty;

            //响应弹窗选择类型：1金币兑换钻石确定 2钻石充值 3网络请求失败无操作提示 
            if (type == 1)
            {
                //发送即兑换
                vContent = PersistentSingleton<LanguageManager>.Instance.getLanguage("MessageTip4");
                PersistentSingleton<GameManager>.Instance.NeedExChangeGoldByTreausure(_curDressItem.MyDressObj.dressData.goldCost);
            }
            else if (type == 2)
            {
                vContent = PersistentSingleton<LanguageManager>.Instance.getLanguage("MessageTip5");
                // The second delegate is the cancel action, which only returns.
                MessageBox.Show(vContent, MessageBox.ShowType.Confirm, delegate ()
                {
                    PersistentSingleton<GameManager>.Instance.GotoRechargeTreasure();
                }, delegate ()
                {
                    return;
                });
            }
            else if (type == 3)
            {
                vContent = string.Empty;
            }
        }
        //发送装备道具
        private void SendEquip()
        {
            // The reply is applied in OnEquipReceive.
            PersistentSingleton<GameManager>.Instance.EquipFashion(_curDressItem.MyDressObj.dressData.id);
        }
        //响应装备道具的数据请求
        public void OnEquipReceive()
        {
            // Acts only when the current item was owned but not equipped. Every other pooled view
            // is set to UnEquip, and the current item is switched to Equip only if the player's
            // equipped id for its slot now matches.
            if (_curDressItem != null && _curDressItem.MyDressObj.type == GV.ItemType.UnEquip)
            {
                for (int i = 0; i < _dressItemList.Count; i++)
                {
                    if (_dressItemList[i] == _curDressItem)
                    {
                        continue;
                    }
                    _dressItemList[i].SetType(GV.ItemType.UnEquip);
                }

                PlayerObj player = PersistentSingleton<GameManager>.Instance.player;
                if (_curDressItem.MyDressObj.dressData.type == 0)
                {
                    if (player.GetCurHeadDress() == _curDressItem.MyDressObj.dressData.id)
                    {
                        _curDressItem.MyDressObj.RefreshObj(GV.ItemType.Equip);
                        _curDressItem.SetData(_curDressItem.MyDressObj);
                    }
                }
                else if (_curDressItem.MyDressObj.dressData.type == 1)
                {
                    if (player.GetCurClothDress() == _curDressItem.MyDressObj.dressData.id)
                    {
                        _curDressItem.MyDressObj.RefreshObj(GV.ItemType.Equip);
                        _curDressItem.SetData(_curDressItem.MyDressObj);
                    }
                }
                else if (_curDressItem.MyDressObj.dressData.type == 2)
                {
                    if (player.GetCurTrouserDress() == _curDressItem.MyDressObj.dressData.id)
                    {
                        _curDressItem.MyDressObj.RefreshObj(GV.ItemType.Equip);
                        _curDressItem.SetData(_curDressItem.MyDressObj);
                    }
                }
                else if (_curDressItem.MyDressObj.dressData.type == 3)
                {
                    if (player.GetCurBoardDress() == _curDressItem.MyDressObj.dressData.id)
                    {
                        _curDressItem.MyDressObj.RefreshObj(GV.ItemType.Equip);
                        _curDressItem.SetData(_curDressItem.MyDressObj);
                    }
                }
            }
        }

        //发送卸下道具
        private void SendUnEquip()
        {
            // The reply is applied in OnUnEquipReceive.
            PersistentSingleton<GameManager>.Instance.UnEquipFashin(_curDressItem.MyDressObj.dressData.id);
        }
        //响应卸下道具的数据请求
        public void OnUnEquipReceive()
        {
            // DressDown runs first, so the preview shows whatever the player wears in that slot
            // after the unequip. The item is then redrawn as owned only if it is no longer
            // equipped and is still in the player's collection.
            DressDown();
            if (_curDressItem != null && _curDressItem.MyDressObj.type == GV.ItemType.Equip)
            {
                PlayerObj player = PersistentSingleton<GameManager>.Instance.player;
                if (_curDressItem.MyDressObj.dressData.type == 0)
                {
                    if (player.GetCurHeadDress() != _curDressItem.MyDressObj.dressData.id)
                    {
                        if (player.GetDressIdExist(_curDressItem.MyDressObj.dressData.id))
                        {
                            _curDressItem.MyDressObj.RefreshObj(GV.ItemType.UnEquip);
                            _curDressItem.SetData(_curDressItem.MyDressObj);
                        }
                    }
                }
                else if (_curDressItem.MyDressObj.dressData.type == 1)
                {
                    if (player.GetCurClothDress() != _curDressItem.MyDressObj.dressData.id)
                    {
                        if (player.GetDressIdExist(_curDressItem.MyDressObj.dressData.id))
                        {
                            _curDressItem.MyDressObj.RefreshObj(GV.ItemType.UnEquip);
                            _curDressItem.SetData(_curDressItem.MyDressObj);
                        }
                    }
                }
                else if (_curDressItem.MyDressObj.dressData.type == 2)
                {
                    if (player.GetCurTrouserDress() != _curDressItem.MyDressObj.dressData.id)
                    {
                        if (player.GetDressIdExist(_curDressItem.MyDressObj.dressData.id))
                        {
                            _curDressItem.MyDressObj.RefreshObj(GV.ItemType.UnEquip);
                            _curDressItem.SetData(_curDressItem.MyDressObj);
                        }
                    }
                }
                else if (_curDressItem.MyDressObj.dressData.type == 3)
                {
                    if (player.GetCurBoardDress() != _curDressItem.MyDressObj.dressData.id)
                    {
                        if (player.GetDressIdExist(_curDressItem.MyDressObj.dressData.id))
                        {
                            _curDressItem.MyDressObj.RefreshObj(GV.ItemType.UnEquip);
                            _curDressItem.SetData(_curDressItem.MyDressObj);
                        }
                    }
                }
            }
        }
        #endregion


        #region Open
        /// <summary>
        /// InitData loads the list and equipped ids, InitUI shows the Head tab using them, and
        /// InitPlayer connects the preview camera. The GoldExchange subscription made here is
        /// removed in close.
        /// </summary>
        public override void open(object[] obj = null)
        {
            base.open(obj);
            InitData();
            InitUI();
            InitPlayer();

            //弹出动画
            if (UIPanel != null)
                Utils.ScaleTo(UIPanel.gameObject, 0.5f);

            MMEventManager.StartListening(Event.GoldExchange, OnGoldExchange);
        }

        /// <summary>
        /// Recolours the price against the current item's gold cost, so it reads _curDressItem,
        /// then redraws every pooled view from its own DressObj, including hidden ones.
        /// </summary>
        private void OnGoldExchange()
        {
            PlayerObj vplayer = PersistentSingleton<GameManager>.Instance.player;
            //根据商品花费类型进行调整
            if (vplayer.gold >= _curDressItem.MyDressObj.dressData.goldCost)
            {
                ItemPrizeText.color = Color.white;
            }
            else
            {
                ItemPrizeText.color = Color.red;
            }
            if (_dressItemList != null && _dressItemList.Count>0)
            {
                for(int i=0;i< _dressItemList.Count; i++)
                {
                    DressItem vItem = _dressItemList[i];
                    vItem.SetData(vItem.MyDressObj);
                }
            }
        }

        /// <summary>
        /// Returns the fixed name "DressUpUI" for this screen.
        /// </summary>
        public override string UIName
        {
            get
            {
                return "DressUpUI";
            }
        }
        #endregion

        //关闭界面
        public override void close()
        {
            // OnClose runs before base.close, while the panel state is still intact; the
            // GoldExchange listener is removed last.
            OnClose();
            base.close();
            MMEventManager.StopListening(Event.GoldExchange, OnGoldExchange);
        }
    }
}
