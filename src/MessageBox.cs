/*
 * Shows one message box and queues later messages behind it. Show either loads a new box, first
 * storing content, type, tag and callbacks in static fields that OnEnable and Start read, or, when
 * a box is already found, appends a ShowObject to the static list. Sure and cancel clicks run the
 * current callback, then show the next queued entry or destroy the box. RemoveByTag drops queued
 * entries and may set showNext so that Update advances on the next frame. All of this state is
 * static, so it outlives each box instance.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

namespace NORDEREN
{
    public class MessageBoxTag{
        public const string LOADING = "loading";
        public const string NET_MESSAGE = "net_message";
    }

    public class MessageBox : MonoBehaviour
    {
        /// <summary>
        /// Normal shows only confirmBtn, Confirm shows sureBtn and cancelBtn, and None shows no
        /// button at all.
        /// </summary>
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
        /// The type and callbacks of the message on screen are static, so Show can set them before
        /// a box instance exists.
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
        /// Tag of the message on screen, which RemoveByTag checks.
        /// </summary>
        private static string currentTag = string.Empty;
        /// <summary>
        /// Set by RemoveByTag and by a sure click whose callback queued a message, and consumed
        /// once by Update.
        /// </summary>
        private static bool showNext = false;
        /// <summary>
        /// Show sets this, and each path that destroys the box clears it.
        /// </summary>
        private static bool isShow = false;
        /// <summary>
        /// The queue is first in, first out: index 0 is the next message shown.
        /// </summary>
        private static List<ShowObject> list = new List<ShowObject>(5);

        /// <summary>
        /// OnEnable runs before Start, so a newly loaded box sets its buttons from the currentType
        /// that Show has already stored.
        /// </summary>
        void OnEnable(){
            ShowByType();
        }

        void Start()
        {
            sureBtn.onClick.AddListener(SureBtnClick);
            cancelBtn.onClick.AddListener(CancelBtnClick);
            confirmBtn.onClick.AddListener(SureBtnClick);
            // Only the first message gets its text here; later ones write contentLabel directly.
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
            // Removing from the end keeps indices valid. Update is asked to advance (to the next
            // queued message, or to close the box) only when the message shown carries the tag.
            bool tShowNext = currentTag.Equals(tag);
            if(list.Count > 0)
            {
                for(int i = list.Count - 1; i >= 0; i--)
                {
                    if(list[i].tag.Equals(tag)){
                        list.RemoveAt(i);
                    }
                }
            }
            // Example: a "loading" box is showing with one "net_message" entry queued.
            // RemoveByTag("loading") keeps the queued entry and sets showNext, so Update shows it
            // next frame. RemoveByTag("net_message") removes the entry and leaves the box showing.
            showNext = tShowNext;
        }

        private void SureBtnClick()
        {
            // With messages queued, the sure callback of the message just confirmed runs, then the
            // next one is shown with its own callbacks, which wait for its answer.
            if(list.Count > 0){
                if (sureDoSomething != null)
                {
                    sureDoSomething();
                    sureDoSomething = null;
                }
                ShowObject obj = list[0];
                contentLabel.text = obj.content;
                currentType = obj.showType;
                currentTag = obj.tag;
                ShowByType();
                sureDoSomething = obj.sureCallback;
                cancelDoSomething = obj.cancelCallback;
                // The entry is removed only after it has been copied into the box.
                list.RemoveAt(0);
            }
            else{
                if(sureDoSomething != null)
                {
                    sureDoSomething();
                    sureDoSomething = null;
                }
                // The count is checked again because the callback can call Show while this box is
                // still up, which queues a message. showNext then makes Update show that message
                // instead of the box being destroyed.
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
                // As on the sure path, the cancel callback of the message just answered runs
                // first; a message it queues goes behind the next one, which is then shown.
                if (cancelDoSomething != null)
                {
                    cancelDoSomething();
                    cancelDoSomething = null;
                }
                ShowObject obj = list[0];
                contentLabel.text = obj.content;
                currentType = obj.showType;
                currentTag = obj.tag;
                ShowByType();
                sureDoSomething = obj.sureCallback;
                cancelDoSomething = obj.cancelCallback;
                list.RemoveAt(0);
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
            // Looking up the Unity tag "MessageBox" decides between creating a new box and queuing
            // behind the one showing.
            GameObject obj = GameObject.FindGameObjectWithTag("MessageBox");
            // The banner is removed on every call, including calls whose message is only queued.
            PersistentSingleton<AdmobManager>.Instance.RemoveBanner();
            if (obj == null)
            {
                // The static fields are filled before Load, so they are already set whenever the
                // new box's OnEnable and Start read them.
                showNext = false;
                content = contentLebel;
                currentType = type;
                currentTag = tag;
                GameObject target = PersistentSingleton<ResManager>.Instance.Load("UI/MessageBox");
                target.GetComponent<RectTransform>().SetParent(UIManager.Instance().transform);
                target.GetComponent<RectTransform>().localScale = Vector3.one;
                // Zero offsets put the box's edges on its anchors, fitting it to the anchor
                // rectangle under the UI root.
                target.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
                target.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                sureDoSomething = sureCallback;
                cancelDoSomething = cancelCallback;
            }
            else
            {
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
            // This is set on both paths.
            isShow = true;  
        }

        /// <summary>
        /// 帧间刷新
        /// </summary>
        void Update()
        {
            // Each request to advance is handled once, showing the next queued message or closing
            // the box when none is left.
            if(showNext)
            {
                showNext = false;
                if(list.Count > 0){
                    ShowObject obj = list[0];
                    contentLabel.text = obj.content;
                    currentType = obj.showType;
                    currentTag = obj.tag;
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
