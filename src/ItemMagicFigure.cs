/*
 * An enchanting crystal (magic figure). Attached to a weapon it is in use, the weapon holds its
 * id and, when asked, the crystal's added attributes go onto the weapon's own data. The crystal
 * stores energy; ClearFigureEnergy empties it when it comes off.
 */
using System.Collections.Generic;

public class ItemMagicFigure : CItemBase
{
	/// <summary>
	/// Instance id of the weapon the crystal is attached to; 0 when it is free.
	/// </summary>
	public ulong WeaponId;
	public float Energy;

	public ItemMagicFigure()
	{
	}

	public ItemMagicFigure(ulong id, ItemPropertyConfig config) : base(id, config)
	{
	}

	/// <summary>
	/// Attaches the crystal to a weapon of the player's bag, taking the weapon's old crystal off
	/// first. With addAttributes the crystal's added attributes are added to the weapon's data.
	/// </summary>
	public bool AttachToWeapon(ulong weaponId, bool addAttributes)
	{
		ItemWeapon weapon = FindWeapon(weaponId);
		if (weapon == null)
		{
			return false;
		}
		if (IS_USED && WeaponId != weaponId)
		{
			ItemWeapon oldWeapon = FindWeapon(WeaponId);
			if (oldWeapon != null && oldWeapon.MagicFigureId == ID)
			{
				oldWeapon.DetachMagicFigure(true);
			}
		}
		if (weapon.HasMagicFigure && weapon.MagicFigureId != ID)
		{
			ItemMagicFigure oldFigure = FindFigure(weapon.MagicFigureId);
			weapon.DetachMagicFigure(true);
			if (oldFigure != null)
			{
				oldFigure.Release();
			}
		}
		weapon.MagicFigureId = ID;
		WeaponId = weaponId;
		IS_USED = true;
		IS_NEW = false;
		if (addAttributes && DynamicData != null)
		{
			foreach (KeyValuePair<ITEM_ADD_ATTRIBUTE, float> kv in DynamicData.ITEM_ADDATTRIBUTES_MAP)
			{
				float value;
				weapon.DynamicData.ITEM_ADDATTRIBUTES_MAP.TryGetValue(kv.Key, out value);
				weapon.DynamicData.ITEM_ADDATTRIBUTES_MAP[kv.Key] = value + kv.Value;
			}
		}
		return true;
	}

	/// <summary>
	/// The crystal is free again (its weapon no longer holds it).
	/// </summary>
	public void Release()
	{
		WeaponId = 0;
		IS_USED = false;
	}

	/// <summary>
	/// Empties the stored energy; a crystal whose weapon no longer holds it is freed with it.
	/// </summary>
	public void ClearFigureEnergy()
	{
		Energy = 0f;
		if (IS_USED)
		{
			ItemWeapon weapon = FindWeapon(WeaponId);
			if (weapon == null || weapon.MagicFigureId != ID)
			{
				Release();
			}
		}
	}

	private static ItemWeapon FindWeapon(ulong id)
	{
		if (id == 0 || Player.Instance == null || Player.Instance.ItemFolder == null)
		{
			return null;
		}
		return Player.Instance.ItemFolder.GetFolderItem<ItemWeapon>(id);
	}

	private static ItemMagicFigure FindFigure(ulong id)
	{
		if (id == 0 || Player.Instance == null || Player.Instance.ItemFolder == null)
		{
			return null;
		}
		return Player.Instance.ItemFolder.GetFolderItem<ItemMagicFigure>(id);
	}
}
