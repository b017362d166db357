// Stand-in for UnityEngine.GUILayout: the automatic-layout GUI controls, answered like GUI's (see GUI): buttons
// report the host's clicks by their text, text fields return typed text; nothing is laid out or drawn.
namespace UnityEngine
{
	public class GUILayout
	{
		// ---- display only ----

		public static void Label(string text, params GUILayoutOption[] options) { GUI.Shown(text); }
		public static void Label(Texture image, params GUILayoutOption[] options) { }
		public static void Label(GUIContent content, params GUILayoutOption[] options) { GUI.Shown(GUI.TextOf(content)); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Shown(text); }
		public static void Label(Texture image, GUIStyle style, params GUILayoutOption[] options) { }
		public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUI.Shown(GUI.TextOf(content)); }

		public static void Box(string text, params GUILayoutOption[] options) { GUI.Shown(text); }
		public static void Box(Texture image, params GUILayoutOption[] options) { }
		public static void Box(GUIContent content, params GUILayoutOption[] options) { GUI.Shown(GUI.TextOf(content)); }
		public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Shown(text); }
		public static void Box(Texture image, GUIStyle style, params GUILayoutOption[] options) { }
		public static void Box(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUI.Shown(GUI.TextOf(content)); }

		// ---- buttons ----

		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Clicked(text); }
		public static bool Button(Texture image, params GUILayoutOption[] options) { return GUI.Clicked(GUI.TextOf(image)); }
		public static bool Button(GUIContent content, params GUILayoutOption[] options) { return GUI.Clicked(GUI.TextOf(content)); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Clicked(text); }
		public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options) { return GUI.Clicked(GUI.TextOf(image)); }
		public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return GUI.Clicked(GUI.TextOf(content)); }

		/// <summary>
		/// A repeat button answers like a single click through GUI.Clicked, while in Unity a repeat
		/// button returns true on every frame it is held down.
		/// </summary>
		public static bool RepeatButton(string text, params GUILayoutOption[] options) { return GUI.Clicked(text); }
		public static bool RepeatButton(GUIContent content, params GUILayoutOption[] options) { return GUI.Clicked(GUI.TextOf(content)); }
		public static bool RepeatButton(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Clicked(text); }

		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return GUI.Clicked(text) ? !value : value; }
		public static bool Toggle(bool value, Texture image, params GUILayoutOption[] options) { return GUI.Clicked(GUI.TextOf(image)) ? !value : value; }
		public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options) { return GUI.Clicked(GUI.TextOf(content)) ? !value : value; }
		public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Clicked(text) ? !value : value; }
		public static bool Toggle(bool value, GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return GUI.Clicked(GUI.TextOf(content)) ? !value : value; }

		public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options) { return GUI.Choose(selected, texts); }
		public static int Toolbar(int selected, string[] texts, GUIStyle style, params GUILayoutOption[] options) { return GUI.Choose(selected, texts); }
		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) { return GUI.Choose(selected, texts); }
		public static int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style, params GUILayoutOption[] options) { return GUI.Choose(selected, texts); }

		// ---- text ----

		public static string TextField(string text, params GUILayoutOption[] options) { return GUI.Typed(text, -1); }
		public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return GUI.Typed(text, maxLength); }
		public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Typed(text, -1); }
		public static string TextField(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options) { return GUI.Typed(text, maxLength); }
		public static string PasswordField(string password, char maskChar, params GUILayoutOption[] options) { return GUI.Typed(password, -1); }
		public static string PasswordField(string password, char maskChar, int maxLength, params GUILayoutOption[] options) { return GUI.Typed(password, maxLength); }
		public static string TextArea(string text, params GUILayoutOption[] options) { return GUI.Typed(text, -1); }
		public static string TextArea(string text, int maxLength, params GUILayoutOption[] options) { return GUI.Typed(text, maxLength); }
		public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Typed(text, -1); }

		// ---- value controls ----

		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return GUI.HorizontalSlider(new Rect(), value, leftValue, rightValue); }
		public static float VerticalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return GUI.VerticalSlider(new Rect(), value, leftValue, rightValue); }
		public static float HorizontalScrollbar(float value, float size, float leftValue, float rightValue, params GUILayoutOption[] options) { return GUI.HorizontalScrollbar(new Rect(), value, size, leftValue, rightValue); }
		public static float VerticalScrollbar(float value, float size, float topValue, float bottomValue, params GUILayoutOption[] options) { return GUI.VerticalScrollbar(new Rect(), value, size, topValue, bottomValue); }

		// ---- layout ----

		public static void Space(float pixels) { }

		public static void BeginArea(Rect screenRect) { }
		public static void BeginArea(Rect screenRect, string text) { GUI.Shown(text); }
		public static void BeginArea(Rect screenRect, Texture image) { }
		public static void BeginArea(Rect screenRect, GUIContent content) { GUI.Shown(GUI.TextOf(content)); }
		public static void BeginArea(Rect screenRect, GUIStyle style) { }
		public static void BeginArea(Rect screenRect, string text, GUIStyle style) { GUI.Shown(text); }
		public static void BeginArea(Rect screenRect, GUIContent content, GUIStyle style) { GUI.Shown(GUI.TextOf(content)); }
		public static void EndArea() { }

		/// <summary>
		/// Begin and End calls are not counted here, so an unbalanced BeginHorizontal or
		/// BeginVertical goes unnoticed, whereas Unity reports the mismatched layout group as an
		/// error.
		/// </summary>
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void BeginHorizontal(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Shown(text); }
		public static void EndHorizontal() { }

		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void BeginVertical(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Shown(text); }
		public static void EndVertical() { }

		/// <summary>
		/// Every overload returns the scroll position it was given, so the view never scrolls here;
		/// Unity returns the position as moved by the user's scrolling.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) { return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, params GUILayoutOption[] options) { return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style) { return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) { return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }

		/// <summary>
		/// The layout options and style are dropped and the rect goes to GUI.Window as given, while
		/// Unity's layout window sizes itself to fit the controls laid out inside it.
		/// </summary>
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) { return GUI.Window(id, screenRect, func, text); }
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, GUIContent content, params GUILayoutOption[] options) { return GUI.Window(id, screenRect, func, content); }
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Window(id, screenRect, func, text); }

		// ---- options ----

		public static GUILayoutOption Width(float width) { return new GUILayoutOption("Width", width); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption("Height", height); }
		public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption("MinWidth", minWidth); }
		public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption("MaxWidth", maxWidth); }
		public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption("MinHeight", minHeight); }
		public static GUILayoutOption MaxHeight(float maxHeight) { return new GUILayoutOption("MaxHeight", maxHeight); }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption("ExpandWidth", expand); }
		public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption("ExpandHeight", expand); }
	}
}
