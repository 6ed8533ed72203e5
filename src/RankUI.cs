/*
 * Shows a leaderboard with three tabs, each tied by position to the first three configured maps.
 * open reads obj[0] as a map id, finds its index in ConfigManager.maps and casts that index to the
 * tab enum; SwitchTag then recolours the tabs, hides the old rows, records curMap and asks
 * GameManager for that map's ranks. OnRequestRanks fills the rows from a reusable pool of RankItem
 * clones, marks the player's own row, and sets the bottom MyRankItem to the player's entry or a
 * tip. The panel scales in once per open, on the first result.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace NORDEREN
{
    public class RankUI : BaseUI
    {
        public Button LeftTag;
        public Image LeftPanel;
        public Text LeftTitle;
        public Button MiddleTag;
        public Image MiddlePanel;
        public Text MiddleTitle;
        public Button RightTag;
        public Image RightPanel;
        public Text RightTitle;
        public Text TipDes;

        [Header("Color")]
        public Color SelectCol_Tag;
        public Color UnselectCol_Tag;
        public Color SelectCol_Title ;
        public Color UnselectCol_Title ;

        /// <summary>
        /// open casts a map index straight to this enum, so the order of the values must match map
        /// positions 0, 1 and 2.
        /// </summary>
        public enum RankTag
        {
            caoyuan,
            congling,
            bingyuan,
            None
        }
        /// <summary>
        /// If obj[0] matches no map id, showTag keeps its previous value; while it is None,
        /// SelectTag selects nothing and curMap is left unchanged.
        /// </summary>
        private RankTag showTag = RankTag.None;

        public UICenterOnChild _scrollCtrl;
        public RankItem RankItemPrefab;
        public RankItem MyRankItem;
        /// <summary>
        /// Rows are pooled: they are hidden between results and reused by index, never destroyed
        /// here.
        /// </summary>
        private List<RankItem> rankList = new List<RankItem>();
        private List<MapData> maps = new List<MapData>();
        /// <summary>
        /// Map id of the selected tab, used both for the rank request and for the map name in the
        /// tips.
        /// </summary>
        private int curMap =0;
        /// <summary>
        /// Lets SetScale animate the panel only once per open.
        /// </summary>
        private bool firstUpdate = true;
        #region unity override

        protected override void OnStart()
        {
            base.OnStart();
            LeftTag.onClick.AddListener(LeftTagOnClick);
            MiddleTag.onClick.AddListener(MiddleTagOnClick);
            RightTag.onClick.AddListener(RightTagOnClick);
        }
        #endregion unity override

        #region button callback
        private void LeftTagOnClick()
        {
            PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
            // Clicking the tab that is already selected only plays the sound; no request is sent
            // again.
            if (showTag == RankTag.caoyuan)
            {
                return;
            }
            showTag = RankTag.caoyuan;
            SwitchTag();
        }

        private void MiddleTagOnClick()
        {
            PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
            if (showTag == RankTag.congling)
            {
                return;
            }
            showTag = RankTag.congling;
            SwitchTag();
        }

        private void RightTagOnClick()
        {
            PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
            if (showTag == RankTag.bingyuan)
            {
                return;
            }
            showTag = RankTag.bingyuan;
            SwitchTag();
        }
        #endregion button callback

        #region switch tag
        private void UnSelectTags()
        {
            LeftPanel.color = UnselectCol_Tag;
            LeftTitle.color = UnselectCol_Title ;

            MiddlePanel.color = UnselectCol_Tag;
            MiddleTitle.color = UnselectCol_Title ;

            RightPanel.color = UnselectCol_Tag;
            RightTitle.color = UnselectCol_Title ;

            // Every pooled row is hidden, so rows from the previous map do not stay visible until
            // the new result arrives.
            if ( rankList != null && rankList.Count >0)
            {
                for (int i = 0; i < rankList.Count; i++)
                {
                    rankList[i].gameObject.SetActive(false);
                }
            }
            
        }

        private void SelectTag()
        {
            if (showTag == RankTag.caoyuan)
            {
                LeftPanel.color = SelectCol_Tag;
                LeftTitle.color = SelectCol_Title ;
                // Moving the chosen tab last among its siblings draws it above the other two. Each
                // tab reads maps[0], [1] or [2], so ConfigManager must list at least that many
                // maps.
                LeftTag.transform.SetAsLastSibling();
                curMap = maps[0].id;
            }
            else if (showTag == RankTag.congling)
            {
                MiddlePanel.color = SelectCol_Tag;
                MiddleTitle.color = SelectCol_Title ;
                MiddleTag.transform.SetAsLastSibling();
                curMap = maps[1].id;
            }
            else if (showTag == RankTag.bingyuan)
            {
                RightPanel.color = SelectCol_Tag;
                RightTitle.color = SelectCol_Title ;
                RightTag.transform.SetAsLastSibling();
                curMap = maps[2].id;
            }
        }

        private void SwitchTag()
        {
            // The order matters: unselect resets everything, select sets curMap, and only then is
            // the request sent for that map.
            UnSelectTags();
            SelectTag();
            PersistentSingleton<GameManager>.Instance.SendRequestRank(curMap);
        }
#endregion switch tag

        #region API
        public void OnRequestRanks(List<RankData> rankDatas,RankData playerData)
        {
            SetScale();
            // With no rows, the tip is the MaincityUI11 text with "%" replaced by the localized
            // map name; the pooled rows stay hidden from SwitchTag.
            if (rankDatas.Count == 0 )
            {
                TipDes.text = PersistentSingleton<LanguageManager>.Instance.getLanguage("MaincityUI11").Replace("%", PersistentSingleton<LanguageManager>.Instance.getLanguage(PersistentSingleton<ConfigManager>.Instance.getMapData(curMap).name));
                if ( TipDes != null)
                {
                    TipDes.gameObject.SetActive(true);
                }
            }
            else
            {
                if (TipDes != null)
                {
                    TipDes.gameObject.SetActive(false);
                }

                // Example: with 5 pooled rows and 8 results, rows 0 to 4 are reused and 3 clones
                // are created; with 10 pooled and 8 results, rows 8 and 9 stay hidden.
                for (int i = 0; i < rankDatas.Count; i++)
                {
                    RankItem rankItem = null;
                    if (i >= rankList.Count)
                    {
                        rankItem = CreateItem();
                    }
                    else
                    {
                        rankItem = rankList[i];
                    }
                    if (rankItem != null)
                    {
                        rankItem.gameObject.SetActive(true);
                        RankData tRData = rankDatas[i];
                        bool tIsSelf = false;
                        // A row is marked as self only when playerData exists, has a nonzero rank
                        // and has the same id.
                        if (playerData != null && playerData.rank != 0 && tRData.id == playerData.id)
                        {
                            tIsSelf = true;
                        }
                        rankItem.SetData(tRData, tIsSelf);
                    }
                }
                if (_scrollCtrl != null)
                {
                    _scrollCtrl.Refresh();
                }        
            }

            if (MyRankItem != null)
            {
                MyRankItem.gameObject.SetActive(true);
                string tipContent = string.Empty;
                // When hasBindFB is true and the player has a name, an unranked player (null data
                // or rank 0) gets the MaincityUI16 tip with the map name, and a ranked player gets
                // their own row. In every other case the MaincityUI12 tip is shown.
                if (SingletonClass<LoginManager>.Instance.hasBindFB() && !string.IsNullOrEmpty(PersistentSingleton<GameManager>.Instance.player.name))
                {
                    if (playerData == null || (playerData != null && playerData.rank == 0))
                    {
                        tipContent = PersistentSingleton<LanguageManager>.Instance.getLanguage("MaincityUI16").Replace("%", PersistentSingleton<LanguageManager>.Instance.getLanguage(PersistentSingleton<ConfigManager>.Instance.getMapData(curMap).name));
                    }
                }
                else
                {
                    tipContent = PersistentSingleton<LanguageManager>.Instance.getLanguage("MaincityUI12");
                }
                if (string.IsNullOrEmpty(tipContent))
                {
                    MyRankItem.SetData(playerData, true);
                }
                else
                {
                    MyRankItem.SetData(tipContent);
                }
            }
        }

        private RankItem CreateItem()
        {
            RankItem tItem = null;
            if (RankItemPrefab != null)
            {
                // The prefab is deactivated before cloning, so each new clone starts inactive
                // until OnRequestRanks activates it.
                RankItemPrefab.gameObject.SetActive(false);
                GameObject tItemObj = PersistentSingleton<ResManager>.Instance.Clone(RankItemPrefab.gameObject);
                if (tItemObj != null)
                {
                    tItem = tItemObj.GetComponent<RankItem>();
                    rankList.Add(tItem);
                }
            }
            return tItem;
        }

        public override void open(object[] obj = null)
        {
            base.open(obj);
            maps = PersistentSingleton<ConfigManager>.Instance.maps;
            // obj must hold a boxed int map id at index 0. Example: map ids {101, 102, 103} with
            // obj[0] = 102 matches index 1, so the tab becomes congling.
            int tTag = (int)obj[0];
            for (int i = 0; i < maps.Count; i++)
            {
                MapData mapItem = maps[i];
                if (mapItem.id == tTag)
                {
                    showTag = (RankTag)i;
                    break;
                }
            }
            SwitchTag();
            // firstUpdate is reset here, so the next OnRequestRanks, even the reply to this open,
            // scales the panel in.
            firstUpdate = true;
        }

        private void SetScale()
        {
            if( !firstUpdate)
            {
                return;
            }
            firstUpdate = false;
            // UIPanel is activated here rather than in open, so the panel first appears when the
            // first result arrives.
            if ( UIPanel != null)
            {
                UIPanel.SetActive(true);
                Utils.ScaleTo(UIPanel, 0.5f);
            }
        }
        public override void close()
        {
            base.close();
            if( UIPanel != null)
            {
                // Hides UIPanel, which SetScale activates again on the next open's first result.
                UIPanel.SetActive(false);
            }
        }

        #endregion api

        #region BaseUI API
        protected override void onCloseBtnClick()
        {
            PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
            close();
        }
        public override string UIName
        {
            get
            {
                return "RankUI";
            }
        }
        #endregion BaseUI API
    }
}
