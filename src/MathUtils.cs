/*
 * Interpolation helpers of the spline followers: an ease-in/ease-out remap of a 0..1 parameter and
 * spherical quadrangle (squad) interpolation of rotations through a sequence of key rotations.
 */
using UnityEngine;

public class MathUtils
{
	/// <summary>
	/// Remaps t (0..1) so that it starts slowly over the first k1 and ends slowly over the last k2
	/// of the span (sine ease; k1 = k2 = 0: linear).
	/// </summary>
	public static float Ease(float t, float k1, float k2)
	{
		t = Mathf.Clamp01(t);
		k1 = Mathf.Clamp01(k1);
		k2 = Mathf.Clamp01(k2);
		if (k1 + k2 > 1f)
		{
			float sum = k1 + k2;
			k1 /= sum;
			k2 /= sum;
		}
		if (k1 <= 0f && k2 <= 0f)
			return t;
		float e = 1f - k2;	// where the ease-out starts
		float f = k1 * 2f / Mathf.PI + (e - k1) + k2 * 2f / Mathf.PI;
		float s;
		if (t < k1)
			s = k1 * (2f / Mathf.PI) * (Mathf.Sin((t / k1) * Mathf.PI / 2f - Mathf.PI / 2f) + 1f);
		else if (t <= e)
			s = k1 * 2f / Mathf.PI + (t - k1);
		else
			s = k1 * 2f / Mathf.PI + (e - k1) + k2 * (2f / Mathf.PI) * Mathf.Sin(((t - e) / k2) * Mathf.PI / 2f);
		return s / f;
	}

	private static Quaternion Log(Quaternion q)
	{
		float a = Mathf.Acos(Mathf.Clamp(q.w, -1f, 1f));
		float sin = Mathf.Sin(a);
		if (Mathf.Abs(sin) < 0.0001f)
			return new Quaternion(0f, 0f, 0f, 0f);
		float k = a / sin;
		return new Quaternion(q.x * k, q.y * k, q.z * k, 0f);
	}

	private static Quaternion Exp(Quaternion q)
	{
		float a = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z);
		float sin = Mathf.Sin(a);
		float k = Mathf.Abs(a) < 0.0001f ? 1f : sin / a;
		return new Quaternion(q.x * k, q.y * k, q.z * k, Mathf.Cos(a));
	}

	private static Quaternion Inverse(Quaternion q)
	{
		return Quaternion.Inverse(q);
	}

	/// <summary>
	/// The squad control rotation at q1 between its neighbours q0 and q2.
	/// </summary>
	public static Quaternion GetSquadIntermediate(Quaternion q0, Quaternion q1, Quaternion q2)
	{
		Quaternion inv = Inverse(q1);
		Quaternion l0 = Log(inv * q0);
		Quaternion l2 = Log(inv * q2);
		Quaternion sum = new Quaternion(-(l0.x + l2.x) / 4f, -(l0.y + l2.y) / 4f, -(l0.z + l2.z) / 4f, -(l0.w + l2.w) / 4f);
		return q1 * Exp(sum);
	}

	/// <summary>
	/// Squad interpolation at t (0..1) from q1 to q2 with the control rotations a and b.
	/// </summary>
	public static Quaternion GetQuatSquad(float t, Quaternion q1, Quaternion q2, Quaternion a, Quaternion b)
	{
		Quaternion slerpQ = Quaternion.Slerp(q1, q2, t);
		Quaternion slerpAB = Quaternion.Slerp(a, b, t);
		return Quaternion.Slerp(slerpQ, slerpAB, 2f * t * (1f - t));
	}
}
