// Stand-in for the Spine runtime's engine side (namespaces Spine.Unity and Spine.Unity.Modules):
// SkeletonAnimation, SkeletonDataAsset, the render separator and the inspector attributes,
// written from the game's callers only. SkeletonAnimation advances its AnimationState in Update
// by Time.deltaTime * timeScale. A missing skeleton data asset is a blank placeholder (see Spine.cs).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : UnityEngine.Object
    {
        readonly SkeletonData skeletonData = new SkeletonData();
        AnimationStateData stateData;

        public AnimationStateData GetAnimationStateData() { return stateData ?? (stateData = new AnimationStateData(skeletonData)); }
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public float timeScale = 1f;
        AnimationState _state;
        Skeleton _skeleton;

        void Init()
        {
            if (_state != null) return;
            if (skeletonDataAsset == null) skeletonDataAsset = (SkeletonDataAsset)ViewLoader.Placeholder(typeof(SkeletonDataAsset), name);
            _state = new AnimationState(skeletonDataAsset.GetAnimationStateData());
            _skeleton = new Skeleton();
        }

        public AnimationState state { get { Init(); return _state; } }
        public AnimationState AnimationState { get { return state; } }
        public Skeleton skeleton { get { Init(); return _skeleton; } }
        public Skeleton Skeleton { get { return skeleton; } }

        /// <summary>The animation playing on track 0, or null.</summary>
        public string AnimationName
        {
            get { TrackEntry t = state.GetCurrent(0); return t == null ? null : t.animation.name; }
        }

        void Awake() { Init(); }
        void Update() { state.Update(Time.deltaTime * timeScale); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimationAttribute : Attribute { public SpineAnimationAttribute(string name = "", string field = "") { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineBoneAttribute : Attribute { public SpineBoneAttribute(string name = "", string field = "") { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineEventAttribute : Attribute { public SpineEventAttribute(string name = "", string field = "") { } }
}

namespace Spine.Unity.Modules
{
    public class SkeletonRenderSeparator : MonoBehaviour
    {
        public List<SkeletonPartsRenderer> partsRenderers = new List<SkeletonPartsRenderer>();
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class SkeletonPartsRenderer : MonoBehaviour
    {
        public MeshRenderer MeshRenderer { get { return GetComponent<MeshRenderer>(); } }
    }
}
