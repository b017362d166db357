// Stand-in for UnityEngine.Debug: Log writes a line to standard output, warnings and errors to standard error;
// every message also goes to the callbacks registered with Application.RegisterLogCallback.
using System;

namespace UnityEngine
{
	public sealed class Debug
	{
		static readonly object s_Lock = new object();

		static void Write(LogType type, string message, string stackTrace)
		{
			lock (s_Lock)
			{
				if (type == LogType.Log) Console.Out.WriteLine(message);
				else if (type == LogType.Warning) Console.Error.WriteLine("Warning: " + message);
				else Console.Error.WriteLine((type == LogType.Exception ? "Exception: " : "Error: ") + message);
			}
			Application.DispatchLog(message, stackTrace ?? "", type);
		}

		static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}

		public static void Log(object message) { Write(LogType.Log, Text(message), null); }
		/// <summary>
		/// The context object is ignored here and in the other overloads that take one; in Unity it
		/// only picks the object the Editor console highlights.
		/// </summary>
		public static void Log(object message, Object context) { Write(LogType.Log, Text(message), null); }
		public static void LogWarning(object message) { Write(LogType.Warning, Text(message), null); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, Text(message), null); }
		public static void LogError(object message) { Write(LogType.Error, Text(message), null); }
		public static void LogError(object message, Object context) { Write(LogType.Error, Text(message), null); }

		public static void LogException(Exception exception)
		{
			if (exception == null) return;
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace);
			lock (s_Lock) { Console.Error.WriteLine(exception.StackTrace); }
		}

		public static void LogException(Exception exception, Object context) { LogException(exception); }

		/// <summary>
		/// These draw nothing here, unlike Unity, which draws the line or ray in the Editor's Scene
		/// view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }

		// Pauses the editor in Unity; nothing to pause here.
		public static void Break() { }
	}
}
