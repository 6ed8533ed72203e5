using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

namespace NORDEREN
{
    /// <summary>
    /// Tags let queued messages be removed as a group by RemoveByTag.
    /// </summary>
    public class MessageBoxTag{
        public const string LOADING = "loading";
        public const string NET_MESSAGE = "net_message";
    }

    public class MessageBox : MonoBehaviour
    {
        public enum ShowType
        {
            Normal,
            Confirm,
            None
        }

        [SerializeField] private Text contentLabel;
        /// <summary>
        /// 确认按钮
        /// </summary>
        [SerializeField] private Button sureBtn;
        /// <summary>
        /// 确认关闭按钮
        /// </summary>
        [SerializeField] private Button confirmBtn = null;
        /// <summary>
        /// 取消按钮
        /// </summary>
        [SerializeField] private Button cancelBtn;

        /// <summary>
        /// State is static because Show runs before the prefab instance exists; the instance reads
        /// it in Start and OnEnable.
        /// </summary>
        private static ShowType currentType;

        private static UnityEngine.Events.UnityAction sureDoSomething;

        private static UnityEngine.Events.UnityAction cancelDoSomething;

        class ShowObject{
            public string content;
            public ShowType showType;
            public UnityEngine.Events.UnityAction sureCallback;
            public UnityEngine.Events.UnityAction cancelCallback;
            public string tag;
        }

        private static string content = string.Empty;
        /// <summary>
        /// Set by RemoveByTag or SureBtnClick and consumed in Update, which then shows the next
        /// queued message or destroys the box.
        /// </summary>
        private static bool showNext = false;
        private static bool isShow = false;
        /// <summary>
        /// Queue of messages waiting behind the one on screen; only filled while a MessageBox
        /// object exists and is active.
        /// </summary>
        private static List<ShowObject> list = new List<ShowObject>(5);

        void OnEnable(){
            // Button layout is chosen from currentType, which Show sets before loading the prefab.
            ShowByType();
        }

        void Start()
        {
            sureBtn.onClick.AddListener(SureBtnClick);
            cancelBtn.onClick.AddListener(CancelBtnClick);
            confirmBtn.onClick.AddListener(SureBtnClick);
            contentLabel.text = content;
        }

        private void ShowByType()
        {
            if (currentType == ShowType.Normal)
            {
                confirmBtn.gameObject.SetActive(true);
                sureBtn.gameObject.SetActive(false);
                cancelBtn.gameObject.SetActive(false);
            }
            else if (currentType == ShowType.Confirm)
            {
                cancelBtn.gameObject.SetActive(true);
                sureBtn.gameObject.SetActive(true);
                confirmBtn.gameObject.SetActive(false);
            }
            else if(currentType == ShowType.None){
                sureBtn.gameObject.SetActive(false);
                cancelBtn.gameObject.SetActive(false);
                confirmBtn.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 删除带有某tag的msg
        /// </summary>
        public static void RemoveByTag(string tag){
            // Removing from the end keeps indices valid. With an empty queue it still asks Update
            // to advance, which then closes the box, so a tag with nothing queued closes whatever
            // is shown.
            bool tShowNext = false;
            if(list.Count > 0)
            {
                for(int i = list.Count - 1; i >= 0; i--)
                {
                    // A message queued without a tag has an empty tag and only matches an empty
                    // tag argument.
                    if(list[i].tag.Equals(tag)){
                        list.RemoveAt(i);
                        tShowNext = true;
                    }
                }
            }
            else{
                tShowNext = true;
            }
            showNext = tShowNext;
        }

        private void SureBtnClick()
        {
            // With messages queued, the next one is shown and its own sure callback runs at once;
            // the callback of the message just confirmed does not run.
            if(list.Count > 0){
                ShowObject obj = list[0];
                contentLabel.text = obj.content;
                currentType = obj.showType;
                ShowByType();
                sureDoSomething = obj.sureCallback;
                cancelDoSomething = obj.cancelCallback;
                if (sureDoSomething != null)
                {
                    sureDoSomething();
                    sureDoSomething = null;
                }
                list.RemoveAt(0);
            }
            else{
                if(sureDoSomething != null)
                {
                    sureDoSomething();
                    sureDoSomething = null;
                }
                if(list.Count <= 0)
                {
                    Destroy(this.gameObject);
                    isShow = false;
                }
                else
                {
                    showNext = true;
                }
            }
        }

        private void CancelBtnClick()
        {
            if (list.Count > 0)
            {
                ShowObject obj = list[0];
                contentLabel.text = obj.content;
                currentType = obj.showType;
                ShowByType();
                sureDoSomething = obj.sureCallback;
                cancelDoSomething = obj.cancelCallback;
                // Unlike the sure path, the entry is dequeued before its cancel callback runs, so
                // a callback that queues a new message is not removed by it.
                list.RemoveAt(0);
                if (cancelDoSomething != null)
                {
                    cancelDoSomething();
                    cancelDoSomething = null;
                }
            }
            else
            {
                if (cancelDoSomething != null)
                {
                    cancelDoSomething();
                    cancelDoSomething = null;
                }
                isShow = false;
                Destroy(this.gameObject);
            }
        }

        /// <summary>
        /// 显示消息框
        /// </summary>
        /// <param name="contentLebel"></param>
        /// <param name="type"></param>
        /// <param name="sureCallback"></param>
        /// <param name="cancelCallback"></param>
        public static void Show(string contentLebel, ShowType type = ShowType.Normal, UnityEngine.Events.UnityAction sureCallback = null, UnityEngine.Events.UnityAction cancelCallback = null, string tag = "")
        {
            GameObject obj = GameObject.FindGameObjectWithTag("MessageBox");
            // Any banner is removed whenever a message is shown, whether it is displayed now or
            // queued.
            PersistentSingleton<AdmobManager>.Instance.RemoveBanner();
            if (obj == null)
            {
                // No box exists: this message is shown directly and never enters the queue.
                showNext = false;
                content = contentLebel;
                currentType = type;
                // The loaded box is stretched to fill the UIManager object with unit scale.
                GameObject target = PersistentSingleton<ResManager>.Instance.Load("UI/MessageBox");
                target.GetComponent<RectTransform>().SetParent(UIManager.Instance().transform);
                target.GetComponent<RectTransform>().localScale = Vector3.one;
                target.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
                target.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                sureDoSomething = sureCallback;
                cancelDoSomething = cancelCallback;
            }
            else
            {
                // If a MessageBox-tagged object exists but is inactive, the message is silently
                // dropped.
                if(obj.activeSelf){
                    ShowObject vObject = new ShowObject();
                    vObject.content = contentLebel;
                    vObject.showType = type;
                    vObject.sureCallback = sureCallback;
                    vObject.cancelCallback = cancelCallback;
                    vObject.tag = tag;
                    list.Add(vObject);
                }
            }
            isShow = true;  
        }

        /// <summary>
        /// 帧间刷新
        /// </summary>
        void Update()
        {
            if(showNext)
            {
                showNext = false;
                if(list.Count > 0){
                    ShowObject obj = list[0];
                    contentLabel.text = obj.content;
                    currentType = obj.showType;
                    ShowByType();
                    sureDoSomething = obj.sureCallback;
                    cancelDoSomething = obj.cancelCallback;
                    list.RemoveAt(0); 
                }
                else
                {
                    isShow = false;
                    Destroy(this.gameObject);
                }
            }
        }
    }

}
