// Stand-in for UnityEngine.GUITexture: a screen-space image's texture, color and pixel inset; nothing is drawn.
namespace UnityEngine
{
	public sealed class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
		public RectOffset border = new RectOffset();

		public GUITexture() { }

		public override Rect GetScreenRect()
		{
			Vector3 p = transform.position;
			Vector3 s = transform.localScale;
			float w = Screen.width, h = Screen.height;
			return new Rect(p.x * w - s.x * w * 0.5f + pixelInset.x, p.y * h - s.y * h * 0.5f + pixelInset.y,
				s.x * w + pixelInset.width, s.y * h + pixelInset.height);
		}
	}
}
