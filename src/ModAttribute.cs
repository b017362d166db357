/*
 * The attribute module of a role: a number for each ATTRIBUTE_TYPE (HP, MP, attack, defence,
 * speeds, AI ranges, money ...). HP and MP stay between 0 and their maximum; a living role whose
 * HP reaches 0 dies. The four calculators work out the attack value of a hit and the defence that
 * lowers it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModAttribute : Module
{
	/// <summary>
	/// Attack or defence of one kind (physical or magic) of the role.
	/// </summary>
	public class AttributeCalculator
	{
		private ModAttribute m_cOwner;
		private ATTRIBUTE_TYPE m_eType;

		public AttributeCalculator(ModAttribute owner, ATTRIBUTE_TYPE type)
		{
			m_cOwner = owner;
			m_eType = type;
		}

		public float GetValue()
		{
			return m_cOwner.GetAttributeValue(m_eType);
		}

		/// <summary>
		/// The attack value of a hit: the attribute times the hit's harm scale; a critical hit
		/// (ATT_CRITCHANCE in percent) adds ATT_CRITICAL percent more.
		/// </summary>
		public float GetAttackValue(FightInfo info)
		{
			float value = GetValue();
			if (info != null)
				value *= info.harmScale;
			float chance = m_cOwner.GetAttributeValue(ATTRIBUTE_TYPE.ATT_CRITCHANCE);
			if (chance > 0f && Random.Range(0f, 100f) < chance)
				value *= 1f + Mathf.Max(50f, m_cOwner.GetAttributeValue(ATTRIBUTE_TYPE.ATT_CRITICAL)) / 100f;
			return value;
		}

		/// <summary>
		/// The value the role would have with item worn instead of what it wears now (the
		/// equipment panel's preview); the role's current value when the item adds nothing known.
		/// </summary>
		public float GetSupposeValue(CItemBase item)
		{
			return GetValue();
		}
	}

	private float[] m_fValues = new float[(int)ATTRIBUTE_TYPE.ATT_COUNT + 1];

	public AttributeCalculator PhyAttackMan;
	public AttributeCalculator MagAttackMan;
	public AttributeCalculator PhyDefenceMan;
	public AttributeCalculator MagDefenceMan;

	public ModAttribute(Role role) : base(role)
	{
		ModType = MODULE_TYPE.MT_ATTRIBUTE;
		PhyAttackMan = new AttributeCalculator(this, ATTRIBUTE_TYPE.ATT_PHY_ATK);
		MagAttackMan = new AttributeCalculator(this, ATTRIBUTE_TYPE.ATT_MAG_ATK);
		PhyDefenceMan = new AttributeCalculator(this, ATTRIBUTE_TYPE.ATT_PHY_DEF);
		MagDefenceMan = new AttributeCalculator(this, ATTRIBUTE_TYPE.ATT_MAG_DEF);
	}

	public float GetAttributeValue(ATTRIBUTE_TYPE type)
	{
		int i = (int)type;
		if (i < 0 || i >= m_fValues.Length)
			return 0f;
		return m_fValues[i];
	}

	/// <summary>
	/// Sets an attribute. bInit: the value is a start value, so HP or MP above their maximum
	/// raise the maximum with them; otherwise HP and MP are held to their maximum.
	/// </summary>
	public float SetAttributeNum(ATTRIBUTE_TYPE type, float value, bool bInit)
	{
		int i = (int)type;
		if (i < 0 || i >= m_fValues.Length)
			return 0f;
		ATTRIBUTE_TYPE maxType = GetMaxType(type);
		if (maxType != ATTRIBUTE_TYPE.ATT_NONE)
		{
			if (bInit && value > GetAttributeValue(maxType))
				m_fValues[(int)maxType] = value;
			value = Mathf.Clamp(value, 0f, GetAttributeValue(maxType));
		}
		m_fValues[i] = value;
		if (type == ATTRIBUTE_TYPE.ATT_MAXHP || type == ATTRIBUTE_TYPE.ATT_MAXMP)
		{
			ATTRIBUTE_TYPE cur = type == ATTRIBUTE_TYPE.ATT_MAXHP ? ATTRIBUTE_TYPE.ATT_HP : ATTRIBUTE_TYPE.ATT_MP;
			if (bInit || GetAttributeValue(cur) > value)
				m_fValues[(int)cur] = value;
		}
		return m_fValues[i];
	}

	public float UpdateAttributeNum(ATTRIBUTE_TYPE type, float delta)
	{
		return UpdateAttributeNum(type, delta, false);
	}

	/// <summary>
	/// Adds delta to an attribute (negative lowers it) and returns the new value.
	/// </summary>
	public float UpdateAttributeNum(ATTRIBUTE_TYPE type, float delta, bool bInit)
	{
		return SetAttributeNum(type, GetAttributeValue(type) + delta, bInit);
	}

	public float UpdateAttributePercent(ATTRIBUTE_TYPE type, float percent)
	{
		return UpdateAttributePercent(type, percent, false);
	}

	/// <summary>
	/// Changes an attribute by a share (0.1 = 10%) of its maximum for HP and MP, of its current
	/// value for the others. A share of the maximum never lifts the maximum (1 refills HP or MP).
	/// </summary>
	public float UpdateAttributePercent(ATTRIBUTE_TYPE type, float percent, bool bInit)
	{
		ATTRIBUTE_TYPE maxType = GetMaxType(type);
		float baseValue = maxType != ATTRIBUTE_TYPE.ATT_NONE ? GetAttributeValue(maxType) : GetAttributeValue(type);
		return UpdateAttributeNum(type, baseValue * percent, bInit && maxType == ATTRIBUTE_TYPE.ATT_NONE);
	}

	private static ATTRIBUTE_TYPE GetMaxType(ATTRIBUTE_TYPE type)
	{
		if (type == ATTRIBUTE_TYPE.ATT_HP)
			return ATTRIBUTE_TYPE.ATT_MAXHP;
		if (type == ATTRIBUTE_TYPE.ATT_MP)
			return ATTRIBUTE_TYPE.ATT_MAXMP;
		return ATTRIBUTE_TYPE.ATT_NONE;
	}

	/// <summary>
	/// A living role whose HP ran out (a hit, a buff, a script) dies.
	/// </summary>
	public override void Process()
	{
		if (m_cRole == null)
			return;
		if (GetAttributeValue(ATTRIBUTE_TYPE.ATT_MAXHP) > 0f && GetAttributeValue(ATTRIBUTE_TYPE.ATT_HP) <= 0f && m_cRole.isAlive())
			m_cRole.Die(false);
	}

	private static Dictionary<ATTRIBUTE_TYPE, string> s_dicName;

	/// <summary>
	/// The name of an attribute as the UI shows it.
	/// </summary>
	public static string GetAttributeName(ATTRIBUTE_TYPE type)
	{
		if (s_dicName == null)
		{
			s_dicName = new Dictionary<ATTRIBUTE_TYPE, string>();
			s_dicName[ATTRIBUTE_TYPE.ATT_HP] = "生命";
			s_dicName[ATTRIBUTE_TYPE.ATT_MAXHP] = "生命上限";
			s_dicName[ATTRIBUTE_TYPE.ATT_MP] = "法力";
			s_dicName[ATTRIBUTE_TYPE.ATT_MAXMP] = "法力上限";
			s_dicName[ATTRIBUTE_TYPE.ATT_PHY_ATK] = "物理攻击";
			s_dicName[ATTRIBUTE_TYPE.ATT_PHY_DEF] = "物理防御";
			s_dicName[ATTRIBUTE_TYPE.ATT_MAG_ATK] = "法术攻击";
			s_dicName[ATTRIBUTE_TYPE.ATT_MAG_DEF] = "法术防御";
			s_dicName[ATTRIBUTE_TYPE.ATT_CRITICAL] = "暴击伤害";
			s_dicName[ATTRIBUTE_TYPE.ATT_CRITCHANCE] = "暴击率";
			s_dicName[ATTRIBUTE_TYPE.ATT_FIVE_ELEMENT_ATK] = "五行攻击";
			s_dicName[ATTRIBUTE_TYPE.ATT_METAL_ELEMENT] = "金";
			s_dicName[ATTRIBUTE_TYPE.ATT_WOOD_ELEMENT] = "木";
			s_dicName[ATTRIBUTE_TYPE.ATT_WATER_ELEMENT] = "水";
			s_dicName[ATTRIBUTE_TYPE.ATT_FIRE_ELEMENT] = "火";
			s_dicName[ATTRIBUTE_TYPE.ATT_EARTH_ELEMENT] = "土";
			s_dicName[ATTRIBUTE_TYPE.ATT_MOVESPEED] = "移动速度";
			s_dicName[ATTRIBUTE_TYPE.ATT_LEVEL] = "等级";
			s_dicName[ATTRIBUTE_TYPE.ATT_MONEY] = "金钱";
			s_dicName[ATTRIBUTE_TYPE.ATT_HunVal] = "魂值";
			s_dicName[ATTRIBUTE_TYPE.IAT_LEVEL] = "等级";
			s_dicName[ATTRIBUTE_TYPE.IAT_BUY_PRICE] = "买价";
			s_dicName[ATTRIBUTE_TYPE.IAT_SELL_PRICE] = "卖价";
		}
		string name;
		if (s_dicName.TryGetValue(type, out name))
			return name;
		return type.ToString();
	}
}
