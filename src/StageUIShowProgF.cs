/*
 * Runs a timed progress UI between two ends, A and B, through the transitions AtoB and BtoA, each
 * with its own looping sound. Excute sets m_State, switches the UI behaviour, plays the current
 * transition's sound while stopping the other, and dispatches the matching On* bundles. Update
 * advances the UI behaviour only during a transition. When that returns false, the transition
 * lands in B or A with the same side effects. The UI and audio objects exist only after Reset
 * builds them.
 */
using UnityEngine;

[AddComponentMenu("关卡2/显示/冷却F")]
public class StageUIShowProgF : StageState
{
    public const int StateActive = 0;
    public const int StateDisactive = 1;

    public const int StateA = 2;
    public const int StateAtoB = 3;
    public const int StateBtoA = 4;
    public const int StateB = 5;

    public StageGateTriggerArgsCombine[] OnActive;
    public StageGateTriggerArgsCombine[] OnDisactive;
    public StageGateTriggerArgsCombine[] OnA;
    public StageGateTriggerArgsCombine[] OnAtoB;
    public StageGateTriggerArgsCombine[] OnBtoA;
    public StageGateTriggerArgsCombine[] OnB;

    /// <summary>
    /// m_ShowPos is passed with m_MaxTime to the UI behaviour on Reset. ResetPos reapplies
    /// m_ShowPos without rebuilding.
    /// </summary>
    public Vector3 m_ShowPos = new Vector3(8, 130, 30);
    public float m_MaxTime = 3;
    // 是否自动流转
    public bool m_AutoProcess = false;

    /// <summary>
    /// Both sounds default to the same ID but get separate attachments, so each loop is started and
    /// stopped on its own.
    /// </summary>
    public int m_AudioAtoBID = 200001;
    public int m_AudioBtoAID = 200001;

    private StageBevUIProgF m_BevUI;
    private StageBevAudioAttach m_BevAudioAtoB;
    private StageBevAudioAttach m_BevAudioBtoA;

    public override string GetGroup(string str)
    {
        return base.GetGroup("关卡2/显示/");
    }

    public override string GetTitle()
    {
        return "冷却F";
    }

    public override System.Collections.Generic.Dictionary<string, int> GetCmds()
    {
        System.Collections.Generic.Dictionary<string, int> ret = new System.Collections.Generic.Dictionary<string, int>();
        ret.Add("显示", StateActive);
        ret.Add("隐藏", StateDisactive);
        return ret;
    }

    public override void Reset()
    {
        base.Reset();
        // Rebuilds every behaviour from the current field values, so edits to time, position or
        // sound IDs apply on the next Reset.
        m_BevUI = new StageBevUIProgF(true, m_MaxTime, m_ShowPos);
        StageBevAudioAttach.tagStageAudio tagAin = null;
        tagAin = new StageBevAudioAttach.tagStageAudio();
        tagAin.m_Loop = true;
        tagAin.m_SoundId = m_AudioAtoBID;
        tagAin.m_Target = transform;
        m_BevAudioAtoB = new StageBevAudioAttach(tagAin);
        StageBevAudioAttach.tagStageAudio tagAout = null;
        tagAout = new StageBevAudioAttach.tagStageAudio();
        tagAout.m_Loop = true;
        tagAout.m_SoundId = m_AudioBtoAID;
        tagAout.m_Target = transform;
        m_BevAudioBtoA = new StageBevAudioAttach(tagAout);
    }

    [ContextMenu("ResetPos")]
    public void ResetPos()
    {
        m_BevUI.ResetPos(m_ShowPos);
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
            return false;

        // Values with no branch, including StateActive, change nothing here, yet still return true
        // once base.Excute passes.
        if (args.State == StateA)
        {
            m_State = StateA;
            m_BevUI.ChangeBev(StageBevUIProgF.BevType.A);
            m_BevAudioAtoB.ChangeBev(StageBevAudioAttach.BevType.Stop);
            m_BevAudioBtoA.ChangeBev(StageBevAudioAttach.BevType.Stop);
            StageExParam.ExParam(OnA);
            if (m_AutoProcess == true)
            {
                // Auto mode runs AtoB within this same call, so OnA bundles are dispatched before
                // OnAtoB ones.
                Excute(new StageGateTriggerArgs(null, StateAtoB));
            }
        }
        else if (args.State == StateAtoB)
        {
            m_State = StateAtoB;
            m_BevUI.ChangeBev(StageBevUIProgF.BevType.AtoB);
            m_BevAudioAtoB.ChangeBev(StageBevAudioAttach.BevType.Play);
            m_BevAudioBtoA.ChangeBev(StageBevAudioAttach.BevType.Stop);
            StageExParam.ExParam(OnAtoB);
        }
        else if (args.State == StateBtoA)
        {
            m_State = StateBtoA;
            m_BevUI.ChangeBev(StageBevUIProgF.BevType.BtoA);
            m_BevAudioAtoB.ChangeBev(StageBevAudioAttach.BevType.Stop);
            m_BevAudioBtoA.ChangeBev(StageBevAudioAttach.BevType.Play);
            StageExParam.ExParam(OnBtoA);
        }
        else if (args.State == StateB)
        {
            // An explicit B command does not trigger the automatic move to Disactive. Only a
            // finished AtoB in Update does.
            m_State = StateB;
            m_BevUI.ChangeBev(StageBevUIProgF.BevType.B);
            m_BevAudioAtoB.ChangeBev(StageBevAudioAttach.BevType.Stop);
            m_BevAudioBtoA.ChangeBev(StageBevAudioAttach.BevType.Stop);
            StageExParam.ExParam(OnB);
        }
        else if (args.State == StateDisactive)
        {
            m_State = StateDisactive;
            m_BevUI.ChangeBev(StageBevUIProgF.BevType.None);
            m_BevAudioAtoB.ChangeBev(StageBevAudioAttach.BevType.Stop);
            m_BevAudioBtoA.ChangeBev(StageBevAudioAttach.BevType.Stop);
            StageExParam.ExParam(OnDisactive);
        }
        return true;
    }

    private void Update()
    {
        if (m_State == StateAtoB)
        {
            bool ret = m_BevUI.Update();
            if (ret == false)
            {
                m_State = StateB;
                m_BevUI.ChangeBev(StageBevUIProgF.BevType.B);
                m_BevAudioAtoB.ChangeBev(StageBevAudioAttach.BevType.Stop);
                m_BevAudioBtoA.ChangeBev(StageBevAudioAttach.BevType.Stop);
                StageExParam.ExParam(OnB);
                if (m_AutoProcess == true)
                {
                    // This runs after OnB has been dispatched, so in auto mode a run from A goes
                    // A, AtoB, B, Disactive.
                    Excute(new StageGateTriggerArgs(null, StateDisactive));
                }
            }
        }
        else if (m_State == StateBtoA)
        {
            bool ret = m_BevUI.Update();
            if (ret == false)
            {
                // A finished BtoA returns to A without the automatic start of AtoB that
                // Excute(StateA) performs.
                m_State = StateA;
                m_BevUI.ChangeBev(StageBevUIProgF.BevType.A);
                m_BevAudioAtoB.ChangeBev(StageBevAudioAttach.BevType.Stop);
                m_BevAudioBtoA.ChangeBev(StageBevAudioAttach.BevType.Stop);
                StageExParam.ExParam(OnA);
            }
        }
    }
}
