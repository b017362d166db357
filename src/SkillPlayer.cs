/*
 * Base of the player's skills. Besides the CSkillBase lifecycle it keeps two release points: the
 * skill sets m_bCanChangeState once its cast animation is over (the player may then take another
 * state while the skill's effects go on), and IsOutControl once no more than backTime seconds of
 * that animation are left (ControlStateSkill then marks itself free, so the next input can cut
 * in). backTime is read from the skill table after the common cells.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class SkillPlayer : CSkillBase
{
	/// <summary>
	/// Seconds before the end of the cast animation from which the player is free again.
	/// </summary>
	public float backTime;

	public bool m_bCanChangeState;

	public bool IsOutControl;

	public SkillPlayer()
	{
	}

	public SkillPlayer(SkillPlayer sp)
		: base(sp)
	{
		backTime = sp.backTime;
	}

	public override CSkillBase Clone()
	{
		return new SkillPlayer(this);
	}

	public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
	{
		base.Init(sourceRole, targetRole, targetPos);
		m_bCanChangeState = false;
		IsOutControl = false;
	}

	public override void Write(CSerializer cs)
	{
		base.Write(cs);
		cs.Write(backTime);
	}

	public override void Read(CSerializer cs)
	{
		base.Read(cs);
		backTime = cs.ReadFloat();
	}

	public override void TextRead(List<string> infoList, ref int index)
	{
		base.TextRead(infoList, ref index);
		backTime = Convert.ToSingle(infoList[index++]);
	}

	public override bool CanChangeState()
	{
		return m_bCanChangeState || base.CanChangeState();
	}

	/// <summary>
	/// true once the player may cut the skill with another input.
	/// </summary>
	public bool IsBack()
	{
		return IsOutControl || IsEnd;
	}

	/// <summary>
	/// The point the skill aims at: the target role, else the point given to Init, else a point
	/// in front of the caster (Vector3.zero when there is no caster).
	/// </summary>
	public Vector3 GetTargetPos()
	{
		if (m_cTargetRole != null && m_cTargetRole.GetTrans() != null)
		{
			return m_cTargetRole.GetPos();
		}
		if (m_vecTargetPos != Vector3.zero)
		{
			return m_vecTargetPos;
		}
		if (m_cSourceRole != null && m_cSourceRole.GetTrans() != null)
		{
			return m_cSourceRole.GetPos() + m_cSourceRole.GetTrans().forward;
		}
		return Vector3.zero;
	}

	/// <summary>
	/// A FightInfo from the caster with the skill's settings (damage type, hit behaviour, force,
	/// skill id); the skill sets the damage and the hit point.
	/// </summary>
	public FightInfo CreatFightInfo()
	{
		FightInfo fightInfo = new FightInfo();
		fightInfo._role = m_cSourceRole;
		fightInfo._fightType = (FightInfo.FightType)m_sDamageType;
		fightInfo.hurtBev = m_iSkillHitID;
		fightInfo.attackForce = new Vector3(0f, m_fVForce, m_fHForce);
		fightInfo.skillID = m_iID;
		if (m_cSourceRole != null && m_cSourceRole.GetTrans() != null)
		{
			fightInfo.attackPoint = m_cSourceRole.GetPos();
		}
		return fightInfo;
	}
}
