/*
 * Plays a DragonBones armature through a small run, jump and ride state machine kept in AnimState.
 * Init finds the armature and starts the run loop. UpdateAnimations must be called with the
 * grounded flag so the character can leave the landing pose. Run slows playback and stores the
 * earlier speed, which JumpUp restores.
 */
using NORDEREN;
using DragonBones;
using GV;
using UnityEngine;
using AnimationState = GV.AnimationState;
using Animation = DragonBones.Animation;

namespace NORDEREN
{
    public class CharacterAnimation : MonoBehaviour
    {
        AnimationState animState = GV.AnimationState.Default;
        public AnimationState AnimState
        {
            get { return animState; }
            protected set { animState = value; }
        }

        // Use this for initialization
        public void Start()
        {
            Init();
        }

        protected bool _isInited = false;
        /// <summary>
        /// _isInited lets both Start and outside callers invoke this with a single effect; with no
        /// armature the state stays Default.
        /// </summary>
        public void Init()
        {
            if (_isInited) return;
            _isInited = true;
            Transform tran = this.transform.FindChild("ArmatureTran");
            if (tran != null)
            {
                _animation = tran.GetComponent<UnityArmatureComponent>().animation;
            }
            // -1 marks that no speed has been recorded, so RecoverAnimSpeed changes nothing until
            // Run stores one.
            _foreSpeed = -1;
            if (_animation != null)
            {
                Run();
            }
            else
            {
                AnimState = AnimationState.Default;
            }
        }

        protected uint _jumpEndFrame = 0;
        protected uint _jumpTotalFrame = 0;
        protected float _foreSpeed;
        protected Animation _animation;
        public void UpdateAnimations(bool vIsGrounded)
        {
            // Returns to Run once the character is grounded and the jump2 clip has finished.
            if (AnimState == AnimationState.Jump2)
            {
                DragonBones.AnimationState aniState = _animation.lastAnimationState;
                if (vIsGrounded && aniState != null && aniState.isCompleted)
                {
                    Run();
                }
                return;
            }
        }

        public virtual void JumpUp()
        {
            if (_animation == null) return;
            // Restarts jump1 even in mid-jump; Ride is not in the list.
            if (AnimState == AnimationState.Default || AnimState == AnimationState.Run || AnimState == AnimationState.Walk ||
                AnimState == AnimationState.Jump1 || AnimState == AnimationState.Jump2)
            {
                AnimState = AnimationState.Jump1;
                RecoverAnimSpeed();
                this._animation.Play("jump1", 1);
            }
        }

        public virtual void JumpDown()
        {
            if (_animation == null) return;
            // Waits for the single play of jump1 to finish first.
            if (AnimState == AnimationState.Jump1 && _animation.lastAnimationState.isCompleted)
            {
                AnimState = AnimationState.Jump2;
                this._animation.Play("jump2", 1);
            }
        }
        public virtual void Run()
        {
            if (AnimState == AnimationState.Default || AnimState == AnimationState.Jump2 || AnimState == AnimationState.Walk)
            {
                RecordAnimSpeed();
                float _speedRate = 0.4f;
                // A play count of 0 loops "run" from frame 4; the speed is then set to 0.4.
                this._animation.GotoAndPlayByFrame("run", 4, 0);
                this._animation.timeScale = Mathf.Abs(_speedRate);
                AnimState = AnimationState.Run;
            }
        }

        public virtual void Ride()
        {
            if (_animation == null) return;
            // Holds frame 5 of jump1 as a still pose; neither Run nor JumpUp accepts Ride.
            this._animation.GotoAndStopByFrame("jump1", 5);
            AnimState = AnimationState.Ride;
        }

        private void RecordAnimSpeed()
        {
            if (_animation == null) return;
            _foreSpeed = _animation.timeScale;
        }

        private void RecoverAnimSpeed()
        {
            if (_animation == null) return;
            if (_foreSpeed == -1)
                return;
            _animation.timeScale = _foreSpeed;
        }
    }
}
