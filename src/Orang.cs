/*
 * Extends Bison with a quick-land slam. Releasing the main action in the air and pressing it again
 * sets _boost, turns upward velocity downward and triples gravity while falling. Update restores
 * gravity whenever no boost is active. On landing it ends the boost, plays the shake and land
 * effect for a boosted landing, and clears IsDaddy when FallDaddy is on. The QuickLand and
 * FallDaddy switches come from AnimalLevelUpData and are reset by RestVariables.
 */
using UnityEngine;
using MoreMountains.Tools;
using Spine.Unity;
using DG.Tweening;
using UnityEngine.Events;
using MoreMountains.InventoryEngine;
using MoreMountains.TopDownEngine;

namespace NORDEREN
{
	public class Orang : Bison
	{
		public bool QuickLand;
		public bool FallDaddy;
        protected bool _boost;
        protected bool _landing;
		public string LandEffect = "land_yan";
		protected float _originGravity;
		protected bool _releasedInAir;
		protected override void RestVariables()
		{
			base.RestVariables();
			QuickLand = false;
			FallDaddy = false;
            _boost = false;
            _landing = false;
			_releasedInAir = false;
		}

		protected override void Start()
		{
			base.Start();
			// The unboosted gravity is captured once here, and Update restores it from this value.
			_originGravity = _rigidbodyInterface.InternalRigidBody2D.gravityScale;
		}

        protected override void Update()
        {
            base.Update();
            // The boost is checked before it is cleared, so Land runs only on the frame a boosted
            // fall touches down. The gravity block below then restores normal gravity in that same
            // frame.
            if (_grounded)
            {
                if (_boost)
                {
                    Land();
                }
                _releasedInAir = false;
                _boost = false;
				if (FallDaddy)
				{
					IsDaddy=false;					
				}
            }
            
            if (_boost)
            {
                if (_rigidbodyInterface.Velocity.y < 0)
                {
                    // Gravity is tripled only while moving down. A boost started mid-rise flips
                    // the velocity, so the fall begins at once.
                    _rigidbodyInterface.InternalRigidBody2D.gravityScale = _originGravity * 3;
                }
            }
            else
            {
                _rigidbodyInterface.InternalRigidBody2D.gravityScale = _originGravity;
            }
        }

		protected virtual void Land()
		{
			CameraShake();
			if (!string.IsNullOrEmpty(LandEffect))
			{
				var _effect = LevelManager.Instance.PlayLevelEffect(LandEffect);
				// Places the effect at the animal's position plus JumpLandEffectOffset before
				// showing it.
				_effect.transform.position = transform.position + JumpLandEffectOffset;
				_effect.SetActive(true);
			}
			
		}
        #region Data
        public override void InitialCharactorData(CharactorData data)
        {
	        base.InitialCharactorData(data);
	        var _Data = data as AnimalLevelUpData;
	        if (_Data != null)
	        {
		        QuickLand = _Data.quickLand;
		        FallDaddy = _Data.fallDaddy;
	        }
        }
        #endregion
		
        #region IRideableAnimal
        protected override void RiseDownAnim()
		{
			if (_animation == null)
			{
				Debug.LogError("base._animation is null");
				return;
			}

			if (_boost)
			{
				_animation.PlayJumpFall2(2f);
			}
            else
			{
				_animation.PlayJumpFall(1);
			}
		}

        public override void MainActionStart()
        {
            base.MainActionStart();
            if (QuickLand)
            {
				// _releasedInAir is set only by a release in the air, so the slam needs a
				// second press mid-jump.
				if (_releasedInAir)
				{
					_boost = true;
					if (FallDaddy)
					{
						IsDaddy = true;		
					}
					if (_rigidbodyInterface.Velocity.y > 0)
					{
						// Reversing an upward velocity makes the slam start downward at the same
						// speed.
						_rigidbodyInterface.Velocity *= -1;
					}
				}
            }
        }

		public override void MainActionEnd()
		{
			base.MainActionEnd();
			if (QuickLand)
			{
				if (!_grounded)
				{
					_releasedInAir = true;
				}
			}
        }

		protected override void OnSetRided(bool vFlag)
		{
			base.OnSetRided(vFlag);
            if (!vFlag)
            {
                // Unmounting cancels the boost, so the next Update restores normal gravity.
                _boost = false;
            }
		}
		#endregion
	}
}
