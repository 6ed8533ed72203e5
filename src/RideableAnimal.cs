/*
 * Base behaviour for a mount the player rides. It tracks ride time against a limit, shows a
 * countdown stopwatch near the end, keeps the rider on a Spine bone, and moves the animal out of
 * the level after the ride. Update always runs the death check and ground distance first. While
 * ridden, it then positions the rider, fires start skills, resets position, checks time-out and
 * advances _ridingTime; animation, exit movement, energy and landing guides run every frame.
 * OnSetRided resets the timer and counts when a ride starts, and reports damage gold when it ends.
 * Jump, energy and rage hooks are empty here for subclasses.
 */
using System;
using MoreMountains.Tools;
using UnityEngine;

namespace NORDEREN
{
    public class RideableAnimal : PlayableCharactor
    {
        #region public

        [SpaceAttribute(30), HeaderAttribute("RideableAnimal Public")]
        public Vector3 RisePosOffSet;
        /// <summary>
        /// World offset from the transform where the countdown stopwatch object is placed (see
        /// GetRidePos).
        /// </summary>
        public Vector3 CountDownUIOffset;

        /// <summary>
        /// Spine bone name used as the seat. When it is empty, the rider sits one unit above the
        /// transform.
        /// </summary>
        [Spine.Unity.SpineBone("", "")] public string RidePos = string.Empty;

        public GameObject StopWatch;

        public GV.HeroRideAnim HeroRideAnim;

        public GuideTrigger GuideWhenRide;
        /// <summary>
        /// Sent one per landing, in array order, each at most once.
        /// </summary>
        public GuideTrigger[] GuidesWhenLand;

        public GameObject AccumulateBar;
        public Vector3 AccumuBarOffset;

        public bool RiseWhenGroundedOnly;
        /// <summary>
        /// Declared default of 2, but RestVariables sets 0 and level-up data overrides it.
        /// </summary>
        public int NumsOfRiseAllowed = 2;
        /// <summary>
        /// Number of consecutive ridden frames in which OnRideStartSkill fires at the start of a
        /// ride.
        /// </summary>
        public int StartSkillTimes = 0;
        public float CooldownBetweenRise = 0f;
        public float RiseForce = 0f;
        /// <summary>
        /// Base ride length in seconds. It also caps the remaining time that AddRideTime can build
        /// up.
        /// </summary>
        public float RideTime = 10f;
        /// <summary>
        /// Remaining seconds at which the stopwatch appears; it is also the stopwatch's duration.
        /// </summary>
        public float OffRideTipTime = 3f;

        public bool clearTap = true;
        /// <summary>
        /// When set, ending the ride turns IsDaddy on, and MoveAnim shows the run effect only after
        /// the ride has ended.
        /// </summary>
        public bool offRideDaddy = false;
        public bool JumpLoop = false;
        public bool RunEffect = false;

        /// <summary>
        /// Set when a ride ends and cleared only by RestVariables.
        /// </summary>
        public bool OffRideFlag { get; protected set; }

        #endregion
#region protected

        protected MovingObject _movingObj;
        protected Transform _animationTrans;

        protected bool _rising;

        protected Spine.Bone RidePoint;

        protected int NumsOfRiseLeft = 0;
        protected float _lastRiseTime = 0f;

        protected float _ridingTime = 0f;
        /// <summary>
        /// Ride limit: set to RideTime when a ride starts and extended by AddRideTime.
        /// </summary>
        protected float _TotalRidingTime = 0f;

        protected int _riseCount = 0;
        protected int _startSkillCountLeft = 0;

        protected GameObject _stopWatch;

        protected OutOfBounds _outOfBounds;

        /// <summary>
        /// Latch so SetMove starts the exit movement only once.
        /// </summary>
        protected bool _setMove = false;
        /// <summary>
        /// Set by OffRide before WoundAnim, which clears it again at its end. While set, PlayAnim
        /// and SetMove do nothing.
        /// </summary>
        protected bool _wound = false;
        protected bool _isIdle = false;
        /// <summary>
        /// Counts OnDestroyTap calls; at ride end it is multiplied by _extraGoldByDamage.
        /// </summary>
        protected int _destroyTapNum;
        /// <summary>
        /// Seconds added per AddRideTime call; 0 disables the extension.
        /// </summary>
        protected float _addRidetimeByEatGold = 0;

        public virtual bool GetCheckerActive() => false;

        protected GameObject _accumuBar;

        /// <summary>
        /// Keeps only the first callback registered; it is invoked once with the total at ride end
        /// and then cleared.
        /// </summary>
        private UnityEngine.Events.UnityAction<int> OnDestroyTapCallBack;

        /// <summary>
        /// True once the current landing's guide has been handled. Leaving the ground clears it, so
        /// the next landing sends the next guide.
        /// </summary>
        protected bool _guideWhenLand = false;
        protected int _guideWhenLandIndex = 0;

        #endregion
        /// <summary>
        /// Latch so the stopwatch is created at most once. It is cleared only by RestVariables.
        /// </summary>
        protected bool rideCountDown = false;

        protected NORDEREN.StopWatch _uiStopWatch;

        /// <summary>
        /// RidePoint is resolved only when an animation exists and RidePos is non-empty. Otherwise
        /// UpdateRiderPos uses the one-unit fallback.
        /// </summary>
        protected override void Awake()
        {
            Initialize();

            if (_animation != null && !string.IsNullOrEmpty(RidePos))
            {
                RidePoint = _animation.getBoneByName(RidePos);
            }

            if (_movingObj == null)
            {
                _movingObj = GetComponent<MovingObject>();
            }

            if (_outOfBounds == null)
            {
                _outOfBounds = GetComponent<OutOfBounds>();
            }

            if (_outOfBounds != null)
            {
                // Leaving the level returns the object through PoolableObject when one is
                // attached, and otherwise just deactivates it.
                _outOfBounds.OnMoveOutLevel += () =>
                {
                    if (GetComponent<MoreMountains.Tools.PoolableObject>() != null)
                    {
                        GetComponent<MoreMountains.Tools.PoolableObject>().Destroy();
                    }
                    else
                    {
                        gameObject.SetActive(false);
                    }
                };
            }

            _animationTrans = transform.FindChild("anim");
        }

        /// <summary>
        /// These reset values differ from the field declarations: RiseWhenGroundedOnly becomes true
        /// and NumsOfRiseAllowed becomes 0.
        /// </summary>
        protected override void RestVariables()
        {
            base.RestVariables();

            RiseWhenGroundedOnly = true;
            NumsOfRiseAllowed = 0;
            StartSkillTimes = 0;
            CooldownBetweenRise = 0f;
            RiseForce = 0f;
            RideTime = 10f;
            OffRideTipTime = 3f;
            clearTap = true;
            offRideDaddy = false;
            JumpLoop = false;
            _rising = false;
            NumsOfRiseLeft = 0;
            _lastRiseTime = 0f;
            _ridingTime = 0f;
            _TotalRidingTime = 0f;
            _riseCount = 0;
            _startSkillCountLeft = 0;
            _setMove = false;
            _wound = false;
            _isIdle = false;
            _destroyTapNum = 0;
            _addRidetimeByEatGold = 0;
            _guideWhenLand = false;
            _guideWhenLandIndex = 0;
            rideCountDown = false;
            OffRideFlag = false;
        }

        /// <summary>
        /// Only AnimalLevelUpData supplies ride tuning; other data leaves the fields unchanged.
        /// </summary>
        public override void InitialCharactorData(CharactorData data)
        {
            base.InitialCharactorData(data);

            var animalLevelUpData = data as AnimalLevelUpData;
            if (animalLevelUpData != null)
            {
                RiseWhenGroundedOnly = animalLevelUpData.jumpGroundOnly;
                NumsOfRiseAllowed = animalLevelUpData.jumpNum;
                StartSkillTimes = animalLevelUpData.rideStartSkillCount;
                CooldownBetweenRise = animalLevelUpData.jumpCoolDown;
                RiseForce = animalLevelUpData.jumpForce;
                RideTime = animalLevelUpData.duration;
                IsDaddy = animalLevelUpData.isDaddy;
                OffRideTipTime = animalLevelUpData.offrideTipTime;
                offRideDaddy = animalLevelUpData.offRideDaddy;
                clearTap = animalLevelUpData.clearTap;
                _addRidetimeByEatGold = animalLevelUpData.addRideTimeEatGold;
            }
        }

        /// <summary>
        /// _rising is cleared before anything else each frame. CheckOffside runs before the
        /// increment, so time-out compares against the previous frame's elapsed time.
        /// </summary>
        protected override void Update()
        {
            _rising = false;
            CheckDeathConditions();
            ComputeDistanceToTheGround();
        
            if (_isRided)
            {
                UpdateRiderPos();
                RideStartSkill();
                ResetPosition();
                CheckOffside();
                _ridingTime += Time.deltaTime;
            }

            PlayAnim();
            SetMove();
            Energy();
            Guide();
        }

        protected virtual void PlayAnim()
        {
            if (_animation && !_wound)
            {
                if (_grounded)
                {
                    if (!_isIdle)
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

        protected virtual void IdleAnim()
        {
            if (_animation != null)
            {
                _animation.PlayIdle();
            }
        }

        /// <summary>
        /// Run effect choice: with offRideDaddy, the effect plays only after the ride ends;
        /// otherwise RunEffect forces it; otherwise IsDaddy decides.
        /// </summary>
        protected virtual void MoveAnim()
        {
            if (_animation != null)
            {
                if (offRideDaddy)
                {
                    if (OffRideFlag)
                    {
                        _animation.PlayRun();
                    }
                    else
                    {
                        _animation.PlayRunNoEffect();
                    }
                }
                else if (RunEffect)
                {
                    _animation.PlayRun();
                }
                else
                {
                    if (IsDaddy)
                    {
                        _animation.PlayRun();
                    }
                    else
                    {
                        _animation.PlayRunNoEffect();
                    }
                }
            }
        }

        protected virtual void RiseUpAnim()
        {
            if (_animation != null)
            {
                _animation.PlayJumpUp(0);
            }
        }

        protected virtual void RiseDownAnim()
        {
            if (_animation != null)
            {
                _animation.PlayJumpFall(1);
            }
        }

        /// <summary>
        /// Removes both stopwatches and hides the bar, then plays the clip for the current ground
        /// or air state once. Because _wound is cleared at the end, OffRide's wound flag lasts only
        /// for this call.
        /// </summary>
        public virtual void WoundAnim()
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
                MoveAnim();
            }
            else if (_rigidbodyInterface.Velocity.y > 0)
            {
                RiseUpAnim();
            }
            else
            {
                RiseDownAnim();
            }
            _wound = false;
        }

        protected virtual void RageAnim()
        {
        }

        /// <summary>
        /// A press jumps only while ridden; subclasses supply the actual jump in RiseUp.
        /// </summary>
        public override void MainActionStart()
        {
            base.MainActionStart();
            if (CanRise())
            {
                RiseUp();
            }
        }

        protected virtual bool CanRise()
        {
            return IsRided;
        }

        public override void MainActionEnd()
        {
            base.MainActionEnd();
            RiseDown();
        }

        /// <summary>
        /// Starting a ride resets the elapsed time, loads the start-skill count and the time limit,
        /// and enables shake and foot sounds. Ending a ride reports damage gold: _extraGoldByDamage
        /// 5 with 3 destroyed taps gives 15, which is substituted for "%" in the tip text and
        /// passed once to the stored callback.
        /// </summary>
        protected override void OnSetRided(bool vFlag)
        {
            base.OnSetRided(vFlag);

            if (vFlag)
            {
                _ridingTime = 0;
                _startSkillCountLeft = StartSkillTimes;
                _TotalRidingTime = RideTime;
                _animation.SetShakeEnable(true);
                _animation.SetFootSfxEnable(true);

                PlayAppearSound();

                if (GuideWhenRide != null)
                {
                    GuideWhenRide.SendEvent();
                }
            }
            else
            {
                OffRideFlag = true;

                if (offRideDaddy)
                {
                    IsDaddy = true;
                }

                if (foot != null)
                {
                    foot.gameObject.layer = 16;
                }

                int tipGold = _extraGoldByDamage * _destroyTapNum;

                if (tipGold > 0)
                {
                    string finalstr = PersistentSingleton<LanguageManager>.Instance.getLanguage("tipDes2", null).Replace("%", tipGold.ToString());
                    MoreMountains.Tools.Singleton<LevelManager>.Instance.OnLevelTipGold(finalstr, () => { });

                    if (OnDestroyTapCallBack != null)
                    {
                        OnDestroyTapCallBack(tipGold);
                        OnDestroyTapCallBack = null;
                    }
                }

                _animation.SetShakeEnable(false);
                _animation.SetFootSfxEnable(false);
            }
        }

        /// <summary>
        /// Returns in both cases; kept as an override point for subclasses.
        /// </summary>
        protected virtual void RiseUp(float forceRatio = 1f)
        {
            if (RiseWhenGroundedOnly)
            {
                return;
            }
        }

        protected virtual void RiseDown()
        {
        }

        /// <summary>
        /// Returns unless ridden, so repeated calls are harmless. It hands control back through
        /// SwapPlayer after a 0.15 s short pause and optionally clears spawned objects. A non-timed
        /// end goes through the wound path; a timed end removes the stopwatches and exits at once.
        /// </summary>
        public virtual void OffRide(bool vByTime = false)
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
                //uniform mode
                isDead = true;
                // A ride ended by a death or a skill leaves neither stopwatch behind either.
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
                MoveAnim();
                UniformExitLevel();
            }
        }

        /// <summary>
        /// Ends the ride without the short pause, spawner clearing or player swap; only the world
        /// stopwatch and the bar are removed before exiting.
        /// </summary>
        public virtual void OffRideNotPause()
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
            SetAccumuBarActive(false);

            UniformExitLevel();
        }

        /// <summary>
        /// OffRide(true) also calls UniformExitLevel, so the call that follows applies the same
        /// speed and direction again. After this frame IsRided is false and the check stops
        /// running.
        /// </summary>
        protected virtual void CheckOffside()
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
                OffRide(true);
                UniformExitLevel();
            }
        }

        /// <summary>
        /// Example: limit 10 and tip time 3 means that at 7 s elapsed the stopwatch is created with
        /// 3 s. The latch is set even when no LevelUI is found, so creation is not retried.
        /// </summary>
        protected virtual void RideCountDown()
        {
            if (!IsRided)
            {
                return;
            }

            if (_uiStopWatch != null)
            {
                _uiStopWatch.UpdateTime(_TotalRidingTime - _ridingTime);
            }

            if (_TotalRidingTime - _ridingTime <= OffRideTipTime)
            {
                if (rideCountDown)
                {
                    return;
                }
                
                rideCountDown = true;
                LevelUI ui = UIManager.Instance().getUIByName("LevelUI") as LevelUI;
                if (ui != null)
                {
                    _uiStopWatch = ui.AddStopWatch(this, OffRideTipTime);

                    if (StopWatch != null)
                    {
                        _stopWatch = UnityEngine.Object.Instantiate(StopWatch);
                        _stopWatch.transform.position = GetRidePos();
                        _stopWatch.transform.SetParent(transform);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the countdown stopwatch position, not the rider's seat.
        /// </summary>
        public virtual Vector3 GetRidePos()
        {
            return transform.position + CountDownUIOffset;
        }

        /// <summary>
        /// Places the rider every ridden frame at the bone's world position, or one unit up when
        /// there is no bone, plus RisePosOffSet.
        /// </summary>
        protected override void UpdateRiderPos()
        {
            if (IsRided && Rider != null && Rider.IsRiding)
            {
                Vector3 ridePos;

                if (RidePoint == null)
                {
                    ridePos = transform.position + new Vector3(0, 1, 0);
                }
                else
                {
                    ridePos = RidePoint.GetWorldPosition(_animation.AnimationTrans());
                }

                Rider.SetPosition(ridePos + RisePosOffSet);
            }
        }

        protected virtual void Energy()
        {
        }

        /// <summary>
        /// The index only grows, so each guide in GuidesWhenLand fires at most once per reset.
        /// </summary>
        protected virtual void Guide()
        {
            if (!_grounded)
            {
                _guideWhenLand = false;
                return;
            }

            if (!_guideWhenLand)
            {
                _guideWhenLand = true;
                if (GuidesWhenLand != null && GuidesWhenLand.Length > 0 && _guideWhenLandIndex < GuidesWhenLand.Length)
                {
                    GuidesWhenLand[_guideWhenLandIndex++].SendEvent();
                }
            }
        }

        /// <summary>
        /// Fires one start skill per Update until the count loaded from StartSkillTimes runs out.
        /// </summary>
        protected virtual void RideStartSkill()
        {
            if (_startSkillCountLeft <= 0)
            {
                return;
            }

            _startSkillCountLeft--;
            OnRideStartSkill();
        }

        protected virtual void OnRideStartSkill()
        {
        }

        /// <summary>
        /// Leaves at a constant speed one unit below the level's ground speed toward +x, with
        /// acceleration cleared.
        /// </summary>
        protected virtual void UniformExitLevel()
        {
            if (_movingObj != null)
            {
                _movingObj.SetAccelerate(0);
                _movingObj.SetDirection(Vector3.right);
                _movingObj.SetSpeed(LevelManager.Instance.groundSpeed - 1);
            }
        }

        /// <summary>
        /// Currently applies exactly the same settings as UniformExitLevel.
        /// </summary>
        protected virtual void SpeedUpExitLevel()
        {
            if (_movingObj != null)
            {
                _movingObj.SetAccelerate(0);
                _movingObj.SetDirection(Vector3.right);
                _movingObj.SetSpeed(LevelManager.Instance.groundSpeed - 1);
            }
        }

        /// <summary>
        /// Kills the character and ends the ride as timed; OffRide ignores the call if no ride is
        /// active.
        /// </summary>
        protected override void CheckDeathConditions()
        {
            if (LevelManager.Instance.CheckDeathCondition(GetPlayableCharacterBounds()))
            {
                LevelManager.Instance.KillCharacter(this);
                OffRide(true);
            }
        }
        
        /// <summary>
        /// Starts the exit movement once after death, waiting until the animal is grounded and no
        /// longer wounded.
        /// </summary>
        protected virtual void SetMove()
        {
            if (isDead && !_setMove && _grounded && !_wound)
            {
                _setMove = true;
                UniformExitLevel();
            }
        }
        
        public virtual void OnRiseUP()
        {
        }

        public virtual void OnSetIdle(bool value)
        {
            _isIdle = value;
        }

        public override bool AlwaysAttack()
        {
            return _isRided;
        }
        
        /// <summary>
        /// Bonus gold is count * (_bonusGoldTimes - 1): 10 gold at 3 times gives 20. At 1 or below
        /// nothing is shown and the callback is not invoked.
        /// </summary>
        public override void OnSetGetAllGold(int count, UnityEngine.Events.UnityAction<int> callBack)
        {
            if (_bonusGoldTimes > 1)
            {
                int tipGold = Mathf.FloorToInt((count * (_bonusGoldTimes - 1)));
                string finalstr = PersistentSingleton<LanguageManager>.Instance.getLanguage("tipDes3", null).Replace("%", tipGold.ToString());
                LevelManager.Instance.OnLevelTipGold(finalstr, () => { });
                callBack(tipGold);
            }
        }

        /// <summary>
        /// Counts taps only when damage gold is configured. The first callback is the one kept.
        /// </summary>
        public override void OnDestroyTap(UnityEngine.Events.UnityAction<int> callBack)
        {
            if (_extraGoldByDamage > 0)
            {
                _destroyTapNum++;
                if (OnDestroyTapCallBack == null)
                {
                    OnDestroyTapCallBack = callBack;
                }
            }
        }

        /// <summary>
        /// Refuses when remaining time already exceeds RideTime, and caps remaining time at
        /// RideTime. Example: RideTime 10, elapsed 4, limit 12, add 5 gives 17, capped to 14, which
        /// leaves 10 s.
        /// </summary>
        public virtual void AddRideTime()
        {
            if (_addRidetimeByEatGold == 0)
            {
                return;
            }

            if (_TotalRidingTime - _ridingTime > RideTime)
            {
                return;
            }

            _TotalRidingTime += _addRidetimeByEatGold;
            _TotalRidingTime = Mathf.Min(_TotalRidingTime, RideTime + _ridingTime);
        }

        /// <summary>
        /// Created at most once, parented to the animal at AccumuBarOffset.
        /// </summary>
        protected virtual void CreateAccumuBar()
        {
            if (_accumuBar != null || AccumulateBar == null)
            {
                return;
            }

            _accumuBar = UnityEngine.Object.Instantiate(AccumulateBar);
            _accumuBar.transform.SetParent(transform);
            _accumuBar.transform.localPosition = AccumuBarOffset;
        }

        /// <summary>
        /// No-op without a bar or when the bar is already in the requested state.
        /// </summary>
        protected virtual void SetAccumuBarActive(bool value)
        {
            if (_accumuBar == null || _accumuBar.activeSelf == value)
            {
                return;
            }

            _accumuBar.SetActive(value);
        }

        private void OnDrawGizmos()
        {
        }
    }
}
