/*
 * Plays a named clip forward on every child Animation that has it and, after a configured
 * interval, turns those clips around to play backward. Setting reads the clip name, speed,
 * interval and a counted list of event action ids. Excute starts playback and stamps the start
 * time. Update then reverses the clips once the interval has passed, or, if a clip reaches its
 * length first, disables the component and fires the actions.
 */
using System.Collections.Generic;
using UnityEngine;

public class SGMonoAnimationOnceEx : SGMonoAnimation
{
    private float m_fIntervalTime;
    private float m_fExcuteStartTime;

    public override void Setting(List<string> args)
    {
        base.Setting(args);
        // Reads from position 3 on: clip name, speed, interval, an action count N, then N action
        // ids, so N = 2 uses positions 3 to 8.
        int iIndex = 3;
        m_strAniName = args[iIndex++];
        m_fAniSpeed = float.Parse(args[iIndex++]);
        m_fIntervalTime = float.Parse(args[iIndex++]);
        int count = int.Parse(args[iIndex++]);
        m_lstActions.Clear();
        for (int i = 0; i < count; i++)
        {
            m_lstActions.Add(int.Parse(args[iIndex++]));
        }
    }

    public override bool Excute()
    {
        if (!base.Excute())
        {
            return false;
        }
        // Children without the clip are skipped. ClampForever keeps each state at its final pose,
        // so the end check in Update can see the clip's time reach its length.
        Animation[] aniGroup = GetComponentsInChildren<Animation>();
        foreach (Animation ani in aniGroup)
        {
            if (ani[m_strAniName] == null)
            {
                continue;
            }
            ani[m_strAniName].wrapMode = WrapMode.ClampForever;
            ani[m_strAniName].speed = m_fAniSpeed;
            ani.CrossFade(m_strAniName);
        }
        m_bPlaying = true;
        m_fExcuteStartTime = GameTime.time;
        return true;
    }

    void Update()
    {
        // With interval 2 and start time 10, this first runs on a frame after time 12. Negating
        // the speed sends each clip back toward its start. Clearing m_bPlaying also stops the end
        // check below, so the actions fire only if a clip reached its length before the interval
        // elapsed.
        if (GetEnable() && m_bPlaying && GameTime.time - m_fExcuteStartTime > m_fIntervalTime)
        {
            m_bPlaying = false;
            Animation[] aniGroup = GetComponentsInChildren<Animation>();
            foreach (Animation ani in aniGroup)
            {
                if (ani[m_strAniName] == null)
                {
                    continue;
                }
                ani[m_strAniName].wrapMode = WrapMode.ClampForever;
                ani[m_strAniName].speed = -ani[m_strAniName].speed;
                ani.CrossFade(m_strAniName);
            }
        }
        if (GetEnable() && m_bPlaying)
        {
            Animation[] aniGroup = GetComponentsInChildren<Animation>();
            foreach (Animation ani in aniGroup)
            {
                if (ani[m_strAniName] == null)
                {
                    continue;
                }
                // Each child whose clip has reached its length disables the component and fires
                // the whole action list, so two finished children in one frame fire it twice.
                if (ani[m_strAniName].time >= ani[m_strAniName].length)
                {
                    m_bPlaying = false;
                    SetEnable(false);
                    foreach (int iAction in m_lstActions)
                    {
                        Singleton<EventActionManager>.GetInstance().ExcuteEvent(iAction, new EventActionFactor());
                    }
                }
            }
        }
    }
}
