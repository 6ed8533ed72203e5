/*
 * Gives a random chance to damage a Wounder of one chosen type that enters this object's 2D
 * trigger. A hit on a net or missile is also counted in the level stats.
 */
namespace NORDEREN
{
    using MoreMountains.Tools;
using UnityEngine;
    public class RateDamager : MonoBehaviour
    {
        public int rate;

        public WounderType type = WounderType.Missile;

        public GameObject effect;

        public int damage = 1;

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {

        }

        protected virtual void OnTriggerEnter2D(Collider2D other)
        {
            TriggerEnter(other.gameObject);
        }

        void TriggerEnter(GameObject collidingObject)
        {
            var bullet = collidingObject.GetComponent<Wounder>();
            if (bullet == null)
                return;
            if (bullet.WounderType != type)
                return;
            int per = Random.Range(0, 100);
            // per runs from 0 to 99 and the test is <=, so rate 30 succeeds on 31 of 100 values. A
            // rate of 99 or above always hits, and a negative rate never does.
            if(per <= rate)
            {
                bullet.ReduceHealth(damage);
                if (effect)
                    effect.SetActive(true);
                // Only electric nets and missiles are counted. The effect object is switched on
                // but never switched off here.
                if (bullet.WounderType == WounderType.ElectricNet)
                {
                    LevelManager.Instance.AddDestroyElectricNet();
                }
                else if (bullet.WounderType == WounderType.Missile)
                {
                    LevelManager.Instance.AddDestroyMissile();
                }
            }
        }
    }
}
