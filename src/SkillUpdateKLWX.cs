/*
 * An ally-targeted skill that Update drives as a state machine. It plays an animation and spawns
 * an effect at the caster, and after 1.5 time units from the shoot start it binds an effect to a
 * named bone on every ally the role manager returns and adds a buff to each ally that has a buff
 * module. Once the animation ends, two more calls pass before Update returns false. Configuration
 * comes from Read or TextRead and is copied by Clone, while Init clears per-cast state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

//-----------------------------------------------------------------
//  ¼¼ÄÜ - ÎÞÏÞÊ¥Óù
//-----------------------------------------------------------------
public class SkillUpdateKLWX : CSkillBase
{
	const short SKILL_VALUE_COUNT = 1;

	/// <summary>
	/// Update's switch has no case for SKILL_STATUS_NONE, so at that value it only returns true.
	/// </summary>
	const short SKILL_STATUS_NONE = 0; // ¼¼ÄÜ½øÈë
	const short SKILL_STATUS_BEGIN = 1; // ¿ªÊ¼ÊÍ·Å¼¼ÄÜ
	const short SKILL_STATUS_SHOOT_BEGIN = 2; // ÊÍ·Å¼¼ÄÜ
	const short SKILL_STATUS_SHOOT_MIDDLE = 3; // ÊÍ·Å¼¼ÄÜ
	const short SKILL_STATUS_SHOOT_END = 4; // ¼¼ÄÜ½áÊø
	const short SKILL_STATUS_SHOOT_END_END = 5; // ¼¼ÄÜ½áÊøµÈ´ýÍË³ö
	const short SKILL_STATUS_END = 6; // ¼¼ÄÜµÈ´ýÍË³ö

	int m_iAnimation;           // ¶¯»­
	int m_iEffectId;            // ÅÉÉúÎïÌØÐ§
	int m_iMonsterEffectId;         // ÅÉÉúÎïÌØÐ§
	string  m_strMonsterEffectPart; // ÅÉÉúÎïÌØÐ§ÈÎÇÐµã
	int m_iBuffId;				// buffµÄid
	/// <summary>
	/// Guards the one-time effect-and-buff pass in the middle state; Init clears it.
	/// </summary>
	bool m_bIsBuff;				//ÊÇ·ñÎªÒÑ¸½¼ÓµÚÒ»·¶Î§buff
	/// <summary>
	/// Ids of the effects bound to allies in this cast; Init clears them and Update only appends to
	/// them.
	/// </summary>
	List<int> m_lstNowEffectId = new List<int>();

	public SkillUpdateKLWX()
	{
		m_sTargetType = (short)CSkillInfo.SKILL_TARGET_TYPE.STT_ALLY;
		m_sRangeType = (short)CSkillInfo.SKILL_RANGE_TYPE.SRT_SPHERE;	//ÄÚ°üÇò
		m_sStopAnimateState = (short)Role.ANIM_STATE.ANIM_CROUCH;
	}

	/// <summary>
	/// Copies configuration; m_bIsBuff and the bound-effect ids are per-cast and are reset by Init.
	/// </summary>
	public SkillUpdateKLWX(SkillUpdateKLWX sukl)
		: base(sukl)
	{
		m_iAnimation = sukl.m_iAnimation;
		m_iEffectId = sukl.m_iEffectId;
		m_iMonsterEffectId = sukl.m_iMonsterEffectId;
		m_strMonsterEffectPart = sukl.m_strMonsterEffectPart;
		m_iBuffId = sukl.m_iBuffId;
	}

	/// <summary>
	/// Preloads the base resources, then the caster effect, then the bound effect, skipping any
	/// lookup that returns null.
	/// </summary>
	public override KeyValuePair<string, Type>[] GetRes()
	{
		List<KeyValuePair<string, Type>> lstResPath = new List<KeyValuePair<string, Type>>();
		if (base.GetRes() != null)
		{
			lstResPath.AddRange(base.GetRes());
		}

		KeyValuePair<string, Type>[] res = UtilityRoleResource.GetEffectResPath(m_iEffectId);
		if (res != null)
		{
			lstResPath.AddRange(res);
		}

		KeyValuePair<string, Type>[] monsterRes = UtilityRoleResource.GetEffectResPath(m_iMonsterEffectId);
		if (monsterRes != null)
		{
			lstResPath.AddRange(monsterRes);
		}

		return lstResPath.ToArray();
	}

	public override CSkillBase Clone()
	{
		SkillUpdateKLWX newSkill = new SkillUpdateKLWX(this);
		return newSkill;
	}

	public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
	{
		base.Init(sourceRole, targetRole, targetPos);
		m_lstNowEffectId.Clear();
		m_bIsBuff = false;
	}
	/// <summary>
	/// Order must match Read and TextRead: animation, caster effect, bound effect, bone name, buff.
	/// </summary>
	public override void Write(CSerializer cs)
	{
		base.Write(cs);
		cs.Write(m_iAnimation);
		cs.Write(m_iEffectId);
		cs.Write(m_iMonsterEffectId);
		cs.Write(m_strMonsterEffectPart);
		cs.Write(m_iBuffId);
	}

	public override void Read(CSerializer cs)
	{
		base.Read(cs);
		m_iAnimation = cs.ReadInt32();
		m_iEffectId = cs.ReadInt32();
		m_iMonsterEffectId = cs.ReadInt32();
		m_strMonsterEffectPart = cs.ReadStr();
		m_iBuffId = cs.ReadInt32();
	}

	/// <summary>
	/// Consumes five tokens after the base class's and leaves index just past them.
	/// </summary>
	public override void TextRead(List<string> infoList, ref int index)
	{
		base.TextRead(infoList, ref index);
		m_iAnimation = System.Convert.ToInt32(infoList[index++]);
		m_iEffectId = System.Convert.ToInt32(infoList[index++]);
		m_iMonsterEffectId = System.Convert.ToInt32(infoList[index++]);
		m_strMonsterEffectPart = infoList[index++];
		m_iBuffId = System.Convert.ToInt32(infoList[index++]);

	}

	public override void Destory()
	{
		base.Destory();
	}

	public override bool Update()
	{
		if (!base.Update())
		{
			return false;
		}

		ModAnimation modAni = m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
		switch (m_sUpdateStatus)
		{
			// The animation and the caster effect start here, and the timer starts one call later
			// in SHOOT_BEGIN.
			case SKILL_STATUS_BEGIN:
				modAni.PlayAnimation((ACTION_INDEX)m_iAnimation);
				SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
				++m_sUpdateStatus;
				break;
			case SKILL_STATUS_SHOOT_BEGIN:
				m_fCreateTime = GameTime.time;
				++m_sUpdateStatus;
				break;
			case SKILL_STATUS_SHOOT_MIDDLE:
				List<Role> allys = SceneManager.RoleMan.GetAllyRole(m_cSourceRole);
				// The fixed 1.5 delay counts from m_fCreateTime: a start at 10.0 triggers the pass
				// on the first call at or after 11.5, and the flag together with the status
				// increment make it run only once.
				if (GameTime.time - m_fCreateTime >= 1.5  && !m_bIsBuff)
				{
					m_bIsBuff = true;
					foreach (Role role in allys)
					{
						// The bone result is dereferenced directly, so every ally must have a bone
						// named m_strMonsterEffectPart.
						GameObject bindObj = GetMeshObjByBone(role, m_strMonsterEffectPart).gameObject;
						m_lstNowEffectId.Add(SingletonMono<EffectManager>.GetInstance().AddEffectBind(m_iMonsterEffectId, bindObj));
						ModBuffProperty modBuff = role.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty;
						if (modBuff != null)
						{
							modBuff.AddBuff(m_iBuffId);
						}
					}
					++m_sUpdateStatus;
				}
				break;
			case SKILL_STATUS_SHOOT_END:
				// Waits for the animation to finish, and then two more calls end the skill.
				if (!modAni.IsPlaying((ACTION_INDEX)m_iAnimation))
				{
					++m_sUpdateStatus;
				}
				break;
			case SKILL_STATUS_SHOOT_END_END:
				++m_sUpdateStatus;
				break;
			case SKILL_STATUS_END:
				return false;
		}
		return true;
	}
}
