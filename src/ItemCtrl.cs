/*
 * Plays idle and turns on SelfEffects when enabled. SetDead starts the death animation, spawns
 * Effect1 carrying the item's speed, and turns SelfEffects off. ItemDisplay.SetDead calls SetDead
 * on the display instance it created.
 */
using UnityEngine;
using Spine;
namespace NORDEREN
{
    /// <summary>
    /// this component is attached to an obstacle object, it controls its effects and death animation
    /// </summary>
    public class ItemCtrl : MonoBehaviour
    {

        public GameObject Effect1;
        public GameObject[] SelfEffects;
        AnimationInterface _animation;
        protected virtual void Awake()
        {
            _animation = GetComponent<AnimationInterface>();
        }
        protected virtual void OnEnable()
        {
            if (_animation != null)
            {
                _animation.PlayIdle();
            }
            SetSelfEffectsActive(true);
        }
        protected virtual void PlayEffect1(float itemSpeed)
        {
            if (Effect1 != null)
            {
                // The effect is spawned unparented at this position and rotation; if it has a
                // MovingObject, it takes the dying item's speed.
                GameObject inst = Instantiate(Effect1, transform.position, transform.rotation);
                if (inst.GetComponent<MovingObject>() != null)
                {
                    inst.GetComponent<MovingObject>().SetSpeed(itemSpeed);
                }

            }
        }
        public virtual void SetDead(float itemSpeed)
        {
            if (_animation != null)
            {

                TrackEntry tracker=_animation.PlayDeath();
                if (tracker != null)
                {
                    tracker.Complete += (TrackEntry e)=>
                    {
                    };
                }
            }

            PlayEffect1(itemSpeed);
            SetSelfEffectsActive(false);
        }
        /// <summary>
        /// Every SelfEffects entry must be assigned, since each one is dereferenced.
        /// </summary>
        protected virtual void SetSelfEffectsActive(bool value)
        {
            if (SelfEffects != null && SelfEffects.Length > 0)
            {
                for (int i = 0; i < SelfEffects.Length; i++)
                {
                    SelfEffects[i].gameObject.SetActive(value);
                }
            }
        }
    }
}
