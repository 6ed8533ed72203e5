/*
 * Fills a spot with background animals drawn from the MultipleObjectPooler on the object tagged
 * AmmoTag, one per PosLayer entry. Each animal gets that entry's local position and sprite sorting
 * order. Start sizes _animals to PosLayer and fills it, and OnEnable fills it again after a
 * disable. OnDisable hands every held animal back through its PoolableObject and clears the slot.
 */
using UnityEngine;
using System;
using MoreMountains.Tools;

namespace NORDEREN
{
	[Serializable]
	public class PosAndLayer
	{
		public int layer;
		public Vector3 position;
	}


	public class AnimalDisplay : MonoBehaviour
	{
		public PosAndLayer[] PosLayer;
		protected GameObject[] _animals;
		protected GameObject _ammo;
		public string AmmoTag = "BGAnimalAmmo";
		 Chain chainWeapon;

		protected virtual void Awake ()
		{
			_ammo = GameObject.FindGameObjectWithTag (AmmoTag);
		}



		protected virtual void  Start ()
		{
			_animals = new GameObject[PosLayer.Length];
			CreateAnimals ();

		}

		protected virtual void OnEnable ()
		{
			// A display enabled again after OnDisable draws its animals anew; before Start has
			// made the array this does nothing.
			CreateAnimals ();
		}

		private void CreateAnimals ()
		{
			if (PosLayer == null) {
				return;
			}
			int count = PosLayer.Length;
			if (count == 0) {
				return;
			}
			if (_animals == null) {
				return;
			}

				for (int i = 0; i < count; i++) {
					GameObject animalObj = _ammo.GetComponent<MultipleObjectPooler> ().GetPooledGameObject ();
					if (animalObj != null) {
						// A null from the pool leaves slot i untouched, and OnDisable skips null
						// slots.
						_animals [i] = animalObj;
						animalObj.SetActive (true);
						animalObj.transform.SetParent (this.transform);
						animalObj.transform.localPosition = PosLayer [i].position;
						Vector3 scal = animalObj.transform.localScale;
						// Flips the x scale when the random value is 0.5 or less, so each animal
						// faces either way about half the time.
						scal.x = UnityEngine.Random.Range(0f,1f)>0.5f ? scal.x : -1 * scal.x;
						animalObj.transform.localScale = scal;
						
						SpriteRenderer sr = animalObj.GetComponent<SpriteRenderer> ();
						if (sr != null) {
							sr.sortingOrder = PosLayer [i].layer; 
						}
					}

				}
		
		}
		protected virtual void OnDisable(){
			if (_animals != null&&_animals.Length>0) {
				for(int i=0;i<_animals.Length;i++){
					if(_animals[i]==null){
						continue;
					}
					PoolableObject poolable=_animals[i].GetComponent<PoolableObject>();
					if(poolable!=null){
						poolable.Destroy();
						_animals[i]=null;
					}
				}
			}
		}


		void OnDrawGizmos ()
		{
		}


	}
}
