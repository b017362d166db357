/*
 * The subtitle line shown under a movie: ShowTextDialog puts a line up, Hide takes it away.
 */
using UnityEngine;

public class TextDialogPlane : GUIBase
{
	public const string KEY_OBJ = "EZGUI/TextDialog";

	public GameObject m_DialogObject;
	public SpriteText m_Text;

	private void Awake()
	{
		RegisterGUI();
	}

	public override bool Init()
	{
		GameObject prefab = ResourceLoader.Load(KEY_OBJ, typeof(GameObject)) as GameObject;
		// When the prefab fails to load, an empty object stands in, so FindChild finds no Text and
		// m_Text stays null; ShowTextDialog then shows nothing.
		m_DialogObject = (prefab != null) ? (Instantiate(prefab) as GameObject) : new GameObject("TextDialog");
		m_DialogObject.name = "TextDialog";
		Transform text = m_DialogObject.transform.FindChild("Text");
		m_Text = (text != null) ? text.GetComponent<SpriteText>() : null;
		SetParentEx(m_DialogObject);
		// Sits 9 units below the middle point of the main layer.
		m_DialogObject.transform.position = Position(GUI_LAYER.UILAYER_MAIN, GUI_POS.UIPOS_MIDDLE) + new Vector3(0f, -9f, 0f);
		// Starts hidden; only ShowTextDialog activates it.
		m_DialogObject.SetActiveRecursively(false);
		return true;
	}

	public void ShowTextDialog(string content)
	{
		Show();
		if (m_DialogObject != null)
		{
			m_DialogObject.SetActiveRecursively(true);
		}
		if (m_Text != null)
		{
			m_Text.Text = content;
		}
	}

	public override void Hide()
	{
		base.Hide();
		if (m_Text != null)
		{
			// Clears the text so an old line does not flash up on the next Show.
			m_Text.Text = string.Empty;
		}
		if (m_DialogObject != null)
		{
			m_DialogObject.SetActiveRecursively(false);
		}
	}
}
