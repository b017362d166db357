/*
 * Plays one named clip of m_Target's Animation component on an activate command and reports its
 * end through OnEnd. Reset builds a StageBevAfterAWhile from the clip's length, whose callback
 * sets StateEnd and fires OnEnd. Activation switches that timer to Start, and Update advances it
 * only while the state is active. A stop command halts the clip and fires OnDisactive.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageAnimate : StageState
{
    /// <summary>
    /// These hide the base constants with this class's own numbering: active 0, stop 1, end 2.
    /// </summary>
    protected new const int StateActive = 0;
    protected new const int StateDisactive = 1;
    protected new const int StateEnd = 2;
    public GameObject m_Target;
    public string m_AnimationStateName;

    public StageGateTriggerArgsCombine[] OnActive;
    public StageGateTriggerArgsCombine[] OnDisactive;
    public StageGateTriggerArgsCombine[] OnEnd;

    private StageBevAfterAWhile m_BevAfterAWhiles = null;
    public override string GetGroup(string str)
    {
        return base.GetGroup("关卡2/简单/");
    }

    public override string GetTitle()
    {
        return "单一动画";
    }

    public override Dictionary<string, int> GetCmds()
    {
        Dictionary<string, int> dicCmd = new Dictionary<string, int>();
        dicCmd.Add("激活", StateActive);
        dicCmd.Add("停止", StateDisactive);
        return dicCmd;
    }

    public override void Reset()
    {
        base.Reset();

        Animation ani = m_Target.GetComponent<Animation>();
        if (ani != null)
        {
            if (ani[m_AnimationStateName] != null)
            {
                // Created with BevType.None so it stays idle until Excute switches it to Start; it
                // exists only if Reset found both the Animation component and the named clip.
                m_BevAfterAWhiles = new StageBevAfterAWhile(ani[m_AnimationStateName].length, (x) =>
                                                    {
                                                        m_State = StateEnd;
                                                        StageExParam.ExParam(OnEnd);
                                                    },
                                                       StageBevAfterAWhile.BevType.None);
            }
        }
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }

        // The state check stops a repeated activate from restarting a clip that is already
        // playing.
        if (args.State == StateActive && m_State != StateActive)
        {
            #region activate
            Animation ani = m_Target.GetComponent<Animation>();
            // Without an Animation component or the named clip nothing plays; the state jumps
            // straight to StateEnd and OnEnd fires at once.
            if (ani == null)
            {
                Debug.LogWarning(DU.Warning(m_Target + "##no Animation"));
                m_State = StateEnd;
                StageExParam.ExParam(OnEnd);
            }
            else if (ani[m_AnimationStateName] != null)
            {
                m_State = StateActive;
                ani.Play(this.m_AnimationStateName);
                m_BevAfterAWhiles.ChangeBev(StageBevAfterAWhile.BevType.Start);
            }
            else
            {
                Debug.LogWarning(DU.Warning(m_Target + "##no Animation"));
                m_State = StateEnd;
                StageExParam.ExParam(OnEnd);
            }
            #endregion
        }
        else if (args.State == StateDisactive && m_State != StateDisactive)
        {
            // Set before stopping, so Update stops advancing the timer from this frame on.
            m_State = StateDisactive;
            #region disactive
            Animation ani = m_Target.GetComponent<Animation>();
            if (ani != null)
            {
                if (ani[m_AnimationStateName] != null)
                {
                    ani.Stop(this.m_AnimationStateName);
                }
            }
            #endregion
            StageExParam.ExParam(OnDisactive);
        }

        return true;
    }

    void Update()
    {
        if (m_State == StateActive)
        {
            if (m_BevAfterAWhiles != null)
            {
                m_BevAfterAWhiles.Update();
            }
        }
    }
}
