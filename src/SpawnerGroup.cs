/*
 * Groups several spawners so they can be switched on or off together, cleared of their active
 * pooled enemies, or searched for components of a given type. Both Clear and the search look only
 * at objects under each pooler's waitingPool. Null spawners are skipped.
 */
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;
namespace NORDEREN
{
	public class SpawnerGroup : MonoBehaviour
	{
		public Spawner[] spawners;
		public int type;

		// Use this for initialization
		void Start ()
		{
		}

		public virtual void SetEnable(bool value)
		{
			for (int i = 0, length = spawners.Length; i < length; i++)
			{
				Spawner spawner = spawners[i];
				if (spawner != null)
				{
					spawner.gameObject.SetActive(value);
				}
			}
		}

		public virtual void Clear()
		{
			for (int i = 0, length = spawners.Length; i < length; i++)
			{
				Spawner spawner = spawners[i];
				if (spawner == null)
				{
					continue;
				}
				ObjectPooler objPooler = spawner.GetComponent<ObjectPooler>();
				if (objPooler != null)
				{
					PoolableObject[] pobjs = objPooler.waitingPool.GetComponentsInChildren<PoolableObject>();
					foreach(PoolableObject poolable in pobjs)
					{
						// Inactive pooled objects are skipped. An active object with a Wounder
						// gets SecKill, and a PickableObject is left alone. Any other object has
						// its direct children checked the same way, one level deep only.
						if(poolable.gameObject.activeInHierarchy)
						{
							if(poolable.GetComponent<Wounder>())
							{
								poolable.GetComponent<Wounder>().SecKill();
							}
							else if(poolable.GetComponent<PickableObject>())
							{
								continue;
							}
							else
							{
								for(int ii = 0;ii<poolable.transform.childCount;ii++)
								{
									Transform child = poolable.transform.GetChild(ii);
									if(child.GetComponent<Wounder>())
									{
										child.GetComponent<Wounder>().SecKill();
									}
									else if(child.GetComponent<PickableObject>())
									{
										continue;									
									}
								}
							}
						}
					}
				}
			}
		}

		public virtual List<T> GetObjsByTypeInSpawners<T>( ) where T:MonoBehaviour
		{
			List<T> retList = new List<T>();
			for (int i = 0; i < spawners.Length; i++)
			{
				Spawner spawner = spawners[i];
				ObjectPooler objPooler = spawner != null ? spawner.GetComponent<ObjectPooler>() : null;
				if (spawner == null || objPooler == null)
				{
					continue;
				}
				// Called without an argument, GetComponentsInChildren returns only components on
				// active objects.
				T[] objs = objPooler.waitingPool.GetComponentsInChildren<T>();
				retList.AddRange(objs);
			}
			return retList;
		}

		// Update is called once per frame
		void Update ()
		{
		}
	}

}
