using UnityEngine;
using MoreMountains.Tools;

namespace NORDEREN
{
	/// <summary>
	/// Base of the level's spawners: Spawn takes a free object from the ObjectPooler on the same
	/// object, places it and turns it on, only while the game is in progress. The subclasses decide
	/// when and where (TimedSpawner, TimeCountSpawner, SingleEnemySpawner, UniqueSpawner).
	/// InitialDelay and MinSpawnDistance are the earliest time and score at which they start.
	/// </summary>
	public class Spawner : MonoBehaviour
	{
		[Header("When can it spawn?")]
		/// objects come out only while the game is in progress
		public bool OnlySpawnWhileGameInProgress = true;
		/// seconds of the level before the first spawn
		public float InitialDelay = 0f;
		/// score (distance) before the first spawn
		public float MinSpawnDistance = 0f;

		protected ObjectPooler _objectPooler;
		protected float _startTime;

		protected virtual void Awake()
		{
			_objectPooler = GetComponent<ObjectPooler>();
			_startTime = Time.time;
		}

		/// <summary>
		/// Places a pooled object at spawnPosition and activates it, or returns null: no free object,
		/// the game not in progress, before InitialDelay seconds since the spawner woke or before
		/// the score reaches MinSpawnDistance. With triggerObjectActivation, its ReactivateOnSpawn
		/// children come back on.
		/// </summary>
		protected virtual GameObject Spawn(Vector3 spawnPosition, bool triggerObjectActivation = true)
		{
			if (OnlySpawnWhileGameInProgress && LevelManager.Instance.status != LevelManager.GameStatus.GameInProgress)
			{
				return null;
			}
			if (Time.time - _startTime < InitialDelay || LevelManager.Instance.score < MinSpawnDistance)
			{
				return null;
			}
			if (_objectPooler == null)
			{
				_objectPooler = GetComponent<ObjectPooler>();
				if (_objectPooler == null)
				{
					return null;
				}
			}
			GameObject nextGameObject = _objectPooler.GetPooledGameObject();
			if (nextGameObject == null)
			{
				return null;
			}
			nextGameObject.transform.position = spawnPosition;
			nextGameObject.SetActive(true);

			if (triggerObjectActivation)
			{
				foreach (Transform child in nextGameObject.transform)
				{
					ReactivateOnSpawn reactivate = child.GetComponent<ReactivateOnSpawn>();
					if (reactivate != null)
					{
						reactivate.Reactivate();
					}
				}
			}
			return nextGameObject;
		}

		/// <summary>Hook: the LevelManager lets a unique spawner start (UniqueSpawner).</summary>
		public virtual void SetSpawn()
		{
		}

		/// <summary>
		/// Whether everything this spawner put out is finished with: none of its pooled objects is
		/// active, or all the active ones have left the screen.
		/// </summary>
		public virtual bool GetPoolObjEndBehaviour()
		{
			if (_objectPooler == null || _objectPooler.waitingPool == null)
			{
				return true;
			}
			Transform pool = _objectPooler.waitingPool.transform;
			for (int i = 0; i < pool.childCount; i++)
			{
				if (pool.GetChild(i).gameObject.activeSelf)
				{
					return GetPoolObjsMoveOutScreen();
				}
			}
			return true;
		}

		/// <summary>
		/// Whether every active pooled object has gone off the screen behind the player.
		/// </summary>
		public virtual bool GetPoolObjsMoveOutScreen()
		{
			if (_objectPooler == null || _objectPooler.waitingPool == null)
			{
				return true;
			}
			Transform pool = _objectPooler.waitingPool.transform;
			for (int i = 0; i < pool.childCount; i++)
			{
				GameObject obj = pool.GetChild(i).gameObject;
				if (!obj.activeSelf)
				{
					continue;
				}
				PoolableObject poolable = obj.GetComponent<PoolableObject>();
				Bounds bounds = poolable != null ? poolable.GetBounds() : new Bounds(obj.transform.position, Vector3.zero);
				if (!LevelManager.Instance.CheckOutScreen(bounds, 0f, true))
				{
					return false;
				}
			}
			return true;
		}
	}
}
