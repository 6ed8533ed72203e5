/*
 * A confirmation window with a title, an indented body and up to three buttons, each bound to a
 * caller-supplied action. Open fills the texts and buttons, and Close closes and destroys the
 * window.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NORDEREN
{
    public class HintWin : BaseUI
    {
        [SerializeField]
        private Text titile = null;		
        [SerializeField]
        private Text content = null;		
        [SerializeField]
        private Button btnL = null;	
        [SerializeField]
        private Text btnLName = null;
        [SerializeField]
        private Button btnM = null;	
        [SerializeField]
        private Text btnMName = null;
        [SerializeField]
        private Button btnR = null;	
        [SerializeField]
        private Text btnRName = null;

        protected ShadowText _titleSText;
        protected ShadowText _contentSText;

        /// <summary>
        /// The ShadowText wrappers are built here, so OnAwake must run before Open.
        /// </summary>
        protected override void OnAwake()
        {
            _titleSText = new ShadowText(this.titile);
            _contentSText = new ShadowText(this.content);
        }

        /// <summary>
        /// The first callback always goes on the right button. The second and third go on the
        /// middle and left buttons, and a button is hidden when its callback is null.
        /// </summary>
        public virtual void Open(string vTitile,string vContent, 
            UnityEngine.Events.UnityAction callback1, string ButtonName1,
            UnityEngine.Events.UnityAction callback2 = null, string ButtonName2 = null,
            UnityEngine.Events.UnityAction callback3 = null, string ButtonName3 = null)
        {
            base.open();

            _titleSText.SetContent(vTitile);
            // Leading spaces indent the first line of the body.
            _contentSText.SetContent("          " + vContent);

            // Old listeners are removed first, so a reopened window does not run earlier actions
            // as well.
            btnR.onClick.RemoveAllListeners();
            btnR.onClick.AddListener(callback1);
            btnRName.text = ButtonName1;
            btnR.gameObject.SetActive(true);

            if (callback2 != null)
            {
                btnM.onClick.RemoveAllListeners();
                btnM.onClick.AddListener(callback2);
                btnMName.text = ButtonName2;
                btnM.gameObject.SetActive(true);
            }
            else
            {
                btnM.gameObject.SetActive(false);
            }

            if (callback3 != null)
            {
                btnL.onClick.RemoveAllListeners();
                btnL.onClick.AddListener(callback3);
                btnLName.text = ButtonName3;
                btnL.gameObject.SetActive(true);
            }
            else
            {
                btnL.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The game object is destroyed after closing, so each instance is used only once.
        /// </summary>
        public virtual void Close()
        {
            base.close();
            Destroy(this.gameObject);
        }

        public override string UIName
        {
            get
            {
                return "HintWin";
            }
        }
    }
}
