/*
 * The loading screen shown while a level loads or a video starts. loadingIsShow tells the other
 * screens (the pause menu) that it is up, so they stay closed.
 */
using UnityEngine;

public class LoadingMain : GUIBase
{
	public const string KEY_OBJ = "EZGUI/Loading";

	public static bool loadingIsShow;
	public GameObject m_LoadingObject;

	private void Awake()
	{
		RegisterGUI();
	}

	public override bool Init()
	{
		GameObject prefab = ResourceLoader.Load(KEY_OBJ, typeof(GameObject)) as GameObject;
		m_LoadingObject = (prefab != null) ? (Instantiate(prefab) as GameObject) : new GameObject("Loading");
		m_LoadingObject.name = "Loading";
		SetParentEx(m_LoadingObject);
		m_LoadingObject.transform.position = Position(GUI_LAYER.UILAYER_LOADING, GUI_POS.UIPOS_MIDDLE);
		m_LoadingObject.SetActiveRecursively(false);
		return true;
	}

	public override void Show()
	{
		base.Show();
		loadingIsShow = true;
		if (m_LoadingObject != null)
		{
			m_LoadingObject.SetActiveRecursively(true);
		}
	}

	public override void Hide()
	{
		base.Hide();
		loadingIsShow = false;
		if (m_LoadingObject != null)
		{
			m_LoadingObject.SetActiveRecursively(false);
		}
	}
}
