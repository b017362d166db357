// Stand-in for UnityEngine.MovieTexture: a movie's play state; it plays for its duration (a placeholder lasts 1 second).
namespace UnityEngine
{
	public class MovieTexture : Texture
	{
		public bool loop;
		public AudioClip audioClip;
		internal float m_Duration = 1f;
		float m_StartTime;
		float m_PlayedBefore;
		bool m_Playing;

		public MovieTexture() { }

		public float duration { get { return m_Duration; } }
		/// <summary>
		/// Always true here; in Unity, a movie that is still downloading reports false until enough
		/// data has arrived to play without stopping.
		/// </summary>
		public bool isReadyToPlay { get { return true; } }

		public bool isPlaying
		{
			get
			{
				if (!m_Playing)
					return false;
				if (!loop && Played() >= m_Duration)
					m_Playing = false;
				return m_Playing;
			}
		}

		float Played() { return m_PlayedBefore + (Time.realtimeSinceStartup - m_StartTime); }

		public void Play()
		{
			if (m_Playing)
				return;
			if (!loop && m_PlayedBefore >= m_Duration)
				m_PlayedBefore = 0f;
			m_StartTime = Time.realtimeSinceStartup;
			m_Playing = true;
		}

		public void Pause()
		{
			if (!m_Playing)
				return;
			m_PlayedBefore = Played();
			m_Playing = false;
		}

		public void Stop()
		{
			m_Playing = false;
			m_PlayedBefore = 0f;
		}
	}
}
