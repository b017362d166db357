// Stand-in for UnityEngine.GUIStyle and GUIStyleState: the look of GUI controls, held only; CalcSize estimates a
// text's size from the font size.
namespace UnityEngine
{
	public sealed class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	public sealed class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public GUIStyleState focused = new GUIStyleState();
		public GUIStyleState onNormal = new GUIStyleState();
		public GUIStyleState onHover = new GUIStyleState();
		public GUIStyleState onActive = new GUIStyleState();
		public GUIStyleState onFocused = new GUIStyleState();
		public RectOffset border = new RectOffset();
		public RectOffset margin = new RectOffset();
		public RectOffset padding = new RectOffset();
		public RectOffset overflow = new RectOffset();
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
		public bool richText = true;
		public TextClipping clipping;
		public ImagePosition imagePosition;
		public Vector2 contentOffset;
		public float fixedWidth;
		public float fixedHeight;
		public bool stretchWidth = true;
		public bool stretchHeight;

		static GUIStyle s_None;

		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			if (other == null)
				return;
			name = other.name;
			normal = other.normal;
			hover = other.hover;
			active = other.active;
			focused = other.focused;
			onNormal = other.onNormal;
			onHover = other.onHover;
			onActive = other.onActive;
			onFocused = other.onFocused;
			border = new RectOffset(other.border.left, other.border.right, other.border.top, other.border.bottom);
			margin = new RectOffset(other.margin.left, other.margin.right, other.margin.top, other.margin.bottom);
			padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
			overflow = new RectOffset(other.overflow.left, other.overflow.right, other.overflow.top, other.overflow.bottom);
			font = other.font;
			fontSize = other.fontSize;
			fontStyle = other.fontStyle;
			alignment = other.alignment;
			wordWrap = other.wordWrap;
			richText = other.richText;
			clipping = other.clipping;
			imagePosition = other.imagePosition;
			contentOffset = other.contentOffset;
			fixedWidth = other.fixedWidth;
			fixedHeight = other.fixedHeight;
			stretchWidth = other.stretchWidth;
			stretchHeight = other.stretchHeight;
		}

		public static GUIStyle none
		{
			get
			{
				if (s_None == null)
					s_None = new GUIStyle();
				return s_None;
			}
		}

		/// <summary>A style named by string is looked up in the current skin.</summary>
		public static implicit operator GUIStyle(string str)
		{
			return GUI.skin.GetStyle(str);
		}

		public float lineHeight { get { return (fontSize > 0 ? fontSize : 13) + 3f; } }

		/// <summary>Half the font size per character, one line height per line, plus padding.</summary>
		public Vector2 CalcSize(GUIContent content)
		{
			string text = content != null ? content.text ?? "" : "";
			string[] lines = text.Split('\n');
			int longest = 0;
			foreach (string l in lines)
				longest = Mathf.Max(longest, l.Length);
			// Unity measures text with the font's glyph metrics, but here the size is estimated.
			// For example, with fontSize 0 and no padding, "Hello" is 5 × 13 × 0.5 = 32.5 wide and
			// one lineHeight of 16 high. A fixedWidth or fixedHeight above zero replaces the
			// estimate.
			float size = fontSize > 0 ? fontSize : 13;
			float w = longest * size * 0.5f + padding.horizontal;
			float h = lines.Length * lineHeight + padding.vertical;
			if (content != null && content.image != null)
			{
				w += content.image.width;
				h = Mathf.Max(h, content.image.height);
			}
			return new Vector2(fixedWidth > 0f ? fixedWidth : w, fixedHeight > 0f ? fixedHeight : h);
		}

		/// <summary>
		/// The Draw overloads have empty bodies, so a style draws nothing here, unlike Unity's
		/// GUIStyle.Draw.
		/// </summary>
		public void Draw(Rect position, GUIContent content, bool isHover, bool isActive, bool on, bool hasKeyboardFocus) { }
		public void Draw(Rect position, bool isHover, bool isActive, bool on, bool hasKeyboardFocus) { }
		public void Draw(Rect position, string text, bool isHover, bool isActive, bool on, bool hasKeyboardFocus) { }

		public override string ToString() { return name; }
	}

	public enum TextClipping
	{
		Overflow = 0,
		Clip = 1
	}
}
