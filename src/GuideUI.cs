/*
 * Runs a tutorial overlay in two modes. levelOpen shows one sprite-and-text tip with a one-shot
 * level callback and can switch on named scene objects. MaincityOpen takes a MaincityGuideData
 * step: an Img step shows a localized text on the level panel, and a Guide step lays out pooled
 * images and texts read from config on the guide panel. NextBtn ends a step on click, press or
 * release, as pauseEndType selects, and funnels into OnUIHandler. OnUIHandler fires the callbacks
 * and hides the guide objects. MaincityClose destroys pooled copies, clears the main-city callback
 * and closes the UI.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace NORDEREN
{
    public class GuideUI : BaseUI
    {
        /// <summary>
        /// The button that ends a step. Which of its click, press-down or release events counts is
        /// chosen by pauseEndType.
        /// </summary>
        [SerializeField]
        private Button NextBtn;

        [SerializeField]
        private Image ShowImg;
        [SerializeField]
        private Text ShowText;

        /// <summary>
        /// Shown whenever a tip is on screen. It is hidden again by OnUIHandler and MaincityClose.
        /// </summary>
        [SerializeField]
        private GameObject LevelTipItem = null;
        [SerializeField]
        private GameObject LevelPanel = null;
        [SerializeField]
        private GameObject GuidePanel = null;
        /// <summary>
        /// Template for guide images. The first pooled image is this object itself, and later ones
        /// are copies of it, so DeleteSource must not destroy it.
        /// </summary>
        [SerializeField]
        private Image ImgPre = null;
        [SerializeField]
        private Text TextPre = null;

        [SerializeField]
        private Button NextBtn2 = null;

        /// <summary>
        /// Switched on in main-city mode and off in level mode.
        /// </summary>
        [SerializeField]
        private GameObject[] ContinueTips = null;
        /// <summary>
        /// Page dots. Each child must carry an Image, whose sprite SetPageItem swaps.
        /// </summary>
        [SerializeField]
        private GameObject PageItem = null; 
        [SerializeField]
        private Sprite SelectPage = null;
        [SerializeField]
        private Sprite UnSelectPage = null;
        /// <summary>
        /// Name-to-object table. levelOpen switches on the listed names, and OnUIHandler switches
        /// off every entry at the end of any step, whichever were shown.
        /// </summary>
        public guideObjItem[] guideObjs = null;
        protected event NoArgDelegate OnGuideComplete;
        protected event NoArgDelegate OnGuideCompleteMaincity;
        protected uiScene sceneType = uiScene.None;
        /// <summary>
        /// 0 ends a step on click, 1 on press-down and 2 on release. Any other value leaves NextBtn
        /// with no effect.
        /// </summary>
        protected int pauseEndType;

        /// <summary>
        /// Pools created lazily in SetUI. An inactive entry counts as free for reuse.
        /// </summary>
        protected List<Text> GuideTexts;
        protected List<Image> GuideImgs;

        private MaincityGuideData _curMGuideData;

        private float _lastClickTime;
        private float _tweenTime = 0.5f;

        protected override void OnStart()
        {
            base.OnStart();
            // Hides the guide panel and fires only the main-city callback, without clearing it. It
            // bypasses OnUIHandler, so the level callback and guide objects are left as they are.
            NextBtn2.onClick.AddListener(() =>
            {
                SetGuidePanel(false);
                if (this.OnGuideCompleteMaincity != null)
                {
                    this.OnGuideCompleteMaincity();
                }
            });
            // Handlers go through EventTriggerListener so that press and release can be told apart
            // from a click. Each handler checks pauseEndType, so only one of the three acts for a
            // given step.
            EventTriggerListener.Get(NextBtn.gameObject).onClick = OnNextBtnClick;
            EventTriggerListener.Get(NextBtn.gameObject).onDown = OnNextBtnDown;
            EventTriggerListener.Get(NextBtn.gameObject).onUp = OnNextBtnUp;
        }

        void OnNextBtnClick(GameObject go)
        {
            if (this.pauseEndType != 0) return;
            OnUIHandler();
        }

        void OnNextBtnDown(GameObject go)
        {
            if (this.pauseEndType != 1) return;
            OnUIHandler();
        }

        void OnNextBtnUp(GameObject go)
        {
            if (this.pauseEndType != 2) return;
            OnUIHandler();
        }

        /// <summary>
        /// Common end-of-step handler. The level callback is cleared before its call so it fires
        /// once and a next step that it opens keeps its own; the main-city callback is kept and
        /// may fire on every step until MaincityClose or close clears it.
        /// </summary>
        void OnUIHandler()
        {
            this.LevelTipItem.gameObject.SetActive(false);
            if (OnGuideComplete != null)
            {
                NoArgDelegate callBack = this.OnGuideComplete;
                this.OnGuideComplete = null;
                callBack();
            }

            if (this.OnGuideCompleteMaincity != null)
            {
                this.OnGuideCompleteMaincity();
            }

            // Hides every table entry, not only those named by the current step.
            if (guideObjs != null && guideObjs.Length > 0)
            {
                for (int i = 0; i < guideObjs.Length; i++)
                {
                    HideObj(guideObjs[i].name);
                }
            }
        }

        /// <summary>
        /// Expects obj[0] a Sprite, obj[1] the text, obj[2] a NoArgDelegate, obj[3] a boxed int end
        /// type and, optionally, obj[4] a GuideData. Wrong types in slots 0–2 just become null
        /// through "as".
        /// </summary>
        public virtual void levelOpen(params object[] obj)
        {
            base.open(obj);
            this.sceneType = uiScene.Level;
            this.SetLevelPanel(true);
            NextBtn.gameObject.GetComponent<TouchZone>().enabled = true;
            this.SetImg(obj[0] as Sprite);
            this.SetText(obj[1] as string);
            this.SetCallBack(obj[2] as NoArgDelegate);
            // Unboxing cast: a value that is not a boxed int throws here.
            this.pauseEndType = (int)obj[3];
            this.LevelTipItem.gameObject.SetActive(true);
            this.SetContinueTipsActive(false);
            if(PageItem != null)
            {
                PageItem.SetActive(false);
            }
            if (obj.Length >= 5)
            {
                // The guide objects are switched on after base.open, so the isOpen check in
                // ShowObj lets them through.
                this.SetGuideObjs(((GuideData)obj[4]).showObjs);
            }
        }

        /// <summary>
        /// Names with no table entry are ignored, and objects already active are left alone.
        /// </summary>
        private void SetGuideObjs(string[] objNames)
        {
            if (objNames != null && objNames.Length > 0)
            {
                for (int i = 0; i < objNames.Length; i++)
                {
                    ShowObj(objNames[i]);
                }
            }
        }

        /// <summary>
        /// Comparing with activeSelf first skips redundant SetActive calls. A panel that is not
        /// assigned is ignored.
        /// </summary>
        private void SetLevelPanel(bool value)
        {
            if (this.LevelPanel != null && this.LevelPanel.activeSelf != value)
            {
                this.LevelPanel.SetActive(value);
            }
        }
        private void SetGuidePanel(bool value)
        {
            if (this.GuidePanel != null && this.GuidePanel.activeSelf != value)
            {
                this.GuidePanel.SetActive(value);
            }
        }

        private void SetImg(Sprite vSprite)
        {
            if (this.ShowImg != null)
            {
                this.ShowImg.sprite = vSprite;
            }
        }
        private void SetText(string vContent)
        {
            if (this.ShowText != null)
            {
                this.ShowText.text = vContent;
            }
        }
        /// <summary>
        /// Only sets the callback when none is pending; OnUIHandler nulls it before calling it.
        /// </summary>
        private void SetCallBack(NoArgDelegate vCallBack)
        {
            if (this.OnGuideComplete == null)
            {
                this.OnGuideComplete = vCallBack;
            }
        }
        private void SetContinueTipsActive(bool value)
        {
            if(this.ContinueTips != null)
            {
                for(int i =0;i < this.ContinueTips.Length;i++)
                {
                    this.ContinueTips[i].SetActive(value);
                }
            }
        }
        /// <summary>
        /// Expects obj[0] a MaincityGuideData and obj[1] a NoArgDelegate. A second open before
        /// close keeps the first callback, because SetCallBackMainCity only fills an empty slot.
        /// </summary>
        public virtual void MaincityOpen(params object[] obj)
        {
            base.open(obj);
            this.sceneType = uiScene.Maincity;
            this.SetContinueTipsActive(true);
            this._curMGuideData = (MaincityGuideData)obj[0];
            this.SetCallBackMainCity(obj[1] as NoArgDelegate);
            this.SetUI();
            this._lastClickTime = Time.realtimeSinceStartup;
        }

        /// <summary>
        /// Index 0 hides the dots. Index n shows them and gives child n-1 the selected sprite: for
        /// example, index 2 with three children highlights child 1 and dims children 0 and 2.
        /// Nothing changes if either sprite is missing.
        /// </summary>
        private void SetPageItem(int index)
        {
            if (this.PageItem != null)
            {
                if (index == 0)
                {
                    this.PageItem.SetActive(false);
                }
                else
                {
                    if(this.SelectPage != null && this.UnSelectPage != null)
                    {
                        this.PageItem.SetActive(true);
                        for (int i = 0; i < this.PageItem.transform.childCount; i++)
                        {
                            if(i == index - 1)
                            {
                                this.PageItem.transform.GetChild(i).GetComponent<Image>().sprite = this.SelectPage;
                            }
                            else
                            {
                                this.PageItem.transform.GetChild(i).GetComponent<Image>().sprite = this.UnSelectPage;
                            }
                        }
                    }
                }
            }
        }

        private void SetUI()
        {
            if (this._curMGuideData == null) return;

            // Hiding all pooled items frees them for this step. Without it, the previous step's
            // items stay visible and this step's items are added on top, taking new copies when no
            // pooled item is inactive.
            if (this._curMGuideData.closeBeforImgs)
            {
                this.HideGuideImgs();
                this.HideGuideTexts();
            }
            // Main-city steps disable TouchZone on NextBtn, while levelOpen enables it.
            this.NextBtn.gameObject.GetComponent<TouchZone>().enabled = false;
            this.pauseEndType = this._curMGuideData.uiEndType;
            // An Img step uses only the level panel and localized text. A Guide step uses the
            // guide panel with pooled images and texts.
            if (this._curMGuideData.type == mainCityGuideType.Img)
            {
                this.SetLevelPanel(true);
                this.SetText(PersistentSingleton<LanguageManager>.Instance.getLanguage(this._curMGuideData.guideContent));
                this.LevelTipItem.gameObject.SetActive(true);
            }
            else if (this._curMGuideData.type == mainCityGuideType.Guide)
            {
                this.SetGuidePanel(true);
                if (this._curMGuideData.guideImgs != null && this._curMGuideData.guideImgs.Length > 0)
                {
                    if (this.GuideImgs == null) this.GuideImgs = new List<Image>();
                    for (int i = 0; i < this._curMGuideData.guideImgs.Length; i++)
                    {
                        Image item = null;
                        // Index i below the pool size means the pool may hold a free item, so it
                        // searches for any inactive entry. If every entry is active, item stays
                        // null and a new copy is made below.
                        if (i >= this.GuideImgs.Count)
                        {
                            item = CopyImage();
                        }
                        else
                        {
                            for (int itemIndex = 0; itemIndex < this.GuideImgs.Count; itemIndex++)
                            {
                                if (!this.GuideImgs[itemIndex].gameObject.activeSelf)
                                {
                                    item = this.GuideImgs[itemIndex];
                                    item.gameObject.SetActive(true);
                                    break;
                                }
                            }
                        }
                        if (item == null)
                        {
                            item = CopyImage();
                        }

                        if (item != null)
                        {
                            // A localized sprite path is preferred when languageDisplay is set,
                            // and otherwise the plain display path is used. The path is loaded
                            // from Resources.
                            GuideImgData gid = PersistentSingleton<ConfigManager>.Instance.getGuideImg(this._curMGuideData.guideImgs[i]);
                            string strSprite = string.Empty;
                            if (!string.IsNullOrEmpty(gid.languageDisplay))
                            {
                                strSprite = PersistentSingleton<LanguageManager>.Instance.getLanguage(gid.languageDisplay);
                            }
                            else
                            {
                                strSprite = gid.display;
                            }
                                               
                            if (!string.IsNullOrEmpty(strSprite))
                            {
                                item.sprite = Resources.Load(strSprite, typeof(Sprite)) as Sprite;
                            }
                            // Done after the sprite is assigned, so the size matches the new
                            // sprite.
                            item.SetNativeSize();
                            item.rectTransform.anchoredPosition = this._curMGuideData.SwithToVector3(gid.pos);

                            // Pops the item in from zero to full scale over 0.2 seconds.
                            if (gid.tweenSk)
                            {
                                TweenItem.ScaleTo(item.gameObject, new Vector3[2] { Vector3.zero, Vector3.one}, 0.2f);
                            }
                        }

                    }
                }
                if (this._curMGuideData.guideTips != null && this._curMGuideData.guideTips.Length > 0)
                {
                    if (this.GuideTexts == null) this.GuideTexts = new List<Text>();
                    for (int i = 0; i < this._curMGuideData.guideTips.Length; i++)
                    {
                        Text item = null;
                        if (i >= this.GuideTexts.Count)
                        {
                            item = CopyText();
                        }
                        else
                        {
                            for (int itemIndex = 0; itemIndex < this.GuideTexts.Count; itemIndex++)
                            {
                                if (!this.GuideTexts[itemIndex].gameObject.activeSelf)
                                {
                                    item = this.GuideTexts[itemIndex];
                                    item.gameObject.SetActive(true);
                                    break;
                                }
                            }
                        }
                        if (item == null)
                        {
                            item = CopyText();
                        }

                        if (item != null)
                        {
                            GuideTextData gid = PersistentSingleton<ConfigManager>.Instance.getGuideText(this._curMGuideData.guideTips[i]);
                            item.text = PersistentSingleton<LanguageManager>.Instance.getLanguage(gid.content);
                            item.rectTransform.anchoredPosition = this._curMGuideData.SwithToVector3(gid.pos);
                            // Width comes from config, and the current height is kept.
                            item.rectTransform.sizeDelta = new Vector2(gid.textWidth, item.rectTransform.sizeDelta.y);
                            // The offset of 3 maps config 0, 1 and 2 onto TextAnchor MiddleLeft,
                            // MiddleCenter and MiddleRight.
                            item.alignment = (TextAnchor)(gid.alignment + 3);

                            if (gid.tweenSk)
                            {
                                TweenItem.ScaleTo(item.gameObject, new Vector3[2] { Vector3.zero, Vector3.one }, 0.2f);
                            }

                            // Moves the text last among its siblings so that it draws above them.
                            item.rectTransform.SetAsLastSibling();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only deactivates; the pool is kept for reuse.
        /// </summary>
        private void HideGuideTexts()
        {
            if (this.GuideTexts == null || this.GuideTexts.Count == 0) return;

            for (int i = 0; i < this.GuideTexts.Count; i++)
            {
                this.GuideTexts[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Requires GuideTexts to be non-null, as SetUI ensures. The first call reuses TextPre
        /// itself, and later calls clone it under the same parent. It returns null when no template
        /// is set.
        /// </summary>
        private Text CopyText()
        {
            Text text = null;
            if (TextPre != null)
            {
                if (this.GuideTexts.Count == 0)
                {
                    text = TextPre;
                }
                else
                {
                    text = Instantiate(TextPre);
                    text.transform.SetParent(TextPre.transform.parent);
                    // SetParent keeps world scale by default, so the template's local scale is
                    // copied back explicitly.
                    text.transform.localScale = TextPre.transform.localScale;
                }
                this.GuideTexts.Add(text);
                text.gameObject.SetActive(true);
            }

            return text;
        }

        private void HideGuideImgs()
        {
            if (this.GuideImgs == null || this.GuideImgs.Count == 0) return;

            for (int i = 0; i < this.GuideImgs.Count; i++)
            {
                this.GuideImgs[i].gameObject.SetActive(false);
            }
        }

        private Image CopyImage()
        {
            Image image = null;
            if (ImgPre != null)
            {
                if (this.GuideImgs.Count == 0)
                {
                    image = ImgPre;
                }
                else
                {
                    image = Instantiate(ImgPre);
                    image.transform.SetParent(ImgPre.transform.parent);
                    image.transform.localScale = ImgPre.transform.localScale;
                }
                this.GuideImgs.Add(image);
                image.gameObject.SetActive(true);
            }

            return image;
        }

        /// <summary>
        /// Pooled copies are destroyed before the panels are hidden and the UI is closed. The level
        /// callback in OnGuideComplete is not cleared here.
        /// </summary>
        public virtual void MaincityClose()
        {
            this.DeleteSource();
            this.LevelTipItem.gameObject.SetActive(false);
            this.OnGuideCompleteMaincity = null;
            SetLevelPanel(false);
            SetGuidePanel(false);
            this.close();
            this._lastClickTime = 0;
        }

        private void SetCallBackMainCity(NoArgDelegate vCallBack)
        {
            if (this.OnGuideCompleteMaincity == null)
            {
                this.OnGuideCompleteMaincity = vCallBack;
            }
        }

        /// <summary>
        /// Also clears the main-city callback, so a later MaincityOpen can set a new one.
        /// </summary>
        public override void close()
        {
            base.close();
            this.sceneType = uiScene.None;
            this.OnGuideCompleteMaincity = null;
        }

        /// <summary>
        /// Destroys every pooled copy except the templates and then empties both lists. The next
        /// Guide step therefore starts from the templates again.
        /// </summary>
        private void DeleteSource()
        {
            if (this.GuideTexts != null && this.GuideTexts.Count > 0)
            {
                for (int i = 0; i < this.GuideTexts.Count; i++)
                {
                    if (this.GuideTexts[i] != this.TextPre)
                    {
                        Destroy(this.GuideTexts[i].gameObject);
                    }
                }
                this.GuideTexts.Clear();
            }

            if (this.GuideImgs != null && this.GuideImgs.Count > 0)
            {
                for (int i = 0; i < this.GuideImgs.Count; i++)
                {
                    if (this.GuideImgs[i] != this.ImgPre)
                    {
                        Destroy(this.GuideImgs[i].gameObject);
                    }
                }
                this.GuideImgs.Clear();
            }
        }

        public override string UIName
        {
            get
            {
                return "GuideUI";
            }
        }


        /// <summary>
        /// Does nothing while the UI is not open, when the name has no entry, or when the object is
        /// already active.
        /// </summary>
        private void ShowObj(string objName)
        {
            if (!this.isOpen) return;

            GameObject obj = GetObjByName(objName);
            if (obj == null || obj.activeSelf) return;
            obj.SetActive(true);
        }

    
        /// <summary>
        /// Returns the first entry whose name matches, or null when none matches.
        /// </summary>
        private GameObject GetObjByName(string name)
        {
            GameObject obj = null;
            if (guideObjs != null && guideObjs.Length > 0)
            {
                for (int i = 0; i < guideObjs.Length; i++)
                {
                    if (guideObjs[i].name == name)
                    {
                        obj = guideObjs[i].obj;
                        break;
                    }
                }
            }
            return obj;
        }

    
        private void HideObj(string objName)
        {
            if (!this.isOpen) return;

            GameObject obj = GetObjByName(objName);
            if (obj == null || !obj.activeSelf) return;
            obj.SetActive(false);
        }
    }

    /// <summary>
    /// Serializable so that the name-to-object table can be filled in the Inspector.
    /// </summary>
    [System.Serializable]
    public class guideObjItem
    {
        public string name;
        public GameObject obj;
    }
}
