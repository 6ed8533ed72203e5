// Stand-in for Unity's audio: AudioClip (a blank clip for missing sound: no samples, length 0),
// and AudioSource. State only: what is set and what plays; no sound is made. A source
// plays from Play until Stop, or until its clip's length has passed unless it loops.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get { return 0f; } }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, playOnAwake = true;
        bool playing;
        float startedAt;

        public bool isPlaying { get { return playing && (loop || Time.time - startedAt < (clip != null ? clip.length : 0f)); } }
        public void Play() { playing = true; startedAt = Time.time; }
        public void Stop() { playing = false; }
    }
}
