/*
 * The player hero: a Jumper that adds a timed special skill on top of jumping. Update refreshes
 * grounding and jumps and counts down the skill cooldown. During a skill it runs three timers that
 * enable the Damager, push the hero with skillForce and end the skill, then picks the run, rise or
 * fall animation. MainActionStart jumps and MainActionEnd starts JumpSlow for a shorter hop.
 * SkillActionStart dismounts if riding and sets the cooldown and timers, and a callback on the
 * skill animation's completion also ends the skill.
 */
using MoreMountains.Tools;
using UnityEngine;
using System.Collections;
using NORDEREN;
using GV;

namespace NORDEREN
{
    public class Hero : Jumper
    {
		/// 仅用于瞬间异地跳跃、雷神技能等特殊状态时禁用，不应显式设置Enable
		public Damager Damager;	

        [Header("Hero Public")]
        [Space(10)]
        //-----------special skill
        public Vector2 skillForce = new Vector2(5, 0);
        public float CooldownBetweenSkill = 30;
        public float SkillDuration = 1;
        public float SkillWaitMove = 0.25f;
        public float DamagerActiveTime = 0.25f;

        private float _currentDamagerActiveTime;
        private float _currentSkillWaitMove;

        EffectPosOnBone _skillEffect;
		protected bool _skillingAction = false;
		protected float _skillingTime = 0;
		protected float _skillCDTime = 0;

        protected override void Start()
        {
            _lastJumpTime = Time.time;
            _skillCDTime = 0;
            isDead = false;
            _currentDamagerActiveTime = 0;
            _currentSkillWaitMove = 0;

            // The Damager stays inactive until the skill's damage delay runs out.
            this.Damager.gameObject.SetActive(false);
            _skillEffect = GetComponent<EffectPosOnBone>();
        }

        public override void InitialCharactorData(CharactorData data)
        {
            base.InitialCharactorData(data);

            HeroData heroData = data as HeroData;
            if(heroData != null)
            {
                // skillForce is taken from the data only when at least two values are present; the
                // other fields are copied as given.
                if (heroData.skillForce != null && heroData.skillForce.Length > 1)
                {
                    skillForce = new Vector2(heroData.skillForce[0], heroData.skillForce[1]);
                }
                CooldownBetweenSkill = heroData.skillCoolDown;
                SkillDuration = heroData.skillDuration;
                SkillWaitMove = heroData.skillWaitMove;
                DamagerActiveTime = heroData.damageActiveTime;
            }
        }

        public override float getSkillCDAmount()
        {
            // Fraction of the cooldown passed: with cooldown 30 and duration 1 the total is 31, so
            // right after a skill it is 0 and when ready it is 1.
            float all = CooldownBetweenSkill + SkillDuration;
            return (all - _skillCDTime)/ all;
        }

        public override void Die()
        {
            _rigidbodyInterface.Velocity = Vector3.zero;
            _animation.PlayDeath();
            isDead = true;
        }
        public override void Revive()
        {
            isDead = false;
        }

        protected override void Update()
        {
            _jumping = false;
            ComputeDistanceToTheGround();
            if (!IsRiding)
            {
                // ResetPosition is skipped during a skill so it does not undo the skill push.
                if (!isSkillingAction())
                    ResetPosition();
                CheckDeathConditions();
            }
                

            if (_grounded)
            {
                _jumping = false;
                // Jumps refill only 0.02 s after the last jump, so the frame a jump leaves the
                // ground does not restore them.
                if (Time.time - _lastJumpTime > 0.02f)
                {
                    _numberOfJumpsLeft = NumberOfJumpsAllowed;
                    _JumpCount = 0;
                }
            }


            reduceSkillCD(Time.deltaTime);
            if (isSkillingAction())
            {
                // The three skill timers count down independently: the Damager turns on after
                // DamagerActiveTime, skillForce is applied once after SkillWaitMove, and the skill
                // ends after SkillDuration, turning the Damager off.
                if (_currentDamagerActiveTime > 0)
                {
                    _currentDamagerActiveTime -= Time.deltaTime;
                    if (_currentDamagerActiveTime <= 0)
                    {
                        if (this.Damager != null)
                        {
                            this.Damager.gameObject.SetActive(true);
                        }
                    }
                }
                if (_currentSkillWaitMove > 0)
                {
                    _currentSkillWaitMove -= Time.deltaTime;
                    if (_currentSkillWaitMove <= 0)
                    {
                        if (_rigidbodyInterface)
                            _rigidbodyInterface.AddForce(this.skillForce);
                    }
                }
				if (_skillingTime > 0) {
					_skillingTime -= Time.deltaTime;
					if (_skillingTime <= 0) {
                        _skillingAction = false;
                        this.Damager.gameObject.SetActive(false);
                    }
                }
            }

            // The skill-ready effect reappears once the cooldown reaches zero; SkillActionStart
            // hides it.
            if (_skillCDTime <= 0 && _skillEffect)
            {
                _skillEffect.SetVisiable(true);
            }
            //AnimationPlay
            if (_animation)
            {
                if (!IsRiding)
                {
                    // Animations are chosen only on foot, alive and outside a skill; being
                    // grounded overrides the rise or fall choice.
                    if (!isSkillingAction()&&!this.isDead)
                    {
                        if (_rigidbodyInterface.Velocity.y < 0 && !_grounded)
                        {
                            _animation.PlayJumpFall(_JumpCount);
                        }
                        else if (_rigidbodyInterface.Velocity.y > 0)
                        {
                            _animation.PlayJumpUp(_JumpCount);
                        }
                        if (_grounded)
                        {
                            _animation.PlayRun();
                        }
                    }
                }
            }
        }

        public override void MainActionStart()
        {
            // No jump while riding or during a skill.
            if(this.IsRiding)
            {
                return;
            }

            if (isSkillingAction())
                return;

            Jump();
        }

        public override void reduceSkillCD(float value)
        {
            // Clamped at zero so the ready check and the cooldown fraction stay in range.
            _skillCDTime -= value;
            if(_skillCDTime <= 0)
            {
                _skillCDTime = 0;
            }
        }
        /// <summary>
        /// Causes the character to jump.
        /// </summary>
        public override void Jump()
        {
            // if the jump is not authorized (if we've set it so it only works when the character is grounded and if the character is not grounded, we do nothing and exit the function
            if (JumpsAllowedWhenGroundedOnly && !_grounded)
            {
                return;
            }

            // if the character has no extra jump left, we do nothing and exit the function
            if (_numberOfJumpsLeft == 0)
            { 
			                                        return; }

            // if we're not grounded, we check for cooldowns
            if (Time.time - _lastJumpTime < CooldownBetweenJumps && _numberOfJumpsLeft != NumberOfJumpsAllowed)
            { 
			                                        return; }

            // At this point, the jump can be executed
            _lastJumpTime = Time.time;

            _numberOfJumpsLeft--;
            // _JumpCount is passed to the rise and fall animations and reset to 0 on landing.
            _JumpCount++;
            // Cancelling a fall means a mid-air jump starts from zero vertical speed and gets the
            // full JumpForce push.
            if (_rigidbodyInterface.Velocity.y < 0)
            {
                _rigidbodyInterface.Velocity = Vector3.zero;
            }
            // A slow-down left from an earlier release would cut this jump, so it stops here.
            if (_jumpSlow != null)
            {
                StopCoroutine(_jumpSlow);
            }
            _rigidbodyInterface.AddForce(Vector3.up * JumpForce);
            
            _lastJumpTime = Time.time;
            _jumping = true;
        }

        public override void MainActionEnd()
        {
            // Releasing the button starts a coroutine that bleeds off upward speed, giving a
            // shorter hop; one from an earlier release stops first.
            if (_jumpSlow != null)
            {
                StopCoroutine(_jumpSlow);
            }
            _jumpSlow = JumpSlow();
            StartCoroutine(_jumpSlow);
        }

        public override void SkillActionStart()
        {
			if (_skillCDTime > 0)
				return;
			
			if (_skillingAction)
				return;

            if (this.Mount != null)
            {
                // Using the skill while mounted dismounts first and plays a jump-up pose.
                RideableAnimal rideAnim = this.Mount.GetComponent<RideableAnimal>();
                if (rideAnim)
                {
                    rideAnim.OffRide(true);
                    _animation.PlayJumpUp(0);
                    
                    this.Skip();
                }
            }

            // The cooldown includes the skill's own duration, so with 30 and 1 the next skill is
            // available 31 s after this one starts.
            _skillCDTime = CooldownBetweenSkill + SkillDuration;
            _skillingAction = true;
            _skillingTime = SkillDuration;
            if (_skillEffect)
            {
                _skillEffect.SetVisiable(false);
            }
			if (_animation)
			{
				// When the skill animation completes, the skill ends and the Damager turns off
				// even if SkillDuration has not run out; a new handler is attached each time the
				// skill plays.
				_animation.PlaySkill().Complete += trackEntry => { 
					if (!isDead) {
                        if (_rigidbodyInterface.Velocity.y < 0)
                        {
                            _animation.PlayJumpFall(1);
                        }
                        else if (_rigidbodyInterface.Velocity.y > 0)
                        {
                            _animation.PlayJumpUp(0);
                        }

                        if (_grounded)
                        {
                            _animation.PlayRun();
                        }
                    }
                    this._skillingAction = false;
                    this.Damager.gameObject.SetActive(false);
                };
			}
			// Update counts these two timers down to trigger the push and the Damager.
			_currentSkillWaitMove = SkillWaitMove;
			_currentDamagerActiveTime = DamagerActiveTime;
        }

		public override bool isSkillingAction()
        {
            return _skillingAction;
        }

		public override IEnumerator JumpSlow()
        {
            // Each frame removes JumpReleaseSpeed × deltaTime from the upward speed until it is no
            // longer positive: at 10, with JumpReleaseSpeed 40 and deltaTime 0.02, the next value
            // is 9.2.
            while (_rigidbodyInterface.Velocity.y > 0)
            {
                Vector3 newGravity = Vector3.up * (_rigidbodyInterface.Velocity.y - JumpReleaseSpeed * Time.deltaTime);
                _rigidbodyInterface.Velocity = new Vector3(_rigidbodyInterface.Velocity.x, newGravity.y, _rigidbodyInterface.Velocity.z);
                yield return 0;
            }
        }

        protected override void OnSetRiding(bool vFlag)
        {
            base.OnSetRiding(vFlag);
        }
    }
}
