// Stand-in for UnityEngine.Random: seeded pseudo-random numbers with Unity's ranges.
using System;

namespace UnityEngine
{
	public sealed class Random
	{
		static System.Random s_Rng = new System.Random();
		static int s_Seed;

		public static int seed
		{
			get { return s_Seed; }
			set { s_Seed = value; s_Rng = new System.Random(value); }
		}

		// Float range: both ends inclusive.
		public static float Range(float min, float max)
		{
			// NextDouble stays below 1, so max is reached only through float rounding; Unity's
			// float Range includes max.
			return min + (float)s_Rng.NextDouble() * (max - min);
		}
		// Int range: max exclusive (min when min == max).
		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			return s_Rng.Next(min, max);
		}
		public static float RandomRange(float min, float max) { return Range(min, max); }
		public static int RandomRange(int min, int max) { return Range(min, max); }

		public static float value { get { return (float)s_Rng.NextDouble(); } }

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 v;
				do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				while (v.sqrMagnitude > 1f);
				return v;
			}
		}
		public static Quaternion rotation
		{
			get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); }
		}
	}
}
