// Stand-in for UnityEngine.AudioSource: the play state of a sound. Play runs the clip for its length (divided by
// pitch) unless it loops; the frame step advances it in unscaled time. Nothing is heard.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		static readonly List<AudioSource> s_Sources = new List<AudioSource>();

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public int priority = 128;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public float panLevel = 1f;
		public float pan;
		public float spread;
		public float dopplerLevel = 1f;
		public bool ignoreListenerVolume;
		public bool ignoreListenerPause;
		public bool bypassEffects;
		public bool bypassListenerEffects;
		public bool bypassReverbZones;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;

		bool m_Playing;
		bool m_Paused;
		float m_Delay;
		float m_Time;
		readonly List<float> m_OneShots = new List<float>();

		static AudioSource()
		{
			EngineHost.Substeps += Step;
		}

		public AudioSource()
		{
			s_Sources.Add(this);
		}

		internal override void EngineOnEnable()
		{
			if (playOnAwake && clip != null)
				Play();
		}

		internal override void EngineOnDisable()
		{
			Stop();
		}

		float Length
		{
			get
			{
				if (clip == null)
					return 0f;
				float p = Mathf.Abs(pitch);
				return p > 1e-4f ? clip.length / p : float.MaxValue;
			}
		}

		public bool isPlaying
		{
			get { return m_Playing && !m_Paused || m_OneShots.Count > 0; }
		}

		/// <summary>Play position in seconds of the clip.</summary>
		public float time
		{
			get { return m_Time * Mathf.Abs(pitch); }
			set
			{
				float p = Mathf.Abs(pitch);
				m_Time = p > 1e-4f ? value / p : 0f;
			}
		}

		public void Play()
		{
			if (clip == null)
				return;
			m_Playing = true;
			m_Paused = false;
			m_Delay = 0f;
			m_Time = 0f;
		}

		/// <summary>Unity 4: delay in samples at 44.1 kHz.</summary>
		public void Play(ulong delay)
		{
			Play();
			m_Delay = delay / 44100f;
		}

		public void PlayDelayed(float delay)
		{
			Play();
			m_Delay = Mathf.Max(0f, delay);
		}

		public void Stop()
		{
			m_Playing = false;
			m_Paused = false;
			m_Time = 0f;
			m_Delay = 0f;
			m_OneShots.Clear();
		}

		public void Pause()
		{
			if (m_Playing)
				m_Paused = true;
		}

		public void UnPause() { m_Paused = false; }

		/// <summary>Plays the clip once beside the main clip; it counts as playing for the clip's length.</summary>
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

		/// <summary>
		/// volumeScale is ignored here: the one-shot only counts down its length, while Unity mixes
		/// the clip in at that scaled volume.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null)
				return;
			float p = Mathf.Abs(pitch);
			m_OneShots.Add(p > 1e-4f ? clip.length / p : clip.length);
		}

		/// <summary>Makes a temporary object at position that plays the clip and is destroyed when it ends.</summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			if (clip == null)
				return;
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Destroy(go, clip.length);
		}

		/// <summary>
		/// Always fills the array with zeros here, where Unity returns the samples being played.
		/// </summary>
		public void GetOutputData(float[] samples, int channel) { System.Array.Clear(samples, 0, samples.Length); }

		void Advance(float dt)
		{
			for (int i = m_OneShots.Count - 1; i >= 0; i--)
			{
				m_OneShots[i] -= dt;
				if (m_OneShots[i] <= 0f)
					m_OneShots.RemoveAt(i);
			}
			if (!m_Playing || m_Paused)
				return;
			if (m_Delay > 0f)
			{
				m_Delay -= dt;
				if (m_Delay > 0f)
					return;
				dt = -m_Delay;
				m_Delay = 0f;
			}
			if (clip == null)
			{
				Stop();
				return;
			}
			m_Time += dt;
			float len = Length;
			if (m_Time >= len)
			{
				if (loop && len > 0f)
					m_Time %= len;
				else
				{
					m_Playing = false;
					m_Time = 0f;
				}
			}
		}

		static void Step(float dt)
		{
			float real = Time.unscaledDeltaTime;
			// While AudioListener.pause is set, no source advances here, not even one with
			// ignoreListenerPause, which Unity keeps playing.
			if (AudioListener.pause)
				real = 0f;
			for (int i = s_Sources.Count - 1; i >= 0; i--)
			{
				AudioSource s = s_Sources[i];
				if (s.m_Destroyed)
				{
					s_Sources.RemoveAt(i);
					continue;
				}
				if ((object)s.m_GameObject == null || !s.m_GameObject.m_Live || !s.m_Enabled)
					continue;
				s.Advance(real);
			}
		}
	}

	public enum AudioRolloffMode
	{
		Logarithmic = 0,
		Linear = 1,
		Custom = 2
	}

	public enum FFTWindow
	{
		Rectangular = 0,
		Triangle = 1,
		Hamming = 2,
		Hanning = 3,
		Blackman = 4,
		BlackmanHarris = 5
	}
}
