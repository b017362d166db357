/*
 * A role's weapon attack: runs an AttackNormalWeaponCombo over the combo steps of one attack
 * animation of the role's attack table, so each step plays its clip and opens its hit windows
 * (the hits reach the targets through ModColliderProperty and ModFight). The table is the
 * monster's own (its spawn ObjectType, as the AI reads it) or, for the player, the one of its
 * model (RoleModelInfo.AttackTable) that fits the current weapon type. ControlEventAttack.Index
 * picks the attack animation; Count, from 1, plays only that step of it (the AI plays a combo hit
 * by hit), while 0 plays the whole combo. The player draws the weapon for it and goes to the
 * combat idle when it ends; other roles go back to idle. Being replaced (a hit, a forced event)
 * ends the combo at once and closes its hit windows.
 */
using UnityEngine;
using System.Collections.Generic;

public class ControlStateAttack : ControlStateBase
{
	private AttackNormalWeaponCombo m_cCombo;
	private ModFight m_cFight;

	public ControlStateAttack(Role role, CharacterController control, ModControlMFS mcm)
		: base(role, control, mcm, CONTROL_STATE.ATTACK)
	{
		m_cCombo = new AttackNormalWeaponCombo(role);
		m_cFight = role.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;
	}

	/// <summary>
	/// The attack table of role, null when it has none.
	/// </summary>
	public static AttackTableInfo GetAttackTable(Role role)
	{
		AttackTable table = GameData.Instance.attackTable;
		Player player = role as Player;
		if (player == null)
		{
			return table.getAttackInfo(role.SpawnInfo.ObjectType);
		}
		RoleModelInfo model = Singleton<RoleModelData>.GetInstance().GetRoleModelInfo(role.GetMeshIdx());
		if (model == null)
		{
			return null;
		}
		AttackTableInfo first = null;
		foreach (int id in model.AttackTable)
		{
			AttackTableInfo info = table.getAttackInfo(id);
			if (info == null)
			{
				continue;
			}
			if (info.weaponType == player.weaponManager.currentWeaponType)
			{
				return info;
			}
			if (first == null)
			{
				first = info;
			}
		}
		return first;
	}

	public override bool Update()
	{
		if (!base.Update())
		{
			return false;
		}
		if (m_cFight != null)
		{
			m_cFight.IsUsingWeapon = true;
		}
		return m_cCombo.Update();
	}

	public override bool OnEnter(ControlEventBase ceb)
	{
		ControlEventAttack attack = ceb as ControlEventAttack;
		if (attack == null)
		{
			return false;
		}
		AttackTableInfo table = GetAttackTable(m_cRole);
		if (table == null || attack.Index < 0 || attack.Index >= table.AtkAniInfList.Count)
		{
			return false;
		}
		List<AttackAnimationInfo.ComboInfo> steps = table.AtkAniInfList[attack.Index].ComboInfoList;
		if (steps.Count == 0 || attack.Count > steps.Count)
		{
			return false;
		}
		base.OnEnter(ceb);

		AttackAnimationInfo.ComboInfo[] infos = attack.Count > 0 ? new AttackAnimationInfo.ComboInfo[] { steps[attack.Count - 1] } : steps.ToArray();
		Transform target = attack.TargetRole != null ? attack.TargetRole.GetTrans() : null;
		Vector3 dir = attack.Dir != Vector3.zero ? attack.Dir : m_cRole.GetTrans().forward;
		if (m_cFight != null)
		{
			m_cFight.TargetRole = attack.TargetRole;
			m_cFight.IsUsingWeapon = true;
		}
		Player player = m_cRole as Player;
		if (player != null)
		{
			player.weaponManager.OpenWeapon();
		}
		m_cCombo.Quit();
		m_cCombo.Init(infos, target, dir, 0);
		return true;
	}

	public override void OnExit()
	{
		base.OnExit();
		Stop();
		if (m_cRole is Player)
		{
			m_cControlMfs.ChangeState(new ControlEventAttackIdle(false, null, 0, 0f));
		}
		else
		{
			m_cControlMfs.ChangeStateToIdle();
		}
	}

	public override bool Destory()
	{
		base.Destory();
		Stop();
		return true;
	}

	private void Stop()
	{
		m_cCombo.Quit();
		if (m_cFight != null)
		{
			m_cFight.IsUsingWeapon = false;
		}
	}
}
