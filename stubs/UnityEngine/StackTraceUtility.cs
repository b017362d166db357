// Stand-in for UnityEngine.StackTraceUtility: the caller's stack as text.
namespace UnityEngine
{
	public class StackTraceUtility
	{
		public static string ExtractStackTrace()
		{
			return new System.Diagnostics.StackTrace(1, true).ToString();
		}
	}
}
