/*
 * The buff module of a role: the buffs on it, each from the buff table. Adding a buff makes its
 * attribute change (attack, defence, max HP, speed ...) or heals/harms at once; the change is
 * undone when the buff is removed or its time runs out. Adding a buff the role has restarts its
 * time. GetValue sums the values of the buffs of one kind (the states ask for DIZZY, FROZEN ...).
 */
using UnityEngine;
using System.Collections.Generic;

public class ModBuffProperty : Module
{
	private List<Buff> m_lstBuff = new List<Buff>();

	public ModBuffProperty(Role role) : base(role)
	{
		ModType = MODULE_TYPE.MT_BUFF;
	}

	public List<Buff> Buffs
	{
		get { return m_lstBuff; }
	}

	public bool ContainBuff(int id)
	{
		return FindBuff(id) != null;
	}

	private Buff FindBuff(int id)
	{
		for (int i = 0; i < m_lstBuff.Count; i++)
		{
			if (m_lstBuff[i].ID == id)
				return m_lstBuff[i];
		}
		return null;
	}

	/// <summary>
	/// Gives the role buff id; false when the table does not know it or the role is dead.
	/// </summary>
	public bool AddBuff(int id)
	{
		if (m_cRole == null || m_cRole.IsDead())
			return false;
		Buff old = FindBuff(id);
		if (old != null)
		{
			old.StartTime = GameTime.time;
			return true;
		}
		Buff b = Singleton<BuffData>.GetInstance().GetBuff(id);
		if (b == null)
			return false;
		b.StartTime = GameTime.time;
		Apply(b);
		m_lstBuff.Add(b);
		return true;
	}

	public bool DelBuff(int id)
	{
		Buff b = FindBuff(id);
		if (b == null)
			return false;
		Unapply(b);
		m_lstBuff.Remove(b);
		return true;
	}

	public void ClearBuff()
	{
		for (int i = m_lstBuff.Count - 1; i >= 0; i--)
			Unapply(m_lstBuff[i]);
		m_lstBuff.Clear();
	}

	public float GetValue(BUFF_VALUE_TYPE type)
	{
		float sum = 0f;
		for (int i = 0; i < m_lstBuff.Count; i++)
		{
			if (m_lstBuff[i].ValueType == type)
				sum += m_lstBuff[i].Value;
		}
		return sum;
	}

	public override void Process()
	{
		float now = GameTime.time;
		for (int i = m_lstBuff.Count - 1; i >= 0; i--)
		{
			if (m_lstBuff[i].IsOver(now))
			{
				Unapply(m_lstBuff[i]);
				m_lstBuff.RemoveAt(i);
			}
		}
	}

	public override void Reset()
	{
		ClearBuff();
	}

	private ModAttribute Att
	{
		get { return m_cRole.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute; }
	}

	/// <summary>
	/// The attribute a buff kind changes and the sign of the change; ATT_NONE for kinds that are
	/// only states (read through GetValue).
	/// </summary>
	private static ATTRIBUTE_TYPE GetTarget(BUFF_VALUE_TYPE type, out float sign, out bool percent)
	{
		sign = 1f;
		percent = false;
		switch (type)
		{
			case BUFF_VALUE_TYPE.ADD_MAX_HP: return ATTRIBUTE_TYPE.ATT_MAXHP;
			case BUFF_VALUE_TYPE.DEL_MAX_HP: sign = -1f; return ATTRIBUTE_TYPE.ATT_MAXHP;
			case BUFF_VALUE_TYPE.ADD_MAX_HP_PER: percent = true; return ATTRIBUTE_TYPE.ATT_MAXHP;
			case BUFF_VALUE_TYPE.DEL_MAX_HP_PER: sign = -1f; percent = true; return ATTRIBUTE_TYPE.ATT_MAXHP;
			case BUFF_VALUE_TYPE.ADD_MAX_MP: return ATTRIBUTE_TYPE.ATT_MAXMP;
			case BUFF_VALUE_TYPE.DEL_MAX_MP: sign = -1f; return ATTRIBUTE_TYPE.ATT_MAXMP;
			case BUFF_VALUE_TYPE.ADD_ATTACK: return ATTRIBUTE_TYPE.ATT_PHY_ATK;
			case BUFF_VALUE_TYPE.DEL_ATTACK: sign = -1f; return ATTRIBUTE_TYPE.ATT_PHY_ATK;
			case BUFF_VALUE_TYPE.ADD_ATTACK_PER: percent = true; return ATTRIBUTE_TYPE.ATT_PHY_ATK;
			case BUFF_VALUE_TYPE.DEL_ATTACK_PER: sign = -1f; percent = true; return ATTRIBUTE_TYPE.ATT_PHY_ATK;
			case BUFF_VALUE_TYPE.ADD_MATTACK: return ATTRIBUTE_TYPE.ATT_MAG_ATK;
			case BUFF_VALUE_TYPE.DEL_MATTACK: sign = -1f; return ATTRIBUTE_TYPE.ATT_MAG_ATK;
			case BUFF_VALUE_TYPE.ADD_MATTACK_PER: percent = true; return ATTRIBUTE_TYPE.ATT_MAG_ATK;
			case BUFF_VALUE_TYPE.DEL_MATTACK_PER: sign = -1f; percent = true; return ATTRIBUTE_TYPE.ATT_MAG_ATK;
			case BUFF_VALUE_TYPE.ADD_DEF: return ATTRIBUTE_TYPE.ATT_PHY_DEF;
			case BUFF_VALUE_TYPE.DEL_DEF: sign = -1f; return ATTRIBUTE_TYPE.ATT_PHY_DEF;
			case BUFF_VALUE_TYPE.ADD_DEF_PER: percent = true; return ATTRIBUTE_TYPE.ATT_PHY_DEF;
			case BUFF_VALUE_TYPE.DEL_DEF_PER: sign = -1f; percent = true; return ATTRIBUTE_TYPE.ATT_PHY_DEF;
			case BUFF_VALUE_TYPE.ADD_MDEF: return ATTRIBUTE_TYPE.ATT_MAG_DEF;
			case BUFF_VALUE_TYPE.DEL_MDEF: sign = -1f; return ATTRIBUTE_TYPE.ATT_MAG_DEF;
			case BUFF_VALUE_TYPE.ADD_MDEF_PER: percent = true; return ATTRIBUTE_TYPE.ATT_MAG_DEF;
			case BUFF_VALUE_TYPE.DEL_MDEF_PER: sign = -1f; percent = true; return ATTRIBUTE_TYPE.ATT_MAG_DEF;
			case BUFF_VALUE_TYPE.DEL_WALK_SPEED: sign = -1f; percent = true; return ATTRIBUTE_TYPE.ATT_MOVESPEED;
			case BUFF_VALUE_TYPE.CRITICAL_HIT: return ATTRIBUTE_TYPE.ATT_CRITCHANCE;
		}
		return ATTRIBUTE_TYPE.ATT_NONE;
	}

	private void Apply(Buff b)
	{
		ModAttribute att = Att;
		if (att == null)
			return;
		switch (b.ValueType)
		{
			case BUFF_VALUE_TYPE.ADD_HP: att.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_HP, b.Value); return;
			case BUFF_VALUE_TYPE.DEL_HP: att.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_HP, -b.Value); return;
			case BUFF_VALUE_TYPE.ADD_HP_PER: att.UpdateAttributePercent(ATTRIBUTE_TYPE.ATT_HP, b.Value); return;
			case BUFF_VALUE_TYPE.DEL_HP_PER: att.UpdateAttributePercent(ATTRIBUTE_TYPE.ATT_HP, -b.Value); return;
			case BUFF_VALUE_TYPE.ADD_MP: att.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_MP, b.Value); return;
			case BUFF_VALUE_TYPE.DEL_MP: att.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_MP, -b.Value); return;
			case BUFF_VALUE_TYPE.INVINCIBLE: m_cRole.Invincible = true; return;
		}
		float sign;
		bool percent;
		ATTRIBUTE_TYPE target = GetTarget(b.ValueType, out sign, out percent);
		if (target == ATTRIBUTE_TYPE.ATT_NONE)
			return;
		float change = sign * (percent ? att.GetAttributeValue(target) * b.Value : b.Value);
		b.AppliedValue = change;
		att.UpdateAttributeNum(target, change);
	}

	private void Unapply(Buff b)
	{
		if (b.ValueType == BUFF_VALUE_TYPE.INVINCIBLE)
		{
			m_cRole.Invincible = false;
			return;
		}
		ModAttribute att = Att;
		if (att == null || b.AppliedValue == 0f)
			return;
		float sign;
		bool percent;
		ATTRIBUTE_TYPE target = GetTarget(b.ValueType, out sign, out percent);
		if (target != ATTRIBUTE_TYPE.ATT_NONE)
			att.UpdateAttributeNum(target, -b.AppliedValue);
		b.AppliedValue = 0f;
	}
}
