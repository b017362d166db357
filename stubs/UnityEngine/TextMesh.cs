// Stand-in for UnityEngine.TextMesh: 3D text settings and the text itself; nothing is drawn.
namespace UnityEngine
{
	public sealed class TextMesh : Component
	{
		public string text = "";
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public float offsetZ;
		public TextAlignment alignment;
		public TextAnchor anchor;
		public float characterSize = 1f;
		public float lineSpacing = 1f;
		public float tabSize = 4f;
		public bool richText = true;
		public Color color = Color.white;

		public TextMesh() { }
	}
}
