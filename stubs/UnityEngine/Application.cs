// Stand-in for UnityEngine.Application: paths, level loading (at the end of the frame), quitting and
// log callbacks.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public sealed class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static string s_LoadedLevelName = "";
		static LogCallback s_LogCallback;
		static LogCallback s_LogCallbackThreaded;
		[ThreadStatic] static bool s_InLogCallback;

		public static bool isPlaying { get { return true; } }
		// False in a player build; the host sets it for the editor's play mode (before any game type reads it).
		public static bool isEditor { get; set; }
		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
		public static string version { get { return "1.0"; } }
		public static int targetFrameRate { get; set; }
		public static bool runInBackground { get; set; }
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
		public static string loadedLevelName { get { return s_LoadedLevelName; } }

		// Resources root: UNITY_RESOURCES, else <current dir>/Assets/Resources if present, else the build-time path.
		internal static string ResourcesRoot
		{
			get
			{
				string env = Environment.GetEnvironmentVariable("UNITY_RESOURCES");
				if (!string.IsNullOrEmpty(env)) return Path.GetFullPath(env);
				string local = Path.Combine(Directory.GetCurrentDirectory(), "Assets", "Resources");
				if (Directory.Exists(local)) return Path.GetFullPath(local);
				foreach (System.Reflection.AssemblyMetadataAttribute a in typeof(Application).Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyMetadataAttribute), false))
					if (a.Key == "ResourcesRoot" && !string.IsNullOrEmpty(a.Value)) return Path.GetFullPath(a.Value);
				return Path.GetFullPath(local);
			}
		}

		// The "Assets" folder: the parent of the Resources root.
		public static string dataPath
		{
			get
			{
				string parent = Path.GetDirectoryName(ResourcesRoot.TrimEnd('/', '\\'));
				return (parent ?? ".").Replace('\\', '/');
			}
		}

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PROGRAM_DATA");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Program");
				Directory.CreateDirectory(path);
				return path.Replace('\\', '/');
			}
		}

		public static void Quit()
		{
			if (EngineHost.QuitRequested) return;
			EngineHost.QuitRequested = true;
			// Every behaviour hears OnApplicationQuit before the host loop ends.
			foreach (GameObject root in EngineHost.RootObjects())
				root.BroadcastMessage("OnApplicationQuit", SendMessageOptions.DontRequireReceiver);
		}

		public static void LoadLevel(string name) { EngineHost.RequestLevel(name, -1, false, null); }
		public static void LoadLevel(int index) { EngineHost.RequestLevel(null, index, false, null); }
		public static void LoadLevelAdditive(string name) { EngineHost.RequestLevel(name, -1, true, null); }
		public static void LoadLevelAdditive(int index) { EngineHost.RequestLevel(null, index, true, null); }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			EngineHost.RequestLevel(name, -1, false, op);
			return op;
		}

		public static AsyncOperation LoadLevelAsync(int index)
		{
			AsyncOperation op = new AsyncOperation();
			EngineHost.RequestLevel(null, index, false, op);
			return op;
		}

		public static bool CanStreamedLevelBeLoaded(string levelName) { return true; }
		public static bool CanStreamedLevelBeLoaded(int levelIndex) { return true; }

		internal static void SetLoadedLevel(string name, int index)
		{
			s_LoadedLevelName = name ?? "";
		}

		public static void RegisterLogCallback(LogCallback handler) { s_LogCallback = handler; }
		public static void RegisterLogCallbackThreaded(LogCallback handler) { s_LogCallbackThreaded = handler; }

		// As the engine does: each registered callback hears the message; what one of them throws is
		// reported here and reaches neither the other callback nor the code that logged.
		internal static void DispatchLog(string condition, string stackTrace, LogType type)
		{
			if (s_InLogCallback) return;
			s_InLogCallback = true;
			try
			{
				Call(s_LogCallback, condition, stackTrace, type);
				Call(s_LogCallbackThreaded, condition, stackTrace, type);
			}
			finally
			{
				s_InLogCallback = false;
			}
		}

		static void Call(LogCallback callback, string condition, string stackTrace, LogType type)
		{
			if (callback == null) return;
			try
			{
				callback(condition, stackTrace, type);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("Exception in log callback: " + e.GetType().Name + ": " + e.Message);
			}
		}

		// No browser here: the request is written to the log.
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		public static void CaptureScreenshot(string filename) { }
		public static void CaptureScreenshot(string filename, int superSize) { }

		internal static void Reset()
		{
			s_LoadedLevelName = "";
			targetFrameRate = 0;
			runInBackground = false;
			backgroundLoadingPriority = ThreadPriority.Normal;
		}
	}
}
