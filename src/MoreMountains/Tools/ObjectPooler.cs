using UnityEngine;

namespace MoreMountains.Tools
{
	/// <summary>
	/// Base of the level's object pools. Awake fills the pool; the pooled objects wait, inactive,
	/// under a root object named after the pooler (the waiting pool), and stay its children while
	/// they are in use, so that an active child of the waiting pool is an object in play.
	/// </summary>
	public class ObjectPooler : MonoBehaviour
	{
		protected GameObject _waitingPool;

		/// <summary>
		/// The container of this pool's objects; null until the pool is filled.
		/// </summary>
		public GameObject waitingPool
		{
			get { return _waitingPool; }
		}

		protected virtual void Awake()
		{
			FillObjectPool();
		}

		/// <summary>
		/// The waiting pool is a root object, so turning the pooler (or its spawner group) off
		/// leaves the objects already in play running.
		/// </summary>
		protected virtual void CreateWaitingPool()
		{
			if (_waitingPool == null)
			{
				_waitingPool = new GameObject(DetermineObjectPoolName());
			}
		}

		protected virtual string DetermineObjectPoolName()
		{
			return "[ObjectPooler] " + this.name;
		}

		protected virtual void FillObjectPool()
		{
		}

		/// <summary>
		/// An inactive pooled object, or null when none is free.
		/// </summary>
		public virtual GameObject GetPooledGameObject()
		{
			return null;
		}

		/// <summary>
		/// Makes a pooled, inactive copy of the original under the waiting pool.
		/// </summary>
		protected virtual GameObject CreatePooledCopy(GameObject original, int index)
		{
			CreateWaitingPool();
			GameObject copy = Instantiate(original);
			copy.SetActive(false);
			copy.transform.SetParent(_waitingPool.transform);
			copy.name = original.name + "-" + index;
			return copy;
		}
	}
}
