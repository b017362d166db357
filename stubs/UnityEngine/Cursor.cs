// Stand-in for UnityEngine.Cursor: the cursor image that was set, held only.
namespace UnityEngine
{
	public sealed class Cursor
	{
		static Texture2D s_Texture;
		static Vector2 s_Hotspot;

		public static Texture2D texture { get { return s_Texture; } }
		public static Vector2 hotspot { get { return s_Hotspot; } }

		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
		{
			s_Texture = texture;
			s_Hotspot = hotspot;
		}
	}

	public enum CursorMode
	{
		Auto = 0,
		ForceSoftware = 1
	}
}
