/*
 * Runs a list of events a delay after the player enters this trigger. Entry stores the role and
 * start time and turns Update on. Once GameTime.time passes the delay, Update calls Excute, which
 * fires each event with that role, clears the role and turns Update off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 触发功能器
/// 标志点触发功能器 
/// </summary>
[RequireComponent(typeof(Collider))]
public class SGMonoTriggerCollision : SGMonoTrigger
{
   
    public float m_fDelayTime;
    bool m_bCanGO;             //使能开关
    float m_fStartTime;        //计时开关   

    protected override void Start()
    {
        this.enabled = false;
    }

    public override void Setting(List<string> args)
    {
        base.Setting(args);
        int beginIndex = 3;
        // Index 3 holds the delay; every later argument is an event id, appended to whatever
        // m_lstActions already holds.
        m_fDelayTime = float.Parse(args[beginIndex++]);
        while(beginIndex < args.Count)
        {
            m_lstActions.Add(int.Parse(args[beginIndex++]));
        }

    }
   
    public override bool Excute()
    {
		if (!base.Excute()) 
		{
			return false;
		}
		foreach (int eventId in m_lstActions)
        {
            Singleton<EventActionManager>.GetInstance().ExcuteEvent(eventId, new EventActionFactor(triggerRole, 0));
        }
        triggerRole = null;
		m_bCanGO = false;
        this.enabled = false;
		return true;
    }

    void Update()
    {
        // If the player enters at time 10 with a 1.5 delay, the events run on the first Update at
        // 11.5 or later; entering again before then restarts the wait.
        if (m_bCanGO && GameTime.time - m_fStartTime >= m_fDelayTime)
        {
            m_bCanGO = false;
            Excute();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (!GetEnable())
        {
            return;
        }

        Role curRole = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(other.gameObject);
        if (null != curRole)
        {
            if (curRole is Player)
            {
                this.enabled = true;
                m_bCanGO = true;
                triggerRole = curRole;
                m_fStartTime = GameTime.time;
            }
        }
         
    }

    void OnTriggerExit(Collider other)
    {
        if (!GetEnable())
        {
            return;
        }
    }
}
