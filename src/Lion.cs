/*
 * Extends the rideable Bison with an automatic attack. When its Checker raises OnCheckerTrigger,
 * the lion plays an attack sound, a bone-placed effect and an attack animation, then pays the
 * level-up rewards and runs the trigger's callback. The pending callback and _isAutoAttackAction
 * are the shared state: while the flag is set, PlayAnim and RiseUp are suppressed and
 * GetCheckerActive reports true. The Checker is hidden whenever the lion is not ridden and is
 * shown again by RestVariables. Reward sizes come from AnimalLevelUpData in InitialCharactorData.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.InventoryEngine;
using Spine.Unity;
using UnityEngine.Events;
namespace NORDEREN
{
	public class Lion : Bison
	{
		[HeaderAttribute("Lion")][SpaceAttribute(10)]
		public Checker Checker;
		[SerializeField] protected AudioClip attackSound;
		public GameObject AttackEffect;
		[SpineBone("", "")]
		public string AttackBone;

		/// <summary>
		/// Holds the callback of the trigger being handled. A non-null value makes OnCheckerHandler
		/// ignore further triggers until Attack clears it.
		/// </summary>
		protected UnityAction _checkerCallBack;
		protected GameObject _attackeffect;

		public float AttackTime;
		protected float _currentAttackActiveTime;
		protected bool _isAutoAttackAction;

		protected int _extraGoldEatEnemy = 0;
		protected float _addRideTimeEatEnemy = 0;

	    protected override void RestVariables()
	    {
	        base.RestVariables();
	        AttackTime = 0;
	        _currentAttackActiveTime = 0;
	        _isAutoAttackAction = false;

	        _extraGoldEatEnemy = 0;
			_addRideTimeEatEnemy = 0;
	        if (Checker != null)
	        {
	            Checker.gameObject.SetActive(true);
	        }
	    }

		protected override void Awake()
		{
			base.Awake();
			InitCheckerEvents();
		}
		
		protected override void Update()
		{
			base.Update();
			if(!IsRided)
			{
				// This runs every frame, so the Checker stays off on any frame the lion is
				// unridden, even right after RestVariables turns it on.
				Checker.gameObject.SetActive(false);
			}
			
		}

        #region Data
        public override void InitialCharactorData(CharactorData data)
        {
	        base.InitialCharactorData(data);
	        var _Data = data as AnimalLevelUpData;
	        if (_Data != null)
	        {
		        _extraGoldEatEnemy = _Data.extraGoldEatEnemy;
		        _addRideTimeEatEnemy = _Data.addRideTimeEatEnemy;
	        }
        }
        #endregion

		#region checker
		private void InitCheckerEvents()
		{
			_checkerCallBack = null;
			// Without a Checker no trigger is subscribed, so no automatic attack can start.
			if (Checker == null) { return; }

			Checker.OnCheckerTrigger += OnCheckerHandler;
		}

		protected virtual void OnCheckerHandler(UnityAction callBack)
		{
			if (_checkerCallBack != null) { return; }

			_checkerCallBack = callBack;

	        _isAutoAttackAction = true;

			StartCoroutine(Attack());
		}
		/// <summary>
		/// Everything before the yield runs in the frame the coroutine starts. Rewards and the
		/// callback fire right after the animation starts, not when it finishes. The Complete
		/// handler only restores the base animation and clears the attack flag.
		/// </summary>
		protected virtual IEnumerator Attack()
		{
			if (_animation != null)
			{
				PlayAttackSound();
				PlayAttackEffect();
				var _entry = _animation.PlayAttack(2f);
				if (_entry != null)
				{
					_entry.Complete += delegate
					{
						// Calls Bison's PlayAnim directly, because this class's override returns
						// early while _isAutoAttackAction is still set.
						base.PlayAnim();
						_isAutoAttackAction = false;
					};

					if (_checkerCallBack != null)
					{
                        // Rewards are paid only when the attack entry exists, so a missing
                        // animation grants nothing.
                        AddRideTimeByEat();
						AddGoldByEat();
						_checkerCallBack();
						_checkerCallBack = null;
					}
				}
			}
			// Reached with a pending callback only when no animation or no entry played. Clearing
			// it here lets later triggers start new attacks.
			if (_checkerCallBack != null)
			{
				// No attack animation played: the attack ends here, so later triggers start new ones.
				_checkerCallBack = null;
				_isAutoAttackAction = false;
			}
			yield return null;
		}
		#endregion
		
		protected virtual void PlayAttackEffect()
		{
			// The effect is instantiated once, parented to the lion and reused. Each attack only
			// moves it to the AttackBone's world position and reactivates it.
			if (_attackeffect == null && AttackEffect != null)
			{
				_attackeffect = Instantiate(AttackEffect);
				_attackeffect.transform.SetParent(this.transform);
			}

			if (_attackeffect != null)
			{
				_attackeffect.transform.position = _animation.getBoneByName(AttackBone).GetWorldPosition(_animation.AnimationTrans());
				_attackeffect.SetActive(true);             
			}
		}
		
		protected virtual void PlayAttackSound()
		{
			if (attackSound != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(attackSound, Vector3.zero, 0f);
			}
		}

        protected override void PlayAnim()
        {
            if (_isAutoAttackAction)
            {
                return;
            }
            base.PlayAnim();
        }

        #region IRideableAnimal
        public override bool isSkillingAction()
		{
            return IsDaddy;
        }

        protected override void RiseUp(float forceRatio = 1)
        {
            if (_isAutoAttackAction)
            {
                return;
            }
            // Any forceRatio passed in is replaced by 1.
            base.RiseUp(1f);
        }
        
        public override bool GetCheckerActive()
        {
			if (Checker != null && _isAutoAttackAction)
			{
				return true;
			}
			return base.GetCheckerActive();
        }
        
		public override void OffRide(bool vByTime)
		{
			base.OffRide(vByTime);
			Checker.gameObject.SetActive(false);
		}

        public virtual void AddRideTimeByEat()
        {
            // Adds ride time but keeps the gap _TotalRidingTime - _ridingTime at most RideTime.
            // Example: with RideTime 10, _ridingTime 4, _TotalRidingTime 12 and a bonus of 5, the
            // total becomes 17 and is clamped to 14, a gap of 10. If the gap is already above 10,
            // nothing is added.
            if (_addRideTimeEatEnemy > 0)
            {
                if (_TotalRidingTime - _ridingTime > RideTime)
                {
                    return;
                }
                _TotalRidingTime += _addRideTimeEatEnemy;
                _TotalRidingTime = Mathf.Min(_TotalRidingTime, RideTime + _ridingTime);
            }
        }

        protected virtual void AddGoldByEat()
        {
            // A zero or negative bonus skips both the reward sound and the gold.
            if (_extraGoldEatEnemy > 0)
            {
                PersistentSingleton<CommonSound>.Instance.PlayUIRewardSound(0f);
                LevelManager.Instance.AddGold(_extraGoldEatEnemy, true);
            }
        }

		#endregion
	}
}
