/*
 * The prop bag page of the pause menu (B key). Its three tab buttons (pills, herbs, the other
 * items) list the props the player holds of that kind in List, one row (EZGUI/ItemChild_prop) a
 * kind with its name and count. A tapped row is the chosen prop, a double tap uses it; a tap on
 * quick slot A or B (JoyKeyA, JoyKeyB) puts the chosen pill there, as the player's E or R item
 * (RoleGrowDatas.E, .R), which the HUD's two item slots show and the E and R keys use in play. A
 * used pill adds its attributes to the player and starts its cool-down (the item attribute
 * IAT_PELLET_COOLTIME) on the HUD slots that hold it. The slots' count texts and icons are static
 * because the skill bar reads them too. SetKeyA puts an item in slot A. m_mapItemInfo_DiuQi holds
 * the items the player threw away, by static id, which the pickup, brewing and prop lists leave
 * out.
 */
using System.Collections.Generic;
using UnityEngine;

public class PropsPlane : GUIBase
{
	public const string KEY_OBJ = "EZGUI/PropsPlane";
	public const string KEY_LIST_PB_CHILD = "EZGUI/ItemChild_prop";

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
	public UIScrollList m_PropList;
	public Dictionary<ulong, GreenBottle.GreenBottleInfo> m_mapItemInfo_DiuQi = new Dictionary<ulong, GreenBottle.GreenBottleInfo>();

	private GameObject m_ListChildPrefab;
	private ItemCfgType m_NowTag = ItemCfgType.ITCT_PELLET;
	private ulong m_SelectID;
	private string fLastKey = "nokey";
	private float fLastTimer;
	private float fSpaceTimer = 0.3f;
	// The game time at which each pill (by static id) may be used again.
	private Dictionary<ulong, float> m_mapCDEnd = new Dictionary<ulong, float>();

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
		m_ListChildPrefab = ResourceLoader.Load(KEY_LIST_PB_CHILD, typeof(GameObject)) as GameObject;
		Transform list = m_PlaneObject.transform.FindChild("List");
		m_PropList = (list != null) ? list.GetComponent<UIScrollList>() : null;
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
		// Each tab and slot sends its own name as the child message key; a row sends its static id.
		foreach (UIButton bt in new UIButton[] { m_UIBT_Dan, m_UIBT_Cai, m_UIBT_Ta, m_UIBT_JoyKeyA, m_UIBT_JoyKeyB })
		{
			if (bt != null)
			{
				bt.AddInputDelegate(RegisterChildEZMsg(GUI_TYPE.UICMD_NONE, bt.name).OnCallBackMethod);
			}
		}
		// The quick item keys, play keys: they rest while a menu or a dialogue holds the hotkeys.
		KeyManager.addNormalKey(KeyConstant.E, UseKeyE);
		KeyManager.addNormalKey(KeyConstant.R, UseKeyR);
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
	/// Puts an item in quick slot A (the E item): its icon on the slot and the count the player holds.
	/// </summary>
	public void SetKeyA(ulong itemId, string iconPath, object count)
	{
		if (Player.Instance == null)
		{
			return;
		}
		Player.Instance.m_RoleGrowDatas.E = itemId;
		RefreshKeys();
	}

	/// <summary>
	/// Puts the pill in quick slot 0 (A, the E item) or 1 (B, the R item); other props stay out.
	/// </summary>
	public void SetKey(int slot, ulong itemId)
	{
		ItemPropertyConfig cfg;
		if (Player.Instance == null || !GameData.Instance.ItemStaticMan.TryGetItemInfoByID(itemId, out cfg)
			|| cfg.ITEM_TYPE_ID != (int)ItemCfgType.ITCT_PELLET)
		{
			return;
		}
		if (slot == 0)
		{
			SetKeyA(itemId, cfg.ITEM_ICOPATH_SMALL, GameData.Instance.ItemMan.GetItemCount(itemId));
		}
		else
		{
			Player.Instance.m_RoleGrowDatas.R = itemId;
			RefreshKeys();
		}
	}

	/// <summary>
	/// Shows the E and R items' counts and icons on this page's slots and on the HUD's item slots.
	/// </summary>
	public void RefreshKeys()
	{
		if (Player.Instance == null)
		{
			return;
		}
		RoleGrowDataSaveData grow = Player.Instance.m_RoleGrowDatas;
		ulong[] ids = new ulong[] { grow.E, grow.R };
		SpriteText[] hudTexts = new SpriteText[] { SkillUIManager.m_AValue, SkillUIManager.m_BValue };
		SpriteText[] texts = new SpriteText[] { m_AValue, m_BValue };
		MeshRenderer[] icons = new MeshRenderer[] { m_MecJoyKeyA, m_MecJoyKeyB };
		for (int i = 0; i < ids.Length; i++)
		{
			ItemPropertyConfig cfg;
			if (ids[i] == 0 || !GameData.Instance.ItemStaticMan.TryGetItemInfoByID(ids[i], out cfg))
			{
				continue;
			}
			string count = GameData.Instance.ItemMan.GetItemCount(ids[i]);
			if (hudTexts[i] != null)
			{
				hudTexts[i].Text = count;
			}
			if (texts[i] != null)
			{
				texts[i].Text = count;
			}
			if (icons[i] != null)
			{
				icons[i].material.mainTexture = ResourceLoader.Load(cfg.ITEM_ICOPATH_SMALL, typeof(Texture2D)) as Texture2D;
			}
			if (SkillUIManager.instance != null)
			{
				SkillUIManager.instance.SetOneItemTexture(i, cfg.ITEM_ICOPATH_SMALL, false, TYPE.ALL);
			}
		}
	}

	private void UseKeyE()
	{
		if (Player.Instance != null)
		{
			UseItem(Player.Instance.m_RoleGrowDatas.E);
		}
	}

	private void UseKeyR()
	{
		if (Player.Instance != null)
		{
			UseItem(Player.Instance.m_RoleGrowDatas.R);
		}
	}

	/// <summary>
	/// Uses one pill of the kind: its attributes go to the player, it is gone, and its cool-down
	/// starts. False when the player holds none, it is no pill, or it is still cooling down.
	/// </summary>
	public bool UseItem(ulong itemId)
	{
		Player player = Player.Instance;
		Dictionary<ulong, CItemBase> items;
		float end;
		if (player == null || !player.isAlive() || (m_mapCDEnd.TryGetValue(itemId, out end) && GameTime.time < end)
			|| !GameData.Instance.ItemMan.TryGetItemsByID(itemId, out items))
		{
			return false;
		}
		CItemBase item = null;
		foreach (CItemBase one in items.Values)
		{
			item = one;
			break;
		}
		if (item.TYPE_ID != (int)ItemCfgType.ITCT_PELLET)
		{
			return false;
		}
		foreach (KeyValuePair<ATTRIBUTE_TYPE, float> pair in item.DynamicData.ITEM_ATTRIBUTES_MAP)
		{
			player.m_cModAttribute.UpdateAttributeNum(pair.Key, pair.Value);
		}
		GameData.Instance.ItemMan.RemoveItemByID(item.ID);
		int cd;
		if (item.DynamicData.ITEM_ITEMATT_MAP.TryGetValue(ITEM_ATTRIBUTE_TYPE.IAT_PELLET_COOLTIME, out cd) && cd > 0)
		{
			m_mapCDEnd[itemId] = GameTime.time + cd;
			ulong[] slots = new ulong[] { player.m_RoleGrowDatas.E, player.m_RoleGrowDatas.R };
			for (int i = 0; i < slots.Length; i++)
			{
				if (slots[i] == itemId && SkillUIManager.instance != null)
				{
					SkillUIManager.instance.SetItemCDTime(i, cd);
				}
			}
		}
		RefreshKeys();
		if (IsShow)
		{
			UpdateList();
		}
		return true;
	}

	/// <summary>
	/// The select hook that GreenBottle's list names on this screen; a row's own messages do the
	/// picking, so selecting a row needs nothing more here.
	/// </summary>
	public void OnEZCallBack()
	{
	}

	public override int OnChildEZMessage(GUI_TYPE type, string key, POINTER_INFO ptCmd)
	{
		if (key == null || ptCmd.evt != POINTER_INFO.INPUT_EVENT.TAP)
		{
			return 0;
		}
		switch (key)
		{
			case "Dan":
				ChangeTag(ItemCfgType.ITCT_PELLET);
				break;
			case "Cai":
				ChangeTag(ItemCfgType.ITCT_STUFF);
				break;
			case "Ta":
				ChangeTag(ItemCfgType.ITCT_OTHER);
				break;
			case "JoyKeyA":
				SetKey(0, m_SelectID);
				break;
			case "JoyKeyB":
				SetKey(1, m_SelectID);
				break;
			default:
				// A row: chosen and seen; a second tap within fSpaceTimer uses it.
				m_SelectID = ulong.Parse(key);
				if (!Player.Instance.m_RoleGrowDatas.m_PropItmeInfo_NEW.Contains(key))
				{
					Player.Instance.m_RoleGrowDatas.m_PropItmeInfo_NEW.Add(key);
				}
				if ((Time.fixedTime - fLastTimer <= fSpaceTimer) && key == fLastKey)
				{
					UseItem(m_SelectID);
				}
				fLastKey = key;
				fLastTimer = Time.fixedTime;
				break;
		}
		return 1;
	}

	private void ChangeTag(ItemCfgType tag)
	{
		m_NowTag = tag;
		m_SelectID = 0;
		UpdateList();
	}

	/// <summary>
	/// Lists the props of the current tab's kind, one row a kind, in the order the player got them.
	/// </summary>
	private void UpdateList()
	{
		if (m_PropList == null || m_ListChildPrefab == null)
		{
			return;
		}
		m_PropList.ClearList(true);
		Dictionary<ulong, CItemBase> items;
		if (Player.Instance == null || !Player.Instance.ItemFolder.TryGetItemsData(m_NowTag, out items))
		{
			return;
		}
		List<ulong> kinds = new List<ulong>();
		foreach (CItemBase item in items.Values)
		{
			if (!kinds.Contains(item.ITEM_STATIC_ID) && !m_mapItemInfo_DiuQi.ContainsKey(item.ITEM_STATIC_ID))
			{
				kinds.Add(item.ITEM_STATIC_ID);
				AddRow(item);
			}
		}
	}

	private void AddRow(CItemBase info)
	{
		IUIListObject row = m_PropList.CreateItem(m_ListChildPrefab);
		row.gameObject.name = info.ITEM_STATIC_ID.ToString();
		row.AddInputDelegate(RegisterChildEZMsg(GUI_TYPE.UICMD_NONE, row.gameObject.name).OnCallBackMethod);
		Transform name = row.transform.FindChild("ItemName");
		if (name != null)
		{
			name.GetComponent<SpriteText>().Text = info.Name;
		}
		Transform count = row.transform.FindChild("ItemCount");
		if (count != null)
		{
			count.GetComponent<SpriteText>().Text = GameData.Instance.ItemMan.GetItemCount(info.ITEM_STATIC_ID);
		}
		Transform ico = row.transform.FindChild("IcoPar/Ico");
		if (ico != null)
		{
			Material mat = ico.renderer.material;
			GameData.Instance.ItemStaticMan.ItemAtlasMan.SetImgInAtlasByEZGUI(info.ITEM_STATIC_ID, ref mat);
			ico.renderer.material = mat;
		}
	}

	public override void Show()
	{
		base.Show();
		if (m_PlaneObject != null && !m_PlaneObject.activeSelf)
		{
			m_PlaneObject.SetActiveRecursively(true);
			m_PlaneObject.transform.position = Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE, GUI_POS.UIPOS_MIDDLE);
		}
		ChangeTag(m_NowTag);
		RefreshKeys();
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
