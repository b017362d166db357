// Stand-in for UnityEngine.LogType: the kind of a log message passed to Application log callbacks.
namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}
}
