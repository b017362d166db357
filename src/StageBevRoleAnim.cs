/*
 * Plays one action on a role's animation and reports when it is done. Start begins the action and
 * creates a timer set to the animation's length. Update forwards to that timer, and when the
 * timer's Update returns false it switches to End and returns false. None stops the role's
 * animation.
 */
using UnityEngine;

/// <summary>
/// 中的动画播放器
/// </summary>
public class StageBevRoleAnim : UpdateBevBase
{
    public enum BevType
    {
        None,//不做任何事，默认停在某帧
        Start,//播放一个完整的动画后停止播放
        End,//不播放动画
    }
    /// <summary>
    /// 中的等待器
    /// </summary>
    private StageBevAfterAWhile m_BevAfterAWhiles;

    private BevType m_BevType;


    private Role m_Role;
    private ACTION_INDEX m_Action;
    private WrapMode m_WrapMode = WrapMode.Once;
    private float m_Speed = 1;

    public StageBevRoleAnim(Role role, ACTION_INDEX action, BevType bevtype, WrapMode wrapMode, float speed)
    {
        m_Role = role;
        m_Action = action;
        m_WrapMode = wrapMode;
        m_Speed = speed;

        ChangeBev(bevtype);
    }

    public void ChangeBev(BevType type)
    {
        //切换类型
        m_BevType = type;
        // The timer length comes from GetAnimationLength alone; m_Speed is not applied to it.
        if (type == BevType.Start)
        {
            m_BevAfterAWhiles = new StageBevAfterAWhile(StageRoleCtl.GetModAnim(m_Role).GetAnimationLength(m_Action), null, StageBevAfterAWhile.BevType.Start);
            StageRoleCtl.GetModAnim(m_Role).PlayAnimation(m_Action, m_Speed, m_WrapMode, false, false);
        }
        else if (type == BevType.None)
        {
            //停止播放动画
            StageRoleCtl.GetModAnim(m_Role).StopAnimation();
        }
    }

    //每一帧调用
    override public bool Update()
    {
        //线扒掉
        if (!base.Update())
        {
            return false;
        }

        // In End or None, Update keeps returning true and does nothing else.
        if ((m_BevType == BevType.Start) && (m_BevAfterAWhiles != null) && (!m_BevAfterAWhiles.Update()))
        {
            m_BevType = BevType.End;
            return false;
        }
        return true;
    }
}//class
