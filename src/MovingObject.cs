using UnityEngine;

namespace NORDEREN
{
	/// <summary>
	/// Moves its object in a straight line each frame. The level's camera and player stay put and
	/// the world goes by, so speeds are in units a second on screen: speed 0 keeps the object where
	/// it is on screen, and scenery goes left at LevelManager.groundSpeed. With FollowGroundSpeed
	/// set the speed is the ground speed every frame (obstacles, pickups); otherwise it is what
	/// SetSpeed and the acceleration make it. extarMovement is added on top each frame as it is (a
	/// displacement, not a speed).
	/// </summary>
	public class MovingObject : MonoBehaviour
	{
		public float Speed = 0f;
		public float Acceleration = 0f;
		public Vector3 Direction = Vector3.left;
		public bool FollowGroundSpeed = false;
		public Vector3 extarMovement = Vector3.zero;

		protected Vector3 _movement;

		protected virtual void Update()
		{
			if (FollowGroundSpeed)
			{
				Speed = LevelManager.Instance.groundSpeed;
			}
			_movement = Direction * Speed * Time.deltaTime + extarMovement;
			transform.Translate(_movement, Space.World);
			Speed += Acceleration * Time.deltaTime;
		}

		public virtual void SetSpeed(float speed)
		{
			Speed = speed;
		}

		/// <summary>
		/// Units a second added to the speed each second; a negative value slows it down.
		/// </summary>
		public virtual void SetAccelerate(float accelerate)
		{
			Acceleration = accelerate;
		}

		public virtual void SetDirection(Vector3 direction)
		{
			Direction = direction;
		}

		/// <summary>
		/// How far the object moved in the last frame.
		/// </summary>
		public virtual Vector3 GetCurMovement()
		{
			return _movement;
		}
	}
}
