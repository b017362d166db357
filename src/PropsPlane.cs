/*
 * The prop bag page of the pause menu (B key). Its prefab holds the three tab buttons (pills,
 * herbs, the tower items) and the two quick-use slots A and B (icon and count); the slots' count
 * texts and icons are static because the skill bar reads them too. SetKeyA puts an item in slot A.
 * m_mapItemInfo_DiuQi holds the items the player threw away, by static id, which the pickup and
 * brewing lists leave out.
 */
using System.Collections.Generic;
using UnityEngine;

public class PropsPlane : GUIBase
{
	public const string KEY_OBJ = "EZGUI/PropsPlane";

	public static SpriteText m_AValue;
	public static SpriteText m_BValue;
	public static MeshRenderer m_MecJoyKeyA;
	public static MeshRenderer m_MecJoyKeyB;

	public GameObject m_PlaneObject;
	public UIButton m_UIBT_Dan;
	public UIButton m_UIBT_Cai;
	public UIButton m_UIBT_Ta;
	public UIButton m_UIBT_JoyKeyA;
	public UIButton m_UIBT_JoyKeyB;
	public ulong m_KeyAItemID;
	public Dictionary<ulong, GreenBottle.GreenBottleInfo> m_mapItemInfo_DiuQi = new Dictionary<ulong, GreenBottle.GreenBottleInfo>();

	private void Awake()
	{
		RegisterGUI();
	}

	public override bool Init()
	{
		GameObject prefab = ResourceLoader.Load(KEY_OBJ, typeof(GameObject)) as GameObject;
		if (prefab == null)
		{
			return false;
		}
		m_PlaneObject = Instantiate(prefab) as GameObject;
		m_PlaneObject.name = "PropsPlane";
		m_UIBT_Dan = FindButton("Top/Dan");
		m_UIBT_Cai = FindButton("Top/Cai");
		m_UIBT_Ta = FindButton("Top/Ta");
		m_UIBT_JoyKeyA = FindButton("JoyKeyA");
		m_UIBT_JoyKeyB = FindButton("JoyKeyB");
		if (m_UIBT_JoyKeyA != null)
		{
			m_MecJoyKeyA = m_UIBT_JoyKeyA.GetComponent<MeshRenderer>();
			Transform value = m_UIBT_JoyKeyA.transform.FindChild("Value");
			m_AValue = (value != null) ? value.GetComponent<SpriteText>() : null;
		}
		if (m_UIBT_JoyKeyB != null)
		{
			m_MecJoyKeyB = m_UIBT_JoyKeyB.GetComponent<MeshRenderer>();
			Transform value = m_UIBT_JoyKeyB.transform.FindChild("Value");
			m_BValue = (value != null) ? value.GetComponent<SpriteText>() : null;
		}
		SetParentEx(m_PlaneObject);
		m_PlaneObject.transform.position = Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE, GUI_POS.UIPOS_MIDDLE);
		m_PlaneObject.SetActiveRecursively(false);
		return true;
	}

	private UIButton FindButton(string path)
	{
		Transform child = m_PlaneObject.transform.FindChild(path);
		return (child != null) ? child.GetComponent<UIButton>() : null;
	}

	/// <summary>
	/// Puts an item in quick slot A: its icon on the slot and the count the player holds.
	/// </summary>
	public void SetKeyA(ulong itemId, string iconPath, object count)
	{
		m_KeyAItemID = itemId;
		if (m_MecJoyKeyA != null && !string.IsNullOrEmpty(iconPath))
		{
			m_MecJoyKeyA.material.mainTexture = ResourceLoader.Load(iconPath, typeof(Texture2D)) as Texture2D;
		}
		if (m_AValue != null)
		{
			m_AValue.Text = (count != null) ? count.ToString() : string.Empty;
		}
	}

	/// <summary>
	/// The select hook that GreenBottle's list names on this screen; a row's own buttons do the
	/// picking, so selecting a row needs nothing more here.
	/// </summary>
	public void OnEZCallBack()
	{
	}

	public override void Show()
	{
		base.Show();
		if (m_PlaneObject != null && !m_PlaneObject.activeSelf)
		{
			m_PlaneObject.SetActiveRecursively(true);
			m_PlaneObject.transform.position = Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE, GUI_POS.UIPOS_MIDDLE);
		}
	}

	public override void Hide()
	{
		base.Hide();
		if (m_PlaneObject != null && m_PlaneObject.activeSelf)
		{
			m_PlaneObject.SetActiveRecursively(false);
		}
	}
}
