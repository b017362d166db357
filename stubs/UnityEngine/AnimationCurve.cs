// Stand-in for UnityEngine.AnimationCurve: keys evaluated as cubic Hermite segments from their tangents.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps keys sorted by time and evaluates between neighbouring keys as cubic Hermite segments
	/// from their out- and in-tangents, wrapping times outside the keys by preWrapMode and
	/// postWrapMode.
	/// </summary>
	public class AnimationCurve
	{
		List<Keyframe> m_Keys = new List<Keyframe>();
		public WrapMode preWrapMode = WrapMode.ClampForever;
		public WrapMode postWrapMode = WrapMode.ClampForever;

		public AnimationCurve() { }

		public AnimationCurve(params Keyframe[] keys)
		{
			if (keys != null)
				this.keys = keys;
		}

		public Keyframe[] keys
		{
			get { return m_Keys.ToArray(); }
			set
			{
				m_Keys = new List<Keyframe>(value ?? new Keyframe[0]);
				m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
			}
		}

		public int length { get { return m_Keys.Count; } }

		public Keyframe this[int index] { get { return m_Keys[index]; } }

		/// <summary>Adds a key with a smooth tangent (the slope between its neighbours); -1 when a key already sits at time.</summary>
		public int AddKey(float time, float value)
		{
			int i = AddKey(new Keyframe(time, value));
			if (i < 0)
				return i;
			SmoothTangent(i);
			return i;
		}

		public int AddKey(Keyframe key)
		{
			int i = 0;
			while (i < m_Keys.Count && m_Keys[i].time < key.time)
				i++;
			if (i < m_Keys.Count && Mathf.Approximately(m_Keys[i].time, key.time))
				return -1;
			m_Keys.Insert(i, key);
			return i;
		}

		void SmoothTangent(int i)
		{
			if (i <= 0 || i >= m_Keys.Count - 1)
				return;
			Keyframe prev = m_Keys[i - 1], next = m_Keys[i + 1], k = m_Keys[i];
			float dt = next.time - prev.time;
			float slope = dt > 0f ? (next.value - prev.value) / dt : 0f;
			k.inTangent = slope;
			k.outTangent = slope;
			m_Keys[i] = k;
		}

		public float Evaluate(float time)
		{
			int n = m_Keys.Count;
			if (n == 0)
				return 0f;
			if (n == 1)
				return m_Keys[0].value;
			float start = m_Keys[0].time, end = m_Keys[n - 1].time;
			float span = end - start;
			if (time < start)
				time = Wrap(time, start, span, preWrapMode);
			else if (time > end)
				time = Wrap(time, start, span, postWrapMode);
			if (time <= start)
				return m_Keys[0].value;
			if (time >= end)
				return m_Keys[n - 1].value;
			int i = 0;
			while (i < n - 2 && time > m_Keys[i + 1].time)
				i++;
			Keyframe k0 = m_Keys[i], k1 = m_Keys[i + 1];
			float d = k1.time - k0.time;
			if (d <= 0f)
				return k1.value;
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
				return k0.value;
			float s = (time - k0.time) / d;
			float s2 = s * s, s3 = s2 * s;
			float h00 = 2f * s3 - 3f * s2 + 1f;
			float h10 = s3 - 2f * s2 + s;
			float h01 = -2f * s3 + 3f * s2;
			float h11 = s3 - s2;
			return h00 * k0.value + h10 * d * k0.outTangent + h01 * k1.value + h11 * d * k1.inTangent;
		}

		static float Wrap(float time, float start, float span, WrapMode mode)
		{
			if (span <= 0f)
				return start;
			if (mode == WrapMode.Loop)
				return start + Mathf.Repeat(time - start, span);
			if (mode == WrapMode.PingPong)
				return start + Mathf.PingPong(time - start, span);
			return time;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float d = timeEnd - timeStart;
			float slope = d != 0f ? (valueEnd - valueStart) / d : 0f;
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
		}
	}
}
