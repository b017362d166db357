/*
 * Wraps one stage sound for play, stop, pause and resume. The first Play asks AudioManager to
 * start the configured sound on the target and keeps the returned SoundData. Later Plays restart
 * that same source, and pause, resume and stop are sent to AudioManager using the kept sound
 * index. Every request is ignored while StageManager reports loading, and no sound is touched when
 * the settings are missing or the sound id is not positive.
 */
using UnityEngine;
using System;

/// <summary>
/// new class
/// 声音组件
/// </summary>
public class StageBevAudioAttach : UpdateBevBase
{
    public enum BevType
    {
        None = -1,
        Play, //播放
        Stop, //停止
        Pause,//暂停
        Resume,//继续播放
    }

    /// <summary>
    /// Serialized settings, also held by StageAudioAttachSin; the distances, volume and loop flag
    /// are read only when a sound is first started.
    /// </summary>
    [System.Serializable]
    public class tagStageAudio
    {
        public Transform m_Target;
        public int m_SoundId;
        public AudioReverbPreset m_Environment;
        public bool m_Loop;
        public float m_MinDistance = 1;
        public float m_MaxDistance = 30;
        public float m_SoundVolume = 1;
    }

    private tagStageAudio m_TagStageAudio;
    private BevType m_BevType;                  //播放状态
    private SoundData m_SoundData;

    /// <summary>
    /// new function
    /// </summary>
    public StageBevAudioAttach(tagStageAudio tag)
    {
        m_TagStageAudio = tag;
        m_BevType = BevType.None;
    }

    /// <summary>
    /// new function
    /// 切换状态
    /// </summary>
    public void ChangeBev(BevType type)
    {
        // This return comes before m_BevType is set, so while loading even the recorded state
        // stays unchanged.
        if (SingletonMono<StageManager>.GetInstance().IsLoading())
        {
            return;
        }

        // The state is recorded even when the checks below stop any sound from being touched.
        m_BevType = type;
        if (m_TagStageAudio == null)
        {
            return;
        }

        if (m_TagStageAudio.m_SoundId <= 0)
        {
            return;
        }

        if (type == BevType.Play)
        {
            // A sound that was already started is rewound: its fade effect is stopped, the
            // manager's PlaySound is called with the kept index, and the source is stopped and
            // played from the start.
            if (m_SoundData != null && m_SoundData.audioSource != null)
            {
                m_SoundData.StopFadeEffect();
                SingletonMono<AudioManager>.GetInstance().PlaySound(m_SoundData.soundIndex);
                m_SoundData.audioSource.Stop();
                m_SoundData.audioSource.Play();
            }
            else
            {
                if (m_TagStageAudio.m_SoundId > 0)
                {
                    m_SoundData = SingletonMono<AudioManager>.GetInstance().PlaySound(SoundType.gameSound,
                                                                                  m_TagStageAudio.m_Target,
                                                                                  m_TagStageAudio.m_SoundId,
                                                                                  m_TagStageAudio.m_SoundVolume,
                                                                                  m_TagStageAudio.m_MaxDistance,
                                                                                  m_TagStageAudio.m_Loop,
                                                                                  true,
                                                                                  0.0f);
                }
                //环境
                if (m_TagStageAudio.m_Environment != AudioReverbPreset.Off && m_SoundData != null)
                {
                    // Runs only when a new SoundData is made, so repeated Plays on a living source
                    // do not add more reverb zones. The zone reuses m_MaxDistance as its own
                    // maxDistance.
                    m_SoundData.audioSource.minDistance = m_TagStageAudio.m_MinDistance;
                    AudioReverbZone zone = m_SoundData.audioSource.gameObject.AddComponent<AudioReverbZone>();
                    zone.reverbPreset = m_TagStageAudio.m_Environment;
                    zone.maxDistance = m_TagStageAudio.m_MaxDistance;
                }
            }
        }
        else if (type == BevType.Pause)
        {
            if (m_SoundData != null)
            {
                SingletonMono<AudioManager>.GetInstance().PauseSound(m_SoundData.soundIndex, true);
            }
        }
        else if (type == BevType.Resume)
        {
            if (m_SoundData != null)
            {
                SingletonMono<AudioManager>.GetInstance().PauseSound(m_SoundData.soundIndex, false);
            }
        }
        else if (type == BevType.Stop)
        {
            // m_SoundData is kept after stopping, so a later Play takes the restart branch while
            // its source still exists.
            if (m_SoundData != null)
            {
                SingletonMono<AudioManager>.GetInstance().StopSound(m_SoundData.soundIndex, 0.5f);
            }
        }
    }

}
