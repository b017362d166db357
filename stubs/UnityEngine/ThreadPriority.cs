// Stand-in for UnityEngine.ThreadPriority: priority of background loading (kept, not acted on).
namespace UnityEngine
{
	public enum ThreadPriority
	{
		Low = 0,
		BelowNormal = 1,
		Normal = 2,
		High = 4
	}
}
