/*
 * Plays staged behaviours between two roles, a player and a target. Init stores both and restarts
 * the stages. Update advances them each frame and quits once the player is gone or the stages end.
 * The state switches move both roles into or out of their QTE control state.
 */
using System.Collections.Generic;
using UnityEngine;

public class QTERole : QTEAutoStage
{
    public QTERole() { }


    public QTERole(QTERole qte)
        : base(qte)
    {

    }


    public Role m_cPlayer { get; private set; }
    public Role m_cTargetRole { get; private set; }


    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
    }

    public override bool Update()
    {
        if (m_cPlayer == null)
        {
            //如果角色对象在内存里已被销毁，则不能再继续使用，否则会产生引用null对象而报错
            Quit();
            return false;
        }

        if (!UpdateStage())
        {
            Quit();
            return false;
        }

        return true;
    }

    public override QTEBase Clone()
    {
        QTERole qte = new QTERole(this);
        return qte;
    }

    public override void Quit()
    {
        QuitStage();
    }

    //初始化，赋值添加
    public override bool Init(Role player, Role target)
    {
        // Both roles are required; each call restarts from the first stage.
        if (player == null||target == null)
        {
            return false;
        }

        //每次初始化播放都清理列表

        m_cPlayer = player;
        m_cTargetRole = target;

        Init();

        return true;
    }

    //响应播放QTE时，播放对象的状态切换
    public override void ChangeRoleStateToQTE()
    {
        ModControlMFS control = null;

        // Each present role is switched on its own, so a missing one does not stop the other.
        if (m_cPlayer != null)
        {
            control = m_cPlayer.GetModule(MODULE_TYPE.MT_CONTROL_MFS) as ModControlMFS;
            control.ChangeState(new ControlEventQTE(true));
        }

        if (m_cTargetRole != null)
        {
            control = m_cTargetRole.GetModule(MODULE_TYPE.MT_CONTROL_MFS) as ModControlMFS;
            control.ChangeState(new ControlEventQTE(true));
        }
    }

    //QTE播放结束时，播放对象的状态切换
    public override void ChangeRoleStateToIdle()
    {
        ModControlMFS control = null;

        // The target role is switched back to idle even when the player is already gone.
        if (m_cPlayer != null)
        {
            control = m_cPlayer.GetModule(MODULE_TYPE.MT_CONTROL_MFS) as ModControlMFS;
            control.ChangeState(new ControlEventIdle(true));
        }

        if (m_cTargetRole != null)
        {
            control = m_cTargetRole.GetModule(MODULE_TYPE.MT_CONTROL_MFS) as ModControlMFS;
            control.ChangeState(new ControlEventIdle(true));
        }
    }

    //获取播放对象
    public override Role GetSourceRole()
    {
        return m_cPlayer;
    }
    //获取目标对象
    public override Role GetTargetRole()
    {
        return m_cTargetRole;
    }

    public override Transform GetSourceTrans()
    {
        // Dereferences without a check; valid only while the player is set.
        return m_cPlayer.GetTrans();
    }

    public override Transform GetTargetTrans()
    {
        return m_cTargetRole.GetTrans();
    }

    public override void RemoveTargetRole()
    {
        // After this, GetTargetRole returns null and the idle switch only touches the player.
        m_cTargetRole = null;
    }
}
