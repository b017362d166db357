/*
 * The compound page of the pause menu (I key) with its two tabs, amulets and wares. A tab counts as
 * opened once the player has looked at it; the pause menu then runs that tab's first-time tutorial
 * when it closes.
 */
using UnityEngine;

public class MixtureSmeltPlane : GUIBase
{
	public const string KEY_OBJ = "EZGUI/MixtureSmeltPlane";
	public const string KEY_TAG_AMULET = "Tag/Amulet";
	public const string KEY_TAG_WARE = "Tag/Ware";

	public GameObject m_PlaneObject;
	private UIButton m_TagAmulet;
	private UIButton m_TagWare;
	/// <summary>
	/// Only SelectTag sets these flags, and nothing here clears them, so a tab stays counted as
	/// opened once it has been selected.
	/// </summary>
	private bool m_bTagAmuletOpen;
	private bool m_bTagWareOpen;
	// 0: amulets, 1: wares.
	private int m_CurrentTag;

	private void Awake()
	{
		RegisterGUI();
	}

	public override bool Init()
	{
		GameObject prefab = ResourceLoader.Load(KEY_OBJ, typeof(GameObject)) as GameObject;
		m_PlaneObject = (prefab != null) ? (Instantiate(prefab) as GameObject) : new GameObject("MixtureSmeltPlane");
		m_PlaneObject.name = "MixtureSmeltPlane";
		m_TagAmulet = FindButton(KEY_TAG_AMULET);
		m_TagWare = FindButton(KEY_TAG_WARE);
		if (m_TagAmulet != null)
		{
			// The key "0" or "1" given here comes back as OnChildEZMessage's key when this button
			// is tapped.
			m_TagAmulet.AddInputDelegate(RegisterChildEZMsg(GUI_TYPE.UICMD_NONE, "0").OnCallBackMethod);
		}
		if (m_TagWare != null)
		{
			m_TagWare.AddInputDelegate(RegisterChildEZMsg(GUI_TYPE.UICMD_NONE, "1").OnCallBackMethod);
		}
		SetParentEx(m_PlaneObject);
		m_PlaneObject.transform.position = Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE, GUI_POS.UIPOS_MIDDLE);
		// The plane stays inactive until Show turns it on.
		m_PlaneObject.SetActiveRecursively(false);
		return true;
	}

	private UIButton FindButton(string path)
	{
		// A missing child gives null, and Init then binds no delegate to that tab.
		Transform child = m_PlaneObject.transform.FindChild(path);
		return (child != null) ? child.GetComponent<UIButton>() : null;
	}

	public override int OnChildEZMessage(GUI_TYPE type, string key, POINTER_INFO ptCmd)
	{
		if (ptCmd.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			// Any key other than "1" selects the amulet tab.
			SelectTag(key == "1" ? 1 : 0);
		}
		return base.OnChildEZMessage(type, key, ptCmd);
	}

	public void SelectTag(int tag)
	{
		m_CurrentTag = tag;
		// Only the selected tab's flag is set; the other keeps its value.
		if (tag == 0)
		{
			m_bTagAmuletOpen = true;
		}
		else
		{
			m_bTagWareOpen = true;
		}
		if (m_TagAmulet != null)
		{
			// The selected tab's button shows as ACTIVE and the other as NORMAL.
			m_TagAmulet.SetControlState(tag == 0 ? UIButton.CONTROL_STATE.ACTIVE : UIButton.CONTROL_STATE.NORMAL);
		}
		if (m_TagWare != null)
		{
			m_TagWare.SetControlState(tag == 1 ? UIButton.CONTROL_STATE.ACTIVE : UIButton.CONTROL_STATE.NORMAL);
		}
	}

	public bool IsTagAmuletOpen()
	{
		return m_bTagAmuletOpen;
	}

	public bool IsTagWareOpen()
	{
		return m_bTagWareOpen;
	}

	public override void Show()
	{
		base.Show();
		if (m_PlaneObject != null)
		{
			m_PlaneObject.SetActiveRecursively(true);
		}
		// Show selects the remembered tab again, which restores the button states. On the first
		// show m_CurrentTag is 0, so the amulet tab counts as opened as soon as the page appears.
		SelectTag(m_CurrentTag);
	}

	public override void Hide()
	{
		base.Hide();
		if (m_PlaneObject != null)
		{
			m_PlaneObject.SetActiveRecursively(false);
		}
	}
}
