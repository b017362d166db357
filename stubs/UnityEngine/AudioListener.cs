// Stand-in for UnityEngine.AudioListener: the listener component and the global volume and pause switch.
namespace UnityEngine
{
	public sealed class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
		public AudioVelocityUpdateMode velocityUpdateMode;

		public AudioListener() { }

		public static void GetOutputData(float[] samples, int channel) { System.Array.Clear(samples, 0, samples.Length); }
	}

	public enum AudioVelocityUpdateMode
	{
		Auto = 0,
		Fixed = 1,
		Dynamic = 2
	}
}
