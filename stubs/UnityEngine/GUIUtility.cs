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
	}

	public enum FocusType
	{
		Native = 0,
		Keyboard = 1,
		Passive = 2
	}
}
