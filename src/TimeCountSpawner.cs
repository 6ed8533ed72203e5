/*
 * Spawns pooled objects in bursts. After an initial SpawnDelay it waits a random time, then starts
 * a burst whose size comes from LevelCount for the current level, emitting one object per random
 * interval. Each object goes at the spawner's x and z and the player's height. It is pushed
 * vertically away from the previous spawn by MinSpaceAxis.y and kept within ClampAbsY of the
 * spawner. OnEnable resets the burst state but not the initial delay.
 */
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.Tools;

namespace NORDEREN
{
	public class TimeCountSpawner : Spawner
	{
		public bool GizmosDeBug;

		[Header("Spawn Timing")]
		[Space(10)]
		public float SpawnDelay = 10f;

		public float MinSpawnTime = 5f;
		public float MaxSpawnTime = 10f;

		[Space(10)]
		[Header("Interval Timing")]
		public float MinIntervalTime = 0.5f;

		public float MaxIntervalTime = 2f;

		[Header("Level Count")]
		public List<int> LevelCount;

		[Header("SpawnerClamp")]
		[Space(10)]
		public float ClampAbsY;
		public Vector3 MinSpaceAxis;

		protected bool _spawnGroup;
		protected int _curSpawnCount;
		protected float _delayTime;
		protected float _nextTime;
		protected float _intervalTime;
		protected Transform _lastSpawnTrans;
		protected List<Transform> WarningList;
		
		protected virtual void Start ()
		{
			_objectPooler = GetComponent<ObjectPooler>();
			// A _nextTime of 0 lets the first burst start on the first frame after the delay.
			_nextTime = 0;
			_delayTime = 0;
			WarningList = new List<Transform>();
		}

		protected virtual void OnEnable()
		{
			_nextTime = 0;
			_curSpawnCount = 0;
			_spawnGroup = false;
		}

		protected virtual void Update ()
		{
			CheckSpawn ();
		}

		protected virtual void CheckSpawn()
		{
			// spawner time delay
			if (_delayTime < SpawnDelay) {
				_delayTime += Time.deltaTime;
				return;
			}

			if (!_spawnGroup)
			{
				// If no count applies (LevelCount is empty, or the level is 0 or below), _nextTime
				// stays negative and no burst starts until OnEnable resets it.
				if(_nextTime >= 0)
				{
					_nextTime -= Time.deltaTime;
					if(_nextTime < 0)
					{						
						int Lv = Singleton<LevelManager>.Instance.GetCurLevelLv();
						
						if(LevelCount!=null&&LevelCount.Count > 0&&Lv > 0)
						{
							// Levels count from 1, so level 1 reads LevelCount[0]. Levels past the
							// end use the last entry: level 5 with three entries reads
							// LevelCount[2].
							Lv = Mathf.Min(Lv,LevelCount.Count);
							Lv = Mathf.Max(Lv,0);
							_spawnGroup = true;
							
							_curSpawnCount = LevelCount[Lv-1];
							_intervalTime = 0;
						}
					}
				}
			}
			else
			{
				Spawn();
			}
		}

		protected virtual void Spawn()
		{
			if(_curSpawnCount < 1)
			{
				// An empty burst schedules the next one after a wait between MinSpawnTime and
				// MaxSpawnTime.
				_nextTime = UnityEngine.Random.Range(MinSpawnTime, MaxSpawnTime);
				_spawnGroup = false;
				return;
			}
			// An interval that ran out while no character was in play waits for one.
			if(_intervalTime >= 0 || Singleton<LevelManager>.Instance.CurrentPlayableCharacter != null)
			{
				_intervalTime -= Time.deltaTime;
				if(_intervalTime < 0&&Singleton<LevelManager>.Instance.CurrentPlayableCharacter != null)
				{
					Vector3 randomPosition = new Vector3(transform.position.x,Singleton<LevelManager>.Instance.CurrentPlayableCharacter.transform.position.y,transform.position.z);
					
					bool spacedPositionUsed = false;
					if(_lastSpawnTrans!=null)
					{
						// Example with MinSpaceAxis.y 1: with the last spawn at y 2, a player at y
						// 2.4 moves the candidate to 3, and a player at y 1.8 moves it to 1. The
						// spaced spot is used only if it lies within ClampAbsY of the spawner's y.
						if(Mathf.Abs(randomPosition.y - _lastSpawnTrans.position.y) < MinSpaceAxis.y)
						{
							if(randomPosition.y >= _lastSpawnTrans.position.y)
							{
								randomPosition = _lastSpawnTrans.position + new Vector3(0,MinSpaceAxis.y,0);
							}
							else
							{
								randomPosition = _lastSpawnTrans.position - new Vector3(0,MinSpaceAxis.y,0);
							}
							
							if(randomPosition.y >= transform.position.y-ClampAbsY)
							{
								if(randomPosition.y <= transform.position.y+ClampAbsY)
								{
									spacedPositionUsed= true;
									GameObject go = Spawn(randomPosition, true);
									if(go != null)
									{
										_lastSpawnTrans = go.transform;
								
										if(_lastSpawnTrans.GetComponent<Missile>())
										{
											_lastSpawnTrans.GetComponent<Missile>().SetOnEnable();
										}
									}
								}	
							}
						}
					}
					// Otherwise the candidate, spaced or not, is clamped into the band first. For
					// example, with the spawner at y 0 and ClampAbsY 3, a y of 4 becomes 3.
					if(!spacedPositionUsed)
					{
						if(randomPosition.y > transform.position.y+ClampAbsY)
						{
							randomPosition = new Vector3(randomPosition.x,transform.position.y+ClampAbsY,randomPosition.z) ;
						}
						if(randomPosition.y < transform.position.y-ClampAbsY)
						{
							randomPosition = new Vector3(randomPosition.x,transform.position.y-ClampAbsY,randomPosition.z) ;
						}
						GameObject go = Spawn(randomPosition, true);
						if(go != null )
						{
							_lastSpawnTrans = go.transform;
							
							if(_lastSpawnTrans.GetComponent<Missile>())
							{
								_lastSpawnTrans.GetComponent<Missile>().SetOnEnable();
							}
						}
					}

					// The count drops and a new interval starts even when no object came back from
					// the pool.
					_intervalTime = UnityEngine.Random.Range(MinIntervalTime, MaxIntervalTime);
					_curSpawnCount -- ;
				}
			}

		}
		protected virtual void OnDisable()
		{
			// Cleared so that spacing after a re-enable does not use an object from the previous
			// run.
			_lastSpawnTrans = null;
		}

		private void OnDrawGizmos()
		{			
		}
	}
}
