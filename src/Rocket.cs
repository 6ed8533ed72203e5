/*
 * Pushes the character upward while the main action is held, with a force that keeps growing.
 * FixedUpdate caps the speed at MaximumVelocity.
 */
using UnityEngine;

namespace NORDEREN{
	public class Rocket : PlayableCharactor {
		public float FlyForce = 20;
		protected bool _boosting;

		protected float CurrentFlyForce;

		public float MaximumVelocity = 5;
		public float CurrentFlyForceAdd = 10;

		/// <summary>
		/// Replaces the base Update without calling it, running only these checks and then the
		/// thrust.
		/// </summary>
		protected override void Update(){
			ComputeDistanceToTheGround();
			ResetPosition();
			CheckDeathConditions ();

			Fly ();
		}

		protected virtual void FixedUpdate()
		{
			if (isDead) {
				return;
			}

			// speed clamping
			if( _rigidbodyInterface.Velocity.magnitude > MaximumVelocity )
			{
				// Keeps the direction and scales the magnitude down to exactly MaximumVelocity.
				_rigidbodyInterface.Velocity = _rigidbodyInterface.Velocity.normalized * MaximumVelocity;
			}
		}

		public override void MainActionStart ()
		{
			_boosting = true;
			// Each press restarts the ramp from FlyForce.
			CurrentFlyForce = FlyForce;
		}

		public override void MainActionEnd ()
		{
			_boosting = false;
		}

		public virtual void Fly()
		{
			if (_boosting && !isDead) {
				// With the defaults, holding for one second raises the force from 20 to about 30.
				CurrentFlyForce += CurrentFlyForceAdd * Time.deltaTime;
				_rigidbodyInterface.AddForce (Vector3.up * CurrentFlyForce * Time.deltaTime);
			}
		}
	}
}
