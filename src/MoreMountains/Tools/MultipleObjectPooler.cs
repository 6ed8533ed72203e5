using System;
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.Tools
{
	/// <summary>
	/// One kind of object in a MultipleObjectPooler. Weight counts for the weighted methods; Level
	/// is the run's level (LevelManager.GetCurLevelLv) from which the object may come out.
	/// </summary>
	[Serializable]
	public class MultipleObjectPoolerObject
	{
		public GameObject GameObjectToPool;
		public int PoolSize = 1;
		public bool PoolCanExpand = true;
		public bool Enabled = true;
		public int Weight = 1;
		public int Level = 1;
	}

	/// <summary>
	/// Pool of several kinds of objects, handed out in the order PoolingMethod says:
	/// OriginalOrder - the first free object in list order;
	/// OriginalOrderSequential - the kinds in turn, one after the other;
	/// RandomBetweenObjects - a random kind, each kind as likely;
	/// RandomPoolSizeBased - a random free object, so bigger pools come out more often;
	/// RandomPoolWeight - a random kind by Weight;
	/// AccordToLevellv - a random kind among those whose Level is the run's current level (or the
	/// highest Level below it);
	/// DownLevelAndWeight - a random kind by Weight among those whose Level is at most the current
	/// level.
	/// A kind whose copies are all in use grows by one copy if PoolCanExpand is set, else gives
	/// nothing this time.
	/// </summary>
	public class MultipleObjectPooler : ObjectPooler
	{
		public List<MultipleObjectPoolerObject> Pool;
		public PoolingMethods PoolingMethod = PoolingMethods.RandomPoolSizeBased;

		protected List<List<GameObject>> _objects;
		protected int _currentIndex;

		protected override string DetermineObjectPoolName()
		{
			return "[MultipleObjectPooler] " + this.name;
		}

		protected override void FillObjectPool()
		{
			CreateWaitingPool();
			_objects = new List<List<GameObject>>();
			if (Pool == null)
			{
				Pool = new List<MultipleObjectPoolerObject>();
			}
			for (int k = 0; k < Pool.Count; k++)
			{
				var copies = new List<GameObject>();
				_objects.Add(copies);
				MultipleObjectPoolerObject kind = Pool[k];
				if (kind == null || kind.GameObjectToPool == null)
				{
					continue;
				}
				for (int i = 0; i < kind.PoolSize; i++)
				{
					copies.Add(CreatePooledCopy(kind.GameObjectToPool, i));
				}
			}
		}

		public override GameObject GetPooledGameObject()
		{
			if (_objects == null)
			{
				FillObjectPool();
			}
			switch (PoolingMethod)
			{
				case PoolingMethods.OriginalOrder:
					for (int k = 0; k < Pool.Count; k++)
					{
						GameObject obj = FreeObjectOfKind(k, false);
						if (obj != null) return obj;
					}
					for (int k = 0; k < Pool.Count; k++)
					{
						GameObject obj = FreeObjectOfKind(k, true);
						if (obj != null) return obj;
					}
					return null;

				case PoolingMethods.OriginalOrderSequential:
					for (int n = 0; n < Pool.Count; n++)
					{
						int k = _currentIndex % Math.Max(1, Pool.Count);
						_currentIndex = (k + 1) % Math.Max(1, Pool.Count);
						if (!Usable(k)) continue;
						return FreeObjectOfKind(k, true);
					}
					return null;

				case PoolingMethods.RandomPoolSizeBased:
					return RandomFreeObject();

				case PoolingMethods.RandomBetweenObjects:
					return Take(PickKind(k => 1));

				case PoolingMethods.RandomPoolWeight:
					return Take(PickKind(k => Pool[k].Weight));

				case PoolingMethods.AccordToLevellv:
				{
					int lv = CurrentLevelLv();
					int best = int.MinValue;
					for (int k = 0; k < Pool.Count; k++)
					{
						if (Usable(k) && Pool[k].Level <= lv && Pool[k].Level > best) best = Pool[k].Level;
					}
					return Take(PickKind(k => Pool[k].Level == best ? 1 : 0));
				}

				case PoolingMethods.DownLevelAndWeight:
				{
					int lv = CurrentLevelLv();
					return Take(PickKind(k => Pool[k].Level <= lv ? Pool[k].Weight : 0));
				}
			}
			return null;
		}

		protected virtual int CurrentLevelLv()
		{
			return MoreMountains.Tools.Singleton<NORDEREN.LevelManager>.Instance.GetCurLevelLv();
		}

		protected bool Usable(int k)
		{
			return k >= 0 && k < Pool.Count && Pool[k] != null && Pool[k].Enabled && Pool[k].GameObjectToPool != null;
		}

		/// <summary>A random usable kind with a positive weight.</summary>
		protected int PickKind(Func<int, int> weight)
		{
			int total = 0;
			for (int k = 0; k < Pool.Count; k++)
			{
				if (!Usable(k) || weight(k) <= 0) continue;
				total += weight(k);
			}
			if (total <= 0)
			{
				return -1;
			}
			int roll = UnityEngine.Random.Range(0, total);
			for (int k = 0; k < Pool.Count; k++)
			{
				if (!Usable(k) || weight(k) <= 0) continue;
				roll -= weight(k);
				if (roll < 0) return k;
			}
			return -1;
		}

		protected GameObject Take(int kind)
		{
			return kind < 0 ? null : FreeObjectOfKind(kind, true);
		}

		protected GameObject RandomFreeObject()
		{
			var free = new List<GameObject>();
			for (int k = 0; k < _objects.Count && k < Pool.Count; k++)
			{
				if (!Usable(k)) continue;
				foreach (GameObject obj in _objects[k])
				{
					if (obj != null && !obj.activeInHierarchy) free.Add(obj);
				}
			}
			if (free.Count == 0)
			{
				// Nothing free: any kind that may grow does.
				return Take(PickKind(k => Pool[k].PoolCanExpand ? 1 : 0));
			}
			return free[UnityEngine.Random.Range(0, free.Count)];
		}

		/// <summary>A free copy of the kind; a new one if all are in use and the kind may grow.</summary>
		protected GameObject FreeObjectOfKind(int kind, bool mayExpand)
		{
			if (!Usable(kind) || kind >= _objects.Count)
			{
				return null;
			}
			List<GameObject> copies = _objects[kind];
			foreach (GameObject obj in copies)
			{
				if (obj != null && !obj.activeInHierarchy) return obj;
			}
			if (mayExpand && Pool[kind].PoolCanExpand)
			{
				GameObject copy = CreatePooledCopy(Pool[kind].GameObjectToPool, copies.Count);
				copies.Add(copy);
				return copy;
			}
			return null;
		}
	}
}
