/*
 * The notes page of the pause menu (J key). Its tab bar switches between the journal pages, each a
 * SynopsisChildBase screen of its own: culture notes, achievements, guides and missions. Show opens
 * the last page (the first at the start); OpenById opens a page on one of its entries, as the
 * links inside the notes do.
 */
using UnityEngine;

public class SynopsisPlane : GUIBase
{
	public const string KEY_OBJ = "EZGUI/NotePlane/SynopsisPlane";
	public static readonly string[] PAGES = new string[] { "CultureDisplayPlane", "AchievementPanel", "GuidDisplayPlane", "MissionPlane" };
	public static readonly string[] TAB_PATHS = new string[] { "Tab/Culture", "Tab/Achievement", "Tab/Guid", "Tab/Mission" };

	public GameObject m_PlaneObject;
	private UIButton[] m_Tabs = new UIButton[PAGES.Length];
	private int m_CurrentPage;

	private void Awake()
	{
		RegisterGUI();
	}

	public override bool Init()
	{
		GameObject prefab = ResourceLoader.Load(KEY_OBJ, typeof(GameObject)) as GameObject;
		m_PlaneObject = (prefab != null) ? (Instantiate(prefab) as GameObject) : new GameObject("SynopsisPlane");
		m_PlaneObject.name = "SynopsisPlane";
		for (int i = 0; i < TAB_PATHS.Length; i++)
		{
			Transform tab = m_PlaneObject.transform.FindChild(TAB_PATHS[i]);
			m_Tabs[i] = (tab != null) ? tab.GetComponent<UIButton>() : null;
			if (m_Tabs[i] != null)
			{
				EventEZMsg msg = RegisterChildEZMsg(GUI_TYPE.UICMD_NONE, i.ToString());
				m_Tabs[i].AddInputDelegate(msg.OnCallBackMethod);
			}
		}
		SetParentEx(m_PlaneObject);
		m_PlaneObject.transform.position = Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE, GUI_POS.UIPOS_MIDDLE);
		m_PlaneObject.SetActiveRecursively(false);
		return true;
	}

	public SynopsisChildBase GetPage(int page)
	{
		if (page < 0 || page >= PAGES.Length)
		{
			return null;
		}
		return Singleton<EZGUIManager>.GetInstance().GetGUI(PAGES[page]) as SynopsisChildBase;
	}

	public override int OnChildEZMessage(GUI_TYPE type, string key, POINTER_INFO ptCmd)
	{
		int page;
		if (ptCmd.evt == POINTER_INFO.INPUT_EVENT.TAP && int.TryParse(key, out page))
		{
			OpenPage(page);
		}
		return base.OnChildEZMessage(type, key, ptCmd);
	}

	/// <summary>
	/// Shows one journal page and hides the others.
	/// </summary>
	public void OpenPage(int page)
	{
		if (page < 0 || page >= PAGES.Length)
		{
			return;
		}
		m_CurrentPage = page;
		for (int i = 0; i < PAGES.Length; i++)
		{
			SynopsisChildBase child = GetPage(i);
			if (child == null || !child.IsInited)
			{
				continue;
			}
			if (i == page)
			{
				child.Show();
			}
			else
			{
				child.Hide();
			}
			if (m_Tabs[i] != null)
			{
				m_Tabs[i].SetControlState(i == page ? UIButton.CONTROL_STATE.ACTIVE : UIButton.CONTROL_STATE.NORMAL);
			}
		}
	}

	/// <summary>
	/// Opens a page on the entry with this id; false when the page has no such entry.
	/// </summary>
	public bool OpenById(int page, int id)
	{
		if (!IsShow)
		{
			Show();
		}
		OpenPage(page);
		SynopsisChildBase child = GetPage(page);
		return child != null && child.ActiveItem(id);
	}

	/// <summary>
	/// Opening the journal starts its pages again (each page's Start reads the player's notes), so
	/// entries recorded since the last opening are listed.
	/// </summary>
	public override void Show()
	{
		base.Show();
		if (m_PlaneObject != null && !m_PlaneObject.activeSelf)
		{
			m_PlaneObject.SetActiveRecursively(true);
			for (int i = 0; i < PAGES.Length; i++)
			{
				SynopsisChildBase child = GetPage(i);
				if (child != null && child.IsInited)
				{
					child.Start();
				}
			}
		}
		OpenPage(m_CurrentPage);
	}

	public override void Hide()
	{
		base.Hide();
		for (int i = 0; i < PAGES.Length; i++)
		{
			SynopsisChildBase child = GetPage(i);
			if (child != null && child.IsInited)
			{
				child.Hide();
			}
		}
		if (m_PlaneObject != null)
		{
			m_PlaneObject.SetActiveRecursively(false);
		}
	}
}
