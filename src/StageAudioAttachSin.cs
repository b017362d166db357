/*
 * A stage state that drives one attached sound. Reset builds the audio behaviour from the
 * serialized settings. Excute maps an incoming state number to play, stop, pause or resume, passes
 * it to that behaviour, and then fires the matching trigger list.
 */
using UnityEngine;

/// <summary>
/// new class 关卡单个物体喇叭（非3D）
/// </summary>
[AddComponentMenu("关卡2/声音/绑定单个物体")]
public class StageAudioAttachSin : StageState
{
    public StageBevAudioAttach.tagStageAudio m_TagStageAudio;

    public const int StatePlay = 0;
    public const int StateStop = 1;
    public const int StatePause = 2;
    public const int StateResume = 3;

    public StageGateTriggerArgsCombine[] OnPlay;
    public StageGateTriggerArgsCombine[] OnPause;
    public StageGateTriggerArgsCombine[] OnResume;
    public StageGateTriggerArgsCombine[] OnStop;

    public StageBevAudioAttach m_BevAudio;
    /// <summary>
    /// Falls back to this object's own transform when no target is set. It then builds a fresh
    /// audio behaviour, which Excute uses without a null check.
    /// </summary>
    public override void Reset()
    {
        base.Reset();

        if (m_TagStageAudio.m_Target == null)
        {
            m_TagStageAudio.m_Target = transform;
        }

        m_BevAudio = new StageBevAudioAttach(m_TagStageAudio);
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!(base.Excute(args)))
        {
            return false;
        }

        // State numbers outside 0 to 3 leave m_State and the sound as they are and fire no trigger
        // list, but still return true.
        if (args.State == StatePlay)
        {
            m_State = args.State;
            m_BevAudio.ChangeBev(StageBevAudioAttach.BevType.Play);

            StageExParam.ExParam(OnPlay);
        }
        else if (args.State == StateStop)
        {
            m_State = args.State;
            m_BevAudio.ChangeBev(StageBevAudioAttach.BevType.Stop);

            StageExParam.ExParam(OnStop);
        }
        else if (args.State == StatePause)
        {
            m_State = args.State;
            m_BevAudio.ChangeBev(StageBevAudioAttach.BevType.Pause);

            StageExParam.ExParam(OnPause);
        }
        else if (args.State == StateResume)
        {
            m_State = args.State;
            m_BevAudio.ChangeBev(StageBevAudioAttach.BevType.Resume);

            StageExParam.ExParam(OnResume);
        }
        return true;
    }
}//new class
