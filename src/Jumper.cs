/*
 * A jumping character: the main action spends one of NumberOfJumpsAllowed and adds JumpForce
 * upward, within the grounded-only and cooldown rules. Releasing starts JumpSlow, which drains
 * upward speed at JumpReleaseSpeed per second, so short presses give short jumps. While not
 * riding, Update picks fall, rise or run animations from vertical velocity and refills jumps on
 * the ground. Riding turns the collider and shadow off and makes the body kinematic. Dismounting
 * turns them back on.
 */
using System.Collections;
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

namespace NORDEREN
{
    public class Jumper : PlayableCharactor
    {
        [Header("Jumper Public")]
        [Space(10)]
        /// the force to apply when the character jumps
        public float JumpForce = 20;
        /// the number of jumps allowed (set it to 2 for a double jump, for example)
        public int NumberOfJumpsAllowed = 2;
        /// the speed at which the character will "slow" after the jump's apex
        public float JumpReleaseSpeed = 50f;
        /// the cooldown time between jumps, very useful for double jumps, makes sure holding jump still produces consistent jumps
        public float CooldownBetweenJumps;
        /// if this is true, the jump button will only have an effect if the character is grounded
        public bool JumpsAllowedWhenGroundedOnly;
        
        /// <summary>
        /// Jumps still available; Update refills it to NumberOfJumpsAllowed once grounded.
        /// </summary>
        public int _numberOfJumpsLeft;
        /// <summary>
        /// Jumps made since the last refill on the ground.
        /// </summary>
        protected int _JumpCount;

        protected bool _jumping;
        protected float _lastJumpTime;
        protected IEnumerator _jumpSlow;

        protected override void Start()
        {
            _lastJumpTime = Time.time;
        }

        public override void InitialCharactorData(CharactorData data)
        {
            base.InitialCharactorData(data);
            // Character data overrides the inspector values for all five jump settings.
            JumpForce = data.jumpForce; //加变量
            NumberOfJumpsAllowed = data.jumpNum;
            CooldownBetweenJumps = data.jumpCoolDown;
            JumpsAllowedWhenGroundedOnly = data.jumpGroundOnly;
            JumpReleaseSpeed = data.jumpReleaseSpeed;
        }

        protected override void Update()
        {
            _jumping = false;
            if (!_isRiding)
            {
                ComputeDistanceToTheGround();
                ResetPosition();
                CheckDeathConditions();

                if (_animation)
                {
                    if (_rigidbodyInterface.Velocity.y < 0)
                    {
                        _animation.PlayJumpFall(1);
                    }
                    else if (_rigidbodyInterface.Velocity.y > 0)
                    {
                        _animation.PlayJumpUp(0);
                    }
                    // Checked after the velocity checks, so on the ground running replaces any
                    // rise or fall animation chosen this frame.
                    if (_grounded)
                    {
                        _animation.PlayRun();
                    }
                }
                if (_grounded)
                {
                    _jumping = false;
                    //在地板上重置跳跃数 但是如果刚刚跳 就不重置
                    if (Time.time - _lastJumpTime > 0.02f)
                    {
                        // A jump made under 0.02 s ago keeps its spent count even if the character
                        // still reads as grounded.
                        _numberOfJumpsLeft = NumberOfJumpsAllowed;
                        _JumpCount = 0;
                    }
                }
            }
            else
            {

            }

        }

        public override void MainActionStart()
        {
            if (IsRiding)
                return;
            Jump();
        }


        public virtual void Jump()
        {
            if (JumpsAllowedWhenGroundedOnly && (!_grounded))
            {
                return;
            }

            // With no jumps left the press is ignored until the next ground refill.
            if (_numberOfJumpsLeft == 0)
            {
                return;
            }

            // The cooldown applies only to later jumps. With 2 allowed, the first press always
            // goes; after it, 1 is left, and a press within CooldownBetweenJumps is dropped.
            if ((Time.time - _lastJumpTime < CooldownBetweenJumps) && (_numberOfJumpsLeft != NumberOfJumpsAllowed))
            {
                return;
            }

            _lastJumpTime = Time.time;

            _numberOfJumpsLeft--;
            _JumpCount++;

            // A downward velocity is cleared as a whole vector, horizontal speed included, so the
            // jump does not have to cancel the fall first.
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
        //让超级跳跃抵消掉重力。
        public virtual void Skip()
        {
            if (_rigidbodyInterface.Velocity.y < 0)
            {
                _rigidbodyInterface.Velocity = Vector3.zero;
            }
            // The push is 0.7 up and 0.1 right of JumpForce, so JumpForce 20 gives (2, 14).
            _rigidbodyInterface.AddForce((Vector3.up * 0.7f + Vector3.right * 0.1f) * JumpForce);
        }
        public virtual bool CheckFall()
        {
            if (_rigidbodyInterface.Velocity.y < 0)
            {
                return true;
            }
            return false;
        }
        //手指一离开屏幕 减速
        public override void MainActionEnd()
        {
            // One slow-down at a time: an earlier release's stops before the new one starts.
            if (_jumpSlow != null)
            {
                StopCoroutine(_jumpSlow);
            }
            _jumpSlow = JumpSlow();
            StartCoroutine(_jumpSlow);
        }
        //长按 退出一段显示跳跃时间
        public virtual IEnumerator JumpSlow()
        {
            // Runs once per frame until vertical speed reaches zero or below. At JumpReleaseSpeed
            // 50 and 60 fps, each frame removes about 0.83, so an upward speed of 10 stops in
            // about 12 frames.
            while (_rigidbodyInterface.Velocity.y > 0)
            {
                Vector3 newGravity = Vector3.up * (_rigidbodyInterface.Velocity.y - (JumpReleaseSpeed * Time.deltaTime));

                _rigidbodyInterface.Velocity = new Vector3(_rigidbodyInterface.Velocity.x, newGravity.y, _rigidbodyInterface.Velocity.z);
                yield return 0;
            }
        }


        protected override void OnSetRiding(bool vFlag)
        {
            base.OnSetRiding(vFlag);

            if (vFlag)
            {
                // While riding, the body neither collides nor responds to physics, and the shadow
                // child named "Shadow(Clone)" is hidden.
                _rigidbodyInterface.EnableBoxCollider(false);
                _rigidbodyInterface.IsKinematic(true);
                transform.FindChild("Shadow(Clone)").gameObject.SetActive(false);
            }
            else
            {
                _rigidbodyInterface.EnableBoxCollider(true);
                _rigidbodyInterface.IsKinematic(false);
                transform.FindChild("Shadow(Clone)").gameObject.SetActive(true);
            }

            // Vertical speed is cleared both when mounting and when dismounting; horizontal and
            // depth speed are kept.
            _rigidbodyInterface.Velocity = new Vector3( _rigidbodyInterface.Velocity.x,0,_rigidbodyInterface.Velocity.z);
        }
    }
}
