/*
 * Hands out inactive copies of one object. The first request builds the list if it does not exist
 * yet. A copy counts as free while it is inactive in the hierarchy, and destroyed copies are
 * skipped, not removed. If GameObjectToPool is null, the list stays empty and every request
 * returns null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.Tools
{
	/// <summary>
	/// Pool of PoolSize copies of one object; when every copy is in use it grows by one if
	/// PoolCanExpand is set.
	/// </summary>
	public class SimpleObjectPooler : ObjectPooler
	{
		public GameObject GameObjectToPool;
		public int PoolSize = 20;
		public bool PoolCanExpand = true;

		protected List<GameObject> _pooledGameObjects;

		protected override void FillObjectPool()
		{
			CreateWaitingPool();
			_pooledGameObjects = new List<GameObject>();
			if (GameObjectToPool == null)
			{
				return;
			}
			for (int i = 0; i < PoolSize; i++)
			{
				AddOneObjectToThePool();
			}
		}

		public override GameObject GetPooledGameObject()
		{
			if (_pooledGameObjects == null)
			{
				FillObjectPool();
			}
			for (int i = 0; i < _pooledGameObjects.Count; i++)
			{
				GameObject obj = _pooledGameObjects[i];
				if (obj != null && !obj.activeInHierarchy)
				{
					return obj;
				}
			}
			// Returns null when every copy is active and the pool may not grow. Otherwise the new
			// copy is appended and returned.
			return PoolCanExpand ? AddOneObjectToThePool() : null;
		}

		protected virtual GameObject AddOneObjectToThePool()
		{
			if (GameObjectToPool == null)
			{
				return null;
			}
			GameObject copy = CreatePooledCopy(GameObjectToPool, _pooledGameObjects.Count);
			_pooledGameObjects.Add(copy);
			return copy;
		}
	}
}
