// Stand-in for UnityEngine.GUIElement: base of the screen-space GUITexture and GUIText.
namespace UnityEngine
{
	public class GUIElement : Behaviour
	{
		public GUIElement() { }

		public bool HitTest(Vector3 screenPosition) { return GetScreenRect().Contains(new Vector2(screenPosition.x, screenPosition.y)); }
		public bool HitTest(Vector3 screenPosition, Camera camera) { return HitTest(screenPosition); }

		/// <summary>The element's rectangle on screen: the transform's x/y as viewport position, plus the pixel inset.</summary>
		public virtual Rect GetScreenRect()
		{
			Vector3 p = transform.position;
			return new Rect(p.x * Screen.width, p.y * Screen.height, 0f, 0f);
		}

		public Rect GetScreenRect(Camera camera) { return GetScreenRect(); }
	}
}
