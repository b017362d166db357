/*
 * The hit-test part of an effect (EffectBase.ColliderProperty): a skill arms it with Start and
 * disarms it with Stop. While armed, every role whose collider meets the effect's collider is
 * reported once to the skill's callback (arg: the effect's instance id, arg1: the role's
 * Collider); after DependOn the roles are reported again every frame they stay inside. Armed with
 * a FightInfo, the part also hurts each enemy of the fight info's source once, through the role's
 * fight module, with the hit action given to Start (an ACTION_INDEX value; 0 none). Roles already
 * inside when the part is armed count as met. Calling Start again while armed only changes the
 * fight info and the action; the roles already hit are not hit again until Stop.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;
using NS_RoleBaseFun;

public class EffectColliderProperty : MonoBehaviour
{
	public delegate void ColliderCallBack(object arg, object arg1);

	ColliderCallBack m_cCallBack;
	FightInfo m_cFightInfo;
	int m_iHitAction;
	bool m_bWork;
	bool m_bDependOn;
	List<Role> m_lstHitRole = new List<Role>();

	public void SetCallBack(ColliderCallBack callBack)
	{
		m_cCallBack = callBack;
	}

	/// <summary>
	/// Arms the part: with no fight info it only reports to the callback.
	/// </summary>
	public void Start(FightInfo fightInfo = null, int hitAction = 0)
	{
		if (!m_bWork)
		{
			m_lstHitRole.Clear();
		}
		m_bWork = true;
		m_cFightInfo = fightInfo;
		m_iHitAction = hitAction;
	}

	public void Start(FightInfo fightInfo, ACTION_INDEX hitAction)
	{
		Start(fightInfo, (int)hitAction);
	}

	/// <summary>
	/// Reports the roles inside every frame, not only when they come in.
	/// </summary>
	public void DependOn()
	{
		m_bDependOn = true;
	}

	public void Stop()
	{
		m_bWork = false;
		m_bDependOn = false;
		m_cFightInfo = null;
		m_lstHitRole.Clear();
	}

	void OnDisable()
	{
		// A pooled effect comes back disarmed, without the last skill's callback.
		Stop();
		m_cCallBack = null;
	}

	void OnTriggerEnter(Collider other)
	{
		Meet(other);
	}

	void OnTriggerStay(Collider other)
	{
		Meet(other);
	}

	void OnCollisionEnter(Collision collision)
	{
		Meet(collision.collider);
	}

	void OnCollisionStay(Collision collision)
	{
		Meet(collision.collider);
	}

	void Meet(Collider other)
	{
		if (!m_bWork || other == null)
		{
			return;
		}
		Role role = RoleBaseFun.GetRoleScriptFromGo(other.gameObject);
		if (role == null)
		{
			return;
		}

		bool first = !m_lstHitRole.Contains(role);
		if (first)
		{
			m_lstHitRole.Add(role);
			if (m_cFightInfo != null && !role.IsDead() && CSkillBase.IsEnemy(m_cFightInfo._role, role))
			{
				ModFight fight = role.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;
				if (fight != null)
				{
					fight.Hurt(m_cFightInfo, (ACTION_INDEX)m_iHitAction);
				}
			}
		}

		if ((first || m_bDependOn) && m_cCallBack != null)
		{
			EffectBase effect = GetComponent<EffectBase>();
			m_cCallBack(effect != null ? effect.m_iId : 0, other);
		}
	}
}
