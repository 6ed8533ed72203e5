/*
 * Drives the settings screen. OnStart wraps the sound, music, quality and language buttons in
 * small state helpers, wires their clicks and shows each button's stored state from the game
 * manager's setup record. A click writes the new value into that record and passes it to the
 * matching sound, quality or language manager, then redraws the button. Within this class the
 * record is saved only when the screen goes back to the main UI. The settings panel and the
 * language panel are switched as a pair, so one shows while the other hides; changeBtn keeps an
 * on/off state and changesBtn a three-way index, each swapping the sprite and a localized label.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using UnityEngine.Events;

namespace NORDEREN
{
    public class SetupUI : BaseUI
    {
        [SerializeField]
        private Button _languageReturnBtn;

        [SerializeField]
        private Button _homeBtn;

        [SerializeField]
        private Button _languageBtn;

        [SerializeField]
        private Button _soundBtn;

        [SerializeField]
        private Button _musicBtn;

        [SerializeField]
        private Button _batteryBtn;

        [SerializeField]
        private Button _contactusBtn;

        [SerializeField]
        private GameObject _setupPanel;

        [SerializeField]
        private GameObject _languagePanel;

        [SerializeField]
        private Button[] _languageBtns;

        public Sprite _setOnSprite;

        public Sprite _setOffSprite;

        public Sprite _languageOnSprite;

        public Sprite _languageOffSprite;

        /// <summary>
        /// Created in OnStart only while still null, so a later OnStart keeps a helper whose isOn
        /// is already set.
        /// </summary>
        private changeBtn soundCBtn = null;

        private changeBtn musicCBtn = null;

        /// <summary>
        /// Three-state helper for the quality setting; OnBatteryBtnClick cycles its index through
        /// 0, 1 and 2.
        /// </summary>
        private changesBtn batteryCBtn = null;

        /// <summary>
        /// One helper per entry of _languageBtns, in the same order, so a helper's position is the
        /// language index compared with setup.languageIndex; the array is only allocated when
        /// _languageBtns has entries.
        /// </summary>
        private changeBtn[] languageCBtns = null;

        /// <summary>
        /// Refreshed each time the language panel goes from hidden to shown.
        /// </summary>
        public UICenterOnChild languangeUICenter;
        /// <summary>
        /// Set to "ID:" followed by the player's pid on every open.
        /// </summary>
        public Text IDLable;


        /// <summary>
        /// The helpers must exist before the state calls at the end, which read their fields; each
        /// label is the Text found under its button, and "On"/"Off" are keys looked up with
        /// getLanguage, not shown text.
        /// </summary>
        protected override void OnStart()
        {
            if (soundCBtn == null)
            {
                soundCBtn = new changeBtn(_soundBtn, _setOnSprite, _setOffSprite,
                    _soundBtn.GetComponentInChildren<Text>(), "On", "Off");
            }

            if (musicCBtn == null)
            {
                musicCBtn = new changeBtn(_musicBtn, _setOnSprite, _setOffSprite,
                    _musicBtn.GetComponentInChildren<Text>(), "On", "Off");
            }

            if (batteryCBtn == null)
            {
                batteryCBtn = new changesBtn(_batteryBtn, new Sprite[] { _setOnSprite, _setOnSprite,  _setOnSprite },
                    _batteryBtn.GetComponentInChildren<Text>(), new string[] { "Middle", "Low", "High" });
            }

            if (languageCBtns == null)
            {
                if (_languageBtns.Length > 0)
                {
                    languageCBtns = new changeBtn[_languageBtns.Length];
                }
                
            }

            // Starts with the settings panel shown and the language list hidden.
            setPanelActive(true);
            languagePanelActive(false);

            _languageReturnBtn.onClick.AddListener(OnLanguageReturnBtnClick);
            _homeBtn.onClick.AddListener(OnHomeBtnClick);
            _languageBtn.onClick.AddListener(OnLanguageBtnClick);
            _soundBtn.onClick.AddListener(OnSoundBtnClick);
            _musicBtn.onClick.AddListener(OnMusicBtnClick);
            _batteryBtn.onClick.AddListener(OnBatteryBtnClick);
            _contactusBtn.onClick.AddListener(OnConnactUsClick);

            RefreshLanguageBtnText();

            for (int i = 0; i < _languageBtns.Length; i++)
            {
                // Copying i gives each lambda its own value; a for loop shares one variable, so
                // capturing i would leave every handler with the loop's final count.
                int index = i;
                _languageBtns[i].onClick.AddListener(() =>
                {

                    // Picking a language applies it, stores the index in setup, notifies the game
                    // manager, redraws the helpers and then returns to the main UI, which saves
                    // setup.
                    PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
                    PersistentSingleton<LanguageManager>.Instance.setLanguageBySetting(index);
                    PersistentSingleton<GameManager>.Instance.setup.languageIndex = index;
                    PersistentSingleton<GameManager>.Instance.OnChangeLanguage();
                    OnChooseLanguageBtn();
                    OnHomeBtnClick();

                });

                if (languageCBtns[i] == null)
                {
                    languageCBtns[i] = new changeBtn(_languageBtns[i], _languageOnSprite, _languageOffSprite);
                }

                // Only the button whose position equals the stored languageIndex gets the on
                // sprite; with index 2 stored, the third button is lit and the rest are off.
                languageCBtns[i].SetBtnState(PersistentSingleton<GameManager>.Instance.setup.languageIndex == index);
            }

            // State comes from the saved setup, not from the helpers' defaults of false and 0.
            soundCBtn.SetBtnState(PersistentSingleton<GameManager>.Instance.setup.soundOn);
            musicCBtn.SetBtnState(PersistentSingleton<GameManager>.Instance.setup.musicOn);
            batteryCBtn.SetBtnState(PersistentSingleton<GameManager>.Instance.setup.quality);
        }


        //语言选择好关闭回调
        private void OnChooseLanguageBtn()
        {
            //刷新按钮上的文本
            RefreshSoundAndMusic();
            RefreshLanguageCBtns();
        }

        private void RefreshSoundAndMusic()
        {
            // Re-applying the current state redraws each label, since SetBtnState looks its key up
            // again in the newly chosen language.
            soundCBtn.SetBtnState(soundCBtn.isOn);
            musicCBtn.SetBtnState(musicCBtn.isOn);
            batteryCBtn.SetBtnState(PersistentSingleton<GameManager>.Instance.setup.quality);
        }

        private void RefreshLanguageCBtns()
        {
            for (int i = 0; i < languageCBtns.Length; i++)
            {
                languageCBtns[i].SetBtnState(PersistentSingleton<GameManager>.Instance.setup.languageIndex == i);
            }
        }

        /// <summary>
        /// After the base relabeling, the language button's own text is set again.
        /// </summary>
        public override void changeLanguageAuto()
        {
            base.changeLanguageAuto();
            RefreshLanguageBtnText();
        }

        private void RefreshLanguageBtnText()
        {
            if (_languageBtn != null)
            {
                // The text changes only while the button itself is active; an inactive button
                // keeps its old label until the next refresh.
                if (_languageBtn.gameObject.activeSelf)
                {
                    _languageBtn.GetComponentInChildren<Text>().text = PersistentSingleton<LanguageManager>.Instance.getLanguage("Language");
                }
            }
        }
        //选择语言
        private void OnLanguageBtnClick()
        {
            PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
            //打开语言选择页面
            languagePanelActive(true);
            setPanelActive(false);

        }



        /// <summary>
        /// 图形质量
        /// </summary>
        private void OnBatteryBtnClick()
        {
            PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
            // Quality cycles 0 → 1 → 2 → 0; index 2 becomes (2 + 1) % 3 = 0. With the label order
            // set in OnStart, that reads Middle → Low → High → Middle.
            var index = batteryCBtn.index;
            index = (index + 1) % 3;
            PersistentSingleton<GameManager>.Instance.setup.quality = index;
            PersistentSingleton<QulityManager>.Instance.SetQuality(index);
            batteryCBtn.SetBtnState(index);
        }

        /// <summary>
        /// 音效
        /// </summary>
        private void OnSoundBtnClick()
        {

            PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
            // The new state is the opposite of what the helper shows, so the helper must already
            // hold the saved state for the first click to flip the right way.
            bool soundOn = !soundCBtn.isOn;
            PersistentSingleton<GameManager>.Instance.setup.soundOn = soundOn;
            PersistentSingleton<SoundManager>.Instance.SetSoundOn(soundOn);
            soundCBtn.SetBtnState(soundOn);
        }

        /// <summary>
        /// 联系我们
        /// </summary>
        private void OnConnactUsClick()
        {
            PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
            // The address is itself a language entry, so each language can open its own page.
            Application.OpenURL(PersistentSingleton<LanguageManager>.Instance.getLanguage("Contactus_web"));
        }

        /// <summary>
        /// 音乐
        /// </summary>
        private void OnMusicBtnClick()
        {
            PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
            bool musicOn = !musicCBtn.isOn;
            PersistentSingleton<GameManager>.Instance.setup.musicOn = musicOn;
            PersistentSingleton<SoundManager>.Instance.SetMusicOn(musicOn);
            musicCBtn.SetBtnState(musicOn);
        }

        /// <summary>
        /// 回家
        /// </summary>
        private void OnHomeBtnClick()
        {
            // The main UI opens before this screen closes, and setup is saved last; the close
            // button and every language pick also end here.
            PersistentSingleton<CommonSound>.Instance.PlayUIBackSound();
            UIManager ui = UIManager.Instance();
            ui.open("MainUI");
            ui.close(UIName);
            PersistentSingleton<GameManager>.Instance.setup.Save();
        }

        /// <summary>
        /// 语言返回按钮点击
        /// </summary>
        private void OnLanguageReturnBtnClick()
        {
            PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
            setPanelActive(true);
            languagePanelActive(false);

        }

        /// <summary>
        /// Every open resets to the settings panel and plays a 0.5 s scale animation on five of the
        /// buttons.
        /// </summary>
        public override void open(object[] obj = null)
        {
            base.open(obj);
            setPanelActive(true);
            languagePanelActive(false);
            Utils.ScaleTo(_homeBtn.gameObject, 0.5f);
            Utils.ScaleTo(_languageBtn.gameObject, 0.5f);
            Utils.ScaleTo(_soundBtn.gameObject, 0.5f);
            Utils.ScaleTo(_musicBtn.gameObject, 0.5f);
            Utils.ScaleTo(_batteryBtn.gameObject, 0.5f);
            IDLable.text = "ID:" + PersistentSingleton<GameManager>.Instance.player.pid;
        }



        /// <summary>
        /// 设置页面显隐
        /// </summary>
        private void setPanelActive(bool flag)
        {
            if (_setupPanel != null)
            {
                // Compares with activeSelf first, so SetActive runs only on a real change.
                if (_setupPanel.activeSelf != flag)
                {
                    _setupPanel.SetActive(flag);
                }
            }

        }

        /// <summary>
        /// 语言选择页面显隐
        /// </summary>
        private void languagePanelActive(bool flag)
        {
            if (_languagePanel != null)
            {
                if (_languagePanel.activeSelf != flag)
                {
                    _languagePanel.SetActive(flag);
                    // Refresh runs only when the panel goes from hidden to shown, so centering is
                    // worked out against the visible list.
                    if (flag)
                    {
                        languangeUICenter.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// The close button acts as the home button: back sound, main UI, then save.
        /// </summary>
        protected override void onCloseBtnClick()
        {
            OnHomeBtnClick();
        }

        public override void close()
        {
            base.close();
        }

        public override string UIName
        {
            get
            {
                return "SetupUI";
            }
        }
    }

    /// <summary>
    /// Multi-state button: index picks both the sprite from Imgs and the language key from
    /// Langugages, so both arrays need an entry for every index used (three for quality).
    /// </summary>
    public class changesBtn
    {
        public int index = 0;
        public Button btn;
        public Text text;
        public Sprite[] Imgs;
        public string[] Langugages;

        public changesBtn(Button vBtn, Sprite[] vImgs, Text vText, string[] vLangugages)
        {
            index = 0;
            btn = vBtn;
            Imgs= vImgs;
            Langugages= vLangugages;
            text = vText;
        }

        /// <summary>
        /// index must lie within both arrays; the sprite is always set, the label only when a Text
        /// was given.
        /// </summary>
        public void SetBtnState(int index)
        {
            this.index = index;
            btn.image.sprite = Imgs[index];
            if (text != null)
            {
                text.text = PersistentSingleton<LanguageManager>.Instance.getLanguage(Langugages[index]);
            }
        }
    }

    /// <summary>
    /// Two-state button; the text and the keys default to null, as for the language buttons, which
    /// then change only their sprite.
    /// </summary>
    public class changeBtn
    {
        public bool isOn = false;
        public Button btn;
        public Text text;
        public Sprite onImg;
        public Sprite offImg;

        public string onLangugage;
        public string offLanguage;


        public changeBtn(Button vBtn, Sprite vOn, Sprite vOff, Text vText=null, string vOnLag=null, string vOffLag = null)
        {
            isOn = false;
            btn = vBtn;
            onImg = vOn;
            offImg = vOff;
            text = vText;
            onLangugage = vOnLag;
            offLanguage = vOffLag;
        }

        /// <summary>
        /// isOn is stored first, so the sprite and the label key chosen below both follow the new
        /// state.
        /// </summary>
        public void SetBtnState(bool flag)
        {
            isOn = flag;
            btn.image.sprite = isOn ? onImg : offImg;

            if (text != null)
            {
                text.text= PersistentSingleton<LanguageManager>.Instance.getLanguage(isOn? onLangugage: offLanguage);
            }
        }
    }
}
