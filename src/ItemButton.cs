/*
 * A touch-selectable button that forwards Lean Touch select and deselect events to onClick and
 * onDeselect, passing its own GameObject. Selection is ignored while the ship is moving, and the
 * click animation and sound play only when onClick has a subscriber.
 */
using Lean.Touch;
using UnityEngine;
using UnityEngine.Events;

namespace NORDEREN
{
    public class ItemButton : LeanSelectableBehaviour
    {

        public UnityAction<GameObject> onClick;
        public UnityAction<GameObject> onDeselect;
        public AudioClip clickClip;
        public Vector3 LevelUpTipOffset;
        public string clickAnimation="open";
        #region onclick event


        protected override void OnSelect(LeanFinger finger)
        {
            if (ShipManager.Instance.isShipMove)
            {
                return;
            }
            if (onClick != null)
            {
                onClick(gameObject);
                OnClickSfxAndAnim();
            }
            
        }
        public void OnClickSfxAndAnim()
        {
            if (gameObject.GetComponent<Animator>())
            {
                gameObject.GetComponent<Animator>().Play(clickAnimation);
            }

            if (clickClip != null)
            {
                // The sound is played at the world origin.
                PersistentSingleton<SoundManager>.Instance.PlaySound(clickClip, Vector3.zero, 0.0f);
            }
        }
        #endregion

        protected override void OnDeselect()
        {
            if (onDeselect != null)
            {
                onDeselect(gameObject);
            }
           
        }

        public virtual Vector3 GetClickTipPos()
        {
            // Gives a world-space position for a tip, offset from the button by LevelUpTipOffset.
            return this.transform.position + this.LevelUpTipOffset;
        }

        protected virtual void OnDrawGizmos()
        {
        }
    }


}
