/*
 * A mount that climbs while the main action is held and falls when it is released, tilting its
 * body with vertical speed. MainActionStart clears vertical velocity and seeds the climb force
 * from RiseForce. On each Update, Fly grows that force and pushes upward until MainActionEnd stops
 * boosting and rolls a new random wait. PlayAnim picks the rise animation while boosting and the
 * fall animation otherwise. RiseDownAnim counts toward that random wait, then plays a one-shot
 * fall clip whose completion returns to the fall loop. With _OppositeGravity set, gravity and both
 * forces are made negative, so the same code climbs downward.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using Spine.Unity;
using MoreMountains.Tools;
using Spine;

namespace NORDEREN
{
    public class JetAnimal : RideableAnimal
    {
        [Header("JetAnimal")]
        public GameObject body;
        /// <summary>
        /// When set, InitialCharactorData turns the gravity scale, RiseForce and AddRiseForce
        /// negative.
        /// </summary>
        public bool _OppositeGravity;

		public float MaximumVelocity = 5f; //速度限制，用不到了

		/// <summary>
		/// Bounds in seconds for the random wait between one-shot fall clips, rolled again after
		/// every release and every clip.
		/// </summary>
		public float MaxFlappyDuration = 3f;
		public float MinFlappyDuration = 0.5f;
		/// <summary>
		/// Added to _applyForce once per second of holding, so the push keeps growing the longer
		/// the action is held.
		/// </summary>
		public float AddRiseForce = 10f; // rise 时候的Force
		/// <summary>
		/// _flappyDuration is the current wait target, and _flappyWaitTime is the time counted
		/// toward it in RiseDownAnim.
		/// </summary>
		protected float _flappyDuration;
		protected float _flappyWaitTime;
		protected bool _boosting;

		protected float _horizontalRotationSpeed = 5f; //飞行时身体旋转速度
		protected Vector3 _newAngle = Vector3.zero;   //飞行时身体角度角度
		protected float _applyForce;

		/// <summary>
		/// Non-null while the one-shot fall clip plays; this stops RiseDownAnim from putting the
		/// fall loop over the clip.
		/// </summary>
		TrackEntry riseDown2Entry;

		protected override void RestVariables()
		{
			base.RestVariables();
			_flappyDuration = 0f;
			_flappyWaitTime = 0f;
			_boosting = false;
			_horizontalRotationSpeed = 5f; 
			_newAngle = Vector3.zero;
			_applyForce = 0;
			// Turns the collider back on, since OffRide and OffRideNotPause switch it off.
			_rigidbodyInterface.EnableBoxCollider(true);
		}

        public override void InitialCharactorData(CharactorData data)
        {
            base.InitialCharactorData(data);

            if (_OppositeGravity) //重力相反-1
            {
                if( _rigidbodyInterface != null)
                {
                    // Mathf.Abs runs before the negation, so running this again keeps the value
                    // negative instead of flipping it back.
                    _rigidbodyInterface.InternalRigidBody2D.gravityScale = -Mathf.Abs(_rigidbodyInterface.InternalRigidBody2D.gravityScale);
                }

                RiseForce = -Mathf.Abs(RiseForce);
                AddRiseForce = -Mathf.Abs(AddRiseForce);
            }

			
			_flappyWaitTime = 0;
			_flappyDuration = Random.Range (MinFlappyDuration,MaxFlappyDuration);
            
        }


        protected override void Update()
        {
            base.Update();
            ResetPosition();
            Fly();
            HandleOrientation();

        }

        protected virtual void FixedUpdate()
        {
            if (isDead)
            {
                return;
            }
        }

		public override void MainActionStart()
		{
			base.MainActionStart();
			// Clearing vertical speed makes each climb start from rest instead of having to cancel
			// a fall first.
			ResetVelocity();
			_boosting = true;
			_applyForce = RiseForce;
		}

		protected virtual void ResetVelocity()
		{
			Vector3 temp = _rigidbodyInterface.Velocity;
			temp.y = 0.0f;
			_rigidbodyInterface.Velocity = temp;
		}

		public override void MainActionEnd()
		{
			base.MainActionEnd();
			ResetVelocity();
			_boosting = false;
			_flappyWaitTime = 0f;
			_flappyDuration = Random.Range (MinFlappyDuration,MaxFlappyDuration);
			riseDown2Entry = null;
		}

		public virtual void Fly()
		{
			if (_boosting && !isDead )
			{
				// Both the growth and the push are scaled by deltaTime. With RiseForce 20 and
				// AddRiseForce 10, the force reaches about 30 after one second of holding.
				_applyForce += AddRiseForce * Time.deltaTime;
				_rigidbodyInterface.AddForce(Vector3.up * _applyForce * Time.deltaTime);
			}
		}

		protected override void RiseUpAnim()
		{
			if (_animation != null)
			{
				_animation.PlayFly(2);
			}
		}

		protected override void RiseDownAnim()
		{
			if (_animation == null )
			{
				return;
			}

			// If the rolled duration is zero or less, the one-shot clip never plays and only the
			// fall loop runs.
			if (_flappyDuration > 0f)
			{
				if (_flappyWaitTime >= _flappyDuration)
				{
					_flappyWaitTime = 0f;
					_flappyDuration = Random.Range (MinFlappyDuration,MaxFlappyDuration);

					riseDown2Entry = _animation.PlayJumpFall2 ();

					if (riseDown2Entry != null)
						riseDown2Entry.Complete += (a) => {
							_animation.PlayJumpFallLoop();
							riseDown2Entry = null;
						};
				}
				else
				{
					_flappyWaitTime += Time.deltaTime;
				}
            }

			// Runs on every call while no one-shot clip is active, including the call that just
			// tried to start a clip that came back null.
			if (riseDown2Entry == null) 
			{
				_animation.PlayJumpFallLoop ();
			}
		}

		protected override void MoveAnim()
		{
			if (_animation != null )
			{
				_animation.PlayRun();
			}
		}
        
        protected override void SetMove()
        {

            // Runs only once after death, and not while wounded; _setMove is the latch.
            if (isDead && !_setMove && !_wound)
            {
                _setMove = true;
                UniformExitLevel();

            }
        }

        protected override void SpeedUpExitLevel()
        {
            if (_movingObj)
            {
                _movingObj.SetAccelerate(0.0f);
                // Moves away 2 units per second slower than the ground speed, with no
                // acceleration.
                _movingObj.Speed = LevelManager.Instance.groundSpeed -2f  ;
                _movingObj.SetDirection(Vector3.right);
            }
        }

		public override void OffRide(bool vByTime)
		{
			base.OffRide (vByTime);
			// Once dismounted, the mount stops colliding and stops reacting to physics;
			// RestVariables turns the collider back on.
			_rigidbodyInterface.EnableBoxCollider(false);
			_rigidbodyInterface.IsKinematic(true);
			_rigidbodyInterface.Velocity = Vector3.zero;
		}
			

		public override void OffRideNotPause()
		{
			base.OffRideNotPause ();
			_rigidbodyInterface.EnableBoxCollider(false);
			_rigidbodyInterface.IsKinematic(true);
			_rigidbodyInterface.Velocity = Vector3.zero;
		}

		protected override void PlayAnim()
		{
			if (_animation)
			{
				if (IsRided)
				{
					if (!_boosting)
					{
						RiseDownAnim();
					}
					else
					{
						RiseUpAnim();
					}
				}
				else 
				{
					MoveAnim();
				}
			}
		}
        
        protected virtual void HandleOrientation()
        {
            // With no rider, or after death, the body snaps back to level.
            if (isDead || !IsRided)
            {
				body.transform.localEulerAngles = Vector3.zero;
                return;
            }

			// On the ground the body keeps its last tilt.
			if (_grounded )
			{
				return;
			}

            float adjust = 0.8f;
            if (_rigidbodyInterface.Velocity.y > 0)
            {
                adjust = 0.8f;
            }

            Vector3 Target = new Vector3(transform.position.x + 5, transform.position.y + _rigidbodyInterface.Velocity.y / 3 * adjust, transform.position.z);
            Vector3 Direction = Target - transform.position;
            float RotateZ = Mathf.Atan2(Direction.y, Direction.x) * Mathf.Rad2Deg;
            Quaternion TargetRotation = Quaternion.AngleAxis(RotateZ, Vector3.forward);

			float toBodyRotationZ = 0;

            // The target tilt in degrees equals the vertical velocity, so rising at 6 aims for 6°.
            // At speed 5 and 60 fps, each frame closes about 8% of the gap.
            toBodyRotationZ += _rigidbodyInterface.Velocity.y;
			if (!IsRided)
			{
				toBodyRotationZ = 0;
			}

			_newAngle.z = Mathf.Lerp(_newAngle.z, toBodyRotationZ,Time.deltaTime*_horizontalRotationSpeed);
			body.transform.localEulerAngles = _newAngle;

        }

        protected override void ResetPosition()
        {
            if (ShouldResetPosition && _isRided)
            {
                // Horizontal speed is proportional to the distance from the start point. Being 2
                // units behind with ResetPositionSpeed 3 gives 6 per second forward; vertical
                // speed is kept.
                _rigidbodyInterface.Velocity = new Vector3((_initialPosition.x - transform.position.x) * ResetPositionSpeed,
                    _rigidbodyInterface.Velocity.y,
                    _rigidbodyInterface.Velocity.z);
            }
        }

		protected override void OnSetRided(bool vFlag)
		{
			base.OnSetRided (vFlag);
			// Assumes _animation is set, because the separator follows the ride state.
			_animation.SetSeparatorEnable (vFlag);
		}
    }
}
