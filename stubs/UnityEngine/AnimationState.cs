// Stand-in for UnityEngine.AnimationState (legacy): one clip's play state inside an Animation.
namespace UnityEngine
{
	public sealed class AnimationState : TrackedReference
	{
		internal Animation m_Animation;
		internal AnimationClip m_Clip;
		internal string m_Name;
		internal bool m_Enabled;
		internal float m_Time;
		public float speed = 1f;
		public float weight;
		public WrapMode wrapMode = WrapMode.Default;
		public int layer;
		public AnimationBlendMode blendMode;

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			m_Animation = owner;
			m_Clip = clip;
			m_Name = name;
		}

		public AnimationClip clip { get { return m_Clip; } }

		public string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		/// <summary>Enabling a state makes it play from its current time; disabling stops it where it is.</summary>
		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public float time
		{
			get { return m_Time; }
			set { m_Time = value; }
		}

		public float length { get { return m_Clip != null ? m_Clip.length : 0f; } }

		public void AddMixingTransform(Transform mix) { }
		public void AddMixingTransform(Transform mix, bool recursive) { }

		/// <summary>The wrap mode in force: the state's own, else the clip's, else the Animation's, else Once.</summary>
		internal WrapMode EffectiveWrap
		{
			get
			{
				if (wrapMode != WrapMode.Default)
					return wrapMode;
				if (m_Clip != null && m_Clip.wrapMode != WrapMode.Default)
					return m_Clip.wrapMode;
				if (m_Animation != null && m_Animation.wrapMode != WrapMode.Default)
					return m_Animation.wrapMode;
				return WrapMode.Once;
			}
		}

		/// <summary>The clip time that the state shows at its current time.</summary>
		internal float SampleTime
		{
			get
			{
				float len = length;
				if (len <= 0f)
					return 0f;
				switch (EffectiveWrap)
				{
					case WrapMode.Loop: return Mathf.Repeat(m_Time, len);
					case WrapMode.PingPong: return Mathf.PingPong(m_Time, len);
					default: return Mathf.Clamp(m_Time, 0f, len);
				}
			}
		}
	}
}
