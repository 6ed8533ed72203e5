using UnityEngine;

namespace NORDEREN
{
	/// <summary>
	/// Plays one-shot sound effects and keeps the sound and music switches of the setup. Each
	/// effect gets its own temporary AudioSource at the given place, removed when the clip ends.
	/// </summary>
	public class SoundManager : PersistentSingleton<SoundManager>
	{
		[Range(0, 1)]
		public float SfxVolume = 1f;
		[Range(0, 1)]
		public float MusicVolume = 0.5f;

		bool _sfxOn = true;
		bool _musicOn = true;

		public bool SfxOn { get { return _sfxOn; } }
		public bool MusicOn { get { return _musicOn; } }

		/// <summary>
		/// Plays the clip once at the location. A pitch offset above zero varies the pitch at
		/// random by up to that much either way. Returns the source, or null when sound is off or
		/// there is no clip.
		/// </summary>
		public AudioSource PlaySound(AudioClip sfx, Vector3 location, float pitchOffset = 0f)
		{
			if (!SfxOn || sfx == null)
			{
				return null;
			}
			GameObject temporaryAudioHost = new GameObject("TempAudio");
			temporaryAudioHost.transform.position = location;
			AudioSource audioSource = temporaryAudioHost.AddComponent<AudioSource>();
			audioSource.clip = sfx;
			audioSource.volume = GetSfxVolume();
			if (pitchOffset != 0f)
			{
				audioSource.pitch = GetRandomPitch(pitchOffset);
			}
			audioSource.Play();
			// A blank clip has no length; the host is still kept for a frame.
			Destroy(temporaryAudioHost, Mathf.Max(sfx.length, Time.deltaTime));
			return audioSource;
		}

		/// <summary>
		/// The effects volume, 0 while sound is switched off.
		/// </summary>
		public float GetSfxVolume()
		{
			return SfxOn ? SfxVolume : 0f;
		}

		/// <summary>
		/// The music volume, 0 while music is switched off.
		/// </summary>
		public float GetMusicVolume()
		{
			return MusicOn ? MusicVolume : 0f;
		}

		/// <summary>
		/// 1 plus a random offset in [-pitchOffset, pitchOffset].
		/// </summary>
		public float GetRandomPitch(float pitchOffset)
		{
			return 1f + Random.Range(-pitchOffset, pitchOffset);
		}

		public void SetSoundOn(bool on)
		{
			_sfxOn = on;
		}

		/// <summary>
		/// Music sources (LoopAudio marked as music) follow the switch on their next frame.
		/// </summary>
		public void SetMusicOn(bool on)
		{
			_musicOn = on;
		}
	}
}
