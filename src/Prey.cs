/*
 * Tracks hit points for a character object and hides it when they run out. Each time this
 * component is enabled, it restores the object's layer and health.
 */
namespace NORDEREN
{
    using MoreMountains.Tools;
    using MoreMountains.CorgiEngine;

    using UnityEngine;
    public class Prey : MonoBehaviour
    {
        public GameObject characterGameObj;
        public Wounder characterWounder;

        [SerializeField]
        public int health = 1;
        int _currentHealth = 1;

        protected int DeadLayer = 16;
        protected int originLayer = -1;
        protected MovingObject _MovingObj;

        private void Awake()
        {
            _MovingObj = GetComponent<MovingObject>();
            // Kept so OnEnable can restore the layer after death moves the object to DeadLayer.
            originLayer = characterGameObj.layer;
        }

        private void OnEnable()
        {
            if(originLayer > -1)
            {
                 characterGameObj.layer = originLayer;
            }
            
            _currentHealth = health;
        }

		public void ReduceHealth(int value){
			if(_currentHealth <= 0)
				return;
			_currentHealth -= value;
			// Health clamps at 0, then the character moves to layer 16 and is deactivated. With
			// health 1, one hit of 1 kills it, and later calls return early.
			if (_currentHealth <= 0) {
				_currentHealth = 0;
				characterGameObj.layer = DeadLayer;
				this.Dead ();
			}
		}

        private void Dead()
        {
			characterGameObj.SetActive(false);
        }
    }
}
