/*
 * Start instantiates one random prefab as a child display and takes over its BoxCollider2D size
 * and offset. It then disables the child's collider so hits register on this object. Each enable
 * re-enables this collider and sets a random z rotation, while SetDead disables it and forwards
 * the speed to the display's ItemCtrl.
 */
using UnityEngine;

namespace NORDEREN
{
    /// <summary>
    /// this component a logic object is attached to,and it instantiates a displaying gameobject
    /// </summary>
    [RequireComponent(typeof(BoxCollider2D))]
    public class ItemDisplay : MonoBehaviour
    {

        public GameObject[] prefabs;
        protected GameObject displayObj;
        public float[] randomRotation = new float[] { -45, 0, 45 };
        public float rotationSpeed; //旋转特效
        void Start()

        {
            // With no prefabs nothing is created, and the collider keeps its own size and offset.
            if (prefabs.Length == 0) 
            {
                return;
            }
            int index = UnityEngine.Random.Range(0, prefabs.Length);
            if (displayObj == null)
			{
				displayObj = Instantiate(prefabs[index]);
                displayObj.transform.parent = this.transform;
                displayObj.transform.localPosition = Vector3.zero;
                if (displayObj.GetComponent<BoxCollider2D>())
                {
                    this.GetComponent<BoxCollider2D>().size = displayObj.GetComponent<BoxCollider2D>().size;
                    this.GetComponent<BoxCollider2D>().offset= displayObj.GetComponent<BoxCollider2D>().offset;
                    displayObj.GetComponent<BoxCollider2D>().enabled=false;
                }

            }

        }
        void Update()
        {

            // Spins at rotationSpeed degrees per second about z, independent of frame rate; a
            // value of zero or less means no spin.
            if(rotationSpeed >0)
            {
                transform.Rotate (new Vector3 (0, 0, rotationSpeed) * Time.deltaTime);
            }
        }
        void OnDrawGizmos()
        {
        }
        protected virtual void OnEnable()
        {
            // SetDead turned the collider off; a pooled item comes back hittable.
            GetComponent<BoxCollider2D>().enabled = true;
			if (randomRotation.Length == 0)
			{
				return;
			}
            // Picks one of the listed angles, by default −45, 0 or 45; an empty list keeps the
            // current rotation, though the collider is still re-enabled above.
            int ran = Random.Range(0, randomRotation.Length);
			float ranRotation= randomRotation[ran];

            transform.localEulerAngles = new Vector3(0, 0, ranRotation);
        }
        protected virtual void OnDisable()
        {
        }

        void  OnGizmos()
        {

          
        }
        public virtual void SetDead(float speed)
        {
            var fCollider2d= this.GetComponent<BoxCollider2D>();
            // Disabling the collider stops further trigger contacts on this item.
            fCollider2d.enabled = false;
            if(displayObj!=null)
            {
                ItemCtrl itemCtrl=displayObj.GetComponent<ItemCtrl>();
                if(itemCtrl != null)
                {
                    itemCtrl.SetDead(speed);
                }
            }
        }

      
        

    }
}
