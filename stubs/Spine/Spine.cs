// Stand-in for the Spine runtime (namespace Spine): skeleton data, skeleton, bones, slots, the
// animation state with its track entries and events. Written from the game's callers only.
// Skeleton data is a blank placeholder: every named animation exists and lasts
// SkeletonData.DefaultDuration seconds and has no events; every named bone and slot exists and
// sits at the skeleton's origin. An animation set on a track completes after its duration (every
// cycle when it loops; a finished one stays current, holding its last pose); replacing an entry
// on its track interrupts it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        internal readonly string name;
        internal readonly float duration;
        internal Animation(string name, float duration) { this.name = name; this.duration = duration; }
    }

    public class EventData
    {
        public readonly string name;
        public string Name { get { return name; } }
    }

    public class Event
    {
        public readonly EventData Data;
        public EventData data { get { return Data; } }
        public readonly string stringValue;
    }

    public class SkeletonData
    {
        /// <summary>Stand-in API: the length of an animation the data does not time.</summary>
        public static float DefaultDuration = 1f;
        readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();

        /// <summary>Any non-empty name is an animation of the blank data.</summary>
        public Animation FindAnimation(string animationName)
        {
            if (string.IsNullOrEmpty(animationName)) return null;
            if (!animations.TryGetValue(animationName, out Animation a))
                animations[animationName] = a = new Animation(animationName, DefaultDuration);
            return a;
        }
    }

    public class AnimationStateData
    {
        public readonly SkeletonData skeletonData;
        internal AnimationStateData(SkeletonData data) { skeletonData = data; }
    }

    public class Bone
    {
        internal Bone() { }
        /// <summary>Placeholder bones sit at the skeleton's origin.</summary>
        public Vector3 GetWorldPosition(Transform skeletonTransform) { return skeletonTransform.TransformPoint(Vector3.zero); }
    }

    public class Slot
    {
        public readonly Bone bone;
        internal Slot(Bone bone) { this.bone = bone; }
    }

    public class Skeleton
    {
        readonly Dictionary<string, Bone> bones = new Dictionary<string, Bone>();
        readonly Dictionary<string, Slot> slots = new Dictionary<string, Slot>();
        Color color = Color.white;

        public Bone FindBone(string boneName)
        {
            if (string.IsNullOrEmpty(boneName)) return null;
            if (!bones.TryGetValue(boneName, out Bone b)) bones[boneName] = b = new Bone();
            return b;
        }

        public Slot FindSlot(string slotName)
        {
            if (string.IsNullOrEmpty(slotName)) return null;
            if (!slots.TryGetValue(slotName, out Slot s)) slots[slotName] = s = new Slot(FindBone(slotName));
            return s;
        }

        public void SetColor(Color c) { color = c; }
        public Color GetColor() { return color; }
    }

    public class TrackEntry
    {
        readonly AnimationState state;
        readonly int trackIndex;
        internal readonly Animation animation;
        readonly bool loop;
        float trackTime;
        bool finished;

        public float TimeScale = 1f;
        public float AnimationStart;
        public event Action<TrackEntry> Complete, Interrupt;

        internal TrackEntry(AnimationState state, int trackIndex, Animation animation, bool loop)
        {
            this.state = state; this.trackIndex = trackIndex; this.animation = animation; this.loop = loop;
        }

        internal void Interrupted() { Interrupt?.Invoke(this); }

        bool Current { get { return state.GetCurrent(trackIndex) == this; } }

        /// <summary>Moves the entry on: Complete at each cycle's end.</summary>
        internal void Advance(float delta)
        {
            if (finished) return;
            float prev = trackTime;
            trackTime += delta * TimeScale;
            float length = Math.Max(animation.duration - AnimationStart, 0f);
            if (length <= 0f) { finished = !loop; Complete?.Invoke(this); return; }
            for (int c = (int)Math.Floor(prev / length); c <= (int)Math.Floor(trackTime / length); c++)
            {
                float end = (c + 1) * length;
                if (end > prev && end <= trackTime)
                {
                    if (!loop) { finished = true; trackTime = length; }
                    Complete?.Invoke(this);
                    if (finished || !Current) return;
                }
            }
        }
    }

    public class AnimationState
    {
        readonly AnimationStateData data;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();
        public event Action<TrackEntry, Event> Event;

        public AnimationState(AnimationStateData data) { this.data = data; }

        public TrackEntry GetCurrent(int trackIndex) { return trackIndex < tracks.Count ? tracks[trackIndex] : null; }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Animation a = data.skeletonData.FindAnimation(animationName);
            if (a == null) throw new ArgumentException("Animation not found: " + animationName, nameof(animationName));
            while (tracks.Count <= trackIndex) tracks.Add(null);
            TrackEntry old = tracks[trackIndex], entry = new TrackEntry(this, trackIndex, a, loop);
            tracks[trackIndex] = entry;
            if (old != null) old.Interrupted();
            return entry;
        }

        internal void Update(float delta)
        {
            foreach (TrackEntry t in tracks.ToArray()) if (t != null) t.Advance(delta);
        }
    }
}
