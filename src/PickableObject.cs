namespace NORDEREN
{
    using MoreMountains.Tools;
    using UnityEngine;

    /// <summary>
    /// This should be childed to an object that you want to be pickable by the player
    /// Handles the pick effect, the sound, and the disable / destroy (if it's a one time use)
    /// </summary>
    public class PickableObject : MonoBehaviour
    {
        /// an effect to spawn when the object is picked
        public GameObject PickEffect;
        /// a sound effect to play when the object is picked
        public AudioClip PickSoundFx;

        protected virtual void OnTriggerEnter2D(Collider2D other)
        {
            TriggerEnter (other.gameObject);
        }
        
        protected virtual void OnTriggerEnter(Collider other)
        {
            TriggerEnter (other.gameObject);
        }

        protected virtual void TriggerEnter(GameObject collidingObject)
        {
            // if what we're colliding with isn't the player, we do nothing and exit
            if ( collidingObject.tag!="Picker" )
            { return; }
            // A Picker under a Jetpack that IsRiding picks nothing.
            Jetpack jp = collidingObject.GetComponentInParent<Jetpack>();
            if (jp != null && jp.IsRiding)
                return;

            // On the Animal layer, only a ridden animal can pick things up.
            if (collidingObject.layer == LayerMask.NameToLayer("Animal")) {
                RideableAnimal animal = collidingObject.GetComponentInParent<RideableAnimal>();
                if (animal != null && !animal.IsRided) return;
            }

            // We instantiate the PickEffect if any
            if (PickEffect!=null) 
            {
                // The effect is spawned unparented, so disabling this object leaves it running.
                Object.Instantiate(PickEffect,transform.position,transform.rotation);	
            }

            // we play a sound if we have one assigned
            if ((PersistentSingleton <SoundManager>.Instance != null) && (PickSoundFx != null))
            {
                PersistentSingleton <SoundManager>.Instance.PlaySound(PickSoundFx,transform.position);
            }
            // We activate our object picked method
            ObjectPicked ();

            // we disable our object
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Hook for subclasses; runs after the effect and sound and before the object is disabled.
        /// </summary>
        protected virtual void ObjectPicked()
        {
        }
    }
}
