/*
 * Runs the login screen. OnStart wires the login, save-wipe, bind and unbind buttons, then shows
 * exactly one of the bind and unbind buttons according to LoginManager's bind state. While the
 * screen is open it listens for the BindAccount and UnBindAccount events, so the pair flips when
 * the state changes. close removes those listeners, so every open needs a matching close.
 */
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace NORDEREN
{
    public class LoginUI : BaseUI
    {
        [SerializeField] private Button _loginBtn;
        [SerializeField] private Button _deleteBtn;
        public Button _fbBtn;
        public Button _ufbBtn;

        public Button SnapshotBtn;

        public Texture2D snapShot2D;

        /// <summary>
        /// 开始函数
        /// </summary>
        protected override void OnStart() 
        {
            _loginBtn.onClick.AddListener(onLoginBtnClick);
            // The save-wipe notice uses the None type, which hides every button, so the box gives
            // the player no way to close it.
            _deleteBtn.onClick.AddListener(
                () => 
                {
                    QuickSave.CleanAllSave();
                    MessageBox.Show(PersistentSingleton<LanguageManager>.Instance.getLanguage("MessageTip9"), MessageBox.ShowType.None);
                });

            _fbBtn.onClick.AddListener(
                () =>
                {
                    PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
                    // The LOADING tag lets RemoveByTag(MessageBoxTag.LOADING) take this waiting
                    // box down, which matters because its None type shows no button.
                    MessageBox.Show(PersistentSingleton<LanguageManager>.Instance.getLanguage("Waiting"), MessageBox.ShowType.None, null, null, MessageBoxTag.LOADING);
                    PersistentSingleton<FaceBookManager>.Instance.Login();

                });

            _ufbBtn.onClick.AddListener(
                () =>
                { 
                    PersistentSingleton<CommonSound>.Instance.PlayUIBackSound();
                    OnUnbindBtnClick();
                });

            SnapshotBtn.onClick.AddListener(
                () =>
                { 
                });

            // OnBind hides the bind button and shows unbind, and OnUnBind does the reverse, so
            // exactly one of the two is visible.
            if (LoginManager.Instance.hasBindFB())
            {
                OnBind();
            }
            else
            {
                OnUnBind();
            }
        }

        void OnUnbindBtnClick()
        {
            // Unbinding only sends the request. The buttons switch when the UnBindAccount event
            // reaches OnUnBind, which happens only while this screen is open and listening.
            PersistentSingleton<NetManager>.Instance.sendUnBindMessage();
        }
		

        void OnBind()
        {
            _fbBtn.gameObject.SetActive(false);
            _ufbBtn.gameObject.SetActive(true);
        }

        void OnUnBind()
        {
            _fbBtn.gameObject.SetActive(true);
            _ufbBtn.gameObject.SetActive(false);
        }
        /// <summary>
        /// uiname
        /// </summary>
        public override string UIName
        {
            get
            {
                return "LoginUI";
            }
        }

        /// <summary>
        /// 初始化视图
        /// </summary>
        public override void open(object[] obj = null)
        {
            base.open(obj);

            // Each open adds these listeners and close removes them, so the two calls must stay
            // paired or one event would run the handler more than once.
            MMEventManager.StartListening(Event.BindAccount, OnBind);
            MMEventManager.StartListening(Event.UnBindAccount, OnUnBind);

            // Both buttons are set from the current bind state on each open, as in OnStart.
            if (LoginManager.Instance.hasBindFB())
            {
                OnBind();
            }
            else
            {
                OnUnBind();
            }
        }

        public override void close()
        {
            base.close();

            MMEventManager.StopListening(Event.BindAccount, OnBind);
            MMEventManager.StopListening(Event.UnBindAccount, OnUnBind);
        }

        /// <summary>
        /// 登录游戏
        /// </summary>
        void onLoginBtnClick()
        {
            PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
            // The click sound plays before the login starts.
            LoginManager.Instance.LoginGame();
        }

        /// <summary>
        /// 帧间刷新
        /// </summary>
        void Update()
        {
        }
    }
}
