/*
 * Runs one skill created from the event through the skill manager. The state stays active until
 * the skill reports it can change state. For player skills it marks itself free once IsBack is
 * true. Destruction disposes a skill that has not yet reached its change point.
 */
using UnityEngine;


public class ControlStateSkill : ControlStateBase
{
    CSkillBase m_cSkill;

	public ControlStateSkill(Role role, CharacterController control, ModControlMFS mcm) 
	: base(role, control, mcm, CONTROL_STATE.SKILL) {

	}

	public override bool Update()
	{
		if (!base.Update())
		{
			return false;
		}

        if (m_cSkill == null)
        {
            return false;
        }
        // Once the skill allows a state change, Update returns false even if the skill is still
        // running.
        if(m_cSkill.CanChangeState())
        {
            return false;
        }
        if(m_cSkill is SkillPlayer)
        {
            if(((SkillPlayer)m_cSkill).IsBack())
            {
                IsFree = true;
            }
        }

		return true;
	}

	public override bool OnEnter (ControlEventBase ceb)
	{
        base.OnEnter(ceb);

        ControlEventSkill skillEvent = ceb as ControlEventSkill;
		
        m_cSkill = CSkillManager.Instance.CreateSkill(skillEvent.SkillId, m_cRole, skillEvent.TargetRole, skillEvent.TargetPos);
        if (m_cSkill == null)
        {
            return false;
        }
        if(m_cRole._roleType == ROLE_TYPE.RT_PLAYER)
        {
            Player.Instance.weaponManager.CloseWeapon();
        }

		return true;
	}

	public override void OnExit()
	{
        base.OnExit();
		m_cControlMfs.ChangeStateToIdle();
	}

    public override bool Destory()
    {
        base.Destory();

        // Only a skill that has not reached its change point is destroyed; the reference is
        // cleared either way.
        if (m_cSkill != null && !m_cSkill.CanChangeState())
        {
            CSkillManager.Instance.DestorySkill(m_cSkill);
        }
        m_cSkill = null;

        return true;
    }
}
