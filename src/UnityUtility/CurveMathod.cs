/*
 * Easing curves: each gives the value between start and end at progress value (0 to 1).
 */
using UnityEngine;

namespace UnityUtility
{
	public class CurveMathod
	{
		/// <summary>
		/// Exponential ease-out: fast at first, slowing to end at value 1.
		/// </summary>
		public static float easeOutExpo(float start, float end, float value)
		{
			end -= start;
			return end * (-Mathf.Pow(2f, -10f * value / 1f) + 1f) + start;
		}
	}
}
