// Stand-in for Unity's ParticleSystem and Animator. State only: what plays; nothing is emitted or
// animated. Stand-in API: Animator.stateName and Animator.triggers tell what was played and set.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public int maxParticles = 1000;
        public float startSize = 1f;
        public bool isPlaying { get; private set; }
        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            isPlaying = true;
            if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.isPlaying = true;
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>Stand-in API: the state last played.</summary>
        public string stateName { get; private set; }
        /// <summary>Stand-in API: the triggers set.</summary>
        public readonly HashSet<string> triggers = new HashSet<string>();

        public void Play(string stateName) { this.stateName = stateName; }
        public void SetTrigger(string name) { triggers.Add(name); }
    }
}
