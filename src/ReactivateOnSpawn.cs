using UnityEngine;

namespace NORDEREN {
    /// <summary>
    /// Add this class to an object and it'll automatically get reactivated when the pool it belongs to spawns
    /// </summary>
    public class ReactivateOnSpawn : MonoBehaviour
    {
        /// whether or not this component should reactivate when the pool spawns
        public bool ShouldReactivate = true;

        // Use this for initialization
        void Start()
        {
        }

        /// <summary>
        /// Reactivates the gameobject and its children, and also the colliders if there are any 
        /// </summary>
        public virtual void Reactivate()
        {
            // When false, an inactive object stays inactive.
            if (ShouldReactivate)
            {
                gameObject.SetActive(true);
                // Only a Collider2D on this same object is re-enabled; colliders on children keep
                // their state.
                Collider2D collider = this.GetComponent<Collider2D>();
                if (collider != null)
                {
                    collider.enabled = true;
                }
            }      
        }
    }
}
