/*
 * The items that exist in the game (GameData.Instance.ItemMan): each item the player picks up,
 * buys or is given is one CItemBase with its own instance id, made from its row of the item table
 * (GameData.Instance.ItemStaticMan) and kept with its owner (the hero's folder, a shop). CreateItem
 * makes count items of one kind; the item screens find them by instance id (TryGetItemByID) or by
 * kind (TryGetItemsByID, GetItemCount) and the shop removes sold ones (RemoveItemByID). An item
 * of the hero (ITO_HEROFOLDER) is also put in the player's bag (Player.ItemFolder.AddItem) and
 * taken out of it when removed. Weapons are made as ItemWeapon, enchanting crystals (other /
 * amulet) as ItemMagicFigure, the rest as CItem.
 */
using System;
using System.Collections.Generic;

public class CItemManager
{
	/// <summary>
	/// Instance ids start here; 0 means "no item".
	/// </summary>
	public const ulong FIRST_ITEM_ID = 1;

	private ulong m_ulNextID = FIRST_ITEM_ID;
	private Dictionary<ulong, CItemBase> m_dicItem = new Dictionary<ulong, CItemBase>();
	private Dictionary<ulong, ItemOwner> m_dicOwner = new Dictionary<ulong, ItemOwner>();

	/// <summary>
	/// Makes count items of the kind staticID for owner. False (and nothing made) when the kind is
	/// not in the item table or count is not positive.
	/// </summary>
	public bool CreateItem(ulong staticID, int count, ItemOwner owner)
	{
		if (count <= 0)
			return false;
		ItemPropertyConfig config;
		if (GameData.Instance.ItemStaticMan == null || !GameData.Instance.ItemStaticMan.TryGetItemInfoByID(staticID, out config) || config == null)
			return false;
		for (int i = 0; i < count; i++)
			AddItem(NewItem(config), m_ulNextID++, config, owner);
		// Items the player gains count for the achievements naming them.
		if (owner == ItemOwner.ITO_HEROFOLDER && Player.Instance != null)
			Player.Instance.SystemHandbook.RecordEvent(AchievementData.ACH_CONDITION.ITEM, (int)staticID, count);
		return true;
	}

	/// <summary>
	/// The item class of a kind: ItemWeapon, ItemMagicFigure or CItem.
	/// </summary>
	private static CItemBase NewItem(ItemPropertyConfig config)
	{
		if (config.ITEM_TYPE_ID == (int)ItemCfgType.ITCT_EQUIP)
		{
			switch ((EquipCfgType)config.ITEM_CHILDTYPE_ID)
			{
				case EquipCfgType.EQCHILD_CT_WEAPON:
				case EquipCfgType.EQCHILD_CT_MAGICWEAPON:
				case EquipCfgType.EQCHILD_CT_DWEAPON:
					return new ItemWeapon();
			}
		}
		if (config.ITEM_TYPE_ID == (int)ItemCfgType.ITCT_OTHER && config.ITEM_CHILDTYPE_ID == (int)OtherCfgType.OCCHILD_CT_AMULET)
			return new ItemMagicFigure();
		return new CItem();
	}

	private CItemBase AddItem(CItemBase item, ulong id, ItemPropertyConfig config, ItemOwner owner)
	{
		item.ID = id;
		item.OriginalData = config;
		item.DynamicData = config.Clone();
		item.IS_NEW = true;
		m_dicItem[item.ID] = item;
		m_dicOwner[item.ID] = owner;
		if (owner == ItemOwner.ITO_HEROFOLDER)
		{
			ItemFolderContainer bag = HeroBag;
			if (bag != null)
				bag.AddItem(item);
		}
		return item;
	}

	private static ItemFolderContainer HeroBag
	{
		get { return Player.Instance != null ? Player.Instance.ItemFolder : null; }
	}

	/// <summary>
	/// Puts back an item kept in a save under its old instance id (later new ids go above it).
	/// </summary>
	public bool RestoreItem(ulong id, ulong staticID, ItemOwner owner)
	{
		ItemPropertyConfig config;
		if (id == 0 || m_dicItem.ContainsKey(id) || !GameData.Instance.ItemStaticMan.TryGetItemInfoByID(staticID, out config) || config == null)
			return false;
		CItemBase item = AddItem(NewItem(config), id, config, owner);
		item.IS_NEW = false;
		if (id >= m_ulNextID)
			m_ulNextID = id + 1;
		return true;
	}

	public bool IsHaveItemByID(ulong id)
	{
		return m_dicItem.ContainsKey(id);
	}

	/// <summary>
	/// The item with instance id; false and null when there is none.
	/// </summary>
	public bool TryGetItemByID(ulong id, out CItemBase item)
	{
		return m_dicItem.TryGetValue(id, out item);
	}

	/// <summary>
	/// Every item of the kind staticID that the hero owns, by instance id; false when none.
	/// </summary>
	public bool TryGetItemsByID(ulong staticID, out Dictionary<ulong, CItemBase> items)
	{
		items = new Dictionary<ulong, CItemBase>();
		foreach (KeyValuePair<ulong, CItemBase> pair in m_dicItem)
		{
			if (pair.Value.ITEM_STATIC_ID == staticID && GetOwner(pair.Key) == ItemOwner.ITO_HEROFOLDER)
				items.Add(pair.Key, pair.Value);
		}
		return items.Count > 0;
	}

	/// <summary>
	/// How many items of the kind staticID the hero owns, as the text the screens show.
	/// </summary>
	public string GetItemCount(ulong staticID)
	{
		int count = 0;
		foreach (KeyValuePair<ulong, CItemBase> pair in m_dicItem)
		{
			if (pair.Value.ITEM_STATIC_ID == staticID && GetOwner(pair.Key) == ItemOwner.ITO_HEROFOLDER)
				count++;
		}
		return count.ToString();
	}

	/// <summary>
	/// Removes the item with instance id from the game; false when there is none.
	/// </summary>
	public bool RemoveItemByID(ulong id)
	{
		if (GetOwner(id) == ItemOwner.ITO_HEROFOLDER && HeroBag != null)
			HeroBag.RemoveItem(id);
		m_dicOwner.Remove(id);
		return m_dicItem.Remove(id);
	}

	public ItemOwner GetOwner(ulong id)
	{
		ItemOwner owner;
		return m_dicOwner.TryGetValue(id, out owner) ? owner : ItemOwner.ITO_NOOWNER;
	}

	/// <summary>
	/// The items of owner by instance id (a new dictionary each call).
	/// </summary>
	public Dictionary<ulong, CItemBase> GetItemsByOwner(ItemOwner owner)
	{
		Dictionary<ulong, CItemBase> items = new Dictionary<ulong, CItemBase>();
		foreach (KeyValuePair<ulong, CItemBase> pair in m_dicItem)
		{
			if (GetOwner(pair.Key) == owner)
				items.Add(pair.Key, pair.Value);
		}
		return items;
	}

	/// <summary>
	/// Removes every item (a new game).
	/// </summary>
	public void Clear()
	{
		if (HeroBag != null)
			HeroBag.Clear();
		m_dicItem.Clear();
		m_dicOwner.Clear();
		m_ulNextID = FIRST_ITEM_ID;
	}
}
