/*
 * A pooled coin that flies toward an assigned transform and is collected when it touches an object
 * tagged "Picker". SetTarget stores the target, the pick callback and the type before activation.
 * OnEnable then shows or loads the display for that type without re-rolling it, because
 * Gold.OnEnable is not called. Update steps the coin toward the target, and the pick pays the Gold
 * reward through ObjectPicked before the object is deactivated for reuse.
 */
using UnityEngine;
using UnityEngine.Events;
namespace NORDEREN
{
	public class AttractableMovingObj :Gold
	{
		protected Transform _target;
		public float speed=7;
		protected override void OnEnable()
		{
			if (displayObjs== null) {
				displayObjs= new GameObject[resName.Length];
			}
			// Hides every display except the current type's, so a pooled object reused with
			// another type shows only one.
			for(int i=0;i< displayObjs.Length;i++)
			{
				if (i != type &&displayObjs[i]!=null) {
					displayObjs[i].SetActive(false);
				}
				
			}
			if (displayObjs[type]!=null) {
				displayObjs[type].SetActive(true);
			}else
			{
				// The first use of a type loads its display and parents it at this object's
				// origin.
				displayObjs[type] =PersistentSingleton<ResManager>.Instance.Load(resName[type]);
				displayObjs[type].transform.parent=transform;
				displayObjs[type].transform.localPosition=Vector3.zero;
			}
			if (displayObjs[type].GetComponent<AudioSource>() ) {
				PickSoundFx= displayObjs[type].GetComponent<AudioSource>().clip;
			}
		}
		protected virtual void Update()
		{
			Move();
		}
		protected virtual void Move()
		{
			if (_target == null) {
				return;
			}
			// Stops once within about 0.316 units (squared distance 0.1); each frame moves a fixed
			// 0.5 units, not scaled by frame time.
			if((_target.position- transform.position).sqrMagnitude > 0.1f)
				transform.position = Vector3.MoveTowards(transform.position, _target.position,0.5f);
		}

		protected override void TriggerEnter(GameObject collidingObject)
		{
			if (collidingObject.tag != "Picker")
			{
				return;
			}
			
			_target= null;
			if (PickEffect!=null)
			{
				Instantiate(PickEffect, this.transform.position, this.transform.rotation);

			}

			
			if (PersistentSingleton<SoundManager>.Instance!=null && PickSoundFx!=null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(PickSoundFx,transform.position, 0.0f);	
			}
			// Gold's ObjectPicked already invokes OnPickedEnd; the callback is dropped afterwards
			// so the next reuse starts without it.
			ObjectPicked();
			if ( OnPickedEnd!=null)
			{

				OnPickedEnd = null;
			}
			gameObject.SetActive(false);
		}
		public virtual void SetTarget(Transform vTarget,UnityAction vPickEnd,int vType=-1)
		{
			_target= vTarget;
			OnPickedEnd = vPickEnd;
			// The type must be set before the object is activated, because OnEnable indexes
			// displayObjs with it; the default of -1 keeps the current type.
			if (vType > -1) {
				type = vType;
			}
		}
	}


}
