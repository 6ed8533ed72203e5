// Stand-in for the DragonBones runtime (namespace DragonBones): UnityArmatureComponent, Animation
// and AnimationState as src/CharacterAnimation.cs calls them. The armature data is a blank
// placeholder: every named clip exists, lasts Animation.ClipSeconds and runs at
// Animation.FrameRate frames a second. UnityArmatureComponent advances its Animation in Update by
// Time.deltaTime * timeScale; a clip played N times (N > 0) completes after N lengths, 0 loops.
using UnityEngine;

namespace DragonBones
{
    public class AnimationState
    {
        internal readonly string name;
        internal readonly int playTimes;
        internal float time;
        internal bool playing = true;
        public bool isCompleted { get; internal set; }
        internal AnimationState(string name, float time, int playTimes) { this.name = name; this.time = time; this.playTimes = playTimes; }
    }

    public class Animation
    {
        /// <summary>Stand-in API: the placeholder clips' frame rate and length.</summary>
        public static float FrameRate = 24f, ClipSeconds = 1f;

        public float timeScale = 1f;
        public AnimationState lastAnimationState { get; private set; }

        public AnimationState Play(string animationName, int playTimes) { return Start(animationName, 0f, playTimes); }

        public AnimationState GotoAndPlayByFrame(string animationName, uint frame, int playTimes) { return Start(animationName, frame / FrameRate, playTimes); }

        public AnimationState GotoAndStopByFrame(string animationName, uint frame)
        {
            AnimationState s = Start(animationName, frame / FrameRate, 1);
            s.playing = false;
            return s;
        }

        AnimationState Start(string animationName, float time, int playTimes)
        {
            return lastAnimationState = new AnimationState(animationName, Mathf.Min(time, ClipSeconds), playTimes);
        }

        internal void AdvanceTime(float delta)
        {
            AnimationState s = lastAnimationState;
            if (s == null || !s.playing || s.isCompleted) return;
            s.time += delta * timeScale;
            if (s.playTimes > 0 && s.time >= ClipSeconds * s.playTimes) { s.time = ClipSeconds * s.playTimes; s.isCompleted = true; }
        }
    }

    public class UnityArmatureComponent : MonoBehaviour
    {
        Animation _animation;
        public Animation animation { get { return _animation ?? (_animation = new Animation()); } }
        void Update() { animation.AdvanceTime(Time.deltaTime); }
    }
}
