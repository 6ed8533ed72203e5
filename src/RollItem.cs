/*
 * Scrolls a UI element every frame by speed and wraps its local x between the two range bounds,
 * making it loop like a marquee; y and z stay unchanged on wrap.
 */
using UnityEngine;
namespace NORDEREN
{
    public class RollItem : MonoBehaviour
    {
        public Vector3 speed;
        RectTransform trans;
        /// <summary>
        /// range.x is the low x bound and range.y the high one; crossing one bound sends x to the
        /// other.
        /// </summary>
        public Vector2 range;
        public bool isLeft = true;
        void Start()
        {
            trans = GetComponent<RectTransform>();
        }
        void Update()
        {
            // Scaled by frame time; the wrap below checks only the bound on the isLeft side.
            trans.localPosition += speed * Time.deltaTime;
            if (isLeft)
            {
                if (trans.localPosition.x <= range.x)
                {
                    // With range (-100, 100), x reaching -100 or less jumps to 100.
                    trans.localPosition = new Vector3(range.y, trans.localPosition.y, trans.localPosition.z);
                }
            }
            else
            {
                if (trans.localPosition.x >= range.y)
                {
                    trans.localPosition = new Vector3(range.x, trans.localPosition.y, trans.localPosition.z);
                }
            }
        }
    }
}
