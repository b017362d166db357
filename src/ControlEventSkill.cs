/*
 * Carries a SKILL command aimed at a target role and a target position. The skill is identified
 * either by a numeric id or by a CSkillBase instance. The four constructors pair each way of
 * identifying the skill with an optional force flag that defaults to false. The id forms leave
 * Skill null, and the instance forms leave SkillId at 0.
 */
using System;
using UnityEngine;

/// <summary>
/// 描述技能对目标的控制
/// </summary>

public class ControlEventSkill : ControlEventBase {
    
    private Int32 m_iSkillId;
    private Role m_cTargetRole;
    private Vector3 m_vecTargetPos;
    /// <summary>
    /// Separate from the base forced flag: it comes only from the explicit force parameter and is
    /// false in the two shorter overloads.
    /// </summary>
    private bool m_bForce;

    /// <summary>
    /// A public field, so callers can assign or replace it after construction.
    /// </summary>
    public CSkillBase Skill;

    public ControlEventSkill(bool Forced, Int32 id, Role targetRole, Vector3 targetPos)
            : base(Forced) {
        m_iInputId = CONTROL_INPUT.SKILL;
        m_iSkillId = id;
        m_cTargetRole = targetRole;
        m_vecTargetPos = targetPos;
        m_bForce = false;
    }

    public ControlEventSkill(bool Forced, CSkillBase skill, Role targetRole, Vector3 targetPos)
        : base(Forced)
    {
        m_iInputId = CONTROL_INPUT.SKILL;
        m_cTargetRole = targetRole;
        m_vecTargetPos = targetPos;
        m_bForce = false;
        Skill = skill;
    }

    public ControlEventSkill(bool Forced, Int32 id, Role targetRole, Vector3 targetPos,bool force)
        : base(Forced)
    {
        m_iInputId = CONTROL_INPUT.SKILL;
        m_iSkillId = id;
        m_cTargetRole = targetRole;
        m_vecTargetPos = targetPos;
        m_bForce = force;
    }

    public ControlEventSkill(bool Forced, CSkillBase skill, Role targetRole, Vector3 targetPos, bool force)
        : base(Forced)
    {
        m_iInputId = CONTROL_INPUT.SKILL;
        m_cTargetRole = targetRole;
        m_vecTargetPos = targetPos;
        m_bForce = force;
        Skill = skill;
    }

    public Int32 SkillId {
        get {
            return m_iSkillId;
        }
    }

    public Role TargetRole {
        get {
            return m_cTargetRole; 
        }
    }

    public Vector3 TargetPos {
        get {
            return m_vecTargetPos;
        }
    }

	public bool Force {
		get {
			return m_bForce;
		}
	}
}
