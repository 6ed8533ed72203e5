/*
 * Keeps a Text and all of its child Texts in step, so that shadow or outline copies show the same
 * string and colour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NORDEREN
{
    public class ShadowText
    {
        //显示文字为带阴影的
        public Text[] showText = null;

        public GameObject textGameObject = null;

        /// <summary>
        /// Includes inactive children and the given Text itself. It must be given a non-null Text.
        /// </summary>
        public ShadowText(Text vText)
        {
            showText = vText.GetComponentsInChildren<Text>(true);
            textGameObject = vText.gameObject;
        }

        public void SetContent(string vContent)
        {
            if (this.showText != null && this.showText.Length > 0)
            {
                for (int i = 0; i < this.showText.Length; i++)
                {
                    this.showText[i].text = vContent;
                }
            }
        }

        public void SetColor(Color vColor)
        {
            if (this.showText != null && this.showText.Length > 0)
            {
                for (int i = 0; i < this.showText.Length; i++)
                {
                    this.showText[i].color = vColor;
                }
            }
        }
    }
}
