/*
 * Drives a Spine skeleton for a character: public Play methods pick an animation name field and
 * pass it to one of two PlayAnim overloads, and some of them also play a sound or manage a
 * persistent particle effect. Start subscribes HandleEvent to the skeleton's animation events and
 * OnDestroy removes it. Named events then trigger sounds, camera shake, or effects placed at a
 * bone given by the event's string value. The run animation's time scale grows with the level's
 * acceleration time up to a cap. Run and breath effects are created once, kept as children, and
 * hidden again in OnDisable.
 */
using System.Collections;
using Spine.Unity;
using UnityEngine;

namespace NORDEREN
{
    public class AnimationInterface : MonoBehaviour
    {

        /// <summary>
        /// The skeleton every method acts on. Start, OnDestroy, PlayAnim and SetSkeletonColor check
        /// it for null first; the bone, size, layer, renderer and color-getter methods expect it to
        /// be assigned.
        /// </summary>
        [SerializeField]
        private SkeletonAnimation _animation;

        /// <summary>
        /// The SpineAnimation attribute lets the inspector pick these names from the skeleton's
        /// animations, and the Play methods pass them to PlayAnim unchanged.
        /// </summary>
        [SpineAnimation]
        [Header("Animations")]
        public string runAnim = "run";

        [SpineAnimation]
        public string walkAnim = "walk";

        [SpineAnimation]
        public string attackAnim = "attack";

        [SpineAnimation]
        public string idleAnim = "idle";

        [SpineAnimation]
        public string jumpUpAnim = "jump_1";

        [SpineAnimation]
        public string jumpUp2Anim = "jump2_1";

        [SpineAnimation]
        public string jumpFallAnim = "jump_2";

        [SpineAnimation]
        public string jumpFall2Anim = "jump_2_2";

        // ride
        [SpineAnimation]
        public string rideAnim_Default = "ride3";

        [SpineAnimation]
        public string rideAnim_Flappyer = "ride1";

        [SpineAnimation]
        public string rideAnim_Xiniu = "ride4";

        [SpineAnimation]
        public string rideAnim_Yeniu = "ride2";

        [SpineAnimation]
        public string rideAnim_Qie = string.Empty;

        [SpineAnimation]
        public string skillAnim = "skill";

        [SpineAnimation]
        public string deathAnim = "death";

        [SpineAnimation]
        public string death2Anim = "death";

        [SpineAnimation]
        public string woundAnim = "hurt";

        /// <summary>
        /// When left empty, PlayVictory plays only its sound and returns null; rageAnim works the
        /// same way in PlayRage.
        /// </summary>
        [SpineAnimation]
        public string victoryAnim;

        [SpineAnimation]
        public string rageAnim;

        /// <summary>
        /// HandleEvent compares each incoming event name against these fields in order and acts on
        /// the first match. For the attack, run, run2 and breath events, the event's string value
        /// names the bone where the effect appears.
        /// </summary>
        [SpineEvent]
        [Header("Events")]
        public string shakeEventName;

        [SpineEvent]
        public string footstepEventName;

        [SpineEvent]
        public string jumpEventName;

        [SpineEvent]
        public string attackEventName;

        [SpineEvent]
        public string runEventName;

        [SpineEvent]
        public string run2EventName;

        [SpineEvent]
        public string breathEventName;
        /// <summary>
        /// PlayRun spawns and resets the persistent run effect at this transform's position, so it
        /// must be assigned whenever runEffect is.
        /// </summary>
        public Transform runEffectTrans;

        /// <summary>
        /// Run time scale added per unit of LevelManager.GetAcceleTime on top of
        /// InitAnimationSpeed, then capped at MaxAnimationSpeed in RunAnimation.
        /// </summary>
        [Header("Animation Speed")]
        public float AnimationAccelerate;
        public float MaxAnimationSpeed = 2.0f;
        public float InitAnimationSpeed = 1.0f;

        /// <summary>
        /// Passed to SoundManager.GetRandomPitch when footstep or jump sounds play; death and skill
        /// sounds also use jumpPitchOffset, and an offset of zero leaves the source's pitch
        /// untouched.
        /// </summary>
        [Header("Audio")]
        public float footstepPitchOffset = 0.2f;
        public float jumpPitchOffset = 0.2f;

        public AudioSource footstepSource;
        public AudioSource jumpSource;
        public AudioSource deathSource;
        public AudioSource skillSource;
        public AudioSource victorySource;

        [Header("Effect")]
        public GameObject footstepEffect;

        public GameObject jumpEffect;

        public GameObject attackEffect;

        public GameObject runEffect;

        public GameObject breathEffect;

        /// <summary>
        /// When false, PlayRun hides the persistent run effect as soon as the run track entry is
        /// interrupted.
        /// </summary>
        public bool runEffectAlways = true;

        /// <summary>
        /// Effect name handed to LevelManager.PlayLevelEffect on run and run2 events, which places
        /// the effect at the bone position plus RunEffOffset; leaving it empty skips those effects.
        /// </summary>
        public string RunEventEffect = "run_yan";
        public Vector3 RunEffOffset;

		/// <summary>
		/// Optional. When present and active, GetCurrentAnimRenderers returns its part renderers
		/// instead of the skeleton's single MeshRenderer, and OnDisable turns it off.
		/// </summary>
		[Header("SkeletonRenderSeparator")]
        [SerializeField]
        private Spine.Unity.Modules.SkeletonRenderSeparator sepatator;

        /// <summary>
        /// persist.
        /// </summary>
        protected GameObject _runEffect_persist;
        /// <summary>
        /// Created on the first breath event and reused afterwards; UpdateEffects keeps it on
        /// _breathBone while it is active.
        /// </summary>
        protected GameObject _breathEffect_persist;
        protected Spine.Bone _breathBone;
        /// <summary>
        /// Gates the shake event and is set through SetShakeEnable.
        /// </summary>
        protected bool CanShake = true;
        /// <summary>
        /// Last computed run time scale; RunAnimation leaves it unchanged once the level status is
        /// GameOver.
        /// </summary>
        protected float _curAnimationSpeed = 1.0f;
        /// <summary>
        /// Set through SetFootSfxEnable. It mutes footstep events only; jump, death, skill and
        /// victory sounds ignore it.
        /// </summary>
        protected bool PlayFootStepSfx = true;

        public SkeletonAnimation skeletonAnimation
        {
            get { return _animation; }
        }
        // Use this for initialization
        void Start()
        {
            // Subscribing here and unsubscribing in OnDestroy ties the event handler's lifetime to
            // this component.
            if (_animation)
            {
                _animation.AnimationState.Event += HandleEvent;
            }

            // Seeds the run speed, so a run started during GameOver before any acceleration uses
            // InitAnimationSpeed.
            _curAnimationSpeed = InitAnimationSpeed;
			// Turns off play-on-awake for four of the sources so they sound only through
			// PlaySound; victorySource keeps its configured setting.
			if (footstepSource) {
				footstepSource.playOnAwake = false;
			}

			if (jumpSource) {
				jumpSource.playOnAwake = false;
			}

			if (deathSource) {
				deathSource.playOnAwake = false;
			}

			if (skillSource) {
				skillSource.playOnAwake = false;
			}
        }

        void Update()
        {
            UpdateEffects();
        }

        void UpdateEffects() {
            // Runs every frame so the breath effect tracks its bone as the skeleton animates; it
            // does nothing until a breath event has set both the effect and the bone.
            if (_breathEffect_persist != null && _breathEffect_persist.activeInHierarchy) {
                if (_breathBone != null) {
                    _breathEffect_persist.transform.position = _breathBone.GetWorldPosition(this._animation.transform);
                }
            }
        }

        void HandleEvent(Spine.TrackEntry trackEntry, Spine.Event e)
        {

            if (e.Data.Name == this.footstepEventName)
            {
                if (!this.PlayFootStepSfx) {
                    return;
                }
                this.PlayFootstepSound();
            }
            else if (e.Data.name == this.jumpEventName)
            {
                this.PlayJumpSound();
            }
            else if (e.Data.name == this.attackEventName)
            {
                // A non-empty string value names the bone. The attack effect is instantiated there
                // through the coroutine and is not tracked afterwards.
                if (e.stringValue.Length > 0)
                {
                    Spine.Bone fromBone = this.getBoneByName(e.stringValue);
                    Vector3 pos = fromBone.GetWorldPosition(this._animation.transform);
                    StartCoroutine(createEffect(this.attackEffect, pos));
                }
            }
            else if (e.Data.name == this.runEventName)
            {
                // Both run events spawn the effect returned by LevelManager at the named bone plus
                // RunEffOffset; an empty event string or an empty RunEventEffect skips it.
                if (!string.IsNullOrEmpty(e.stringValue) && !string.IsNullOrEmpty(RunEventEffect))
                {
                    Spine.Bone fromBone = this.getBoneByName(e.stringValue);
                    Vector3 pos = fromBone.GetWorldPosition(this._animation.transform);
                    var eff = LevelManager.Instance.PlayLevelEffect(RunEventEffect);
                    eff.transform.position = pos + RunEffOffset;
                    eff.SetActive(true);
                }
            }
            else if(e.Data.name == this.run2EventName){
                 if (!string.IsNullOrEmpty(e.stringValue) && !string.IsNullOrEmpty(RunEventEffect)){
                    Spine.Bone fromBone = this.getBoneByName(e.stringValue);
                    Vector3 pos = fromBone.GetWorldPosition(this._animation.transform);
                    var eff = LevelManager.Instance.PlayLevelEffect(RunEventEffect);
                    eff.transform.position = pos + RunEffOffset;
                    eff.SetActive(true);
                 }
            }
            else if (e.Data.name == this.shakeEventName)
            {
                if (CanShake) {
                    // Requires a CameraShake component on the main camera.
                    Camera.main.GetComponent<CameraShake>().DoShake();
                }
            }
            else if(e.data.name == breathEventName){
                 if (!string.IsNullOrEmpty(e.stringValue)){
                      // The bone is stored so UpdateEffects can keep following it after this
                      // event.
                      _breathBone = this.getBoneByName(e.stringValue);
                      Vector3 pos = _breathBone.GetWorldPosition(this._animation.transform);
                      // On the first breath event the effect is instantiated and parented to this
                      // object, so OnDisable can later hide it. Later breath events move,
                      // reactivate and restart its particle system instead of creating a new one.
                      if (_breathEffect_persist == null)
                      {
                          _breathEffect_persist = CreateEffect(breathEffect, pos);
                          _breathEffect_persist.transform.SetParent(this.transform);
                      }
                      else{
                          _breathEffect_persist.transform.position = pos;
                          _breathEffect_persist.SetActive(true);
                          _breathEffect_persist.GetComponentInChildren<ParticleSystem>().Play();
                      }
                 }
            }
        }

        /// <summary>
        /// Instantiates on the coroutine's first step, which StartCoroutine runs immediately, then
        /// yields once; the created object is not handed back to the caller.
        /// </summary>
        IEnumerator createEffect(GameObject effectPrefabe, Vector3 pos)
        {
            CreateEffect(effectPrefabe, pos);
            yield return true;
        }

        /// <summary>
        /// Instantiates the prefab unparented at a world position; the caller decides whether to
        /// keep or parent the returned object.
        /// </summary>
        GameObject CreateEffect(GameObject effectPrefabe, Vector3 pos){
            var obj = Instantiate(effectPrefabe);
            obj.transform.position = pos;
            return obj;
        }

        void PlayFootstepSound()
        {
            PlaySound(footstepSource, footstepPitchOffset);
        }

        void PlayJumpSound()
        {
             PlaySound(jumpSource, jumpPitchOffset);
        }

        void PlayDeathSound(){
            PlaySound(deathSource, jumpPitchOffset);
        }

        void PlaySkillSound(){
		    PlaySound(skillSource, jumpPitchOffset);
        }

        /// <summary>
        /// Skips a missing source explicitly and passes an offset of zero, so the victory clip
        /// keeps its configured pitch.
        /// </summary>
        void PlayVictorySound() {
            if (victorySource != null) {
                this.PlaySound(victorySource, 0);
            }
        }

        void PlaySound(AudioSource source, float pitchOffset)
        {
            // Plays nothing while the ad manager reports a video playing.
            if (PersistentSingleton<AdmobManager>.Instance.isPlayingVedio)
            {
                return;
            }
            if (source)
            {
                // Stop before Play restarts a clip that is still sounding. Volume is taken from
                // the SoundManager sfx setting on every call.
                source.Stop();
                source.Play();
                source.volume = SoundManager.Instance.GetSfxVolume();
                if (pitchOffset!=0.0f)
                {
                    source.pitch = SoundManager.Instance.GetRandomPitch(pitchOffset);
                }
            }
        }

        void StopSound(AudioSource source)
        {
             if (source!=null)
            {
                source.Stop();
            }
        }

        public virtual void OnDestroy() {
            if (_animation)
            {
                _animation.AnimationState.Event -= HandleEvent;
            }
        }

        /// <summary>
        /// Expects a slot with this name to exist, since FindSlot's result is dereferenced
        /// directly.
        /// </summary>
        public virtual Spine.Bone getBoneBySlotName(string name)
        {
            return _animation.Skeleton.FindSlot(name).bone;
        }

        /// <summary>
        /// An empty name returns null without a lookup; otherwise the result is FindBone's, which
        /// is null when no bone matches.
        /// </summary>
        public virtual Spine.Bone getBoneByName(string name)
        {
            if (name.Length > 0)
            {
                return _animation.Skeleton.FindBone(name);
            }

            return null;
        }

        /// <summary>
        /// Plays the looping run animation at a fixed time scale (default 3.5), bypassing the
        /// acceleration in RunAnimation.
        /// </summary>
        public virtual void PlayFly(float speed = 3.5f)
        {
            this.PlayAnim(this.runAnim, 0, speed, true);
        }

        public Spine.TrackEntry PlayAttack(float speed = 1.0f){
            // A speed of 1 uses the overload that checks the animation exists and resets the time
            // scale to 1; any other speed uses the time-scale overload.
            return speed == 1.0f ? this.PlayAnim(this.attackAnim, false, 0) : this.PlayAnim(this.attackAnim, 0, speed, false);
        }

        public virtual void PlayIdle()
        {
            this.PlayAnim(idleAnim, true, 0);
        }

        public virtual void PlayRun()
        {
            Spine.TrackEntry run = RunAnimation();
            if (run != null && runEffect != null)
            {
                if (_runEffect_persist == null)
                {
                    // The persistent effect is created once and parented here; later runs only
                    // reposition and reactivate it if something has hidden it.
                    _runEffect_persist = CreateEffect(runEffect, runEffectTrans.position);
                    _runEffect_persist.transform.SetParent(this.transform);
                }
                if (_runEffect_persist != null && !_runEffect_persist.activeSelf)
                {
                    _runEffect_persist.transform.position = runEffectTrans.position;
                    _runEffect_persist.SetActive(true);
                }

                if (!this.runEffectAlways)
                {
                    // The handler is attached to the returned track entry, so it hides the effect
                    // when that run is interrupted by another animation on the track.
                    run.Interrupt += (Spine.TrackEntry a) =>
                   {
                       if (_runEffect_persist != null)
                           _runEffect_persist.SetActive(false);
                   };
                }
            }
        }

        /// <summary>
        /// run with no particle effect.
        /// </summary>
        public virtual void PlayRunNoEffect(){
            RunAnimation();
        }

        protected virtual Spine.TrackEntry RunAnimation() {
            // Example: with InitAnimationSpeed 1 and AnimationAccelerate 0.1, an acceleration time
            // of 5 gives 1.5, while 15 gives 2.5, which is clamped to the default
            // MaxAnimationSpeed of 2. During GameOver the previous value is kept.
            _curAnimationSpeed = LevelManager.Instance.status != LevelManager.GameStatus.GameOver ? InitAnimationSpeed + AnimationAccelerate * LevelManager.Instance.GetAcceleTime() :
            _curAnimationSpeed;
            if (_curAnimationSpeed > MaxAnimationSpeed)
            {
                _curAnimationSpeed = MaxAnimationSpeed;
            }

            // Uses the time-scale overload, so when run is already playing it changes speed
            // without restarting the loop.
            return this.PlayAnim(runAnim, 0, _curAnimationSpeed, true);
        }

        public virtual void PlayWalk()
        {
            this.PlayAnim(walkAnim, true, 0);
        }

        /// <summary>
        /// Maps each ride enum value to its Play method; any other value leaves the current
        /// animation playing.
        /// </summary>
        public virtual void PlayRide(GV.HeroRideAnim vAnim){
            if (vAnim == GV.HeroRideAnim.RideDefault){
                this.PlayRideDefault();
            }
            else if (vAnim == GV.HeroRideAnim.RideTujiu){
                this.PlayRideFly();
            }
            else if (vAnim== GV.HeroRideAnim.RideXiniu)
            {
                this.PlayRideXiniu();
            }
            else if (vAnim == GV.HeroRideAnim.RideYeniu)
            {
                this.PlayRideYeniu();
            }
            else if (vAnim == GV.HeroRideAnim.RideQie)
            {
                this.PlayRideQie();
            }
        }

        public virtual void PlayRideDefault() {
            this.PlayAnim(rideAnim_Default, true, 0);
        }

        public virtual void PlayRideFly() {
            this.PlayAnim(rideAnim_Flappyer, true, 0);
        }

        public virtual void PlayRideXiniu() {
            this.PlayAnim(rideAnim_Xiniu, true, 0);
        }

        public virtual void PlayRideYeniu() {
            this.PlayAnim(rideAnim_Yeniu, true, 0);
        }

        public virtual void PlayRideQie()
        {
            this.PlayAnim(rideAnim_Qie, true, 0);
        }

        /// <summary>
        /// An allow value above 1 skips the fall animation entirely; the default 1 and any lower
        /// value play jumpFallAnim once.
        /// </summary>
        public virtual void PlayJumpFall(int allow = 1)
        {
            if (allow > 1)
                return;

            this.PlayAnim(this.jumpFallAnim, false, 0);
        }

        public virtual Spine.TrackEntry PlayJumpFallLoop()
        {
            return this.PlayAnim(this.jumpFallAnim, true, 0);
        }

        public virtual Spine.TrackEntry PlayJumpFall2(float vTimeScale = 1f)
        {
            return this.PlayAnim(this.jumpFall2Anim, 0, vTimeScale, false);
        }

        public virtual void PlayJumpFall2Loop(float vTimeScale = 1f)
        {
            this.PlayAnim(this.jumpFall2Anim, 0, vTimeScale, true);
        }

        /// <summary>
        /// An allow value above 1 (for example 2) switches to jumpUp2Anim; the default 0 and a
        /// value of 1 play jumpUpAnim.
        /// </summary>
        public virtual void PlayJumpUp(int allow = 0)
        {
            string anim = this.jumpUpAnim;

            if (allow > 1)
                anim = this.jumpUp2Anim;

            this.PlayAnim(anim, false, 0);
        }

        public virtual Spine.TrackEntry PlayJumpUpLoop()
        {
            return this.PlayAnim(this.jumpUpAnim, true, 0);
        }

        /// <summary>
        /// Plays the sound first, then the one-shot skill animation, and returns that animation's
        /// entry to the caller.
        /// </summary>
        public virtual Spine.TrackEntry PlaySkill()
        {
            this.PlaySkillSound();
            return this.PlayAnim(this.skillAnim, false, 0);
        }

        public virtual Spine.TrackEntry PlayDeath()
        {
            this.PlayDeathSound();
            return this.PlayAnim(this.deathAnim, false, 0);
        }

        public virtual Spine.TrackEntry PlayDeath2()
        {
            this.PlayDeathSound();
            return this.PlayAnim(this.death2Anim, false, 0);
        }

        public virtual Spine.TrackEntry PlayWound()
        {
            return this.PlayAnim(this.woundAnim, false, 0);
        }

        /// <summary>
        /// The victory sound plays even when victoryAnim is empty and null is returned.
        /// </summary>
        public virtual Spine.TrackEntry PlayVictory()
        {
            this.PlayVictorySound();
            return string.IsNullOrEmpty(victoryAnim) ? null : this.PlayAnim(victoryAnim, false, 0);
        }

        public virtual Spine.TrackEntry PlayRage(float speed = 1.0f){
            return string.IsNullOrEmpty(rageAnim) ? null : this.PlayAnim(rageAnim, 0, speed, false);
        }

        /// <summary>
        /// Chosen when the second argument is a bool, as in PlayAnim(name, true, 0). Returns null
        /// when the skeleton, its state or the name is missing, or when the skeleton data has no
        /// such animation.
        /// </summary>
        public virtual Spine.TrackEntry PlayAnim(string name, bool loop, int trackIndex = 0)
        {
            if (_animation == null || _animation.state == null)
            {
                return null;
            }

            if (name == null)
            {
                return null;
            }
            var anim = _animation.skeletonDataAsset.GetAnimationStateData().skeletonData.FindAnimation(name);
            if (anim== null)
                return null;

            Spine.TrackEntry tr = null;
            // The animation is set only when the name differs from the component's current
            // AnimationName, so repeating the current looping animation does not restart it.
            if (_animation.AnimationName != name)
            {
                tr = _animation.state.SetAnimation(trackIndex, name, loop);
            }
            // Whether or not a new animation was set, the entry read back from the track is
            // returned with its time scale forced to 1, so no custom speed survives this call.
            tr = _animation.state.GetCurrent(trackIndex);
            tr.TimeScale = 1;

            return tr;
        }

        /// <summary>
        /// Chosen when the second argument is a track index. Unlike the other overload, it does not
        /// check the name against the skeleton data.
        /// </summary>
        public virtual Spine.TrackEntry PlayAnim(string name, int trackIndex = 0, float timeScale = 1.0f, bool loop = false)
        {
            if (_animation == null || _animation.state == null)
            {
                return null;
            }

            if (name == null)
            {
                return null;
            }

            Spine.TrackEntry tr = null;
            // A new name gets a fresh entry. The current name keeps its entry and only resets
            // AnimationStart to 0 and applies the new time scale.
            if (_animation.AnimationName != name)
            {
                tr = _animation.state.SetAnimation(trackIndex, name, loop);
                tr.TimeScale = timeScale;
            }
            else {
                tr = _animation.state.GetCurrent(trackIndex);
                tr.AnimationStart = 0;
                tr.TimeScale = timeScale;
            }

            return tr;
        }

        public virtual void SetSeparatorEnable(bool vFlag)
        {
            if (this.sepatator != null)
            {
                this.sepatator.enabled = vFlag;
            }
        }

        public virtual void SetShakeEnable(bool value){
            this.CanShake = value;
        }

        public virtual void SetFootSfxEnable(bool value)
        {
            this.PlayFootStepSfx = value;
        } 

		public virtual void SetSize(Vector3 vSize){
            this._animation.transform.localScale = vSize;
		}

        public virtual void SetLayerOrder(int vOrder){
            this._animation.GetComponent<MeshRenderer>().sortingOrder = vOrder;
        }

        /// <summary>
        /// Hides both persistent effects, disables the separator and stops footsteps, so nothing
        /// lingers while this object is inactive; PlayRun and the next breath event reactivate the
        /// effects.
        /// </summary>
        public virtual void OnDisable()
        {
            if (_runEffect_persist != null)
                _runEffect_persist.SetActive(false);

            if (_breathEffect_persist != null)
                _breathEffect_persist.SetActive(false);

            SetSeparatorEnable(false);

            if (footstepSource != null)
                StopSound(footstepSource);
        }

        public virtual Transform AnimationTrans(){
            return this._animation.transform;
        }

        /// <summary>
        /// Returns Vector3.zero when the name is empty or no bone matches, so a missing bone reads
        /// the same as the origin.
        /// </summary>
        public Vector3 GetBoneWorldPos(string boneName) {
            Vector3 pos = Vector3.zero;
            var bone = this.getBoneByName(boneName);
            if (bone != null) {
                pos = bone.GetWorldPosition(this._animation.transform);
            }

            return pos;
        }

        /// <summary>
        /// Without an active separator, returns a single-element array holding the skeleton's
        /// MeshRenderer; otherwise it returns one renderer per separator part, in the separator's
        /// order.
        /// </summary>
        public Renderer[] GetCurrentAnimRenderers(){
            Renderer[] renderers = null;
            if (this.sepatator == null || !this.sepatator.isActiveAndEnabled){
                renderers = new Renderer[]{
                    this._animation.GetComponent<MeshRenderer>()
                };
            }else {
                int count = this.sepatator.partsRenderers.Count;
                renderers = new Renderer[count];
                for (int i = 0; i < count;i++){
                    renderers[i] = this.sepatator.partsRenderers[i].MeshRenderer;
                }
            }

            return renderers;
        }

        /// <summary>
        /// Tints the whole skeleton; it is skipped when no skeleton is assigned, whereas
        /// GetSkeletonColor expects one to be present.
        /// </summary>
        public void SetSkeletonColor(Color col) {
            if (this._animation != null) {
                _animation.skeleton.SetColor(col);
            }
        }

        public Color GetSkeletonColor(){
            return _animation.skeleton.GetColor();
        }

    }
}
