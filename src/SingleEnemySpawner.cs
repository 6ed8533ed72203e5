using UnityEngine;

namespace NORDEREN {
	/// <summary>
	/// Spawns enemies, one at a time, picking them from within a list
	/// </summary>
	public class SingleEnemySpawner : Spawner {
		/// the minimum time to wait between two spawns
		[Space(10)]
		[Header("Spawn Interval")]
		public float MinIntervalTime = 10f;
		/// the maximum time to wait between two spawns
		public float MaxIntervalTime = 15f;

		protected float _intervalTime;
		protected float _lastSpawnTime;
		protected GameObject _singleGameObj;

		protected virtual void Start() {
			_objectPooler = GetComponent<MoreMountains.Tools.MultipleObjectPooler> ();
		}

		protected virtual void Update() {
			SpawnSingle ();
		}

		/// <summary>
		/// Spawns a new object after a pre determined interval
		/// </summary>
		protected virtual void SpawnSingle() {
			// Time.time counts from game start, not from when this spawner was enabled.
			if (Time.time < InitialDelay) {
				return;
			}
			if (_singleGameObj == null || !_singleGameObj.activeSelf) {
				_lastSpawnTime += Time.deltaTime;
				// _intervalTime starts at 0, so the first spawn happens as soon as InitialDelay
				// has passed.
				if (_lastSpawnTime >= _intervalTime)
				{
					_singleGameObj = Spawn (this.transform.position, true);
				}
			} else {
				// Rerolled on every frame the enemy is active, so the wait uses the value drawn on
				// its last active frame.
				_intervalTime = Random.Range (MinIntervalTime, MaxIntervalTime);
				_lastSpawnTime = 0f;
			}
		}

		/// <summary>
		/// Returns true when all pooled objects are inactive or have moved out of the screen.
		/// </summary>
		public override bool GetPoolObjEndBehaviour()
		{
			if(_objectPooler.waitingPool != null)
			{
				bool result = true;
				for(int i = 0; i < _objectPooler.waitingPool.transform.childCount; i++)
				{
					// An empty pool leaves result true.
					result &= !_objectPooler.waitingPool.transform.GetChild(i).gameObject.activeSelf;
				}
				if(result)
				{
					return true;
				}
				if (GetPoolObjsMoveOutScreen())
					return true;
			}
			return false;
		}
	}
}
