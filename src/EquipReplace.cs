/*
 * Dresses a role's model (the display puppet) in what the player wears: each worn item's model
 * (ITEM_RES_PREB of its kind) hangs under the role's body as a child named after its wear
 * position. ReGenerate rebuilds only the positions whose item changed, ReGenerateAll rebuilds
 * every position and ReGenerateWeapon only the weapon.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipReplace
{
	public const string PART_PREFIX = "Equip_";

	private Role m_cRole;
	// The item shown at each position and its model.
	private Dictionary<RoleWearEquipPos, ulong> m_mapShownItem = new Dictionary<RoleWearEquipPos, ulong>();
	private Dictionary<RoleWearEquipPos, GameObject> m_mapPart = new Dictionary<RoleWearEquipPos, GameObject>();

	public EquipReplace(Role role)
	{
		m_cRole = role;
	}

	public void ReGenerate()
	{
		Generate(false, false);
	}

	public void ReGenerateAll()
	{
		Generate(true, false);
	}

	public void ReGenerateWeapon()
	{
		Generate(true, true);
	}

	private void Generate(bool bForce, bool bWeaponOnly)
	{
		if (m_cRole == null || m_cRole.roleGameObject == null || m_cRole.roleGameObject.RoleBody == null)
		{
			return;
		}
		Player player = Player.Instance;
		ItemFolderContainer folder = (player != null) ? player.ItemFolder : null;
		for (RoleWearEquipPos pos = RoleWearEquipPos.WEAR_CLOTHES; pos < RoleWearEquipPos.WEAR_UNKNOWN; pos++)
		{
			if (bWeaponOnly && pos != RoleWearEquipPos.WEAR_WEAPON)
			{
				continue;
			}
			CItemBase item = (folder != null) ? folder.WearOperate[pos] : null;
			ulong id = (item != null) ? item.ID : 0;
			ulong shown;
			m_mapShownItem.TryGetValue(pos, out shown);
			if (!bForce && shown == id && (id == 0 || m_mapPart.ContainsKey(pos)))
			{
				continue;
			}
			RemovePart(pos);
			m_mapShownItem[pos] = id;
			if (item != null)
			{
				AddPart(pos, item);
			}
		}
	}

	private void RemovePart(RoleWearEquipPos pos)
	{
		GameObject part;
		if (m_mapPart.TryGetValue(pos, out part))
		{
			if (part != null)
			{
				Object.Destroy(part);
			}
			m_mapPart.Remove(pos);
		}
	}

	private void AddPart(RoleWearEquipPos pos, CItemBase item)
	{
		string path = (item.DynamicData != null) ? item.DynamicData.ITEM_RES_PREB : null;
		if (string.IsNullOrEmpty(path))
		{
			return;
		}
		GameObject prefab = ResourceLoader.Load(path, typeof(GameObject)) as GameObject;
		if (prefab == null)
		{
			return;
		}
		GameObject part = Object.Instantiate(prefab) as GameObject;
		Transform body = m_cRole.roleGameObject.RoleBody.transform;
		part.name = PART_PREFIX + pos.ToString();
		part.layer = body.gameObject.layer;
		part.transform.parent = body;
		part.transform.localPosition = Vector3.zero;
		part.transform.localRotation = Quaternion.identity;
		m_mapPart[pos] = part;
	}
}
