/*
 * Stage animation that plays a clip once on every child Animation when executed and, after the
 * clip ends, fires its configured event IDs. Setting fills the SGMonoAnimation fields. Excute
 * starts the clip only when base.Excute succeeds and then sets m_bPlaying. Update polls for the
 * end while enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class SGMonoAnimationOnce : SGMonoAnimation
{
    public override void Setting(List<string> args)
    {
        base.Setting(args);

        // Arguments from index 3 are the clip name, the speed, the event count and then that many
        // event IDs. For example, "idle","1","1","7" yields event 7.
        int index = 3;
        m_strAniName = args[index++];
        m_fAniSpeed = float.Parse(args[index++]);
        int eventIDCount = int.Parse(args[index++]);
        m_lstActions.Clear();
        for (int i = 0; i < eventIDCount; ++i)
        {
            m_lstActions.Add(int.Parse(args[index++]));
        }
    }

    public override bool Excute()
    {
        if (!base.Excute())
        {
            return false;
        }

        Animation[] anims = this.GetComponentsInChildren<Animation>();
        foreach (Animation anim in anims)
        {
            if (anim[m_strAniName] == null)
            {
                continue;
            }

            // ClampForever holds the last frame so the time-versus-length check in Update can see
            // the end (a Once clip rewinds to 0 when it ends).
            anim[m_strAniName].wrapMode = WrapMode.ClampForever;
            anim[m_strAniName].speed = m_fAniSpeed;
            // Rewinding to zero and playing with PlayNow restarts the clip even if it was already
            // playing.
            anim[m_strAniName].time = 0;
            anim.PlayQueued(m_strAniName, QueueMode.PlayNow);
        }

        m_bPlaying = true;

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

                // Events run once the clip's time reaches its length; clearing m_bPlaying keeps
                // later frames from firing them again.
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
