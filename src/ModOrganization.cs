/*
 * The side a role is on (player, monster, NPC) and who its enemies are. The hatred table
 * (HatedOrgInfo: how much each role type hates each side) decides when it has a row for the
 * role's type: a side it hates (value > 0) is an enemy. Without a row, roles of different sides
 * are enemies, except that NPCs are nobody's enemy.
 */
using UnityEngine;

public class ModOrganization : Module
{
	/// <summary>
	/// Side names used by older code.
	/// </summary>
	public class ORG_TYPE
	{
		public const global::ORG_TYPE OT_NONE = (global::ORG_TYPE)(-1);
		public const global::ORG_TYPE OT_PLAYER = global::ORG_TYPE.OT_PLAYER;
		public const global::ORG_TYPE OT_MONSTER = global::ORG_TYPE.OT_MONSTER;
		public const global::ORG_TYPE OT_NEUTRAL = global::ORG_TYPE.OT_NPC;
	}

	public global::ORG_TYPE OrgType = global::ORG_TYPE.OT_MONSTER;

	public ModOrganization(Role role) : base(role)
	{
		ModType = MODULE_TYPE.MT_ORGANIZATION;
		if (role != null)
		{
			switch (role._roleType)
			{
				case ROLE_TYPE.RT_PLAYER:
				case ROLE_TYPE.RT_COMRADE:
				case ROLE_TYPE.RT_PET:
					OrgType = global::ORG_TYPE.OT_PLAYER;
					break;
				case ROLE_TYPE.RT_NPC:
					OrgType = global::ORG_TYPE.OT_NPC;
					break;
				default:
					OrgType = global::ORG_TYPE.OT_MONSTER;
					break;
			}
		}
	}

	public static global::ORG_TYPE GetOrgType(Role role)
	{
		if (role == null)
			return ORG_TYPE.OT_NONE;
		ModOrganization org = role.GetModule(MODULE_TYPE.MT_ORGANIZATION) as ModOrganization;
		return org != null ? org.OrgType : ORG_TYPE.OT_NONE;
	}

	public bool IsEnmity(Role other)
	{
		if (other == null || other == m_cRole)
			return false;
		global::ORG_TYPE otherOrg = GetOrgType(other);
		if (otherOrg == ORG_TYPE.OT_NONE)
			return false;
		float hate = Singleton<HatedOrgInfo>.GetInstance().GetRoleOrgHateValue((int)m_cRole._roleType, otherOrg);
		if (hate >= 0f)
			return hate > 0f;
		if (OrgType == global::ORG_TYPE.OT_NPC || otherOrg == global::ORG_TYPE.OT_NPC)
			return false;
		return OrgType != otherOrg;
	}

	/// <summary>
	/// Whether the side of other is an enemy of this role.
	/// </summary>
	public bool IsEnmity(ModOrganization other)
	{
		if (other == null)
			return false;
		if (other.m_cRole != null)
			return IsEnmity(other.m_cRole);
		if (OrgType == global::ORG_TYPE.OT_NPC || other.OrgType == global::ORG_TYPE.OT_NPC)
			return false;
		return OrgType != other.OrgType;
	}

	public bool IsAlly(Role other)
	{
		if (other == null)
			return false;
		return other == m_cRole || GetOrgType(other) == OrgType;
	}
}
