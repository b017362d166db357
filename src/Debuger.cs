/*
 * The game's log switch: Log, LogWarning and LogError go to the engine log while EnableLog is on.
 */
using UnityEngine;

public class Debuger
{
	public static bool EnableLog = true;

	public static void Log(object message)
	{
		if (EnableLog)
		{
			Debug.Log(message);
		}
	}

	public static void LogWarning(object message)
	{
		if (EnableLog)
		{
			Debug.LogWarning(message);
		}
	}

	public static void LogError(object message)
	{
		if (EnableLog)
		{
			Debug.LogError(message);
		}
	}
}
