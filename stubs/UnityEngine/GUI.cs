// Stand-in for UnityEngine.GUI (immediate-mode GUI called from OnGUI): nothing is drawn. Controls answer from the
// host: GUI.QueueClick(text) makes the button/toggle/toolbar entry with that text report a click once during the
// next frame's OnGUI pass; GUI.QueueText(text) gives the next text field drawn in that pass the typed text. The
// texts of the labels, boxes and buttons drawn in the latest frame are kept for the host (GetShownTexts).
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUI
	{
		public delegate void WindowFunction(int id);

		struct Pending
		{
			public string text;
			public int frame;
		}

		static readonly List<Pending> s_Clicks = new List<Pending>();
		static readonly List<Pending> s_Typed = new List<Pending>();
		static readonly List<string> s_Shown = new List<string>();
		static int s_ShownFrame = -1;
		static GUISkin s_Skin;

		public static Color color = Color.white;
		public static Color backgroundColor = Color.white;
		public static Color contentColor = Color.white;
		public static bool enabled = true;
		public static bool changed;
		public static int depth;
		/// <summary>
		/// Stays as set here. Unity fills it from the tooltip of the control under the mouse.
		/// </summary>
		public static string tooltip = "";
		public static Matrix4x4 matrix = Matrix4x4.identity;

		static GUI()
		{
			EngineHost.Resetting += Clear;
		}

		static void Clear()
		{
			s_Clicks.Clear();
			s_Typed.Clear();
			s_Shown.Clear();
			s_ShownFrame = -1;
			color = backgroundColor = contentColor = Color.white;
			enabled = true;
			changed = false;
			depth = 0;
			tooltip = "";
			matrix = Matrix4x4.identity;
		}

		public static GUISkin skin
		{
			get
			{
				if (s_Skin == null)
				{
					s_Skin = new GUISkin();
					s_Skin.name = "GameSkin";
				}
				return s_Skin;
			}
			set { s_Skin = value; }
		}

		// ---- host side ----

		/// <summary>The host clicks the control whose text is text: it reports the click once in the next frame.</summary>
		public static void QueueClick(string text)
		{
			Pending p = new Pending();
			p.text = text ?? "";
			p.frame = Time.frameCount;
			s_Clicks.Add(p);
		}

		/// <summary>The host types text: the next text field drawn in the next frame returns it.</summary>
		public static void QueueText(string text)
		{
			Pending p = new Pending();
			p.text = text ?? "";
			p.frame = Time.frameCount;
			s_Typed.Add(p);
		}

		/// <summary>Texts of the labels, boxes and buttons drawn in the latest frame that drew any.</summary>
		public static string[] GetShownTexts()
		{
			return s_Shown.ToArray();
		}

		static void Expire(List<Pending> list)
		{
			int now = Time.frameCount;
			list.RemoveAll(p => now > p.frame + 1);
		}

		internal static bool Clicked(string text)
		{
			Shown(text);
			if (!enabled)
				return false;
			Expire(s_Clicks);
			for (int i = 0; i < s_Clicks.Count; i++)
			{
				if (s_Clicks[i].text == (text ?? ""))
				{
					s_Clicks.RemoveAt(i);
					changed = true;
					return true;
				}
			}
			return false;
		}

		internal static string Typed(string text, int maxLength)
		{
			Expire(s_Typed);
			if (!enabled || s_Typed.Count == 0)
				return text ?? "";
			string typed = s_Typed[0].text;
			s_Typed.RemoveAt(0);
			if (maxLength >= 0 && typed.Length > maxLength)
				typed = typed.Substring(0, maxLength);
			if (typed != text)
				changed = true;
			return typed;
		}

		internal static void Shown(string text)
		{
			if (s_ShownFrame != Time.frameCount)
			{
				s_Shown.Clear();
				s_ShownFrame = Time.frameCount;
			}
			if (!string.IsNullOrEmpty(text))
				s_Shown.Add(text);
		}

		internal static string TextOf(GUIContent content) { return content != null ? content.Label : ""; }
		internal static string TextOf(Texture image) { return image != null ? image.name : ""; }

		internal static int Choose(int selected, string[] texts)
		{
			if (texts == null)
				return selected;
			int result = selected;
			for (int i = 0; i < texts.Length; i++)
				if (Clicked(texts[i]))
					result = i;
			return result;
		}

		static string[] Texts(GUIContent[] contents)
		{
			if (contents == null)
				return new string[0];
			string[] t = new string[contents.Length];
			for (int i = 0; i < t.Length; i++)
				t[i] = TextOf(contents[i]);
			return t;
		}

		static string[] Texts(Texture[] images)
		{
			if (images == null)
				return new string[0];
			string[] t = new string[images.Length];
			for (int i = 0; i < t.Length; i++)
				t[i] = TextOf(images[i]);
			return t;
		}

		// ---- display only ----

		public static void Label(Rect position, string text) { Shown(text); }
		public static void Label(Rect position, Texture image) { }
		public static void Label(Rect position, GUIContent content) { Shown(TextOf(content)); }
		public static void Label(Rect position, string text, GUIStyle style) { Shown(text); }
		public static void Label(Rect position, Texture image, GUIStyle style) { }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { Shown(TextOf(content)); }

		public static void Box(Rect position, string text) { Shown(text); }
		public static void Box(Rect position, Texture image) { }
		public static void Box(Rect position, GUIContent content) { Shown(TextOf(content)); }
		public static void Box(Rect position, string text, GUIStyle style) { Shown(text); }
		public static void Box(Rect position, Texture image, GUIStyle style) { }
		public static void Box(Rect position, GUIContent content, GUIStyle style) { Shown(TextOf(content)); }

		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords, bool alphaBlend) { }

		// ---- buttons ----

		public static bool Button(Rect position, string text) { return Clicked(text); }
		public static bool Button(Rect position, Texture image) { return Clicked(TextOf(image)); }
		public static bool Button(Rect position, GUIContent content) { return Clicked(TextOf(content)); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Clicked(text); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Clicked(TextOf(image)); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style) { return Clicked(TextOf(content)); }

		/// <summary>
		/// Here this returns true once per queued click. Unity's RepeatButton returns true on every
		/// frame while the mouse button is held down over it.
		/// </summary>
		public static bool RepeatButton(Rect position, string text) { return Clicked(text); }
		public static bool RepeatButton(Rect position, Texture image) { return Clicked(TextOf(image)); }
		public static bool RepeatButton(Rect position, GUIContent content) { return Clicked(TextOf(content)); }
		public static bool RepeatButton(Rect position, string text, GUIStyle style) { return Clicked(text); }
		public static bool RepeatButton(Rect position, Texture image, GUIStyle style) { return Clicked(TextOf(image)); }
		public static bool RepeatButton(Rect position, GUIContent content, GUIStyle style) { return Clicked(TextOf(content)); }

		public static bool Toggle(Rect position, bool value, string text) { return Clicked(text) ? !value : value; }
		public static bool Toggle(Rect position, bool value, Texture image) { return Clicked(TextOf(image)) ? !value : value; }
		public static bool Toggle(Rect position, bool value, GUIContent content) { return Clicked(TextOf(content)) ? !value : value; }
		public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return Clicked(text) ? !value : value; }
		public static bool Toggle(Rect position, bool value, Texture image, GUIStyle style) { return Clicked(TextOf(image)) ? !value : value; }
		public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style) { return Clicked(TextOf(content)) ? !value : value; }

		public static int Toolbar(Rect position, int selected, string[] texts) { return Choose(selected, texts); }
		public static int Toolbar(Rect position, int selected, Texture[] images) { return Choose(selected, Texts(images)); }
		public static int Toolbar(Rect position, int selected, GUIContent[] content) { return Choose(selected, Texts(content)); }
		public static int Toolbar(Rect position, int selected, string[] texts, GUIStyle style) { return Choose(selected, texts); }
		public static int Toolbar(Rect position, int selected, Texture[] images, GUIStyle style) { return Choose(selected, Texts(images)); }
		public static int Toolbar(Rect position, int selected, GUIContent[] content, GUIStyle style) { return Choose(selected, Texts(content)); }

		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount) { return Choose(selected, texts); }
		public static int SelectionGrid(Rect position, int selected, Texture[] images, int xCount) { return Choose(selected, Texts(images)); }
		public static int SelectionGrid(Rect position, int selected, GUIContent[] content, int xCount) { return Choose(selected, Texts(content)); }
		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style) { return Choose(selected, texts); }
		public static int SelectionGrid(Rect position, int selected, GUIContent[] contents, int xCount, GUIStyle style) { return Choose(selected, Texts(contents)); }

		// ---- text ----

		public static string TextField(Rect position, string text) { return Typed(text, -1); }
		public static string TextField(Rect position, string text, int maxLength) { return Typed(text, maxLength); }
		public static string TextField(Rect position, string text, GUIStyle style) { return Typed(text, -1); }
		public static string TextField(Rect position, string text, int maxLength, GUIStyle style) { return Typed(text, maxLength); }
		public static string PasswordField(Rect position, string password, char maskChar) { return Typed(password, -1); }
		public static string PasswordField(Rect position, string password, char maskChar, int maxLength) { return Typed(password, maxLength); }
		public static string PasswordField(Rect position, string password, char maskChar, GUIStyle style) { return Typed(password, -1); }
		public static string PasswordField(Rect position, string password, char maskChar, int maxLength, GUIStyle style) { return Typed(password, maxLength); }
		public static string TextArea(Rect position, string text) { return Typed(text, -1); }
		public static string TextArea(Rect position, string text, int maxLength) { return Typed(text, maxLength); }
		public static string TextArea(Rect position, string text, GUIStyle style) { return Typed(text, -1); }
		public static string TextArea(Rect position, string text, int maxLength, GUIStyle style) { return Typed(text, maxLength); }

		// ---- value controls: they keep the value they are given ----

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return Clamp(value, leftValue, rightValue); }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb) { return Clamp(value, leftValue, rightValue); }
		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue) { return Clamp(value, topValue, bottomValue); }
		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue, GUIStyle slider, GUIStyle thumb) { return Clamp(value, topValue, bottomValue); }
		public static float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue) { return Clamp(value, leftValue, rightValue); }
		public static float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue, GUIStyle style) { return Clamp(value, leftValue, rightValue); }
		public static float VerticalScrollbar(Rect position, float value, float size, float topValue, float bottomValue) { return Clamp(value, topValue, bottomValue); }
		public static float VerticalScrollbar(Rect position, float value, float size, float topValue, float bottomValue, GUIStyle style) { return Clamp(value, topValue, bottomValue); }

		static float Clamp(float v, float a, float b) { return a <= b ? Mathf.Clamp(v, a, b) : Mathf.Clamp(v, b, a); }

		// ---- grouping ----

		public static void BeginGroup(Rect position) { }
		public static void BeginGroup(Rect position, string text) { Shown(text); }
		public static void BeginGroup(Rect position, GUIContent content) { Shown(TextOf(content)); }
		public static void BeginGroup(Rect position, GUIStyle style) { }
		public static void BeginGroup(Rect position, string text, GUIStyle style) { Shown(text); }
		public static void BeginGroup(Rect position, GUIContent content, GUIStyle style) { Shown(TextOf(content)); }

		/// <summary>
		/// The scroll position comes back unchanged, so the view never scrolls here. Unity returns
		/// the position after the user drags the scrollbars or turns the wheel.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) { return scrollPosition; }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void EndScrollView(bool handleScrollWheel) { }

		/// <summary>Runs the window's function at once and keeps its rectangle.</summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			Shown(text);
			if (func != null)
				func(id);
			return clientRect;
		}

		public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content) { return Window(id, clientRect, func, TextOf(content)); }
		public static Rect Window(int id, Rect clientRect, WindowFunction func, Texture image) { return Window(id, clientRect, func, TextOf(image)); }
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style) { return Window(id, clientRect, func, text); }
		public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content, GUIStyle style) { return Window(id, clientRect, func, TextOf(content)); }

		/// <summary>
		/// These are empty here, so windows never move and Window always returns clientRect as
		/// given. In Unity this makes the window draggable, and Window returns the moved rectangle.
		/// </summary>
		public static void DragWindow() { }
		public static void DragWindow(Rect position) { }
	}
}
