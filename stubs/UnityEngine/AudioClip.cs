// Stand-in for UnityEngine.AudioClip: a sound's length and format, no samples kept (a blank placeholder lasts 1 second).
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		internal float m_Length = 1f;
		internal int m_Frequency = 44100;
		internal int m_Channels = 1;

		/// <summary>A blank placeholder (Resources.Load of missing sound): 1 second long.</summary>
		public AudioClip() { }

		public float length { get { return m_Length; } }
		public int samples { get { return (int)(m_Length * m_Frequency); } }
		public int frequency { get { return m_Frequency; } }
		public int channels { get { return m_Channels; } }
		public bool isReadyToPlay { get { return true; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.m_Channels = Mathf.Max(1, channels);
			clip.m_Frequency = Mathf.Max(1, frequency);
			clip.m_Length = (float)lengthSamples / clip.m_Frequency;
			return clip;
		}

		public bool GetData(float[] data, int offsetSamples)
		{
			if (data != null)
				System.Array.Clear(data, 0, data.Length);
			return true;
		}

		public bool SetData(float[] data, int offsetSamples) { return true; }
	}
}
