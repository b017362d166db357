/*
 * Runs a two-stage area attack: a ready animation plays, then the main animation, and while the
 * main one plays the caster's collider module is started inside each configured hit window and
 * stopped after it. Update is polled repeatedly and advances m_sUpdateStatus one stage per call,
 * returning false once the skill is done or the base update fails. Hit windows come from three
 * parallel lists, sized by m_iHitCount, that Read and TextRead fill and the copy constructor
 * duplicates.
 */
using UnityEngine;
using NS_RoleBaseFun;
using System.Collections.Generic;
using System;

public class SkillUpdateBigBangExpand : CSkillBase 
{
    /// <summary>
    /// Update handles one stage per call and moves on by incrementing m_sUpdateStatus, so these
    /// values must stay consecutive.
    /// </summary>
    private const Int16 SKILL_STATUS_NONE = 0;
	private const Int16 SKILL_STATUS_BEGIN = 1;
	private const Int16 SKILL_STATUS_SHOOT_BEGIN = 2;
	private const Int16 SKILL_STATUS_SHOOT_MIDDLE = 3;
	private const Int16 SKILL_STATUS_SHOOT_END = 4;
	private const Int16 SKILL_STATUS_END = 5;
    private Int32 m_iReadyAnimation;
    private Int32 m_iAnimation;

    /// <summary>
    /// Parallel lists: entry i holds the start and end of hit window i, measured from when the main
    /// animation began, and its hurt value.
    /// </summary>
    private List<float> m_lstHitTime = new List<float>();
    private List<float> m_lstEndTime = new List<float>();
    private List<float> m_lstHurtValue = new List<float>();
    List<bool> m_lstIsHit = new List<bool>();
    private Int32 m_iHitCount;
    public SkillUpdateBigBangExpand()
    {
        m_sTargetType = (Int16)eTargetType.TT_NONE;
        m_sRangeType = (Int16)SKILL_RANGE.SR_SMALL_CIRCLE;
        m_sStopAnimateState = (Int16)SKILL_UPDATE_BUFF.SUB_END;
    }

    /// <summary>
    /// Copies the first m_iHitCount entries of each source list into this instance's own lists; a
    /// source list shorter than that count throws.
    /// </summary>
    public SkillUpdateBigBangExpand(SkillUpdateBigBangExpand sun):base(sun)
    {
        this.m_iReadyAnimation = sun.m_iReadyAnimation;
        this.m_iAnimation = sun.m_iAnimation;
        this.m_iHitCount = sun.m_iHitCount;
        m_lstEndTime.Clear();
        m_lstHitTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            this.m_lstHitTime.Add(sun.m_lstHitTime[i]);
            this.m_lstEndTime.Add(sun.m_lstEndTime[i]);
            this.m_lstHurtValue.Add(sun.m_lstHurtValue[i]);
        }

    }

    public override CSkillBase Clone()
    {
        SkillUpdateBigBangExpand kReturn = new SkillUpdateBigBangExpand(this);
        return kReturn;
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole,targetPos);
        m_lstIsHit.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstIsHit.Add(false);
        }
    }

    /// <summary>
    /// Order must mirror Read and TextRead: base data, both animation ids, the count, then one
    /// start, end, hurt triple per window, interleaved rather than list by list.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cw)
    {
        base.Write(cw);
        cw.Write(m_iReadyAnimation);
        cw.Write(m_iAnimation);
        cw.Write(m_iHitCount);
        for (int i = 0; i < m_iHitCount; i++)
        {
            cw.Write(m_lstHitTime[i]);
            cw.Write(m_lstEndTime[i]);
            cw.Write(m_lstHurtValue[i]);
        }
    }

    public override void Read(UnityUtility.CSerializer cr)
    {
        base.Read(cr);
        m_iReadyAnimation = cr.ReadInt32();
        m_iAnimation = cr.ReadInt32();
        m_iHitCount = cr.ReadInt32();
        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            this.m_lstHitTime.Add(cr.ReadFloat());
            this.m_lstEndTime.Add(cr.ReadFloat());
            this.m_lstHurtValue.Add(cr.ReadFloat());
        }
    }

    /// <summary>
    /// Consumes three entries plus three per window after the base fields, advancing index past
    /// them; a count of 2 uses 9.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iReadyAnimation = Convert.ToInt32(infoList[index++]);
        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_iHitCount = Convert.ToInt32(infoList[index++]);
        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            this.m_lstHitTime.Add(Convert.ToSingle(infoList[index++]));
            this.m_lstEndTime.Add(Convert.ToSingle(infoList[index++]));
            this.m_lstHurtValue.Add(Convert.ToSingle(infoList[index++]));
        }
    }

    public override void Destory()
    {
        base.Destory();
    }
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        ModAnimation ani = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_NONE:
                break;
            case SKILL_STATUS_BEGIN:
                ani.PlayAnimation((ACTION_INDEX)m_iReadyAnimation);
                ++m_sUpdateStatus;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                // m_fCreateTime is reset here so hit windows are timed from the start of the main
                // animation, not from the cast.
                if (!ani.IsPlaying((ACTION_INDEX)m_iReadyAnimation))
                {
                    ani.PlayAnimation((ACTION_INDEX)m_iAnimation);
                    m_fCreateTime = GameTime.time;
                    ++m_sUpdateStatus;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                // The first window containing the elapsed time starts the collider and ends the
                // loop. With windows [0.2,0.5) and [0.8,1.1) at elapsed 0.9, window 0 stops the
                // collider, then window 1 starts it again. An elapsed time equal to an end value
                // matches neither branch.
                for (int i = 0; i < m_iHitCount; i++)
                {
                    ModColliderProperty prop = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;

                    if ((GameTime.time - m_fCreateTime) >= m_lstHitTime[i] && (GameTime.time - m_fCreateTime) < m_lstEndTime[i])
                    {
                        if (prop != null)
                        {
                            FightInfo info = new FightInfo();
                            info._role = m_cSourceRole;
                            // A configured hurt value of 50 is sent as -50.
                            info._damage = m_lstHurtValue[i] * -1;
                            info._fightType = (FightInfo.FightType)m_sDamageType;
                            info.hurtBev = SkillHitID;
                            prop.Start(info, new Int32[] { 1, 2, 3, 4, 5 });
                            break;
                        }


                    }
                    //关掉攻击判定
                    else if ((GameTime.time - m_fCreateTime) > m_lstEndTime[i])
                    {
                        if (prop != null)
                            prop.Stop();
                    }
                }


                // The stage ends when the main animation stops; SHOOT_END then moves to END, whose
                // call returns false.
                if (!ani.IsPlaying((ACTION_INDEX)m_iAnimation))
                {
                    ++m_sUpdateStatus;
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                ++m_sUpdateStatus;
                break;
            case SKILL_STATUS_END:
                return false;
        }

        return true;
    }
}
