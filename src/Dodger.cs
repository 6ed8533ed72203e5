/*
 * Passes the first qualifying player contact to OnFindPlayer with the character's SpeciesID, then
 * clears the subscriber so it fires only once until resubscribed.
 */
using UnityEngine;
using UnityEngine.Events;
namespace NORDEREN
{
	public class Dodger : MonoBehaviour 
	{

		public UnityAction<int> OnFindPlayer;


		  protected  virtual void OnTriggerEnter2D(Collider2D other)
		{
			TriggerEnter(other.gameObject);
		}


		void TriggerEnter(GameObject collidingObject)
		{
			if (collidingObject.tag != "Player")
			{
				return;
			}
            PlayableCharactor charactor=collidingObject.GetComponent<PlayableCharactor>();
            RideableAnimal animal=collidingObject.GetComponent<RideableAnimal>();
			if (OnFindPlayer!=null && !charactor.isDead)
			{
                // A player on an animal triggers only when the animal is ridden and is not a
                // daddy.
                if(animal != null)
                {
                    if (!animal.IsRided || animal.GetIsDaddy())
                    {
                        return;
                    }
                }
                OnFindPlayer(charactor.SpeciesID);
				OnFindPlayer =null;
			}

		}
	}
}
