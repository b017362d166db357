/*
 * Stage animation gated by a time window. Setting loads the clip name, speed, a count, the window
 * length and follow-up event IDs from an argument list. Excute may start the clip on all child
 * Animation components. Update watches for the clip to end, then fires the events through
 * EventActionManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class SGMonoAnimationMore : SGMonoAnimation
{
    private int m_iExcuteCount = 0;         //执行动画次数
    private float m_fExuteTime = 0;         //执行动画时间
    private float m_fStartTime = 0;         //执行开始时间
    private int m_iExcuteNow = 0;           //现在执行动画的次数

    public override void Setting(List<string> args)
    {
        base.Setting(args);

        // Fields are read in fixed order from index 3. For example,
        // "open","1.5","2","4","2","10","11" gives clip open, speed 1.5, count 2, window 4 and
        // events 10 and 11.
        int index = 3;
        m_strAniName = args[index++];
        m_fAniSpeed = float.Parse(args[index++]);
        m_iExcuteCount = int.Parse(args[index++]);
        m_fExuteTime = float.Parse(args[index++]);
        int eventIDCount = int.Parse(args[index++]);
        m_lstActions.Clear();
        for (int i = 0; i < eventIDCount; ++i)
        {
            m_lstActions.Add(int.Parse(args[index++]));
        }
    }

    public override bool Excute()
    {
        // Only a call within m_fExuteTime of the previous call can play; a later call resets
        // m_iExcuteNow instead.
        if (GameTime.time - m_fStartTime < m_fExuteTime)
        {
            if (!base.Excute())
            {
                return false;
            }

            m_iExcuteNow++;
            if (m_iExcuteNow >= m_iExcuteCount)
            {

                Animation[] anims = this.GetComponentsInChildren<Animation>();
                foreach (Animation anim in anims)
                {
                    if (anim[m_strAniName] == null)
                    {
                        continue;
                    }

                    anim[m_strAniName].wrapMode = WrapMode.ClampForever;
                    anim[m_strAniName].speed = m_fAniSpeed;
                    anim[m_strAniName].time = 0;
                    anim.PlayQueued(m_strAniName, QueueMode.PlayNow);
                }

                m_bPlaying = true;
            }
        }
        else
        {
            m_iExcuteNow = 0;
        }


        // Every call that gets here restarts the window, so the window is measured from the latest
        // call.
        m_fStartTime = GameTime.time;
        return true;
    }

    void Update()
    {
        if (!GetEnable())
        {
            return;
        }

        if (m_bPlaying)
        {
            Animation[] anims = GetComponentsInChildren<Animation>();
            foreach (Animation anim in anims)
            {
                if (anim[m_strAniName] == null)
                {
                    continue;
                }

                // A clip counts as finished once its time reaches its length; clearing m_bPlaying
                // stops later frames from firing the events again.
                if (anim[m_strAniName].time >= anim[m_strAniName].length)
                {
                    m_bPlaying = false;

                    foreach (int eventId in m_lstActions)
                    {
                        Singleton<EventActionManager>.GetInstance().ExcuteEvent(eventId, new EventActionFactor());
                    }
                }
            }
        }
    }
}
