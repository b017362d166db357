/*
 * Spins its object about its own up axis once m_bLoop is set, either by Setting or by the player's
 * first entry. While the player stays inside, it carries the player round with it. Leaving only
 * stops the carrying; the spin keeps going. Both Excute overloads only count executions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 行为:物品自转(挂载物品) 
/// </summary>
public class SGMonoRotate : StageGateMonoBase
{
    private float m_fRotateTime;
    private bool m_bRoleMove = false;
    private bool m_bClockwise = true;  //旋转方向, true为顺时针，false为逆时针

    public override void Reset()
    {
        base.Reset();
    }

    public override void Load()
    {
        base.Load();
    }

    public override void Save()
    {
        base.Save();
    }

    public override void Setting(List<string> args)
    {
        base.Setting(args);

        int beginIndex = 3;
        // Index 3 is the time for one full turn and index 4 the direction flag.
        m_fRotateTime = Convert.ToSingle(args[beginIndex++]);      
        m_bClockwise = Convert.ToBoolean(args[beginIndex++]);
    }

    public override bool Excute()
    {
        if (!base.Excute())
        {
            return false;
        }       
        return true;
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }
        return true;
    }

    void Update()
    {      
        if (m_bLoop)
        {
            // Gives degrees per second: a 4 second turn gives 90, or -90 when m_bClockwise is
            // false.
            float fAngle = 360f / m_fRotateTime;
            if(!m_bClockwise)  //逆时针
            {
                fAngle = -360f / m_fRotateTime;
            }
            transform.Rotate(Vector3.up * Time.deltaTime * fAngle);
            if(m_bRoleMove)
            {
                // Rotating the role about this object's position at the same rate keeps the role
                // at the same spot on the turning object.
                m_cRole.GetTrans().RotateAround(transform.position,Vector3.up,fAngle * Time.deltaTime);              
            }
        }
    }
    void OnTriggerEnter(Collider other)
    {   
        if (other != null && other.GetComponent<BindRole>() != null && other.GetComponent<BindRole>().TheRole._roleType == ROLE_TYPE.RT_PLAYER)
        {
            // The carried role is fetched from RoleMan by id 1, not from the collider that
            // entered.
            m_cRole = SceneManager.RoleMan.GetRole(1);
            m_bRoleMove = true;
            m_bLoop = true;
        }
    }

    void OnTriggerStay(Collider other)
    {
    }

    void OnTriggerExit(Collider other)
    {       
        if (other != null && other.GetComponent<BindRole>() != null && other.GetComponent<BindRole>().TheRole._roleType == ROLE_TYPE.RT_PLAYER)
        {
            m_bRoleMove = false;
        }
    }
}
