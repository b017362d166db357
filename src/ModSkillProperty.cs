/*
 * The skill module of a role: the role's skill slots (M_cSkills, with their cool-downs) and the
 * casting of a skill by id. A skill is ready when its cool-down (CSkillBase.CoolTime, in game
 * time) has run out; casting sends the role's MFS controller into the skill state, which creates
 * the skill through CSkillManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModSkillProperty : Module
{
	public const int SKILL_SLOT_COUNT = 8;

	/// <summary>
	/// 技能槽
	/// </summary>
	public SSkillCoolTime[] M_cSkills = new SSkillCoolTime[SKILL_SLOT_COUNT];

	/// <summary>
	/// Cool-downs of the skills cast by id that are in no slot (monster skills).
	/// </summary>
	private Dictionary<int, SSkillCoolTime> m_dicCool = new Dictionary<int, SSkillCoolTime>();

	/// <summary>
	/// Key of the newest learnt skill in the player's "seen" list (the skill badge of the HUD).
	/// </summary>
	public string str = string.Empty;

	public ModSkillProperty(Role role) : base(role)
	{
		ModType = MODULE_TYPE.MT_SKILL;
	}

	/// <summary>
	/// Puts skill id into slot index; false for an unknown skill or slot, or a full slot.
	/// </summary>
	public bool AddSkill(int id, int index)
	{
		if (index < 0 || index >= M_cSkills.Length || M_cSkills[index] != null)
			return false;
		CSkillBase skill = Singleton<CSkillStaticManager>.GetInstance().GetSkill(id);
		if (skill == null)
			return false;
		M_cSkills[index] = new SSkillCoolTime(id, skill.CoolTime);
		str = "Skill" + id;
		return true;
	}

	private SSkillCoolTime GetCool(int id, bool create)
	{
		for (int i = 0; i < M_cSkills.Length; i++)
		{
			if (M_cSkills[i] != null && M_cSkills[i].ID == id)
				return M_cSkills[i];
		}
		SSkillCoolTime cool;
		if (m_dicCool.TryGetValue(id, out cool))
			return cool;
		if (!create)
			return null;
		CSkillBase skill = Singleton<CSkillStaticManager>.GetInstance().GetSkill(id);
		cool = new SSkillCoolTime(id, skill != null ? skill.CoolTime : 0f);
		m_dicCool[id] = cool;
		return cool;
	}

	public bool SkillIsReady(int id)
	{
		SSkillCoolTime cool = GetCool(id, false);
		return cool == null || cool.IsReady(GameTime.time);
	}

	public void ResetCoolDownTime(int id)
	{
		SSkillCoolTime cool = GetCool(id, false);
		if (cool != null)
			cool.Reset();
	}

	/// <summary>
	/// Casts skill id at target / pos: false when it is cooling down or the role cannot change to
	/// the skill state now.
	/// </summary>
	public bool UseSkillById(int id, Role target, Vector3 pos)
	{
		if (m_cRole == null || !m_cRole.isAlive() || !SkillIsReady(id))
			return false;
		bool ok;
		if (m_cRole.modMFS != null)
			ok = m_cRole.modMFS.ChangeState(new ControlEventSkill(false, id, target, pos));
		else
			ok = CSkillManager.Instance.CreateSkill(id, m_cRole, target, pos) != null;
		if (ok)
			GetCool(id, true).Use(GameTime.time);
		return ok;
	}

	public override void Reset()
	{
		for (int i = 0; i < M_cSkills.Length; i++)
		{
			if (M_cSkills[i] != null)
				M_cSkills[i].Reset();
		}
		foreach (SSkillCoolTime cool in m_dicCool.Values)
			cool.Reset();
	}
}
