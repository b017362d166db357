// Stand-in for the sprite UI kit's SpriteText: a text label (its text, colour and layout settings; nothing is drawn).
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public float characterSize = 1f;
	public float characterSpacing;
	public float lineSpacing = 1.1f;
	/// <summary>Width at which lines wrap; 0 means no limit.</summary>
	public float maxWidth;
	public bool multiline = true;
	public bool dynamicLength;
	public Camera renderCamera;
	[SerializeField] bool m_hidden;

	public string Text
	{
		get { return text; }
		set { text = value ?? ""; }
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

	/// <summary>Hides or shows the text: its renderer, if it has one, follows.</summary>
	public void Hide(bool tf)
	{
		m_hidden = tf;
		Renderer r = GetComponent<Renderer>();
		if (r != null)
			r.enabled = !tf;
	}

	/// <summary>Keeps the camera the text is sized for; without one, the main camera.</summary>
	public void SetCamera()
	{
		if (renderCamera == null)
			renderCamera = Camera.main;
	}
}
