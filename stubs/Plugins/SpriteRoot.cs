// Stand-in for the sprite UI kit's SpriteRoot: a flat sprite's size, offset, anchor, colour, camera and hidden state (nothing is drawn).
using UnityEngine;

public class SpriteRoot : MonoBehaviour
{
	/// <summary>Which point of the sprite sits at its object's position.</summary>
	public enum ANCHOR_METHOD
	{
		UPPER_LEFT,
		UPPER_CENTER,
		UPPER_RIGHT,
		MIDDLE_LEFT,
		MIDDLE_CENTER,
		MIDDLE_RIGHT,
		BOTTOM_LEFT,
		BOTTOM_CENTER,
		BOTTOM_RIGHT,
		TEXTURE_OFFSET
	}

	public float width;
	public float height;
	public Vector3 offset = Vector3.zero;
	public ANCHOR_METHOD anchor = ANCHOR_METHOD.MIDDLE_CENTER;
	public Color color = Color.white;
	public Camera renderCamera;
	[SerializeField] bool m_hidden;

	public ANCHOR_METHOD Anchor
	{
		get { return anchor; }
		set { anchor = value; }
	}

	public Color Color
	{
		get { return color; }
		set { color = value; }
	}

	public void SetColor(Color c)
	{
		color = c;
	}

	public void SetSize(float w, float h)
	{
		width = w;
		height = h;
	}

	public void SetOffset(Vector3 o)
	{
		offset = o;
	}

	/// <summary>Hides or shows the sprite: its renderer, if it has one, follows.</summary>
	public virtual void Hide(bool tf)
	{
		m_hidden = tf;
		Renderer r = GetComponent<Renderer>();
		if (r != null)
			r.enabled = !tf;
	}

	/// <summary>Keeps the camera that the sprite is sized for; without one, the main camera.</summary>
	public void SetCamera()
	{
		SetCamera(renderCamera != null ? renderCamera : Camera.main);
	}

	public void SetCamera(Camera c)
	{
		renderCamera = c;
	}

	/// <summary>Texture coordinates are not computed: nothing is drawn.</summary>
	public void CalcPixelToUV()
	{
	}

	/// <summary>The size stays as set: nothing is drawn.</summary>
	public void CalcSize()
	{
	}
}
