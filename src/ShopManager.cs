/*
 * The shops (GameData.Instance.ShopMan): every shop's goods from Resources conf/ShopTable, the
 * buy-back list of items the player sold (shared by all shops), the item kind -> shop tag rule
 * that sorts the goods under the shop screen's tabs, and the lookup of an item kind in all shops.
 * ShopTable: one shop a line, tab separated: shop id, shop name, then one cell a good as
 * "itemStaticId:count:tradeType" (count -1: no limit; tradeType an ItemTradeType number, 0 when
 * left out). Empty lines and lines starting with # or // are skipped.
 */
using System;
using System.Collections.Generic;

public class ShopManager
{
	/// <summary>
	/// Items the player sold, which any shop sells back at the sell price.
	/// </summary>
	public List<ShopItemProp> buyBackDataList = new List<ShopItemProp>();

	private Dictionary<int, ShopProp> m_dicShop;

	private void Load()
	{
		m_dicShop = new Dictionary<int, ShopProp>();
		foreach (string line in NS_RoleBaseFun.RoleBaseFun.LoadConfInAssets("ShopTable"))
		{
			string[] c = line.Split('\t');
			int id;
			if (c.Length < 2 || !int.TryParse(c[0].Trim(), out id))
				continue;
			ShopProp shop = new ShopProp();
			shop.S_shopID = id;
			shop.S_shopName = c[1].Trim();
			for (int i = 2; i < c.Length; i++)
			{
				string[] g = c[i].Trim().Split(':');
				ulong itemId;
				if (g.Length < 2 || !ulong.TryParse(g[0].Trim(), out itemId))
					continue;
				int count;
				if (!int.TryParse(g[1].Trim(), out count))
					count = -1;
				int trade = 0;
				if (g.Length > 2)
					int.TryParse(g[2].Trim(), out trade);
				shop.S_shopItemDataList.Add(new ShopItemProp(itemId, count, (ItemTradeType)trade));
			}
			m_dicShop[id] = shop;
		}
	}

	private Dictionary<int, ShopProp> Shops
	{
		get
		{
			if (m_dicShop == null)
				Load();
			return m_dicShop;
		}
	}

	/// <summary>
	/// The shop with id, null when there is none.
	/// </summary>
	public ShopProp GetShop(int id)
	{
		ShopProp shop;
		return Shops.TryGetValue(id, out shop) ? shop : null;
	}

	/// <summary>
	/// The good of the kind itemStaticID in the first shop that sells it; false when none does.
	/// </summary>
	public bool TryGetItemPropFromAllShopByID(ulong itemStaticID, out ShopItemProp prop)
	{
		foreach (ShopProp shop in Shops.Values)
		{
			foreach (ShopItemProp p in shop.S_shopItemDataList)
			{
				if (p != null && p.S_shopItemID == itemStaticID)
				{
					prop = p;
					return true;
				}
			}
		}
		prop = null;
		return false;
	}

	/// <summary>
	/// The shop tab of an item kind: weapons (main, magic and second weapon), armour, the charm,
	/// pills, materials, books; anything else is sundry.
	/// </summary>
	public ItemTradeTag GetItemTradeTagByItemInfo(ItemPropertyConfig info)
	{
		if (info == null)
			return ItemTradeTag.ITEM_TAG_NONE;
		switch ((ItemCfgType)info.ITEM_TYPE_ID)
		{
			case ItemCfgType.ITCT_EQUIP:
				switch ((EquipCfgType)info.ITEM_CHILDTYPE_ID)
				{
					case EquipCfgType.EQCHILD_CT_WEAPON:
					case EquipCfgType.EQCHILD_CT_MAGICWEAPON:
					case EquipCfgType.EQCHILD_CT_DWEAPON:
						return ItemTradeTag.ITEM_TAG_WEAPON;
					case EquipCfgType.EQCHILD_CT_SHELTER:
					case EquipCfgType.EQCHILD_CT_FASHION:
						return ItemTradeTag.ITEM_TAG_ACCOUTERMENT;
				}
				return ItemTradeTag.ITEM_TAG_EQUIP;
			case ItemCfgType.ITCT_PELLET:
				return ItemTradeTag.ITEM_TAG_PELLET;
			case ItemCfgType.ITCT_STUFF:
				return ItemTradeTag.ITEM_TAG_MATERIAL;
			case ItemCfgType.ITCT_OTHER:
				return ItemTradeTag.ITEM_TAG_ANECDOTE;
		}
		return ItemTradeTag.ITEM_TAG_SUNDRY;
	}
}
