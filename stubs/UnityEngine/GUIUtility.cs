// Stand-in for UnityEngine.GUIUtility: GUI control ids, focus and the GUI matrix helpers; GUI space equals screen
// space with y down.
namespace UnityEngine
{
	public class GUIUtility
	{
		static int s_NextId;

		public static int hotControl;
		public static int keyboardControl;
		public static string systemCopyBuffer = "";

		public static int GetControlID(FocusType focus) { return ++s_NextId; }
		public static int GetControlID(int hint, FocusType focus) { return ++s_NextId; }
		public static int GetControlID(GUIContent contents, FocusType focus) { return ++s_NextId; }
		public static int GetControlID(FocusType focus, Rect position) { return ++s_NextId; }
		public static int GetControlID(int hint, FocusType focus, Rect position) { return ++s_NextId; }

		public static object GetStateObject(System.Type t, int controlID) { return System.Activator.CreateInstance(t); }
		public static object QueryStateObject(System.Type t, int controlID) { return null; }

		public static Vector2 GUIToScreenPoint(Vector2 guiPoint) { return guiPoint; }
		public static Vector2 ScreenToGUIPoint(Vector2 screenPoint) { return screenPoint; }

		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint) { }

		/// <summary>Unity leaves the GUI pass here; the stand-in draws nothing, so it simply returns.</summary>
		public static void ExitGUI() { }
	}

	public enum FocusType
	{
		Native = 0,
		Keyboard = 1,
		Passive = 2
	}
}
