/*
 * Plays one player animation as a stage state. An activate command starts a StageBevRoleAnim on
 * the player with the set action, wrap mode and speed. A deactivate command switches that
 * animation to no behaviour. Update advances the animation each frame while active. When the
 * animation reports that it has finished, Update moves to the end state and fires OnEnd. Each
 * change of state fires its own trigger list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 单一动画
/// </summary>
[AddComponentMenu("关卡2/角色控制/单一动画")]
public class StageQTEAnimate : StageState {
    protected const int StateActive = 0;
    protected const int StateDisactive = 1;
    protected const int StateEnd = 2;

    public ACTION_INDEX m_Action;
    public WrapMode m_WrapMode = WrapMode.Once;
    public float m_Speed = 1.0f;
    public StageGateTriggerArgsCombine[] OnActive;
    public StageGateTriggerArgsCombine[] OnDisactive;
    public StageGateTriggerArgsCombine[] OnEnd;

    StageBevRoleAnim m_BevAnim;

    public override string GetGroup(string str)
    {
        return base.GetGroup("关卡2/角色控制/");
    }

    public override string GetTitle()
    {
        return "单一动画";
    }
    /// <summary>
    /// Only activate and deactivate are offered as commands; StateEnd is reached only from Update.
    /// </summary>
    public override Dictionary<string, int> GetCmds()
    {
        Dictionary<string, int> kv = new Dictionary<string, int>();
        kv.Add("激活动画", StateActive);
        kv.Add("停止动画", StateDisactive);
        return kv;
    }
    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }

        // An activate while already active is ignored, so the animation is not restarted. A
        // deactivate after StateEnd is still accepted, because StateEnd differs from
        // StateDisactive.
        if (args.State == StateActive && m_State != StateActive)
        {
            m_BevAnim = new StageBevRoleAnim(Player.Instance, m_Action, StageBevRoleAnim.BevType.Start, m_WrapMode, m_Speed);
            StageExParam.ExParam(OnActive);
            m_State = StateActive;
        }
        else if (args.State == StateDisactive && m_State != StateDisactive)
        {
            if (m_BevAnim != null)
                m_BevAnim.ChangeBev(StageBevRoleAnim.BevType.None);
            StageExParam.ExParam(OnDisactive);
            m_State = StateDisactive;
        }
        return true;
    }

    void Update()
    {
        if (m_State == StateActive)
        {
            if (m_BevAnim != null)
            {
                if (!m_BevAnim.Update())
                {                   
                    // Setting StateEnd before firing stops later frames from polling, so OnEnd
                    // fires once per run.
                    m_State = StateEnd;
                    StageExParam.ExParam(OnEnd);
                }
            }
        }
    }
}
