/*
 * Extends the two-point mover with sound: a looping sound plays while the platform travels, and a
 * one-shot sound plays when it reaches either end. Awake builds both audio behaviours. Excute
 * starts or stops the loop and then hands the command to the base state machine. WhenDone swaps
 * the loop for the endpoint sound before the base class records arrival. A Revert command is
 * refused while the platform is travelling.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 移动平台
/// </summary>
[AddComponentMenu("关卡2/位移/移动平台")]
public class StageMovePlane: StageMoveTwoPoint {
    private StageBevAudioAttach m_BevAudioMoveplane;
    private StageBevAudioAttach m_BevAudioEndpoint;
    /// <summary>
    /// Sound ids for the travel loop and the endpoint sound; they are read only here in Awake when
    /// the audio behaviours are built.
    /// </summary>
    public int m_AudioPushIDA = 200008;
    public int m_AudioEndpointIDA = 200009;
    public override string GetGroup(string str){
        return base.GetGroup("关卡2/位移/");
	}
    public override string GetTitle(){
        return "移动平台";
    }

    public override Dictionary<string,int> GetCmds(){
        Dictionary<string, int> cmds = new Dictionary<string, int>();
        cmds.Add("到A点", StateA);
        cmds.Add("A到B", StateAtoB);
        cmds.Add("B到A", StateBtoA);
        cmds.Add("到B点", StateB);
        cmds.Add("反转移动", StateRevert);
        cmds.Add("停止移动", StateStop);
        return cmds;
    }

    protected override void Awake()
    {
        base.Awake();
        StageBevAudioAttach.tagStageAudio audioA = new StageBevAudioAttach.tagStageAudio();
        audioA.m_Loop = true;
        audioA.m_SoundId = m_AudioPushIDA;
        // Both sounds are bound to m_Target as it stands at this point in Awake.
        audioA.m_Target = m_Target;
        audioA.m_MaxDistance = 100;
        m_BevAudioMoveplane = new StageBevAudioAttach(audioA);

        StageBevAudioAttach.tagStageAudio audioB = new StageBevAudioAttach.tagStageAudio();
        audioB.m_Loop = false;
        audioB.m_SoundId = m_AudioEndpointIDA;
        audioB.m_Target = m_Target;
        audioB.m_MaxDistance = 100;
        m_BevAudioEndpoint = new StageBevAudioAttach(audioB);
    }
    public override bool Excute(StageGateTriggerArgs args)
    {      
        // Revert is rejected during travel before the base class sees it; an accepted Revert
        // starts travel only from rest at A or B.
        if (args.State == StateRevert) {
            if (m_State == StateAtoB || m_State == StateBtoA)
                return false;
        }

        // The sound changes before base.Excute runs, so even if the base rejects the command the
        // loop has already been started or stopped. Both travel directions use the same loop.
        if (args.State == StateAtoB || (args.State == StateRevert && (m_State == StateA||m_State == StateBtoA)))
        {
            m_BevAudioMoveplane.ChangeBev(StageBevAudioAttach.BevType.Play);
        }else if(args.State ==StateBtoA || (args.State == StateRevert && (m_State == StateB||m_State == StateAtoB)))
        {
            m_BevAudioMoveplane.ChangeBev(StageBevAudioAttach.BevType.Play);
        }
        else if (args.State == StateStop)
        {
            m_BevAudioMoveplane.ChangeBev(StageBevAudioAttach.BevType.Stop);
        }else if(args.State ==StateA)
        {
            m_BevAudioMoveplane.ChangeBev(StageBevAudioAttach.BevType.Stop);
        }else if(args.State ==StateB)
        {
            m_BevAudioMoveplane.ChangeBev(StageBevAudioAttach.BevType.Stop);
        }

        if (!base.Excute(args))
            return false;
       

        return true;
    }

    /// <summary>
    /// Arrival at A or B swaps the loop for the endpoint sound; base.WhenDone then calls To, which
    /// sets the rest state and fires OnA or OnB.
    /// </summary>
    protected override void WhenDone(int state)
    {
        if(state ==StateB||state == StateA)
        {
            m_BevAudioMoveplane.ChangeBev(StageBevAudioAttach.BevType.Stop);
            m_BevAudioEndpoint.ChangeBev(StageBevAudioAttach.BevType.Play);
        }
        base.WhenDone(state);
    }
}
