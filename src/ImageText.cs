/*
 * Shows one digit as a sprite picked from Img_Nums by index. It can also play a grow-then-settle
 * scale animation when the digit changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NORDEREN
{
    /// <summary>
    /// 显示成单个数字
    /// </summary>
    public class ImageText : MonoBehaviour
    {
        public Sprite[] Img_Nums = null;
        protected Image ShowImage = null;
        protected int index;
        protected virtual void Awake()
        {
            if (this.ShowImage == null)
            {
                this.ShowImage = this.GetComponent<Image>();
            }
            // -1 matches no digit, so the first valid SetCharacter call always applies.
            this.index = -1;
        }

        public virtual void SetCharacter(int vNum, float vScaleTime = 0)
        {
            if (vNum < 0) return;

            if (this.ShowImage != null && this.Img_Nums != null && this.Img_Nums.Length > vNum)
            {
                // Skips a missing sprite, and skips the digit already shown, so no animation
                // restarts.
                if (this.Img_Nums[vNum] == null || index == vNum) return;

                this.index = vNum;
                this.ShowImage.sprite = this.Img_Nums[vNum];
                this.ShowImage.color = Color.white;

                if (vScaleTime > 0)
                {
                    StartCoroutine(SeScale(this.ShowImage.gameObject, Vector3.zero, 1.3f * Vector3.one, Vector3.one, vScaleTime, 0.4f));
                }
            }
        }


        /// <summary>
        /// Splits the time by ratio. For example, with time 0.5 and ratio 0.4, it scales from 0 to
        /// 1.3 in 0.2 seconds, waits, then settles to 1 in 0.3 seconds.
        /// </summary>
        public virtual System.Collections.IEnumerator SeScale(GameObject obj, Vector3 fromSk, Vector3 toSk, Vector3 endSk, float time, float ratio)
        {
            float time1 = time * ratio;
            float time2 = time - time1;

            Utils.ScaleTo(obj, fromSk, toSk, time1);
            yield return new WaitForSeconds(time1);
            Utils.ScaleTo(obj, toSk, endSk, time2);
        }
    }
}
