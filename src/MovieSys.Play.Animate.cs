/*
 * Plays animation clips as movie steps on one role, which is found by role type and id.
 * MoviePlayerAnimate plays its MoviePlayerAnimateData entries one at a time and moves to the next
 * entry when the current one's Update returns false. MoviePlayerAnimateBlend updates all of its
 * MoviePlayerAnimateBlendData entries on every tick. Each blend entry after the first is linked to
 * the entry before it and measures its start delay from that entry's first update. Both containers
 * write a count followed by each entry, and their lists are filled only by Read or TextRead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class MoviePlayerAnimate : MovieCombine
{
    int						     m_sRoleType               = 0;             // 指定播放动画的主角类型：GameDefine_Globe.h/ROLE_TYPE
    int                          m_sTypeId                 = 0;             // 指定播放动画的主角id

    /// <summary>
    /// Steps played in order. Read and TextRead build each entry with this container's role type
    /// and id.
    /// </summary>
    List<MoviePlayerAnimateData> m_lstAnims                = null;
    /// <summary>
    /// Position of the step now playing. Clear sets it back to 0.
    /// </summary>
    int                          m_iIndex                  = 0;

    public MoviePlayerAnimate(int role_type, int id)
    {
        m_sRoleType = role_type;
        m_sTypeId = id;

        m_lstAnims = new List<MoviePlayerAnimateData>();
    }

    public override void Write(CSerializer cs)
    {
        base.Write(cs);

        // The count goes first so Read knows how many entries follow. Read must consume the same
        // layout.
        cs.Write(m_lstAnims.Count);
        for (int i = 0; i < m_lstAnims.Count; i++)
        {
            m_lstAnims[i].Write(cs);
        }
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        int c = cs.ReadInt32();

        // Clearing first means reading again replaces the old entries instead of adding to them.
        m_lstAnims.Clear();
        for (int i = 0; i < c; i++)
        {
            // Role type and id are not stored per entry, so every entry reuses the container's
            // values.
            MoviePlayerAnimateData mpad = new MoviePlayerAnimateData(m_sRoleType, m_sTypeId);
            mpad.Read(cs);
            m_lstAnims.Add(mpad);
        }
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        int c = Convert.ToInt32(infoList[index++]);

        m_lstAnims.Clear();
        for (int i = 0; i < c; i++)
        {
            MoviePlayerAnimateData mpad = new MoviePlayerAnimateData(m_sRoleType, m_sTypeId);
            mpad.TextRead(infoList, ref index);
            m_lstAnims.Add(mpad);
        }
    }

    public override void Clear()
    {
        base.Clear();

        // With the index back at 0, the sequence replays from its first step.
        m_iIndex = 0;
        foreach (var item in m_lstAnims)
        {
            item.Clear();
        }
    }

    public override bool Update()
    {
        if (!base.Update())
            return false;

        if (m_iIndex >= m_lstAnims.Count)
            return false;

        // A finished step advances the index on the same tick, and the next step first runs on the
        // following tick. With two steps, Update returns true while either runs and returns false
        // once the index reaches 2.
        if (!m_lstAnims[m_iIndex].Update())
        {
            m_iIndex += 1;
        }

        return true;
    }

    public override void Destroy()
    {
        base.Destroy();

        foreach (var item in m_lstAnims)
        {
            item.Destroy();
        }
    }
}

/// <summary>
/// One clip in a blend group. It waits for a delay, starts the clip once, and stays active until
/// the clip stops playing.
/// </summary>
public class MoviePlayerAnimateBlendData : MovieDataBase
{
    /// <summary>
    /// Delay in seconds before the clip starts. With no parent it counts from this entry's own
    /// first update, otherwise from the parent's first update.
    /// </summary>
    float                        m_fStartTime              = 0.0f;
    short                        m_sAnimate                = 0;                           // 指定动画编号：GameDefine_Globe.h/ACTION_INDEX
    /// <summary>
    /// The entry before this one in the same blend list, or null for the first. Only the
    /// constructor sets it.
    /// </summary>
    MoviePlayerAnimateBlendData  m_cParent                 = null;
    int                          m_sRoleType               = 0;                           // 指定播放动画的主角类型：GameDefine_Globe.h/ROLE_TYPE
    int                          m_sTypeId                 = 0;                           // 指定播放动画的主角id
    /// <summary>
    /// GameTime.time at this entry's first Update. The next entry reads it through CreateTime, and
    /// it stays 0 until that first Update runs.
    /// </summary>
    float                        m_fCreateTime             = 0;
    bool                         cw                        = false;                       // the clip has been started

    public MoviePlayerAnimateBlendData(int role_type, int type_id, MoviePlayerAnimateBlendData data)
    {
        m_cParent = data;
        m_sRoleType = role_type;
        m_sTypeId = type_id;
    }

    public short AnimationId { get { return m_sAnimate; } }
    public float CreateTime { get { return m_fCreateTime; } }

    public override void Write(CSerializer cs)
    {
        base.Write(cs);

        // Only the delay and clip id are stored. The role and the parent link come from the
        // container when it reads.
        cs.Write(m_fStartTime);
        cs.Write(m_sAnimate);
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        m_fStartTime = cs.ReadFloat();
        m_sAnimate = cs.ReadInt16();
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_fStartTime = Convert.ToSingle(infoList[index++]);
        m_sAnimate = Convert.ToInt16(infoList[index++]);
    }

    public override void Clear()
    {
        base.Clear();
        // Resetting cw lets the clip be started again on a later pass.
        cw = false;
    }

    public override bool Update()
    {
        // Records the start time once, which becomes the reference point for this entry or for the
        // entry linked after it.
        if (!m_bStart)
        {
            m_bStart = true;
            m_fCreateTime = GameTime.time;
        }

        if (!cw)
        {
            Role role = SceneManager.RoleMan.GetRoleByType((ROLE_TYPE)m_sRoleType, m_sTypeId);

            if (role != null)
            {
                ModAnimation ani = (ModAnimation)role.GetModule(MODULE_TYPE.MT_MOTION);
                if (ani != null)
                {
                    // Example: an entry with no parent, first updated at 10.0 with a delay of 0.5,
                    // starts on the first tick at 10.5 or later. The two branches differ in the
                    // fourth PlayAnimation argument, which is false here and true for linked
                    // entries, and this branch also passes a trailing 0.0f.
                    if (m_cParent == null && GameTime.time - m_fCreateTime >= m_fStartTime)
                    {
                        WrapMode wm = WrapMode.Once;
                        ani.PlayAnimation((ACTION_INDEX)m_sAnimate, 1.0f, wm, false, false, AnimationCullingType.BasedOnUserBounds, 0.0f);
                        cw = true;
                    }
                    else if (m_cParent != null && GameTime.time - m_cParent.CreateTime >= m_fStartTime)
                    {
                        WrapMode wm = WrapMode.Once;
                        ani.PlayAnimation((ACTION_INDEX)m_sAnimate, 1.0f, wm, true, false, AnimationCullingType.BasedOnUserBounds);
                        cw = true;
                    }
                }
            }

            // The clip has not started yet because the role or module was missing or the delay has
            // not passed, so the entry keeps waiting.
            if (!cw)
                return true;
        }
       
        // After the clip starts, the role is looked up again each tick. The entry stays active
        // while the clip plays, then sets a looping idle clip and returns false. If the role is
        // not found, it returns false at once.
        Role role1 = SceneManager.RoleMan.GetRoleByType((ROLE_TYPE)m_sRoleType, m_sTypeId);
        if (role1 != null)
        {
            ModAnimation ani = (ModAnimation)role1.GetModule(MODULE_TYPE.MT_MOTION);

            if (ani.IsPlaying((ACTION_INDEX)m_sAnimate))
                return true;

            ani.PlayAnimation(ACTION_INDEX.AN_IDLE, WrapMode.Loop);
        }
        return false;
    }
}

public class MoviePlayerAnimateBlend : MovieCombine
{
    int							        m_sRoleType               = 0;             // 指定播放动画的主角类型：GameDefine_Globe.h/ROLE_TYPE

    int                                 m_sTypeId                 = 0;             // 指定播放动画的主角id

    /// <summary>
    /// Entries built by Read or TextRead, each linked to the entry before it.
    /// </summary>
    List<MoviePlayerAnimateBlendData>   m_lstAnims                = null;

    public MoviePlayerAnimateBlend(int role_type, int id)
    {
        m_sRoleType = role_type;
        m_sTypeId = id;

        m_lstAnims = new List<MoviePlayerAnimateBlendData>();
    }

    public override void Write(CSerializer cs)
    {
        base.Write(cs);

        cs.Write(m_lstAnims.Count);
        for (int i = 0; i < m_lstAnims.Count; i++)
        {
            m_lstAnims[i].Write(cs);
        }
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        int c = cs.ReadInt32();

        m_lstAnims.Clear();
        for (int i = 0; i < c; i++)
        {
            MoviePlayerAnimateBlendData mpad = null;
            // Passing the previous entry makes its CreateTime this entry's reference time. The
            // first entry gets null and uses its own time.
            if (i > 0)
            {
                mpad = m_lstAnims[i - 1];
            }
            MoviePlayerAnimateBlendData mpab = new MoviePlayerAnimateBlendData(m_sRoleType, m_sTypeId, mpad);

            mpab.Read(cs);

            m_lstAnims.Add(mpab);
        }
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        int c = Convert.ToInt32(infoList[index++]);

        m_lstAnims.Clear();
        for (int i = 0; i < c; i++)
        {
            MoviePlayerAnimateBlendData mpad = null;
            if (i > 0)
            {
                mpad = m_lstAnims[i - 1];
            }
            MoviePlayerAnimateBlendData mpab = new MoviePlayerAnimateBlendData(m_sRoleType, m_sTypeId, mpad);
            mpab.TextRead(infoList, ref index);
            m_lstAnims.Add(mpab);
        }
    }

    public override void Clear()
    {
        base.Clear();

        foreach (var item in m_lstAnims)
        {
            item.Clear();
        }
    }

    public override bool Update()
    {
        if (!base.Update())
            return false;

        // No entry is skipped, even after it finishes, and the group stays active while any entry
        // returns true. For example, entries returning false, true, false give true.
        bool b_finish = false;
        for (int i = 0; i < m_lstAnims.Count;i++)
        {
            if (m_lstAnims[i].Update())
            {
                b_finish = true;
            }
        }

        return b_finish;
    }

    public override void Destroy()
    {
        base.Destroy();

        foreach (var item in m_lstAnims)
        {
            item.Destroy();
        }
    }
}
