/*
 * Spawns one pooled object at a time at the spawner's position plus a random offset between
 * MinPosition and MaxPosition on each axis. It waits a random MinSpawnTime to MaxSpawnTime between
 * spawns, and enabling restarts the wait.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace NORDEREN
{
	public class TimedSpawner : Spawner
	{
		[Header("Position")]
		[Space(10)]
		public Vector3 MinPosition;

		public Vector3 MaxPosition;

		[Space(10)]
		[Header("Spawn Timing")]
		public float MinSpawnTime = 0.5f;

		public float MaxSpawnTime = 2f;

		private float _NextTime;

		// Use this for initialization
		protected virtual void Start () 
		{
			_objectPooler = GetComponent<ObjectPooler>();

			_NextTime = Random.Range (MinSpawnTime, MaxSpawnTime);
		}

		void OnEnable()
		{
			_NextTime = Random.Range (MinSpawnTime, MaxSpawnTime);
		}
		
		// Update is called once per frame
		void Update () 
		{
			// If a drawn wait is zero or below, the timer stops and nothing more spawns until
			// OnEnable draws a new wait.
			if (_NextTime > 0)
			{
				_NextTime -= Time.deltaTime;
				if (_NextTime <= 0)
				{
					Vector3 position = transform.position;
					position.x += Random.Range (MinPosition.x, MaxPosition.x);
					position.y += Random.Range (MinPosition.y, MaxPosition.y);
					position.z += Random.Range (MinPosition.z, MaxPosition.z);

					Spawn(position, true);

					_NextTime = Random.Range (MinSpawnTime, MaxSpawnTime);
				}
			}
		}

	}	
}
