/*
 * Swaps a static coin for a flying one when an attractor of a high enough level reaches it.
 * SetTarget takes an object from the pool tagged "GoldAmmo" and gives it the target, this coin's
 * OnPickedEnd callback and its type. It then moves the object here, activates it and hides this
 * coin, so the pick still reports to whoever subscribed to the static coin.
 */
using UnityEngine;
using MoreMountains.Tools;
namespace NORDEREN
{
	[RequireComponent(typeof(Gold))]
	public class AttractableObj : MonoBehaviour
	{
		protected Transform _target;
		protected SimpleObjectPooler _ammo = null;
		protected AttractableMovingObj _aMovingObj;
		protected Gold _staticGold;
		public int AttractLevel=1;
		protected string _goldAmmoTag="GoldAmmo";
		protected virtual void Start()
		{
			_ammo = GameObject.FindGameObjectWithTag(_goldAmmoTag).GetComponent<SimpleObjectPooler>();
			_staticGold= GetComponent<Gold>();
		}
		protected virtual void OnEnable()
		{

		}
		public virtual void SetTarget(int vAttractlv,Transform vTrans)
		{
			// Attractors below AttractLevel are ignored; with AttractLevel 2, a level-1 call
			// returns at once.
			if (vAttractlv < AttractLevel)
			{
				return;
			}
			if (_target != null)
			{
				return;
			}

			GameObject nextGameObject = _ammo.GetPooledGameObject();
			// An empty pool leaves the static coin in place.
			if (nextGameObject==null)
			{
				return;
			}
			var curType = _staticGold.type;
			
			_aMovingObj = nextGameObject.GetComponent<AttractableMovingObj>();
			if (_aMovingObj!=null)
			{
				_aMovingObj.SetTarget(vTrans, _staticGold.OnPickedEnd,curType);

				
				nextGameObject.transform.position = this.transform.position;
				nextGameObject.SetActive(true);
				gameObject.SetActive(false);
			}
		}
		public virtual void RemoveTarget(Transform vTrans)
		{
			_aMovingObj=null;
		}
	}
}
