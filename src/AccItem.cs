/*
 * Acts as a one-shot pickup. On contact it spawns the pick effect, plays the pick sound and asks
 * LevelManager to start an extra acceleration of acc for accTime. Start hangs one instance of
 * prefab under the item and uses that instance's AudioSource clip as the pick sound. TriggerEnter
 * filters the contact, then ObjectPicked does the work; isPicked blocks repeats until OnEnable
 * clears it.
 */
using UnityEngine;
using MoreMountains.Tools;


//物拾取脚部改变玩家速度
namespace NORDEREN
{
	public class AccItem : PickableObject
	{
		public GameObject prefab;
		protected GameObject displayObj;//创建的道具
		
		public Vector3 size;
		
		bool isPicked;//是否拾取过
		public float accTime=1;
		public float acc=50;
		public Vector3 _effectOffset=new Vector3(2.4f,0f,0f);
		void Awake ()
		{
		}

		void Start ()
		{
			if (displayObj == null) {
				displayObj = Instantiate (prefab);
				displayObj.transform.parent = this.transform;
				displayObj.transform.localPosition = Vector3.zero;
			    if(displayObj.GetComponent<AudioSource>()){
					PickSoundFx=displayObj.GetComponent<AudioSource>().clip;
				}
			}
		}

		void OnDrawGizmos ()
		{
		}
		
		protected virtual void OnEnable ()
		{
			isPicked=false;
		}
		
		protected virtual void OnDisable ()
		{
		}
		
		protected override void TriggerEnter (GameObject collidingObject)
		{
			if (isPicked){
				return;
			}
			if (collidingObject.tag!="Picker") 
			{
				return;			
			}
			if (collidingObject.layer == LayerMask.NameToLayer ("Pet")) {
				return;
			}
			// An object under a RideableAnimal counts only while that animal is ridden.
			if(collidingObject.GetComponentInParent<RideableAnimal>()
			   &&!collidingObject.GetComponentInParent<RideableAnimal>().IsRided){
				return;
			}
			if (PickEffect != null) {
				GameObject cloudEffect=  Instantiate (PickEffect);
				if(cloudEffect!=null){
					// The effect is not parented; it sits at the item's position shifted by
					// _effectOffset.
					cloudEffect.transform.position=this.transform.position+_effectOffset;
				}
			}
			if (PersistentSingleton<SoundManager>.Instance != null && PickSoundFx != null) {
				PersistentSingleton<SoundManager>.Instance.PlaySound (PickSoundFx, this.transform.position,0f);
			}
			ObjectPicked ();
			isPicked=true;
		}


		
		protected override void ObjectPicked ()
		{			
			Singleton<LevelManager>.Instance.StartExtraAcc(acc,accTime);
		}
	}
}
