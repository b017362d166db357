/*
 * A role's hit reaction. The hit's rule (ControlEventHurt.hutData, else the common rule 1 for
 * attack id 0 of HurtRuleData) turns the reaction the hit asks for (FightInfo.hurtBev, a
 * RoleHurtBevType) into a row of HurtBevData (the rule's HurtBevID when it lists none for that
 * type); RoleHurtBevFactory makes the reaction of the row's type, which reads the row, and the
 * push-type reactions (back, down, fly, stand) take their force and clip from AttackEffectData
 * (rule, asked type, the role's HURT_STATE). Without a rule, a row or an effect row, the hit's
 * own force chooses the reaction (RoleHurtPhysics). The state lasts while the reaction runs and
 * then goes back to idle; a new hit while hurt starts a new reaction.
 */
using UnityEngine;

public class ControlStateHurt : ControlStateBase
{
	/// <summary>
	/// The hit rule used when the event brings none.
	/// </summary>
	public const int DEFAULT_HURT_RULE = 1;

	private RoleHurtBev m_cHurtBev;

	public ControlStateHurt(Role role, CharacterController control, ModControlMFS mcm)
		: base(role, control, mcm, CONTROL_STATE.HURT)
	{
	}

	public RoleHurtBev HurtBev
	{
		get { return m_cHurtBev; }
	}

	public override bool Update()
	{
		if (!base.Update())
		{
			return false;
		}
		if (m_cHurtBev == null)
		{
			return false;
		}
		return m_cHurtBev.Update();
	}

	public override bool OnEnter(ControlEventBase ceb)
	{
		ControlEventHurt hurt = ceb as ControlEventHurt;
		if (hurt == null || hurt.Info == null)
		{
			return false;
		}
		RoleHurtBev bev = CreateHurtBev(hurt);
		if (bev == null)
		{
			return false;
		}
		base.OnEnter(ceb);
		StopHurtBev();
		m_cHurtBev = bev;
		return true;
	}

	public override void OnExit()
	{
		base.OnExit();
		StopHurtBev();
		m_cControlMfs.ChangeStateToIdle();
	}

	public override bool Destory()
	{
		base.Destory();
		StopHurtBev();
		return true;
	}

	private void StopHurtBev()
	{
		if (m_cHurtBev != null)
		{
			m_cHurtBev.Quit();
			m_cHurtBev = null;
		}
	}

	private RoleHurtBev CreateHurtBev(ControlEventHurt hurt)
	{
		FightInfo info = hurt.Info;
		int asked = info.hurtBev;
		HurtRuleData.Data rule = hurt.hutData != null ? hurt.hutData : Singleton<HurtRuleData>.GetInstance().GetData(DEFAULT_HURT_RULE, 0);
		HurtBevData.Data row = null;
		if (rule != null)
		{
			int rowId;
			if (!rule.HurtChangeRule.TryGetValue(asked, out rowId))
			{
				rowId = rule.HurtBevID;
			}
			row = Singleton<HurtBevData>.GetInstance().GetData(rowId);
		}

		RoleHurtBev bev = row != null ? Singleton<RoleHurtBevFactory>.GetInstance().GetHurtBev(row.Type) : null;
		if (bev != null)
		{
			int index = 0;
			bev.ReadData(row.StrData, ref index);
			bev.SetActor(m_cRole);
			bev.AttackSourcePoint = info.attackPoint;
			bev.Reset();
			if (row.Type == RoleHurtBevType.BACK || row.Type == RoleHurtBevType.DOWN || row.Type == RoleHurtBevType.FLY || row.Type == RoleHurtBevType.STAND)
			{
				HURT_STATE state = m_cControl != null && !m_cControl.isGrounded ? HURT_STATE.AIR : HURT_STATE.NORMAL;
				RoleAttackBevData effect = Singleton<AttackEffectData>.GetInstance().GetData(rule.ID / 100, asked, (int)state);
				if (effect != null)
				{
					bev.GetData(effect, info);
					return bev;
				}
				if (row.Type == RoleHurtBevType.STAND)
				{
					((RoleHurtStand)bev).SetValue(1700);
					return bev;
				}
				bev = null;
			}
			else
			{
				return bev;
			}
		}

		RoleHurtPhysics physics = new RoleHurtPhysics();
		physics.SetActor(m_cRole);
		physics.AttackSourcePoint = info.attackPoint;
		physics.SetBev(info);
		return physics;
	}
}
