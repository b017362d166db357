/*
 * Fires one configured event per player hit, in order, until the list is used up. It then makes
 * its colliders triggers so they no longer stop the player.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 触发功能器
/// 被击触发 
/// </summary>
public class SGMonoTriggerOnHit : SGMonoTrigger
{
    private int m_iHitCount;
    private int m_iNowHitNum;

    public override bool Excute()
    {
        if (!GetEnable())
        {
            return false;
        }
        if (!base.Excute())
        {
            return false;
        }   
        Singleton<EventActionManager>.GetInstance().ExcuteEvent(m_lstActions[m_iNowHitNum++], new EventActionFactor());
        if (!GetEnable())   //不再触发伤害
        {
            Collider[] colliders = gameObject.GetComponents<Collider>();
            foreach (Collider coll in colliders)   //关闭碰撞，不再触发伤害
                coll.isTrigger = true;
        }
        return true;
    }
    public override void Setting(List<string> args)
    {
        base.Setting(args);

        int beginIndex = 3;
        // Index 3 is the hit count, and that many following arguments are event ids, so
        // "2,101,102" gives two hits that run 101 and then 102.
        m_iHitCount = int.Parse(args[beginIndex++]);
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstActions.Add(int.Parse(args[beginIndex++]));
        }
    }

    public override void OnHit(FightInfo info)
    {
        base.OnHit(info);
        if (info._role is Player)
        {
            Excute();
        }
    }

    /// <summary>
    /// Returns true only while hits remain; the base enabled flag and execution limit are not
    /// consulted, so SetEnable has no effect here.
    /// </summary>
    public override bool GetEnable()
    {
        if (m_iNowHitNum >= m_iHitCount)
        {
            return false;
        }
        return true;
    }

}
