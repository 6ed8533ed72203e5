/*
 * Spawns one PlaneGroup at a time, coordinated through LevelManager. After a random wait, and once
 * switching is allowed and the score reaches MinSpawnDistance, it takes the unique slot. Once
 * SetSpawn has been called it spawns the group and makes it move in. When CancleUniqueSpawner
 * returns true in the move-in callback, the wait starts over.
 */
using UnityEngine;
using MoreMountains.Tools;
using UnityEngine.Events;

namespace NORDEREN
{
	public class UniqueSpawner : Spawner
	{
		[Header("Spawn Timing")]
		[Space(10)]
		public float MinSpawnTime = 20f;

		public float MaxSpawnTime = 25f;

		protected bool _spawnGroup;
		protected float _nextTime;
		protected bool _startSpawn;
		protected GameObject _spawnObj;

		
		protected override void Awake()
		{
			base.Awake();
			_nextTime = UnityEngine.Random.Range(MinSpawnTime, MaxSpawnTime);
		}
		
		protected virtual void Update ()
		{
			CheckSpawn ();
		}

		protected virtual void CheckSpawn()
		{
			if (!_spawnGroup)
			{
				if(_nextTime >= 0)
				{
					_nextTime -= Time.deltaTime;
					if(_nextTime < 0)
					{
						if( Singleton<LevelManager>.Instance.GetCanSwitchUniqueSpawener() && Singleton<LevelManager>.Instance.score >= MinSpawnDistance)
						{
							Singleton<LevelManager>.Instance.SwitchUniqueSpawner(this);
							_spawnGroup = true;
						}else
						{
							// A failed check sets the wait to 0, so the check runs again on the
							// next frame.
							_nextTime = 0;
						}
					}
				}
			}
			else
			{
				Spawn();
			}
		}

		public override void SetSpawn ()
		{
			_startSpawn = true;
		}

		protected virtual void Spawn()
		{
			if(!_startSpawn)
			{
				return;
			}

			// The first call spawns the object and retries next frame if none comes back. The next
			// call clears _startSpawn and starts MoveIn once.
			if(_spawnObj == null)
			{
				_spawnObj = Spawn(transform.position, true);
            }else
			{
				_startSpawn = false;
				_spawnObj.GetComponent<PlaneGroup>().MoveIn(delegate{						
					bool canCallNext = Singleton<LevelManager>.Instance.CancleUniqueSpawner();
						
					if(canCallNext)
					{
						_nextTime = UnityEngine.Random.Range(MinSpawnTime, MaxSpawnTime);
						_spawnGroup = false;
						_spawnObj = null;
					}
				});
			}
		}

	}
	
}
