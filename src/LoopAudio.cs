using UnityEngine;

namespace NORDEREN
{
	/// <summary>
	/// A looping sound of the scene (sea, ship, background music). Play starts it at a volume;
	/// the volume then moves towards that target at fadeSpeed a second, so a change fades. The
	/// volume heard is the target times the sound manager's music or effects volume, so the
	/// setup's switches silence it.
	/// </summary>
	public class LoopAudio : MonoBehaviour
	{
		public AudioSource source;
		/// <summary>
		/// The volume this sound is meant to play at (full is 1).
		/// </summary>
		public float Volume = 1f;
		/// <summary>
		/// Music follows the music switch, everything else the sound switch.
		/// </summary>
		public bool isMusic;
		public float fadeSpeed = 1f;

		float _current;
		float _target;

		/// <summary>
		/// Starts the loop (if it is not playing) and sets the volume to aim for.
		/// </summary>
		public void Play(float volume)
		{
			_target = volume;
			if (source == null)
			{
				return;
			}
			source.loop = true;
			if (!source.isPlaying)
			{
				_current = volume;
				source.Play();
			}
			Apply();
		}

		/// <summary>
		/// Fades to a new volume without restarting.
		/// </summary>
		public void SetVolume(float volume)
		{
			_target = volume;
		}

		public void Stop()
		{
			if (source != null)
			{
				source.Stop();
			}
		}

		public bool isPlaying
		{
			get { return source != null && source.isPlaying; }
		}

		void Update()
		{
			_current = Mathf.MoveTowards(_current, _target, fadeSpeed * Time.deltaTime);
			Apply();
		}

		void Apply()
		{
			if (source == null)
			{
				return;
			}
			SoundManager sm = PersistentSingleton<SoundManager>.Instance;
			source.volume = _current * (isMusic ? sm.GetMusicVolume() : sm.GetSfxVolume());
		}
	}
}
