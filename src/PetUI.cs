/*
 * Builds a scrollable grid of pet cards from the configured pet table and keeps each card's state
 * in step with the player's owned and current pet. open instantiates one card per configured pet,
 * marks each card Lock or UnObtain by its level or animal requirements, then RefreshGridItmes
 * raises owned ids to UnEquip and the current pet to Equip. A card's purchase, equip or cancel
 * event sends a request through GameManager and remembers that card in _curNetItem. The matching
 * receive method refreshes the states and clears it. close destroys every card and stops the
 * gold-exchange listener, so the next open rebuilds the grid from scratch.
 */
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace NORDEREN
{
    /// <summary>
    /// pet UI,
    /// </summary>
    public class PetUI : BaseUI
    {
        /// <summary>
        /// prefab of the item
        /// </summary>
        [SerializeField]
        private GameObject GridItemPrefab;
        /// <summary>
        /// layout of the items
        /// </summary>
        [SerializeField]
        private GridLayoutGroup Grid;

        [SerializeField]
        private UICenterOnChild ScrollCtrl;

        /// <summary>
        /// the item need to update when network event
        /// </summary>
        protected PetGridItem _curNetItem;
        /// <summary>
        /// the container to hold the items
        /// </summary>
        protected Dictionary<int, PetGridItem> _gridItemMap;

        /// <summary>
        /// get the name of the UI
        /// </summary>
        public override string UIName { get { return "PetUI"; } }

        /// <summary>
        /// Awake runs Init once per component, so the dictionary exists before InitGridItems, the
        /// receive handlers or the drag callback read it.
        /// </summary>
        private void Awake()
        {
            Init();
        }

        /// <summary>
        /// Init when awake
        /// </summary>
        private void Init()
        {
            InitVariable();
            // The drag listener is added here, once per component, rather than in open, so
            // repeated open and close cycles do not add it again.
            InitBtiListner();
        }

        /// <summary>
        /// init the variables
        /// </summary>
        private void InitVariable()
        {
            _gridItemMap = new Dictionary<int, PetGridItem>();
        }

        /// <summary>
        /// init listener of the buttons
        /// </summary>
        private void InitBtiListner()
        {
            ScrollCtrl.OnDragEnd += ScrollCtrl_OnDragEnd;
        }

        /// <summary>
        /// When any scroll drag ends, every card gets OnOpenCommonBtnBtnsClick, whichever item the
        /// scroll settled on; itemTrans is not read.
        /// </summary>
        private void ScrollCtrl_OnDragEnd(Transform itemTrans)
        {
            foreach (KeyValuePair< int ,PetGridItem > item in _gridItemMap)
            {
                item.Value.OnOpenCommonBtnBtnsClick();
            }
        }

        /// <summary>
        /// create all the items
        /// </summary>
        private void InitGridItems()
        {
            Dictionary<int, PetData> tMap = PersistentSingleton<ConfigManager>.Instance.getPetMap();
            // A null or empty config map logs and returns before ScrollCtrl.Refresh and
            // RefreshGridItmes, so the grid keeps whatever it already held.
            if (tMap == null || tMap.Count == 0)
            {
                Debug.LogError("petdata is null");
                return;
            }
            foreach (KeyValuePair<int, PetData> item in tMap)
            {
                // Every card starts as UnObtain, and Lock replaces that only for pets that fail
                // IsPetLocked; ownership is applied afterwards by RefreshGridItmes, which
                // overrides both.
                GV.ItemType type = GV.ItemType.UnObtain;
                // Ids already in the map are skipped, so a second call adds only the pets that
                // have no card yet.
                if (_gridItemMap.ContainsKey(item.Key))
                {
                    continue;
                }
                if (IsPetLocked(item.Value))
                {
                    type = GV.ItemType.Lock;
                }
                AddItem(item.Value, type);
            }
            // The scroll control is refreshed after all cards are instantiated, so it sees the
            // full child list; the state pass runs last, after InitialItem has set each card's
            // base type.
            if (ScrollCtrl != null)
            {
                ScrollCtrl.Refresh();
            }
            RefreshGridItmes();
        }

        /// <summary>
        /// update all items when data is changed
        /// </summary>
        private void RefreshGridItmes()
        {
            // The array pass runs before the current-pet pass, so every owned card is first reset
            // to UnEquip, and a previously equipped card falls back to UnEquip when the current id
            // changes or is 0. Example: array {3, 0, 7} and current 7 gives card 3 UnEquip, skips
            // the 0 slot, and gives card 7 UnEquip and then Equip. Cards whose ids are not in the
            // array are never touched here.
            int[] petIDsArray = PersistentSingleton<GameManager>.Instance.player.getPetArray();
            if (petIDsArray != null && petIDsArray.Length > 0)
            {
                for (int i = 0; i < petIDsArray.Length; i++)
                {
                    int tItemID = petIDsArray[i];
                    if (tItemID > 0)
                    {
                        if (_gridItemMap.ContainsKey(tItemID))
                        {
                            _gridItemMap[tItemID].SetItemType(GV.ItemType.UnEquip);
                        }
                        else
                        {
                            // An owned id with no card only logs; nothing is created for it.
                            Debug.LogError("this id: " + tItemID + "cannot exist");
                        }
                    }
                }
            }
            int curPetID = PersistentSingleton<GameManager>.Instance.player.getCurPetID();
            if (curPetID > 0)
            {
                if (_gridItemMap.ContainsKey(curPetID))
                {
                    _gridItemMap[curPetID].SetItemType(GV.ItemType.Equip);
                }
                else
                {
                    Debug.LogError("this id: " + curPetID + "cannot exist");
                }
            }
        }

        /// <summary>
        /// is the item locked
        /// </summary>
        /// <param name="vPD"></param>
        /// <returns></returns>
        private bool IsPetLocked( PetData vPD)
        {
            // A nonzero levelRequire decides on its own, and animalsRequire is checked only when
            // levelRequire is 0. In that branch a null player counts as locked. Example:
            // levelRequire 0 and animalsRequire {4, 9}, with the player holding animal 4 only,
            // returns true because getAnimalExist(9) is null. A null or empty animal list returns
            // false.
            if (vPD.levelRequire != 0)
            {
                return !PersistentSingleton<GameManager>.Instance.player.hasLevel(vPD.levelRequire);
            }
            else if (vPD.animalsRequire != null && vPD.animalsRequire.Length > 0 )
            {
                PlayerObj tPlayer = PersistentSingleton<GameManager>.Instance.player;
                if (tPlayer == null)
                {
                    return true;
                }
                for (int i = 0; i < vPD.animalsRequire.Length; i++)
                {
                    if (tPlayer.getAnimalExist(vPD.animalsRequire[i]) == null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// create the item
        /// </summary>
        /// <param name="vPD"></param>
        /// <param name="vType"></param>
        private PetGridItem AddItem( PetData vPD, GV.ItemType vType)
        {
            PetGridItem tResult = null;
            // The index passed is the map count before this card is added, so cards are named
            // item00, item01 and so on in creation order; "D2" pads to at least two digits, so the
            // hundredth card becomes item100.
            GameObject tObj = CreatGridItem("item", _gridItemMap.Count);
            if (tObj != null)
            {
                tResult = tObj.GetComponent<PetGridItem>();
                if (tResult != null)
                {
                    // All three handlers are attached before InitialItem and before the card is
                    // stored. If the clone or its PetGridItem is missing, null is returned and
                    // nothing enters the map.
                    tResult.OnPurchase += PItemBuy_Send;
                    tResult.OnEquip += PItemEquip_Send;
                    tResult.OnCanlcleEquip += PItemCancleEquip_Send;
                    tResult.InitialItem(vPD, vType);
                    AddItemMap(vPD.id, tResult);
                }
            }
            return tResult;
        }

        
        #region purchase
        /// <summary>
        /// purchase the item
        /// </summary>
        /// <param name="arg"></param>
        private void PItemBuy_Send(PetGridItem arg)
        {
            PetData tData = arg.getItemData();
            // The card is stored before the request goes out, so the receive or fail handler can
            // tell which card started it; a second send before a reply overwrites it.
            _curNetItem = arg;
            if (null != arg || tData != null)
            {
                PersistentSingleton<GameManager>.Instance.BuyPet(tData.id);
            }
        }
        /// <summary>
        /// purchase successful
        /// </summary>
        public void PItemBuy_OnReceive()
        {
            // The grid is refreshed and the pending card cleared only when a request is pending,
            // but the reward sound and currency refresh run on every call.
            if (_curNetItem != null)
            {
                RefreshGridItmes();
                _curNetItem = null;
            }
            PersistentSingleton<CommonSound>.Instance.PlayUIRewardSound();
            PersistentSingleton<GameManager>.Instance.RefreshCurrency();
            
        }
        /// <summary>
        /// purchase fail
        /// </summary>
        /// <param name="type"></param>
        public void PItemBuyFail( int type)
        {
            string tipDes = string.Empty;
            // Type 1 passes the pending card's goldCost to NeedExChangeGoldByTreausure, so it
            // relies on _curNetItem still being set by PItemBuy_Send. Type 2 shows a confirm box
            // whose OK goes to treasure recharge and whose cancel does nothing. Type 3 and any
            // other value take no visible action here.
            if (type == 1)//gold is lack
            {
                tipDes = PersistentSingleton<LanguageManager>.Instance.getLanguage("MessageTip4");
                PersistentSingleton<GameManager>.Instance.NeedExChangeGoldByTreausure(_curNetItem.getItemData().goldCost);
            }
            else if ( type == 2)//treasure is lack
            {
                tipDes = PersistentSingleton<LanguageManager>.Instance.getLanguage("MessageTip5");
                MessageBox.Show(tipDes, MessageBox.ShowType.Confirm, () =>
                {
                    PersistentSingleton<GameManager>.Instance.GotoRechargeTreasure();
                }, () => { }, string.Empty);
                
            }
            else if ( type == 3)//time out
            {
                tipDes = string.Empty;
            }
        }
        #endregion purchase
        #region equip
        /// <summary>
        /// switch equip
        /// </summary>
        /// <param name="arg"></param>
        private void PItemEquip_Send(PetGridItem arg)
        {
            PetData tData = arg.getItemData();
            // Same pattern as purchase: the pending card is remembered, then UsePet is requested
            // with the card's pet id.
            _curNetItem = arg;
            if (null != arg || tData != null)
            {
                PersistentSingleton<GameManager>.Instance.UsePet(tData.id);
            }
        }
        /// <summary>
        /// switch equip successful
        /// </summary>
        public void PItemEquip_OnReceive()
        {
            if (_curNetItem != null)
            {
                // RefreshGridItmes re-reads the current pet id, so the old equipped card returns
                // to UnEquip and the new one becomes Equip in a single pass.
                RefreshGridItmes();
                _curNetItem = null;
            }
        }

        /// <summary>
        /// cancle use
        /// </summary>
        /// <param name="arg"></param>
        public void PItemCancleEquip_Send(PetGridItem arg)
        {
            // No id is passed to CancleUsePet; the card is stored only so that
            // PItemCancleEquip_Receive knows a request is pending.
            _curNetItem = arg;
            PersistentSingleton<GameManager>.Instance.CancleUsePet();
        }
        /// <summary>
        /// cancle use successful
        /// </summary>
        public void PItemCancleEquip_Receive()
        {
            if (_curNetItem != null)
            {
                RefreshGridItmes();
                _curNetItem = null;
            }
        }

        #endregion equip
        /// <summary>
        /// save the item to container
        /// </summary>
        /// <param name="vID"></param>
        /// <param name="vItem"></param>
        private void AddItemMap( int vID, PetGridItem vItem)
        {
            // The first card stored for an id wins; a duplicate id is ignored, not replaced.
            if (_gridItemMap.ContainsKey(vID))
            {
                return;
            }
            _gridItemMap[vID] = vItem;
        }
        /// <summary>
        /// create the item
        /// </summary>
        /// <param name="vName"></param>
        /// <param name="vIndex"></param>
        /// <returns></returns>
        private GameObject CreatGridItem(string vName,int vIndex)
        {
            // A missing prefab or grid returns null, which AddItem treats as "no card".
            if (GridItemPrefab == null || Grid == null)
            {
                return null;
            }
            GameObject Result = null;
            Result = Instantiate(GridItemPrefab, Grid.transform);
            Result.name = vName + vIndex.ToString("D2");
            // SetActive(true) shows the clone even when the prefab itself is kept inactive.
            Result.SetActive(true);
            return Result;
        }

        /// <summary>
        /// when click close button, close this panel and open the mainUI
        /// </summary>
        protected override void onCloseBtnClick()
        {
            // MainUI is opened before PetUI is closed; if UIManager.Instance() returns null, only
            // the back sound plays.
            PersistentSingleton<CommonSound>.Instance.PlayUIBackSound();
            UIManager tUIMan = UIManager.Instance();
            if (tUIMan != null)
            {
                tUIMan.open("MainUI");
                UIManager.Instance().close("PetUI");
            }
        }

        #region api
        /// <summary>
        /// open pnel
        /// </summary>
        /// <param name="obj"></param>
        public override void open(object[] obj = null)
        {
            // base.open runs first, then the cards are built, the panel scales via Utils.ScaleTo
            // with 0.5, and the gold-exchange listener starts. close stops the same listener, so
            // each open is meant to be matched by a close.
            base.open(obj);
            InitGridItems();
            if (UIPanel != null)
            {
                Utils.ScaleTo(UIPanel.gameObject,0.5f);
            }
            MMEventManager.StartListening(Event.GoldExchange, OnGoldExchange);
        }

        /// <summary>
        /// Gold exchange changes the player's balance, so each card re-evaluates its purchase
        /// button.
        /// </summary>
        private void OnGoldExchange()
        {
            if (_gridItemMap != null && _gridItemMap.Count>0)
            {
                foreach (KeyValuePair<int, PetGridItem> item in _gridItemMap)
                {
                    item.Value.RefreshPurchaseBtn();
                }
            }
        }

        /// <summary>
        /// close panel
        /// </summary>
        public override void close()
        {
            base.close();
            // Clearing the grid destroys every card object and empties the map, so the following
            // open recreates all cards with fresh handlers.
            ClearGrid();
            MMEventManager.StopListening(Event.GoldExchange, OnGoldExchange);
        }
        #endregion api
        /// <summary>
        /// clear all items
        /// </summary>
        private void ClearGrid()
        {
            if (_gridItemMap != null && _gridItemMap.Count>0)
            {
                foreach (KeyValuePair<int, PetGridItem> item in _gridItemMap)
                {
                    GameObject.Destroy(item.Value.gameObject);
                }
                _gridItemMap.Clear();
            }
        }

        private void Update()
        {
        }

        #region change item type
        /// <summary>
        /// change the item's type
        /// </summary>
        /// <param name="vType"></param>
        public void SetGridItemsType( GV.ItemType vType)
        {
            // Forces one type on every card, overriding per-card state until the next
            // RefreshGridItmes.
            if ( _gridItemMap != null && _gridItemMap.Count>0)
            {
                foreach (KeyValuePair<int, PetGridItem> item in _gridItemMap)
                {
                    item.Value.SetItemType(vType);
                }
            }
        }
        #endregion change item type
    }
}
