// Stand-in for UnityEngine.Font: a font asset with its material; no glyphs.
namespace UnityEngine
{
	public sealed class Font : Object
	{
		public Material material = new Material();
		public int fontSize = 16;
		public int lineHeight = 16;

		public Font() { }
		public Font(string name) { this.name = name; }
	}
}
