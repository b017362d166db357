/*
 * The player's bag: every item the player owns, by instance id, and what the player wears
 * (WearOperate). The item manager puts items in with AddItem and takes them out with RemoveItem;
 * the screens read the bag by item kind (TryGetItemsData), by equipment kind (TryGetEquipData),
 * the enchanting crystals (TryGetAmuletData) or one item by id (GetFolderItem).
 */
using System.Collections.Generic;

public class ItemFolderContainer
{
	/// <summary>
	/// The worn equipment: one item a wear position, plus a spare weapon that SwitchWeapon swaps
	/// with the weapon in hand. Putting an item on adds its base attributes to the owner's
	/// attributes and taking it off removes them again.
	/// </summary>
	public class WearOperation
	{
		private ItemFolderContainer m_cFolder;
		public Dictionary<RoleWearEquipPos, CItemBase> _WearTable = new Dictionary<RoleWearEquipPos, CItemBase>();

		public WearOperation(ItemFolderContainer folder)
		{
			m_cFolder = folder;
		}

		/// <summary>
		/// The item worn at a position; null when nothing is worn there.
		/// </summary>
		public CItemBase this[RoleWearEquipPos pos]
		{
			get
			{
				CItemBase item;
				if (_WearTable.TryGetValue(pos, out item))
				{
					return item;
				}
				return null;
			}
		}

		/// <summary>
		/// Where an equipment kind is worn; WEAR_UNKNOWN for an item that is no equipment.
		/// </summary>
		public static RoleWearEquipPos GetWearPos(CItemBase item)
		{
			if (item == null || item.TYPE_ID != (int)ItemCfgType.ITCT_EQUIP)
			{
				return RoleWearEquipPos.WEAR_UNKNOWN;
			}
			switch ((EquipCfgType)item.CHILD_TYPE_ID)
			{
				case EquipCfgType.EQCHILD_CT_WEAPON:
				case EquipCfgType.EQCHILD_CT_MAGICWEAPON:
				case EquipCfgType.EQCHILD_CT_DWEAPON:
					return RoleWearEquipPos.WEAR_WEAPON;
				case EquipCfgType.EQCHILD_CT_SHOULDER:
					return RoleWearEquipPos.WEAR_SHOULDER;
				case EquipCfgType.EQCHILD_CT_CLOTHES:
					return RoleWearEquipPos.WEAR_CLOTHES;
				case EquipCfgType.EQCHILD_CT_CUFF:
					return RoleWearEquipPos.WEAR_CUFF;
				case EquipCfgType.EQCHILD_CT_FOOT:
					return RoleWearEquipPos.WEAR_FOOT;
				case EquipCfgType.EQCHILD_CT_RING:
					return RoleWearEquipPos.WEAR_RING;
				case EquipCfgType.EQCHILD_CT_SHELTER:
					return RoleWearEquipPos.WEAR_SHELTER;
				case EquipCfgType.EQCHILD_CT_FASHION:
					return RoleWearEquipPos.WEAR_FASHION;
			}
			return RoleWearEquipPos.WEAR_UNKNOWN;
		}

		/// <summary>
		/// Wears an item of the bag at its position, taking off what was worn there, and loads what
		/// it brings (its wear list; a weapon, its attack's assets). An item that is the spare
		/// weapon stops being the spare. False for an item that is not in the bag or is no equipment.
		/// </summary>
		public bool TakeOn(CItemBase item)
		{
			if (item == null || m_cFolder.GetFolderItem<CItemBase>(item.ID) == null)
			{
				return false;
			}
			RoleWearEquipPos pos = GetWearPos(item);
			if (pos == RoleWearEquipPos.WEAR_UNKNOWN)
			{
				return false;
			}
			CItemBase old = this[pos];
			if (old == item)
			{
				return true;
			}
			if (old != null)
			{
				TakeOff(old);
			}
			CItemBase spare = this[RoleWearEquipPos.WEAR_SPAREWEAPON];
			if (spare == item)
			{
				_WearTable.Remove(RoleWearEquipPos.WEAR_SPAREWEAPON);
			}
			_WearTable[pos] = item;
			UtilityPlayerResLoader.LoadRes(UtilityRoleResource.GetWearResource(item.ITEM_STATIC_ID, true));
			if (pos == RoleWearEquipPos.WEAR_WEAPON && m_cFolder.Owner != null)
			{
				m_cFolder.Owner.weaponManager.currentWeaponType = item.CHILD_TYPE_ID;
				UtilityPlayerResLoader.LoadPlayerAttackRes(0, item.CHILD_TYPE_ID);
			}
			item.IS_USED = true;
			item.IS_NEW = false;
			ApplyAttributes(item, 1f);
			return true;
		}

		/// <summary>
		/// Takes a worn item (or the spare weapon) off. False when it is not worn.
		/// </summary>
		public bool TakeOff(CItemBase item)
		{
			if (item == null)
			{
				return false;
			}
			foreach (KeyValuePair<RoleWearEquipPos, CItemBase> kv in _WearTable)
			{
				if (kv.Value != null && kv.Value.ID == item.ID)
				{
					RoleWearEquipPos pos = kv.Key;
					_WearTable.Remove(pos);
					if (pos == RoleWearEquipPos.WEAR_WEAPON && m_cFolder.Owner != null)
					{
						UtilityPlayerResLoader.UnLoadPlayerAttackRes(0, m_cFolder.Owner.weaponManager.currentWeaponType);
						m_cFolder.Owner.weaponManager.currentWeaponType = 0;
					}
					kv.Value.IS_USED = false;
					if (pos != RoleWearEquipPos.WEAR_SPAREWEAPON)
					{
						ApplyAttributes(kv.Value, -1f);
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Makes a weapon of the bag the spare weapon. False for no weapon or the weapon in hand.
		/// </summary>
		public bool SetSpareWeapon(CItemBase item)
		{
			if (item == null || m_cFolder.GetFolderItem<CItemBase>(item.ID) == null)
			{
				return false;
			}
			if (GetWearPos(item) != RoleWearEquipPos.WEAR_WEAPON)
			{
				return false;
			}
			CItemBase weapon = this[RoleWearEquipPos.WEAR_WEAPON];
			if (weapon != null && weapon.ID == item.ID)
			{
				return false;
			}
			ClearSpareWeapon();
			_WearTable[RoleWearEquipPos.WEAR_SPAREWEAPON] = item;
			item.IS_USED = true;
			item.IS_NEW = false;
			return true;
		}

		public void ClearSpareWeapon()
		{
			CItemBase spare = this[RoleWearEquipPos.WEAR_SPAREWEAPON];
			if (spare != null)
			{
				spare.IS_USED = false;
				_WearTable.Remove(RoleWearEquipPos.WEAR_SPAREWEAPON);
			}
		}

		/// <summary>
		/// The spare weapon goes in hand and the weapon in hand becomes the spare.
		/// </summary>
		public void SwitchWeapon()
		{
			CItemBase spare = this[RoleWearEquipPos.WEAR_SPAREWEAPON];
			if (spare == null)
			{
				return;
			}
			CItemBase weapon = this[RoleWearEquipPos.WEAR_WEAPON];
			_WearTable.Remove(RoleWearEquipPos.WEAR_SPAREWEAPON);
			if (weapon != null)
			{
				TakeOff(weapon);
			}
			TakeOn(spare);
			if (weapon != null)
			{
				SetSpareWeapon(weapon);
			}
		}

		/// <summary>
		/// The kind of the weapon in hand; EQCHILD_CT_UNKNOWN with none.
		/// </summary>
		public EquipCfgType GetWearWeaponType()
		{
			CItemBase weapon = this[RoleWearEquipPos.WEAR_WEAPON];
			if (weapon == null)
			{
				return EquipCfgType.EQCHILD_CT_UNKNOWN;
			}
			return (EquipCfgType)weapon.CHILD_TYPE_ID;
		}

		/// <summary>
		/// The items worn at the wear positions, the spare weapon not among them.
		/// </summary>
		public List<CItemBase> GetWearTable()
		{
			List<CItemBase> list = new List<CItemBase>();
			foreach (KeyValuePair<RoleWearEquipPos, CItemBase> kv in _WearTable)
			{
				if (kv.Key != RoleWearEquipPos.WEAR_SPAREWEAPON && kv.Value != null)
				{
					list.Add(kv.Value);
				}
			}
			return list;
		}

		public void Clear()
		{
			foreach (CItemBase item in GetWearTable())
			{
				TakeOff(item);
			}
			ClearSpareWeapon();
		}

		// sign 1 adds the item's base attributes to the owner, -1 takes them away.
		private void ApplyAttributes(CItemBase item, float sign)
		{
			Player owner = m_cFolder.Owner;
			if (owner == null || owner.m_cModAttribute == null || item.DynamicData == null)
			{
				return;
			}
			foreach (KeyValuePair<ATTRIBUTE_TYPE, float> kv in item.DynamicData.ITEM_ATTRIBUTES_MAP)
			{
				owner.m_cModAttribute.UpdateAttributeNum(kv.Key, kv.Value * sign, false);
			}
		}
	}

	private Player m_cOwner;
	private Dictionary<ulong, CItemBase> m_mapItems = new Dictionary<ulong, CItemBase>();
	public WearOperation WearOperate;

	public ItemFolderContainer(Player owner)
	{
		m_cOwner = owner;
		WearOperate = new WearOperation(this);
	}

	public Player Owner
	{
		get { return m_cOwner; }
	}

	/// <summary>
	/// Every item in the bag by instance id (the bag's own table).
	/// </summary>
	public Dictionary<ulong, CItemBase> FolderData()
	{
		return m_mapItems;
	}

	/// <summary>
	/// Puts an item in the bag; false when an item with that id is there already.
	/// </summary>
	public bool AddItem(CItemBase item)
	{
		if (item == null || m_mapItems.ContainsKey(item.ID))
		{
			return false;
		}
		m_mapItems.Add(item.ID, item);
		return true;
	}

	/// <summary>
	/// Takes an item out of the bag, taking it off first when it is worn.
	/// </summary>
	public bool RemoveItem(ulong id)
	{
		CItemBase item;
		if (!m_mapItems.TryGetValue(id, out item))
		{
			return false;
		}
		WearOperate.TakeOff(item);
		return m_mapItems.Remove(id);
	}

	/// <summary>
	/// The item with that instance id as T; null when it is not in the bag or not a T.
	/// </summary>
	public T GetFolderItem<T>(ulong id) where T : CItemBase
	{
		CItemBase item;
		if (m_mapItems.TryGetValue(id, out item))
		{
			return item as T;
		}
		return null;
	}

	/// <summary>
	/// How many items of one kind (static id) the bag holds.
	/// </summary>
	public int GetItemCount(ulong staticId)
	{
		int count = 0;
		foreach (CItemBase item in m_mapItems.Values)
		{
			if (item.ITEM_STATIC_ID == staticId)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// The items of one item kind (ItemCfgType as the item's type id); false when there are none.
	/// </summary>
	public bool TryGetItemsData(ItemCfgType type, out Dictionary<ulong, CItemBase> items)
	{
		items = new Dictionary<ulong, CItemBase>();
		foreach (KeyValuePair<ulong, CItemBase> kv in m_mapItems)
		{
			if (kv.Value.TYPE_ID == (int)type)
			{
				items.Add(kv.Key, kv.Value);
			}
		}
		return items.Count > 0;
	}

	/// <summary>
	/// The equipment of one equipment kind; false when there is none.
	/// </summary>
	public bool TryGetEquipData(EquipCfgType type, out Dictionary<ulong, CItemBase> items)
	{
		items = new Dictionary<ulong, CItemBase>();
		foreach (KeyValuePair<ulong, CItemBase> kv in m_mapItems)
		{
			if (kv.Value.TYPE_ID == (int)ItemCfgType.ITCT_EQUIP && kv.Value.CHILD_TYPE_ID == (int)type)
			{
				items.Add(kv.Key, kv.Value);
			}
		}
		return items.Count > 0;
	}

	/// <summary>
	/// The enchanting crystals in the bag; false when there are none.
	/// </summary>
	public bool TryGetAmuletData(out Dictionary<ulong, ItemMagicFigure> items)
	{
		items = new Dictionary<ulong, ItemMagicFigure>();
		foreach (KeyValuePair<ulong, CItemBase> kv in m_mapItems)
		{
			ItemMagicFigure figure = kv.Value as ItemMagicFigure;
			if (figure != null)
			{
				items.Add(kv.Key, figure);
			}
		}
		return items.Count > 0;
	}

	public void Clear()
	{
		WearOperate.Clear();
		m_mapItems.Clear();
	}
}
