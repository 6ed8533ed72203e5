/*
 * A tappable tip entry. SetParams sets its text and sprite, resized to native size, stores the
 * callback and scales the entry from zero height up to full size. The one listener added in Awake
 * calls whatever callback is current.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace NORDEREN
{
    public class TargetTipItem : MonoBehaviour
    {

        public Button ItemButton;
        public Image Img;
        public Text Text;

        protected UnityAction _onClick;

        // Use this for initialization
        void Awake()
        {
            if(ItemButton!=null)
            {
                // The callback is read at click time, so later SetParams calls replace the action
                // without adding listeners; with a null callback a click does nothing.
                ItemButton.onClick.AddListener(() =>
                {
                    if (_onClick != null)
                    {
                        _onClick();
                    }
                });

            }


        }



        virtual public void SetParams(string vContent, Sprite vImg, UnityAction vCallBack)
        {
            Text.text = vContent;
            Img.sprite = vImg;
            Img.SetNativeSize();
            _onClick = vCallBack;
            Utils.ScaleTo(this.gameObject, new Vector3(1, 0, 1), Vector3.one, 1);
        }

        void Update()
        {

        }

    }

}
