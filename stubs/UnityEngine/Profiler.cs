// Stand-in for UnityEngine.Profiler: memory figures from the .NET runtime.
namespace UnityEngine
{
	public sealed class Profiler
	{
		public static bool enabled;
		public static string logFile = "";
		public static bool enableBinaryLog;

		public static uint GetMonoHeapSize() { return (uint)System.Math.Min(uint.MaxValue, System.GC.GetGCMemoryInfo().HeapSizeBytes); }
		public static uint GetMonoUsedSize() { return (uint)System.Math.Min(uint.MaxValue, System.GC.GetTotalMemory(false)); }

		/// <summary>No native memory is kept per object: an estimate (texture pixels, mesh vertices, else 0).</summary>
		public static int GetRuntimeMemorySize(Object o)
		{
			Texture t = o as Texture;
			if (t != null)
				return t.width * t.height * 4;
			Mesh m = o as Mesh;
			if (m != null)
				return m.vertexCount * 32;
			AudioClip a = o as AudioClip;
			if (a != null)
				return a.samples * a.channels * 2;
			return 0;
		}

		public static void BeginSample(string name) { }
		public static void BeginSample(string name, Object targetObject) { }
	}
}
