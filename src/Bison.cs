/*
 * Adds three things to the rideable mount: a timed horizontal charge, jumps that refill on
 * landing, and a rage animation tied to energy accumulation. Each frame, Update runs the base ride
 * pipeline first. It then refills jumps when grounded, starts the exit movement once a cancelled
 * ride has landed, and advances the charge. The charge count is loaded when the ride's start skill
 * fires. While _isCharge is set, jumps are refused and ResetPosition is skipped. Energy counts
 * down the rage interval, PlayAnim plays rage when it is due, and the rage track's Complete
 * handler restarts the interval.
 */
using System.Collections;
using UnityEngine;

namespace NORDEREN
{
    public class Bison : RideableAnimal
    {
        #region public

        /// <summary>
        /// Amount subtracted per second from upward velocity by RiseSlow.
        /// </summary>
        public float RiseReleaseSpeed = 0f;

        /// <summary>
        /// Charge runs while this is above zero. OnRideStartSkill loads it from MaxChargeTimes, and
        /// any end of a charge sets it back to 0.
        /// </summary>
        [HeaderAttribute("Charge")][SpaceAttribute(10)]
        public int ChargeLeftTimes = 0;

        /// <summary>
        /// During the acceleration phase the per-frame x step is ChargeAccelerate * elapsed charge
        /// time * 40.
        /// </summary>
        public float ChargeAccelerate = 0f;

        public int MaxChargeTimes = 1;
        public float ChargeTime = 3f;
        /// <summary>
        /// Fraction of ChargeTime spent accelerating. For example, ChargeTime 3 and ratio 0.35 give
        /// 1.05 s of acceleration, then deceleration until 3 s.
        /// </summary>
        [Range(0, 1)] public float RatioAcceWithDece = 0.35f;

        /// <summary>
        /// Seconds after a timed-out charge before Charge may run again, measured from
        /// _lastChargeTime.
        /// </summary>
        public float ChargeCooldown = 0;

        #endregion

        #region protected

        /// <summary>
        /// Energy sets this to 2 while accumulating and 0 otherwise. RageAnim clamps it into [1,
        /// _maxRageAnimSpeed], so 0 plays at speed 1.
        /// </summary>
        protected float _rageAnimSpeed = 0f;
        protected float _rageInterval = 0f;
        /// <summary>
        /// Countdown to the next rage playback, refilled from _rageInterval when a rage track
        /// completes. With _rageInterval at 0, rage becomes due again right after each completion.
        /// </summary>
        protected float _rageIntervalTime = 0f;
        /// <summary>
        /// Set by Energy when the countdown runs out and cleared by the rage track's Complete
        /// handler. While set, the countdown is frozen.
        /// </summary>
        protected bool _doRageAnim = false;

        protected float _maxRageAnimSpeed = 2f;

        protected bool _isCharge = false;
        /// <summary>
        /// Elapsed time in the current charge. It grows only on grounded, unpaused frames and
        /// resets to 0 when the charge ends.
        /// </summary>
        protected float _curChargeTime = 0f;
        protected bool _isChargeAction = false;

        /// <summary>
        /// Set by both off-ride paths. Update then calls UniformExitLevel every grounded, unwounded
        /// frame. Only RestVariables clears it.
        /// </summary>
        protected bool cancleRide = false;

        /// <summary>
        /// Seeded to -ChargeCooldown so that any nonzero Time.time already passes the cooldown test
        /// in Charge.
        /// </summary>
        protected float _lastChargeTime = 0;
        /// <summary>
        /// Speed reached by the acceleration phase. The deceleration phase subtracts from this
        /// stored value.
        /// </summary>
        protected float _initChargeSpeed = 0;

        #endregion

        protected override void Awake()
        {
            base.Awake();
            // See _lastChargeTime: the seed must follow the serialized ChargeCooldown, so it is
            // set here rather than in the declaration.
            _lastChargeTime = -ChargeCooldown;
        }

        /// <summary>
        /// Restores this class's declared defaults after the base reset. _lastChargeTime is
        /// recomputed after ChargeCooldown is zeroed, so it ends up 0.
        /// </summary>
        protected override void RestVariables()
        {
            base.RestVariables();

            ChargeLeftTimes = 0;
            MaxChargeTimes = 1;
            ChargeTime = 3f;
            ChargeAccelerate = 0f;
            RatioAcceWithDece = 0.35f;
            ChargeCooldown = 0f;
            _rageAnimSpeed = 0f;
            _rageInterval = 0f;
            _rageIntervalTime = 0f;
            _doRageAnim = false;
            _maxRageAnimSpeed = 2f;
            _isCharge = false;
            _curChargeTime = 0f;
            _isChargeAction = false;
            cancleRide = false;
            _lastChargeTime = -ChargeCooldown;
            _initChargeSpeed = 0;
        }

        /// <summary>
        /// Only AnimalLevelUpData overrides the charge tuning; any other data leaves the current
        /// values in place.
        /// </summary>
        public override void InitialCharactorData(CharactorData data)
        {
            base.InitialCharactorData(data);

            var animalLevelUpData = data as AnimalLevelUpData;
            if (animalLevelUpData != null)
            {
                MaxChargeTimes = animalLevelUpData.maxChargeCount;
                ChargeTime = animalLevelUpData.chargeTime;
                ChargeAccelerate = animalLevelUpData.chargeAccelerate;
                RatioAcceWithDece = animalLevelUpData.ratioAcceToDece;
            }
        }

        /// <summary>
        /// The base Update runs first, so ride timing, the start skill (which loads
        /// ChargeLeftTimes) and time-out are handled before the jump refill and the charge step in
        /// the same frame.
        /// </summary>
        protected override void Update()
        {
            base.Update();

            RefillRisesOnGround();

            if (cancleRide && _grounded && !_wound)
            {
                if (isDead)
                {
                    UniformExitLevel();
                }
                else
                {
                    UniformExitLevel();
                }
            }
            Charge();
        }

        /// <summary>
        /// Jumps are restored only when grounded, past CooldownBetweenRise since the last jump, and
        /// not moving upward. This keeps the frame of a jump off the ground from refilling the
        /// count it just spent.
        /// </summary>
        private void RefillRisesOnGround()
        {
            if (_grounded)
            {
                _rising = false;

                if (Time.time - _lastRiseTime > CooldownBetweenRise)
                {
                    if (_rigidbodyInterface.Velocity.y <= 0)
                    {
                        NumsOfRiseLeft = NumsOfRiseAllowed;
                        _riseCount = 0;
                    }
                }
            }
        }

        protected virtual void LvCheck()
        {
        }

        /// <summary>
        /// The base call returns without effect. The force blends a fixed half with a scaled half:
        /// RiseForce 100 with forceRatio 0.4 gives 100*0.5 + 0.5*100*0.4 = 70.
        /// </summary>
        protected override void RiseUp(float forceRatio = 1f)
        {
            base.RiseUp(1f);

            if (RiseWhenGroundedOnly && !_grounded)
            {
                return;
            }

            if (NumsOfRiseLeft == 0 || _isCharge)
            {
                return;
            }

            if (Time.time - _lastRiseTime < CooldownBetweenRise && NumsOfRiseLeft != CooldownBetweenRise)
            {
                return;
            }

            NumsOfRiseLeft--;
            _riseCount++;

            // Clears downward speed so a mid-air jump is not eaten by the fall; this zeroes the
            // horizontal components too.
            if (_rigidbodyInterface.Velocity.y < 0)
            {
                _rigidbodyInterface.Velocity = Vector3.zero;
            }

            float baseRatio = 0.5f;
            float finalForceRatio = RiseForce * baseRatio + (1 - baseRatio) * RiseForce * forceRatio;

            _rigidbodyInterface.AddForce(Vector3.up * finalForceRatio);
            _lastRiseTime = Time.time;
            _rising = true;
        }

        /// <summary>
        /// Non-short-circuit &amp;: both sides are evaluated. Jumping is refused while energy is
        /// accumulating.
        /// </summary>
        protected override bool CanRise()
        {
            return base.CanRise() & !_isEnergyAccumu;
        }

        /// <summary>
        /// On release of the main action, jumps with the accumulate bar's value as forceRatio. The
        /// bar exists only after PlayAnim's rage branch created it; otherwise a full-ratio jump is
        /// used.
        /// </summary>
        protected override void RiseDown()
        {
            if (CanRise() & _canAccumuEnergy)
            {
                if (_accumuBar != null)
                {
                    RiseUp(_accumuBar.GetComponent<AccumulateBar>().GetValue());
                }
                else
                {
                    RiseUp();
                }
            }
        }

        /// <summary>
        /// Coroutine that bleeds upward velocity by RiseReleaseSpeed per second each frame until it
        /// is no longer positive. With RiseReleaseSpeed 0, it only ends once something else brings
        /// the velocity down.
        /// </summary>
        public virtual IEnumerator RiseSlow()
        {
            while (_rigidbodyInterface.Velocity.y > 0)
            {
                Vector3 newGravity = Vector3.up * (_rigidbodyInterface.Velocity.y - RiseReleaseSpeed * Time.deltaTime);
                _rigidbodyInterface.Velocity = new Vector3(_rigidbodyInterface.Velocity.x, newGravity.y,
                    _rigidbodyInterface.Velocity.z);
                yield return 0;
            }
        }

        /// <summary>
        /// Like the base version, but the timed branch neither removes stopwatches nor exits at
        /// once. cancleRide makes Update start the exit once the bison is grounded and unwounded.
        /// </summary>
        public override void OffRide(bool vByTime)
        {
            if (!IsRided)
            {
                return;
            }

            SetRided(false);
            MoreMountains.Tools.Singleton<LevelManager>.Instance.SetShortPause(0.15f);
            if (clearTap)
            {
                MoreMountains.Tools.Singleton<LevelManager>.Instance.ClearSpawnerObjects(false);
            }
            MoreMountains.Tools.Singleton<LevelManager>.Instance.SwapPlayer(0, false, true);
            _isEnergyAccumu = false;

            if (!vByTime)
            {
                _wound = true;
                isDead = true;
                WoundAnim();
            }
            else
            {
                isDead = true;
                MoveAnim();
            }

            _rigidbodyInterface.Velocity = Vector3.zero;
            cancleRide = true;
        }

        /// <summary>
        /// Unlike the base, this also removes the UI stopwatch and defers the exit through
        /// cancleRide instead of calling UniformExitLevel directly.
        /// </summary>
        public override void OffRideNotPause()
        {
            if (!IsRided)
            {
                return;
            }

            SetRided(false);
            if (_stopWatch != null)
            {
                Destroy(_stopWatch);
                _stopWatch = null;
            }
            if (_uiStopWatch != null)
            {
                _uiStopWatch.Dead();
                _uiStopWatch = null;
            }
            SetAccumuBarActive(false);

            _rigidbodyInterface.Velocity = Vector3.zero;
            cancleRide = true;
        }

        public override bool isSkillingAction()
        {
            return _isCharge;
        }

        protected override void OnRideStartSkill()
        {
            ChargeLeftTimes = MaxChargeTimes;
        }

        /// <summary>
        /// Per frame while grounded and unpaused: during the first ChargeTime*ratio seconds, x
        /// advances by ChargeAccelerate*t*40. Up to ChargeTime, the step is that stored speed minus
        /// ChargeAccelerate*deltaTime. Past ChargeTime, the charge ends and the cooldown starts.
        /// Example: ChargeAccelerate 0.01 at t=1.0 gives 0.4 units per frame. Only the time-out
        /// branch stamps _lastChargeTime; ending through a non-positive speed does not.
        /// </summary>
        protected virtual void Charge()
        {
            if (LevelManager.Instance.status == LevelManager.GameStatus.Paused||LevelManager.Instance.IsShortPause)
            {
                return;
            }

            // Leaving the ground suspends the charge without resetting _curChargeTime, so it
            // resumes on landing.
            if (!_grounded || Time.time - _lastChargeTime <= ChargeCooldown)
            {
                return;
            }

            if (ChargeLeftTimes > 0 && ChargeTime > 0)
            {
                _isCharge = true;
                _curChargeTime += Time.deltaTime;
                bool isOver = false;
                float changeSpeed = 0f;
                //acce
                if (_curChargeTime <= ChargeTime * RatioAcceWithDece)
                {
                    _initChargeSpeed = ChargeAccelerate * _curChargeTime * 40;
                    changeSpeed = _initChargeSpeed;
                }
                //dece
                else if (_curChargeTime > ChargeTime * RatioAcceWithDece && _curChargeTime <= ChargeTime)
                {
                    changeSpeed = _initChargeSpeed - ChargeAccelerate * Time.deltaTime;
                    
                    if (changeSpeed <= 0)
                    {
                        isOver = true;
                    }
                }
                else
                {
                    _lastChargeTime = Time.time;
                    isOver = true;
                }


                if (isOver)
                {
                    _curChargeTime = 0;
                    ChargeLeftTimes = 0;
                    _isCharge = false;
                }
                else
                {
                    // Moves the transform directly along +x by changeSpeed each frame, outside the
                    // rigidbody interface.
                    transform.position += new Vector3(changeSpeed, 0, 0);
                }
            }
        }

        /// <summary>
        /// While charging, the position set by Charge is kept; the base ResetPosition is not run.
        /// </summary>
        protected override void ResetPosition()
        {
            if (_isCharge)
            {
                return;
            }
            base.ResetPosition();
        }

        /// <summary>
        /// Same as the base check, but the ride ends only once grounded. In the air the cleanup
        /// repeats each frame; it does nothing more once the references are null.
        /// </summary>
        protected override void CheckOffside()
        {
            RideCountDown();
            if (_ridingTime >= _TotalRidingTime)
            {
                if (_stopWatch != null)
                {
                    Destroy(_stopWatch);
                    _stopWatch = null;
                }

                if (_uiStopWatch != null)
                {
                    _uiStopWatch.Dead();
                    _uiStopWatch = null;
                }

                SetAccumuBarActive(false);
                if (_grounded)
                {
                    OffRide(true);
                    UniformExitLevel();
                }
            }
        }

        /// <summary>
        /// JumpLoop selects the looping jump/fall clip instead of the one-shot rise clip.
        /// </summary>
        protected override void RiseUpAnim()
        {
            if (_animation != null)
            {
                if (JumpLoop)
                {
                    _animation.PlayJumpFallLoop();
                }
                else
                {
                    _animation.PlayJumpUp(0);
                }
            }
        }

        protected override void RiseDownAnim()
        {
            if (_animation != null)
            {
                _animation.PlayJumpFall(1);
            }
        }

        /// <summary>
        /// Playback speed is clamped, for example 2 stays 2 and 0 becomes 1. Completion clears
        /// _doRageAnim and restarts the interval countdown consumed by Energy.
        /// </summary>
        protected override void RageAnim()
        {
            if (_animation != null)
            {
                var track = _animation.PlayRage(Mathf.Clamp(_rageAnimSpeed, 1, _maxRageAnimSpeed));
                if (track != null)
                {
                    track.Complete += (entry) => {
                        _doRageAnim = false;
                        _rageIntervalTime = _rageInterval;
                    };
                }

            }
        }

        public override void OnRiseUP()
        {
            RiseUp(1);
        }

        /// <summary>
        /// Rage takes precedence on the ground only when it is due and energy is accumulating. It
        /// also lazily creates and shows the accumulate bar whose value RiseDown reads.
        /// </summary>
        protected override void PlayAnim()
        {
            if (_animation && !_wound)
            {
                if (_grounded)
                {
                    if (_doRageAnim && _isEnergyAccumu)
                    {
                        CreateAccumuBar();
                        SetAccumuBarActive(true);
                        RageAnim();
                    }
                    else if (!_isIdle)
                    {
                        MoveAnim();
                    }
                    else
                    {
                        IdleAnim();
                    }
                }
                else if (_rigidbodyInterface.Velocity.y > 0)
                {
                    RiseUpAnim();
                }
                else
                {
                    RiseDownAnim();
                }
            }
        }

        /// <summary>
        /// Decrements the countdown after testing it. A rage is flagged on the first frame the
        /// countdown is at or below 0, and the countdown keeps dropping until Complete refills it.
        /// </summary>
        protected override void Energy()
        {
            base.Energy();

            if (_isEnergyAccumu)
            {
                _rageAnimSpeed = 2f;
            }
            else
            {
                _rageAnimSpeed = 0;
            }

            if (!_doRageAnim)
            {
                if (_rageIntervalTime <= 0)
                {
                    _doRageAnim = true;
                }
                _rageIntervalTime -= Time.deltaTime;
            }
        }

        /// <summary>
        /// The base call triggers RiseDown, so the jump uses the bar's value before the bar is
        /// hidden here.
        /// </summary>
        public override void MainActionEnd()
        {
            base.MainActionEnd();

            if (_canAccumuEnergy)
            {
                SetAccumuBarActive(false);
            }
        }
    }
}
