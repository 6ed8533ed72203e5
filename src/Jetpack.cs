/*
 * The player's jetpack character, which draws, animates and places effects each frame and handles
 * death, revival and leaving the level. InitEffect gathers dynamic effect ids from the worn head,
 * cloth, trouser and board items and hands them to the effect interface. Update tilts the body by
 * vertical speed, chooses the ride, victory or run animation, and switches effects by boosting and
 * vertical direction. Die with callbacks hands the body and skateboard to fall motions; Revive
 * undoes that and starts a flicker period with IsDaddy set. FlyOut pushes the character right at
 * twice ground speed, and Update then runs the stored callback once it leaves the camera.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using Spine;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace NORDEREN
{
    public class Jetpack : Rocket
    {
        protected float _horizontalRotationSpeed = 5f; //飞行时身体旋转速度
        protected float _verticalRotationSpeed = 2f; //飞行时身体旋转速度
        protected Vector3 _newAngle = Vector3.zero;   //飞行时身体角度角度
        /// <summary>
        /// Tilt target rebuilt each HandleOrientation call from vertical speed, plus 360 while
        /// _barrelRolling is set.
        /// </summary>
        protected float _horizontalRotationTarget;
        protected bool _barrelRolling;
        /// <summary>
        /// Set by OnSetVictory and cleared when the victory clip ends, is interrupted or cannot
        /// play.
        /// </summary>
        protected bool _victory;
        public GameObject body;
        [Header("effcets")]
        [SpineBone]
        public string effectBone1;
        [SpineBone]
        public string effectBone2;
        public GameObject jetEffect1_tail;
        public GameObject jetEffect2_tail;
        public GameObject jetEffect1;
        public GameObject jetEffect2;
        public GameObject landEffect1;
        public GameObject landEffect2;
        public Vector3 landEffect1OffSet;
        public Vector3 landEffect2OffSet;
        public float effectHeight = 0.2f;
        public Shadow _shadow;
        [SpineBone]
        public string boardBone;
        public SpriteRenderer SkateBoard;
        /// <summary>
        /// Set by FlyOut; it then stops ResetPosition and makes GetBodyPos report the
        /// MovingObject's movement.
        /// </summary>
        protected bool _isGuideFinish;
        /// <summary>
        /// Taken from the skateboard at death so Revive can hide it and reset it.
        /// </summary>
        protected MotionInterface _boardMotion;
        /// <summary>
        /// Set when falling within effectHeight of the ground, and cleared with a landing effect
        /// once the character rises again.
        /// </summary>
        private bool landed;

        public override void InitialDynamicEffect()
        {
            base.InitialDynamicEffect();
            InitEffect();
        }
        protected virtual void InitEffect()
        {
            // Items are checked in order head, cloth, trouser, board, where id 0 means nothing is
            // worn. Ids from all items go into one list, duplicates kept.
            List<int> keys = new List<int>();
            PlayerObj playerObj = GameManager.Instance.player;
            int keyId = playerObj.GetCurHeadDress();
            if (keyId != 0)
            {
                int[] ids = GetEffIDs(keyId);
                if (ids != null)
                {
                    keys.AddRange(ids);
                }
            }
            keyId = playerObj.GetCurClothDress();
            if (keyId != 0)
            {
                int[] ids = GetEffIDs(keyId);
                if (ids != null)
                {
                    keys.AddRange(ids);
                }
            }
            keyId = playerObj.GetCurTrouserDress();
            if (keyId != 0)
            {
                int[] ids = GetEffIDs(keyId);
                if (ids != null)
                {
                    keys.AddRange(ids);
                }
            }
            keyId = playerObj.GetCurBoardDress();
            if (keyId != 0)
            {
                int[] ids = GetEffIDs(keyId);
                if (ids != null)
                {
                    keys.AddRange(ids);
                }
                // A worn board also swaps the skateboard sprite; with no board, the configured
                // default board effects are used instead.
                ChangeBoard(keyId);
            }
            else
            {
                keys.AddRange(ConfigManager.Instance.getDiscreteData(Discrete.DEFALUT_EFFECTS_BOARD));
            }

            if (_effectInterface != null)
            {
                _effectInterface.InitialEffects(keys.ToArray());
            }
        }

        private void ChangeBoard(int id)
        {
            DressItemData data = ConfigManager.Instance.getDrawItemData(id);
            if (data != null)
            {
                // Resources.Load with the item's board path; a missing asset gives a null sprite.
                SkateBoard.sprite = Resources.Load(data.board, typeof(Sprite)) as Sprite;
            }
        }

        /// <summary>
        /// Returns null for an unknown item or an empty effect list, so callers can skip the
        /// AddRange.
        /// </summary>
        int[] GetEffIDs(int vId)
        {
            DressItemData data = ConfigManager.Instance.getDrawItemData(vId);
            if (data != null && data.dynamicEffects != null && data.dynamicEffects.Length > 0)
            {
                return data.dynamicEffects;
            }
            return null;
        }

        protected override void Start()
        {
            if (body != null)
            {
                // The tilt lerp starts from the body's authored angles instead of zero.
                _newAngle = body.transform.localEulerAngles;      
            }

        }

        protected override void Update()
        {
            base.Update();
            HandleOrientation();
            UpdateAnimation();
            UpdateEffect();
            // _onFlyOut is set only between FlyOut and leaving the view. It is cleared after the
            // call so it fires once, and the mover then stops.
            if (_onFlyOut != null && !LevelManager.Instance.GetBoundsInCamera(_rigidbodyInterface.InternalBoxCollider2D.bounds))
            {
                _onFlyOut();
                _onFlyOut = null;
                _isGuideFinish = true;
                // FlyOut has already added a MovingObject if none existed.
                MovingObject m = GetComponent<MovingObject>();
                m.SetAccelerate(0.0f);
                m.SetSpeed(0);
            }

            if (!isDead)           //开关身体
            {
                // While alive, the separate body motion stays off; the death handler turns it on.
                SetBodyMotionEnable(false);
            }
           
        }
        protected override void ResetPosition()
        {
            // After death or fly-out the character is no longer pulled back toward its start x.
            if (isDead || _isGuideFinish)
            {
                return;
            }
            if (ShouldResetPosition)
            {
                _rigidbodyInterface.Velocity = new Vector3((_initialPosition.x - transform.position.x) * ResetPositionSpeed,
                    _rigidbodyInterface.Velocity.y,
                    _rigidbodyInterface.Velocity.z);
            }


        }
        protected virtual void UpdateEffect()
        {
            if (!IsRiding && !isDead)
            {
                // Effect type -1 is shown every frame while on foot and alive.
                _effectInterface.ShowEffectsByType(-1, Vector3.zero, false);
                if (DistanceToTheGround <= effectHeight)
                {
                    // Near the ground and moving down counts as a landing; the landing effect
                    // waits until upward motion.
                    if (_rigidbodyInterface.Velocity.y < 0)
                    {
                        landed = true;
                    }
                }
                if (!_grounded)
                {
                    if (landed)
                    {
                        if (_rigidbodyInterface.Velocity.y > 0)
                        {
                            landed = false;
                            // Placed at the ground point below the character, found by subtracting
                            // DistanceToTheGround.
                            _effectInterface.ShowEffectsByType(2, transform.position - Vector3.up * DistanceToTheGround, false);
                        }
                    }
                }            

                // Boosting and rising shows type 0 and hides 1; not boosting and falling or still
                // shows 1 and hides 0. In the mixed cases, whatever was showing stays.
                if (_boosting)
                {
                    if (_rigidbodyInterface.Velocity.y > 0)
                    {
                        _effectInterface.ShowEffectsByType(0, Vector3.zero, false);
                        _effectInterface.HideEffectsByType(1);
                    }
                }
                else
                {
                    if (_rigidbodyInterface.Velocity.y <= 0)
                    {
                        _effectInterface.ShowEffectsByType(1, Vector3.zero, false);
                        _effectInterface.HideEffectsByType(0);
                    }
                }
            }
            else
            {
                // Riding or dead hides all three effect types.
                _effectInterface.HideEffectsByType(0);
                _effectInterface.HideEffectsByType(1);
                _effectInterface.HideEffectsByType(-1);
            }
        }
        private void CreateLandEffect1()
        {
            if (landEffect1 != null)
            {
                // Spawns a separate copy at the ground point plus its offset, so the original
                // prefab reference is never moved.
                GameObject effect = Instantiate(landEffect1);
                if (effect != null)
                {
                    effect.SetActive(true);
                    effect.transform.position = transform.position - Vector3.up * DistanceToTheGround + landEffect1OffSet;
                }
            }

        }

        private void CreateLandEffect2()
        {
            if (landEffect2 != null)
            {
                GameObject effect = Instantiate(landEffect2);
                if (effect != null)
                {
                    effect.SetActive(true);
                    effect.transform.position = transform.position - Vector3.up * DistanceToTheGround +landEffect2OffSet;
                }
            }
        }

        protected virtual void UpdateAnimation()
        {
            if (_animation)
            {
                // The order of checks sets priority: the mount's ride animation first, then
                // victory, then running unless a skill action or death is in progress.
                if (IsRiding)
                {
                    // Assumes Mount carries a RideableAnimal while riding.
                    GV.HeroRideAnim anim = Mount.GetComponent<RideableAnimal>().HeroRideAnim;
                    _animation.PlayRide(anim);
                }
                else if(_victory && !isDead)
                {
                    Victory();
                }
                else if (!isSkillingAction() && !isDead)
                {
                    _animation.PlayRun();
                }
            }
        }

        protected virtual void Victory()
        {
            TrackEntry victory = _animation.PlayVictory();

            // If the clip cannot play, the flag is dropped at once so the next frame runs instead
            // of retrying.
            if (victory == null)
            {
                _victory = false;
            }
            else
            {
                victory.Complete += (TrackEntry obj) =>
                {
                    // On completion, running resumes only if no skill or death has taken over
                    // meanwhile.
                    if (!isSkillingAction() && !isDead)
                        _animation.PlayRun();
                    _victory = false;
                };
                victory.Interrupt += (TrackEntry obj) =>
                {
                    _victory = false;
                };
            }
        }

        /// <summary>
        /// Inputs are ignored while riding, leaving the mount's own handling in charge.
        /// </summary>
        public override void MainActionStart()
        {
            if (IsRiding)
                return;
            base.MainActionStart();
        }

        public override void MainActionEnd()
        {
            if (IsRiding)
                return;
            base.MainActionEnd();
        }

        private void SetJetActive(bool value)
        {
            if (jetEffect1 != null)
            {
                // Calls SetActive only when the state differs, for each of the two jet objects
                // present.
                if (jetEffect1.activeInHierarchy != value)
                    jetEffect1.SetActive(value);
            }
            if (jetEffect2 != null)
            {
                if (jetEffect2.activeInHierarchy != value)
                    jetEffect2.SetActive(value);
            }
        }

        private void SetJetTailActive(bool value)
        {
            if (jetEffect1_tail != null)
            {
                if (jetEffect1_tail.activeInHierarchy != value)
                    jetEffect1_tail.SetActive(value);
            }
            if (jetEffect2_tail != null)
            {
                if (jetEffect2_tail.activeInHierarchy != value)
                    jetEffect2_tail.SetActive(value);
            }
        }

        public override void Die()
        {
            _rigidbodyInterface.Velocity = Vector3.zero;
            _animation.PlayDeath();
            isDead = true;
            _boosting = false;
        }

        UnityAction<PlayableCharactor> DeathCallBack;

        /// <summary>
        /// Death with callbacks. Physics stops, the shadow hides, and the body motion takes over
        /// the fall. Its first callback plays PlayDeath2 and calls callBack1; its second passes
        /// this character to CallBack.
        /// </summary>
        public override void Die(UnityAction callBack1, UnityAction<PlayableCharactor> CallBack)
        {
            DeathCallBack = CallBack;
            _rigidbodyInterface.Velocity = Vector3.zero;

            _rigidbodyInterface.IsKinematic(true);

            if (_shadow != null)
            {
                _shadow.SetActive(false);
            }

            SetBodyMotionEnable(true); //打开身体

            isDead = true;
            _boosting = false;

            if (BodyMotion != null)
            {
                BodyMotion.SetFall(2, () =>
                {
                    _animation.PlayDeath2();
                    callBack1();
                }, () =>
                {
                    DeathCallBack(this);
                });
            }

            // The skateboard is shown and given its own fall, and the resulting _boardMotion is
            // used by Revive.
            if (SkateBoard != null)
            {
                Vector3 bone = _animation.getBoneByName(boardBone).GetWorldPosition(_animation.AnimationTrans());
                SkateBoard.gameObject.SetActive(true);
                _boardMotion = SkateBoard.GetComponent<MotionInterface>();
                if (_boardMotion != null)
                {
                    _boardMotion.SetFall(3);
                }
            }
            _animation.PlayDeath();
        }

        public override void Revive()
        {
            _rigidbodyInterface.Velocity = Vector3.zero;
            _rigidbodyInterface.IsKinematic(false);
            if (BodyMotion != null)
            {
                // The root moves to where the falling body ended up, and the body is then reset
                // under it.
                transform.position = BodyMotion.transform.position;
                BodyMotion.ResetPosAndRot();
                SetBodyMotionEnable(false);
            }
            if (_boardMotion != null)
            {
                _boardMotion.gameObject.SetActive(false);
                _boardMotion.ResetPosAndRot();
            }
            if (_shadow != null)
            {
                _shadow.SetActive(true);
            }

            isDead = false;

            // The flicker coroutine keeps IsDaddy set for its whole run.
            StartCoroutine(ReviveDaddy());
        }

        /// <summary>
        /// Alternates the original color and a 10%-alpha white every 0.15 s until 2.1 s have
        /// passed, which is about seven blinks. It then restores the color and clears IsDaddy.
        /// </summary>
        IEnumerator ReviveDaddy()
        {
            IsDaddy = true;
            Color initialColor = _animation.GetSkeletonColor();
            Color flickerColor = new Color(1f, 1f, 1f, 0.1f);
            float flickerStop = Time.time + 2.1f;
            while (Time.time < flickerStop)
            {
                _animation.SetSkeletonColor(initialColor);
                yield return new WaitForSeconds(0.15f);
                _animation.SetSkeletonColor(flickerColor);
                yield return new WaitForSeconds(0.15f);
            }
            IsDaddy = false;
            _animation.SetSkeletonColor(initialColor);
        }

        protected virtual void HandleOrientation()
        {
            if (isDead)
            {
                return;
            }

            // While riding, the body is held level.
            if (IsRiding)
            {
				body.transform.localEulerAngles = Vector3.zero;
                return;
            }
            float adjust = 0.8f;
            if (_rigidbodyInterface.Velocity.y > 0f)
            {
                adjust = 0.8f;
            }
            Vector3 Target = new Vector3(transform.position.x + 5, transform.position.y + _rigidbodyInterface.Velocity.y / 3f * adjust, transform.position.z);
            Debug.DrawLine(transform.position, Target);
            Vector3 Direction = Target - transform.position;
            float RotateZ = Mathf.Atan2(Direction.y, Direction.x) * Mathf.Rad2Deg;
            Quaternion TargetRotation = Quaternion.AngleAxis(RotateZ, Vector3.forward);

            // The target tilt in degrees equals the vertical velocity, so falling at 4 aims for
            // -4°. A barrel roll adds a full turn on top.
            _horizontalRotationTarget = 0f;
            _horizontalRotationTarget += _rigidbodyInterface.Velocity.y;
            if (_barrelRolling)
            {
                _horizontalRotationTarget += 360f; //很快 没法调
            }
            // Lerp at _horizontalRotationSpeed per second; at 60 fps, each frame moves about 8% of
            // the remaining gap.
            _newAngle.z = Mathf.Lerp(_newAngle.z, _horizontalRotationTarget, Time.deltaTime * (_horizontalRotationSpeed));
			body.transform.localEulerAngles = _newAngle;
        }

        public override bool AlwaysAttack()
        {
            // Attacks are always on while alive and on foot.
            return (!isDead && !IsRiding);
        }


        protected override void OnSetRiding(bool vFlag)
        {
            base.OnSetRiding(vFlag);
            if (_shadow != null)
            {
                // The shadow is hidden while riding and shown again on dismount.
                if (vFlag)
                {
                    _shadow.SetActive(false);
                }
                else
                {
                    _shadow.SetActive(true);
                }
            }
            if (vFlag)
            {
                GV.HeroRideAnim anim = Mount.GetComponent<RideableAnimal>().HeroRideAnim;
                // The separator is on only for the None and RideYeniu ride animations; other ride
                // animations and dismounting turn it off.
                if (anim == GV.HeroRideAnim.None || anim == GV.HeroRideAnim.RideYeniu )
                {
                    _animation.SetSeparatorEnable(true);
                }
                else
                {
                    _animation.SetSeparatorEnable(false);
                }
            }
            else
            {
                _animation.SetSeparatorEnable(false);
            }
        
            // Any boost held at the moment of mounting or dismounting is dropped.
            _boosting = false;

        }
        public override void OnSetVictory()
        {
            _victory = true;
        }

        protected UnityAction _onFlyOut;
        public override void FlyOut(UnityAction OnFlyOutEnd)
        {
            // A second FlyOut keeps the first callback but still restarts the push.
            if (_onFlyOut == null)
            {
                _onFlyOut = OnFlyOutEnd;
            }
            _rigidbodyInterface.IsKinematic(true);
            _rigidbodyInterface.Velocity = Vector3.zero;
            MovingObject m = GetComponent<MovingObject>();
            if (m == null)
            {
                m = gameObject.AddComponent<MovingObject>();
            }
            m.SetAccelerate(0.0f);
            m.SetDirection(Vector3.right);
            // Moves right at twice the level's ground speed, with no acceleration, while physics
            // is kinematic.
            m.SetSpeed(LevelManager.Instance.groundSpeed * 2);
            _isGuideFinish = true;
        }

        public override Vector3 GetBodyPos()
        {
            // Reports zero until fly-out, then the MovingObject's current movement.
            return _isGuideFinish ? GetComponent<MovingObject>().GetCurMovement() : Vector3.zero;
        }
    }
}
