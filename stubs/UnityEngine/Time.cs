// Stand-in for UnityEngine.Time: game time advanced by EngineHost.Step (timeScale respected).
namespace UnityEngine
{
	public sealed class Time
	{
		static float s_Time;
		static float s_DeltaTime;
		static float s_UnscaledTime;
		static float s_UnscaledDeltaTime;
		static float s_TimeScale = 1f;
		static float s_FixedDeltaTime = 0.02f;
		static int s_FrameCount;

		public static float time { get { return s_Time; } }
		public static float deltaTime { get { return s_DeltaTime; } }
		public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
		/// <summary>
		/// Same as time here; Unity gives the time of the latest fixed step.
		/// </summary>
		public static float fixedTime { get { return s_Time; } }
		/// <summary>
		/// Sums the frame deltas given to BeginFrame; Unity reads a real clock.
		/// </summary>
		public static float realtimeSinceStartup { get { return s_UnscaledTime; } }
		public static int frameCount { get { return s_FrameCount; } }

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		public static float fixedDeltaTime
		{
			get { return s_FixedDeltaTime; }
			set { s_FixedDeltaTime = value < 0.0001f ? 0.0001f : value; }
		}

		internal static void BeginFrame(float unscaledDelta)
		{
			s_FrameCount++;
			s_UnscaledDeltaTime = unscaledDelta;
			s_UnscaledTime += unscaledDelta;
			s_DeltaTime = unscaledDelta * s_TimeScale;
			s_Time += s_DeltaTime;
		}

		internal static void Reset()
		{
			s_Time = 0f;
			s_DeltaTime = 0f;
			s_UnscaledTime = 0f;
			s_UnscaledDeltaTime = 0f;
			s_TimeScale = 1f;
			s_FixedDeltaTime = 0.02f;
			s_FrameCount = 0;
		}
	}
}
