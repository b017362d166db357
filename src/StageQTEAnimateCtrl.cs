/*
 * Plays one player animation after snapping the player to a fixed position and rotation, and fires
 * trigger lists when it starts, is stopped, finishes or is interrupted. Excute handles the
 * commands. It enters QTE control through StageRoleCtl.MFSToQTE with OnHurt registered, so a hit
 * comes back into Excute as a break. Update ticks the animation while active and moves to the end
 * state once the animation completes. The inherited m_State guards each transition, so a repeated
 * command of the same kind does nothing.
 */
using System.Collections.Generic;

using UnityEngine;

[AddComponentMenu("关卡2/角色控制/人物动画加位移")]
public class StageQTEAnimateCtrl : StageState
{
    public ACTION_INDEX m_Action;
    public WrapMode m_WrapMode = WrapMode.Once;
    public float m_Speed = 1.0f;
    public Vector3 m_MoveToPos = Vector3.zero;
    public Vector3 m_MoveToRot = Vector3.zero;

    /// <summary>
    /// OnBreak fires when a break first arrives, even if m_CanBeBreak refuses it. OnEnd fires from
    /// Update when the animation completes.
    /// </summary>
    public StageGateTriggerArgsCombine[] OnActive;
    public StageGateTriggerArgsCombine[] OnDisactive;
    public StageGateTriggerArgsCombine[] OnEnd;
    public StageGateTriggerArgsCombine[] OnBreak;

    protected const int StateActive = 0;
    protected const int StateDisactive = 1;
    protected const int StateEnd = 2;
    protected const int StateBreak = 3;   

    StageBevRoleAnim m_BevAnim = null;

    /// <summary>
    /// When false, a hit still fires OnBreak but leaves the animation running and QTE control in
    /// place.
    /// </summary>
    public bool m_CanBeBreak = false;

    public override string GetGroup(string str)
    {
        return base.GetGroup("关卡2/角色控制/");
    }
    
    public override string GetTitle()
    {
        return "人物动画加位移";
    }

    public override Dictionary<string, int> GetCmds()
    {
        Dictionary<string, int> cmds = new Dictionary<string, int>();
        cmds.Add("激活动画", StateActive);
        cmds.Add("停止动画", StateDisactive);
        return cmds;
    }

    private void OnHurt(object sender, RoleHurtArgs e)
    {
        Excute (new StageGateTriggerArgs (null, StateBreak));
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (base.Excute (args) == false)
            return false;

        if (args.State == StateActive)
        {
            if (m_State != StateActive)
            {
                // If QTE mode cannot be entered, nothing changes, so a later activate can retry.
                if (StageRoleCtl.MFSToQTE (null, OnHurt) == true)
                {
                    m_State = StateActive;
                    m_BevAnim = new StageBevRoleAnim (Player.Instance, m_Action, StageBevRoleAnim.BevType.Start, m_WrapMode, m_Speed);

                    Player.Instance.GetTrans().position = m_MoveToPos;
                    Player.Instance.GetTrans().eulerAngles = m_MoveToRot;

                    StageExParam.ExParam (OnActive);
                }
          }
        }
        else if (args.State == StateDisactive)
        {
            if (m_State != StateDisactive)
            {
                m_State = StateDisactive;

                if (m_BevAnim != null)
                {
                    // The animation is halted before control is handed back.
                    m_BevAnim.ChangeBev(StageBevRoleAnim.BevType.None);
                }
                
                StageRoleCtl.QTEToMFS();

                StageExParam.ExParam (OnDisactive);
            }
        }
        else if (args.State == StateBreak)
        {
            // With m_CanBeBreak false the state stays active, so every further hit fires OnBreak
            // again.
            if (m_State != StateBreak)
            {
                if (m_CanBeBreak == true)
                {
                    m_State = StateBreak;
                
                    if (m_BevAnim != null)
                    {
                        m_BevAnim.ChangeBev (StageBevRoleAnim.BevType.None);
                    }

                    StageRoleCtl.QTEToMFS ();
                }

                StageExParam.ExParam (OnBreak);
            }
        }

        return true;
    }

    void Update()
    {
        if (m_State == StateActive)
        {
            if (m_BevAnim != null)
            {
                // False means the animation finished. Leaving the active state here makes OnEnd
                // fire only once.
                if (m_BevAnim.Update() == false)
                {
                    m_State = StateEnd;

                    StageRoleCtl.QTEToMFS ();

                    StageExParam.ExParam (OnEnd);
                }
            }
        }
    }
}
