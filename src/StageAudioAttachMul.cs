/*
 * Controls several attached audio entries from one component. Each entry has its own
 * StageBevAudioAttach helper and its own play, pause, resume and stop handlers. Reset builds every
 * helper. Excute decodes an entry index and a command from one number, forwards the command to
 * that entry's helper, then fires that entry's handlers.
 */
using UnityEngine;

/// <summary>
/// 绑定播放的对象，将会跟随绑定的对象的位置变化
/// </summary>
#region  StageAudioAttachMul
[AddComponentMenu("关卡2/声音/绑定多物体")]
public class StageAudioAttachMul : StageState
{
    [System.Serializable]
    public class tagAudioStruct
    {
        public StageBevAudioAttach.tagStageAudio m_TagStageAudio;
        public StageGateTriggerArgsCombine[] OnPlay;
        public StageGateTriggerArgsCombine[] OnPause;
        public StageGateTriggerArgsCombine[] OnResume;
        public StageGateTriggerArgsCombine[] OnStop;

        public StageBevAudioAttach m_BevAudio;

        /// <summary>
        /// Creates a fresh helper from m_TagStageAudio. Excute calls m_BevAudio, so this must have
        /// run first.
        /// </summary>
        public void Reset()
        {
            m_BevAudio = new StageBevAudioAttach(m_TagStageAudio);
        }
    }

    /// <summary>
    /// The ones digit of args.State picks one of these commands; the tens and higher digits pick
    /// the entry.
    /// </summary>
    public const int StatePlay = 0;
    public const int StateStop = 1;
    public const int StatePause = 2;
    public const int StateResume = 3;

    public tagAudioStruct[] m_TagAudioStruct;

    public override void Reset()
    {
        base.Reset();

        if (m_TagAudioStruct != null)
        {
            foreach (tagAudioStruct tas in m_TagAudioStruct)
            {
                tas.Reset();
            }
        }
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }

        // Values below 10 are rejected before decoding.
        if (args.State < 10)
        {
            Debug.LogWarning(DU.Warning("Wrong Cmd", args.State));
            return false;
        }
        // Example: State 23 gives index 2 and cmd 3 (Resume). State 15 gives cmd 5, which the
        // check below rejects as larger than StateResume.
        int index = args.State / 10;
        int cmd = args.State % 10;

        if (index >= m_TagAudioStruct.Length)
        {
            Debug.LogWarning(DU.Warning("Too Large", index, args.State));
            return false;
        }
        if (cmd > StateResume)
        {
            Debug.LogWarning(DU.Warning("Wrong cmd", cmd, args.State));
            return false;
        }

        if (cmd == StatePlay)
        {
            // m_State stores the full encoded value, not just the command digit.
            m_State = args.State;
            m_TagAudioStruct[index].m_BevAudio.ChangeBev(StageBevAudioAttach.BevType.Play);

            StageExParam.ExParam(m_TagAudioStruct[index].OnPlay);
        }
        else if (cmd == StateStop)
        {
            m_State = args.State;
            m_TagAudioStruct[index].m_BevAudio.ChangeBev(StageBevAudioAttach.BevType.Stop);

            StageExParam.ExParam(m_TagAudioStruct[index].OnStop);
        }
        else if (cmd == StatePause)
        {
            m_State = args.State;
            m_TagAudioStruct[index].m_BevAudio.ChangeBev(StageBevAudioAttach.BevType.Pause);

            StageExParam.ExParam(m_TagAudioStruct[index].OnPause);
        }
        else if (cmd == StateResume)
        {
            m_State = args.State;
            m_TagAudioStruct[index].m_BevAudio.ChangeBev(StageBevAudioAttach.BevType.Resume);

            StageExParam.ExParam(m_TagAudioStruct[index].OnResume);
        }

        return true;
    }
}
#endregion
