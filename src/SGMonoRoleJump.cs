/*
 * Lets the player jump to a fixed point while inside this trigger. Entering or leaving sets
 * m_bCanJump, and while it is set OnGUI draws a prompt texture. Pressing F calls Excute, which
 * sends the control module a jump from the player's current position to m_vecEnd with the
 * configured time and height.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 行为:角色跳跃 
/// </summary>
public class SGMonoRoleJump : StageGateMonoBase
{
    // 跳跃时间
    private float m_fJumpTime;
    // 最高高度
    private float m_fJumpHeight;
    // 终点位置
    private Vector3 m_vecEnd;
    // 能不能跳
    private bool m_bCanJump;

    private Texture m_cTexture;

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
        // After the three shared arguments, index 3 is the jump time, 4 the peak height and 5 to 7
        // the end x, y and z. For "1,true,false,0.8,2,10,0,5" the jump lasts 0.8 with height 2 and
        // ends at (10,0,5).
        m_fJumpTime = Convert.ToSingle(args[beginIndex++]);
        m_fJumpHeight = Convert.ToSingle(args[beginIndex++]);
        float fX = Convert.ToSingle(args[beginIndex++]);
        float fY = Convert.ToSingle(args[beginIndex++]);
        float fZ = Convert.ToSingle(args[beginIndex++]);
        m_vecEnd = new Vector3(fX,fY,fZ);
    }

    public override bool Excute()
    {
        if(!base.Excute())
    	{
    	    return false;
    	}
        // Clearing the flag first stops further F presses from starting another jump until the
        // player enters the trigger again.
        m_bCanJump = false;
        // The jump always moves Player.Instance, not the role that entered the trigger.
        ModControlMFS _ModControMFS = (ModControlMFS)(Player.Instance.GetModule(MODULE_TYPE.MT_CONTROL_MFS));
        _ModControMFS.ChangeState(new ControlEventJump(true, Player.Instance.GetTrans().position, m_vecEnd, m_fJumpTime, m_fJumpHeight));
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

    protected override void Start()
    {
        Reset();
        m_cTexture = (ResourceLoader.Load("Prefabs/StageGate/FUI", typeof(Texture)) as Texture);
    }

    void Update()
    {
        if(m_bCanJump && Input.GetKeyDown(KeyCode.F))
        {
            Excute();
        }
    }

    void OnGUI()
    {
        if(m_bCanJump && GetEnable())
        {
            // Draws a 70 by 70 texture centred on the screen by offsetting it half its size from
            // the middle.
            GUI.DrawTexture(new Rect(Screen.width/2f - 35f, Screen.height/2f - 35f, 70f, 70f), m_cTexture);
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
                m_bCanJump = true; 
            }
        }
    }

    void OnTriggerExit(Collider other)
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
                m_bCanJump = false;
            }
        }
    }
}
