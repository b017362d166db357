/*
 * Damages each qualifying character once per entry into this trigger and fires stage events on
 * activation, hits and exits. The three trigger callbacks all funnel into To, which records the
 * targets currently inside so that repeated stay callbacks do not hurt them again. Hits use the
 * FightInfo that Reset builds. Clearing that record on disable or deactivation lets characters
 * still inside be hit once more.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("关卡2/伤害/进入碰撞伤害")]
[RequireComponent(typeof(Collider))]
public class StageHarmTriggerEnter : StageState
{
    /// <summary>
    /// 消失类型
    /// </summary>
    public enum DispearType
    {
        Never,
        Once,
    }

    /// <summary>
    /// 伤害类型
    /// </summary>
    public enum HarmType
    {
        Once,
        Frequency,
    }

    public const int StateActive   = 0;
    public const int StateDisactive = 1;
    public const int StateEnter = 2;
    public const int StateExit = 3;
    public const int StateStay = 4;
    public const int StateHarm = 5;

    public StageGateTriggerArgsCombine[] OnActive;
    public StageGateTriggerArgsCombine[] OnDisactive;
    public StageGateTriggerArgsCombine[] OnHarm;
    public StageGateTriggerArgsCombine[] OnExit;
	/// <summary>
	/// An object is added even when it has no HurtGameObject, so its warning is logged only once
	/// per entry.
	/// </summary>
	private List<Transform> m_Targets = new List<Transform> ();
	
	private FightInfo m_FightInfo;
    public float m_HarmPercent;

    public ORG_TYPE          m_OrgType;
    public DispearType       m_DispearType;
    public StageTriggerMonsterDie.Type m_Type;

    public override void Reset()
    {
        base.Reset();
        if (collider == null)
        {
            gameObject.AddComponent<BoxCollider>();
        }
        collider.isTrigger = true;
        if (rigidbody != null)
        {
            rigidbody.useGravity = false;
        }

        // Clamps the percent to 0..1 before it is copied into m_FightInfo; for example, 1.4
        // becomes 1.0.
        if (m_HarmPercent < 0.0f)
        {
            m_HarmPercent = 0.0f;
        }
        if (m_HarmPercent > 1.0f)
        {
            m_HarmPercent = 1.0f;
        }

        // This is built only here, so Reset must run before any hit, and a changed m_HarmPercent
        // applies only after the next Reset.
        m_FightInfo = new FightInfo();
        m_FightInfo.hurtBev = 2;
        m_FightInfo.weaponMateriaType = 2;
        m_FightInfo._percentDamage = m_HarmPercent;
        m_FightInfo.hurtLevel = FightInfo.HURT_LEVEL.BREAK_ALL;
        }

	void OnDisable()
	{
		m_Targets.Clear();
	}

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }
        if (args.State == StateActive)
        {
            // Harm and exit overwrite m_State, so an activate command after a hit fires OnActive
            // again.
            if (m_State != StateActive)
            {
                m_State = StateActive;
                StageExParam.ExParam(OnActive);
            }
        }
        else if (args.State == StateDisactive)
        {
            if (m_State != StateDisactive)
            {
		OnDisable();
                m_State = StateDisactive;
                StageExParam.ExParam(OnDisactive);
            }
        }
        return true;
    }

	void To(Collider other, int state)
    {
		if(other == null)
		{
			return;
		}
		Role role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(other.gameObject);
        if(role == null)
        {
			return;
        }
        if (!StageTriggerMonsterDie.CheckType(role, m_Type, m_OrgType))
        {
            return;
        }

		// Stay shares this path, so characters already inside when the record was cleared are
		// still hurt once.
		if(state == StateEnter || state == StateStay)
        {
            if (!m_Targets.Contains(other.transform))
            {
                m_Targets.Add(other.transform);
                HurtGameObject har = other.GetComponent<HurtGameObject>();
                if(har != null)
                {
                    m_State = StateHarm;
                    StageExParam.ExParam(OnHarm);
                    har.Hurt(m_FightInfo);
                    if(m_DispearType == DispearType.Once)
                    {
                        // With Once, the whole zone object is destroyed after its first successful
                        // hit.
                        Destroy(gameObject);
                    }
                }
                else
                {
                    Debug.LogWarning(DU.Warning("No hurt obj", gameObject));
                }
                
            }
            
            
        }
		else if(state == StateExit)
		{
			// Only recorded objects fire OnExit, so characters rejected by the filter above never
			// do.
			if(m_Targets.Contains(other.transform))
            {
                m_Targets.Remove(other.transform);
                m_State = StateExit;
                StageExParam.ExParam(OnExit);
            }

		}
	}

	void OnTriggerEnter(Collider other)
	{
		if(!GetEnable())
		{
			return;
		}
		// While inactive, all three callbacks are ignored, so exits during that time are not
		// recorded.
		if(m_State == StateDisactive)
		{
			return;
		}
		To (other, StateEnter);
        
	}
	void OnTriggerStay(Collider other)
	{
		if(!GetEnable())
		{
			return;
		}
		if(m_State == StateDisactive)
		{
			return;
		}
		To(other, StateStay);
	}
	void OnTriggerExit(Collider other)
	{
		if(!GetEnable())
		{
			return;
		}
		if(m_State == StateDisactive)
		{
			return;
		}
		To(other, StateExit);
	
	}

}
