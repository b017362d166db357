// Stand-in for UnityEngine.GUIText: a screen-space text's string and style; nothing is drawn.
namespace UnityEngine
{
	public sealed class GUIText : GUIElement
	{
		public string text = "";
		public Material material;
		public Font font;
		public Vector2 pixelOffset;
		public TextAlignment alignment;
		public TextAnchor anchor;
		public float lineSpacing = 1f;
		public float tabSize = 4f;
		public int fontSize;
		public FontStyle fontStyle;
		public bool richText = true;
		public Color color = Color.white;

		public GUIText() { }
	}
}
