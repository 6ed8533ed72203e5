/*
 * Looks for a Prey on 2D trigger contact and, when a subscriber exists, hands it a callback that
 * applies Damage and counts an enemy kill. The damage happens only when the subscriber invokes
 * that callback.
 */
using UnityEngine;
using UnityEngine.Events;
namespace NORDEREN
{
	public class Checker : MonoBehaviour
	{
		public int Damage;
		public LayerMask _targetLayer;
		public UnityAction<UnityAction> OnCheckerTrigger;
		protected Prey _curPreier;
		protected   virtual void Start()
		{
		}
		protected  virtual void OnTriggerEnter2D(Collider2D other)
		{
			TriggerEnter(other.gameObject);
		}
		void TriggerEnter(GameObject colldingObj)
		{
			Prey preyer = colldingObj.GetComponent<Prey>();
			if (preyer ==  null)
			{
				return;
			}
			if(preyer.characterWounder!=null)
			{
				// A Prey whose character wounder is already at 0 HP or below is ignored and not
				// stored.
				if(preyer.characterWounder.GetHP() <= 0)
				{
					return;
				}
			}
			
			_curPreier = preyer;
			if (OnCheckerTrigger!=null)
			{
				OnCheckerTrigger(()=>{
				
				   preyer.ReduceHealth(Damage);
				   // Prey deactivates its character when its health runs out, so only the hit
				   // that kills is counted.
				   if (preyer.characterWounder != null && !preyer.characterGameObj.activeSelf)
				   {
					   if (preyer.characterWounder.WounderType == WounderType.Enemy)
					   {
						   LevelManager.Instance.AddKillEnemy();
					   }
				   }
				});
			}
		}
	}


}
