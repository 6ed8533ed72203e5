/*
 * A Bison variant that glides while its main action is held. Start records the rigidbody's gravity
 * scale. Each Update, while boosting and falling, it halves that scale and caps the fall speed at
 * MaxYSpeedGlide; otherwise it restores the recorded scale. A MaxYSpeedGlide of 0 turns gliding
 * off.
 */
using UnityEngine;
using Spine;
using MoreMountains.Tools;
using NORDEREN;

namespace NORDEREN
{
	public class Glider : Bison
	{
		protected bool _boost;
		protected float _originGravity;
		public float MaxYSpeedGlide = 3;

		protected override void RestVariables()
		{
			base.RestVariables();
			this._boost = false;
		}

		protected override void Start()
		{
			base.Start();
			// Update restores gravity to this recorded value whenever not gliding.
			this._originGravity = this._rigidbodyInterface.InternalRigidBody2D.gravityScale;
		}

		protected override void Update()
		{
			base.Update();
			if (_boost && MaxYSpeedGlide != 0)
			{
				if(this._rigidbodyInterface.Velocity.y < 0)
				{
					// With an original gravity scale of 2, gliding uses 1; a fall at -5 with
					// MaxYSpeedGlide 3 is clamped to -3.
					this._rigidbodyInterface.InternalRigidBody2D.gravityScale = this._originGravity * 0.5f;

					if(this._rigidbodyInterface.Velocity.y < -MaxYSpeedGlide)
					{
						// Only the fall speed is capped; the horizontal velocity is kept.
						this._rigidbodyInterface.Velocity = new Vector3(this._rigidbodyInterface.Velocity.x, -MaxYSpeedGlide, 0);
					}
				}
			}
			else
			{
				this._rigidbodyInterface.InternalRigidBody2D.gravityScale = this._originGravity;
			}
		}

		public override void InitialCharactorData(CharactorData data)
		{
			base.InitialCharactorData(data);

			AnimalLevelUpData animalData = data as AnimalLevelUpData;
			if (animalData != null)
			{
				MaxYSpeedGlide = animalData.maxYSpeedGlide;
			}

			this._animation.SetSeparatorEnable(true);
		}

		protected override void PlayAnim()
		{
			base.PlayAnim();
		}

		protected override void RiseDownAnim()
		{
			if (this._animation  == null || _animation == null)
			{
				Debug.LogError("base._animation is null");
				return;
			}

			// While gliding the looping fall animation plays, otherwise the plain fall.
			if(_boost && MaxYSpeedGlide != 0)
				this._animation.PlayJumpFall2Loop(1);
			else
				this._animation.PlayJumpFall(1);
		}

		public override void MainActionStart()
		{
			base.MainActionStart();

			_boost = true;
		}

		public override void MainActionEnd()
		{
			base.MainActionEnd();

			if(_boost)
			{
				_boost = false;
			}
		}

		protected override void OnSetRided(bool vFlag)
		{
			base.OnSetRided(vFlag);

			// Dismounting ends a glide, so the next Update restores gravity.
			if(!vFlag)
			{
				_boost = false;
			}
		}
	}
}
