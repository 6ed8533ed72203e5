/*
 * A rideable flying animal whose rise sets an upward velocity outright instead of adding force,
 * limited by a cooldown. Dismounting disables its collider, makes it kinematic and stops it, and
 * RestVariables turns the collider back on. After death, SetMove starts its exit from the level
 * once.
 */
using UnityEngine;
using Spine;
using MoreMountains.Tools;
using NORDEREN;

namespace NORDEREN
{
	public class Flappyer : RideableAnimal
	{
		protected override void RestVariables()
		{
			base.RestVariables();
			this._rigidbodyInterface.EnableBoxCollider(true);
		}
		
		/// <summary>
		/// Triggers the RiseUp animation course
		/// </summary>
		protected override void RiseUp(float forceRatio = 1)
		{
			// The base rise runs with a fixed ratio of 1 whatever forceRatio is passed; the
			// cooldown check comes after it.
			base.RiseUp(1);
			
			if (Time.time - _lastRiseTime < CooldownBetweenRise)
				return;
			
			_lastRiseTime = Time.time;
            _rising = true;
            
			// Replaces the whole velocity, so horizontal motion is zeroed on each rise.
			_rigidbodyInterface.Velocity = new Vector3 (0, RiseForce, 0);
		}
		
		public override void OnRiseUP()
		{
			RiseUp ();
		}
       
        public override void MainActionStart()
		{
			base.MainActionStart();
		}
		
		public override void MainActionEnd ()
		{
		}
        
        public virtual void GameStart()
        {
        }

		protected override void MoveAnim ()
		{
			if (_animation != null)
				_animation.PlayRun();
		}
		protected override void RiseUpAnim ()
		{
			if (_animation != null)
				_animation.PlayFly (3.5f);
		}
		protected override void RiseDownAnim ()
		{
			if (_animation != null)
				_animation.PlayRun();
		}

		protected override void SpeedUpExitLevel ()
		{
			if(this._movingObj == null)
				return;
			
			this._movingObj.SetAccelerate (0);
			// Moves right at two units below the ground speed, with no acceleration.
			this._movingObj.Speed = Singleton<LevelManager>.Instance.groundSpeed - 2f;
			this._movingObj.SetDirection (Vector3.right);
		}
		
		public override void OffRide (bool vByTime)
		{
			base.OffRide (vByTime);
			this._rigidbodyInterface.EnableBoxCollider(false);
			this._rigidbodyInterface.IsKinematic (true);
			this._rigidbodyInterface.Velocity = Vector3.zero;
		}

		public override void OffRideNotPause ()
		{
			base.OffRideNotPause ();
			this._rigidbodyInterface.EnableBoxCollider(false);
			this._rigidbodyInterface.IsKinematic (true);
			this._rigidbodyInterface.Velocity = Vector3.zero;
		}

		protected override void OnSetRided (bool vFlag)
		{
			base.OnSetRided (vFlag);
			this._animation.SetSeparatorEnable (vFlag);
		}

		void OnEnable ()
		{
		}

		void OnDisable ()
		{
		}
		protected override void ResetPosition()
		{
			// Horizontal velocity is proportional to the distance from the starting x: 2 units
			// behind with ResetPositionSpeed 3 gives 6 to the right, while vertical velocity is
			// kept.
			if (ShouldResetPosition)
				_rigidbodyInterface.Velocity = new Vector3 ( (_initialPosition.x - transform.position.x) * ResetPositionSpeed,  _rigidbodyInterface.Velocity.y, _rigidbodyInterface.Velocity.z);
		}

		protected override void SetMove ()
		{
			// Runs once, only after death and only when not wounded; _setMove blocks repeats.
			if (!isDead || _setMove || _wound)
				return;
			
			_setMove = true;
			UniformExitLevel ();
		}
	}
}
