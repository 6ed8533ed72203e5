/*
 * Plays a splash sequence. Start hides every logo and shows the first; Update then steps through
 * them one at a time, moving on after each logo's own logoTime. It also shows a startup text and
 * replaces it with each string sent on the ResUpdate event until the object is destroyed.
 */
using UnityEngine;
using MoreMountains.Tools;
using UnityEngine.UI;

namespace NORDEREN
{
    public class LogoUI : MonoBehaviour
    {
        public Text info;
        public LogoItem[] logos;
        private float currentLogoTime = 0;
        private int currentLogoIndex = 0;

        /// <summary>
        /// 开始函数
        /// </summary>
        void Start()
        {
            info.text = PersistentSingleton<LanguageManager>.Instance.getLanguage("AppStartDes6");
            MMEventManager.StartListeningStringEvent(Event.ResUpdate, OnUpdateEvent);
            for (int i = 0; i < logos.Length; i++)
            {
                logos[i].gameObject.SetActive(false);
            }
            currentLogoIndex = 0;
            logos[currentLogoIndex].gameObject.SetActive(true);
        }

        void OnUpdateEvent(string message)
        {
            info.text = message;
        }

        /// <summary>
        /// 销毁时调用
        /// </summary>
        void OnDestroy()
        {
            MMEventManager.StopListeningStringEvent(Event.ResUpdate, OnUpdateEvent);
        }

        /// <summary>
        /// 帧间刷新
        /// </summary>
        void Update()
        {
            // The last logo has no successor, so once it is reached it stays shown and the timer
            // stops. For example, three logos with times 2 and 3 show logo 0 for 2 s, logo 1 for 3
            // s, and then logo 2 for good.
            if (currentLogoIndex < logos.Length - 1)
            {
                currentLogoTime += Time.deltaTime;
                if (currentLogoTime >= logos[currentLogoIndex].logoTime)
                {
                    logos[currentLogoIndex].gameObject.SetActive(false);
                    currentLogoIndex++;
                    // The timer restarts from zero, and any time past the threshold is dropped.
                    currentLogoTime = 0;
                    logos[currentLogoIndex].gameObject.SetActive(true);
                }
            }
        }

    }
}
