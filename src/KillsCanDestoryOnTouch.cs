/*
 * Kills a player on touch or removes objects tagged "CanDestory", for both 2D and 3D trigger
 * contacts. LevelManager kills a player only if it has a Hero component and is neither dead nor
 * riding. A destroyable object gets an effect and a sound at this object's position, then is
 * deactivated.
 */
using UnityEngine;

namespace NORDEREN
{
	public class KillsCanDestoryOnTouch : MonoBehaviour
	{
        public GameObject DestoryEffect;
        public AudioClip DestorySound;
       

		protected virtual void OnTriggerEnter2D(Collider2D other)
		{
			TriggerEnter(other.gameObject);
		}
        protected virtual void OnTriggerEnter(Collider other)
        {
            TriggerEnter(other.gameObject);
        }
		protected virtual void TriggerEnter(GameObject collidingObject)
		{
            if (collidingObject.tag == "Player")
            {
            
                var player = collidingObject.GetComponent<Hero>();
                if (player == null)
                {
                    
                    return;
                }
				if (player.isDead)
				{
					return;
				}
				if(player.IsRiding)
				{
					return ;
				}
				
                LevelManager.Instance.KillCharacter(player);
            }
            else if (collidingObject.tag == "CanDestory")
            {
                if (DestoryEffect != null)
                {
                    Instantiate(DestoryEffect, transform.position, transform.rotation);

                }


                if (PersistentSingleton<SoundManager>.Instance != null && DestorySound != null)
                {
                    PersistentSingleton<SoundManager>.Instance.PlaySound(DestorySound, transform.position, 0.0f);
                }
                // The object is deactivated rather than destroyed.
                collidingObject.SetActive(false);
            }

		}
	}
}
