/*
 * The title (landing) screen that the game returns to from a video or the menu's exit.
 * m_bDoChange marks that the player changed settings, which the pause menu saves when it closes.
 */
using UnityEngine;

public class LandPlane : GUIBase
{
	public const string KEY_OBJ = "EZGUI/LandPlane";

	public static bool m_bDoChange;
	public GameObject m_LandObject;

	private void Awake()
	{
		RegisterGUI();
	}

	public override bool Init()
	{
		GameObject prefab = ResourceLoader.Load(KEY_OBJ, typeof(GameObject)) as GameObject;
		m_LandObject = (prefab != null) ? (Instantiate(prefab) as GameObject) : new GameObject("LandPlane");
		m_LandObject.name = "LandPlane";
		SetParentEx(m_LandObject);
		m_LandObject.transform.position = Position(GUI_LAYER.UILAYER_LAND, GUI_POS.UIPOS_MIDDLE);
		m_LandObject.SetActiveRecursively(false);
		return true;
	}

	public override void Show()
	{
		base.Show();
		if (m_LandObject != null)
		{
			m_LandObject.SetActiveRecursively(true);
		}
		MouseManager.ShowCursor(true);
	}

	public override void Hide()
	{
		base.Hide();
		if (m_LandObject != null)
		{
			m_LandObject.SetActiveRecursively(false);
		}
	}
}
