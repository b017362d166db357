/*
 * A ground-area skill. On SHOOT_BEGIN it plays the attack animation once and spawns fixed effect
 * 319 at the caster and m_iEffectId at the set world position m_vecPos. It then waits for the
 * animation to finish and calls CalculationValue for value slot 0 every m_fIntervalHitTime seconds
 * until m_fTotalHitTime has passed. Its settings are one value scope and parsed table plus the
 * animation id, timings, effect id and position. Write, Read and TextRead use that same order, and
 * GetRes lists both effects for preloading.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityUtility;

public class SkillUpdateKLFD : CSkillBase
{
    /// <summary>
    /// One value slot, which Update reads as slot 0 in CalculationValue.
    /// </summary>
    const short SKILL_VALUE_COUNT = 1;

    protected const short SKILL_STATUS_NONE               = 0;
    protected const short SKILL_STATUS_BEGIN              = 1;
    protected const short SKILL_STATUS_SHOOT_BEGIN        = 2;
    protected const short SKILL_STATUS_SHOOT_MIDDLE       = 3;
    protected const short SKILL_STATUS_SHOOT_END          = 4;
    protected const short SKILL_STATUS_SHOOT_END_END      = 5;
    protected const short SKILL_STATUS_END                = 6;

    protected int m_iAnimation;

    /// <summary>
    /// Seconds between damage ticks.
    /// </summary>
    protected float m_fIntervalHitTime;

    /// <summary>
    /// Seconds of ticking, counted from when the animation stops, not from when the skill starts.
    /// </summary>
    protected float m_fTotalHitTime;

    protected int m_iEffectId;

    /// <summary>
    /// Absolute world position of the area effect; it is not offset from the caster.
    /// </summary>
    protected Vector3 m_vecPos;

    /// <summary>
    /// Time of the last tick, or of the animation's end before the first tick.
    /// </summary>
    protected float m_fHitStartTime;

    public SkillUpdateKLFD()
    {
        m_sTargetType = (int)SKILL_TARGET_TYPE.STT_ENEMY;
        m_sRangeType = (int)SKILL_RANGE_TYPE.SRT_FAN_SHAPED;
        m_sStopAnimateState = (int)ModAnimation.ANIMATION_TYPE.AT_ATTACK;
    }

    /// <summary>
    /// m_fHitStartTime is not copied because SHOOT_MIDDLE sets it before any use.
    /// </summary>
    public SkillUpdateKLFD(SkillUpdateKLFD sufd)
        : base(sufd)
    {
        m_iAnimation          = sufd.m_iAnimation;
        m_fIntervalHitTime    = sufd.m_fIntervalHitTime;
        m_fTotalHitTime       = sufd.m_fTotalHitTime;
        m_iEffectId           = sufd.m_iEffectId;
        m_vecPos              = sufd.m_vecPos;
    }
    /// <summary>
    /// The fixed effect 319 that Update spawns is listed next to m_iEffectId so that both can be
    /// preloaded.
    /// </summary>
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> kklstRes = new List<KeyValuePair<string, System.Type>>();

        if (base.GetRes() != null)
        {
            kklstRes.AddRange(base.GetRes());
        }

        KeyValuePair<string, System.Type>[] kEffectRes = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (kEffectRes != null)
        {
            kklstRes.AddRange(kEffectRes);
        }

        KeyValuePair<string, System.Type>[] kReadyEffectRes = UtilityRoleResource.GetEffectResPath(319);
        if (kReadyEffectRes != null)
        {
            kklstRes.AddRange(kReadyEffectRes);
        }
        return kklstRes.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateKLFD swrb = new SkillUpdateKLFD(this);

        return swrb;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
    }

    /// <summary>
    /// Requires m_lstValueScope and m_lstValue to hold SKILL_VALUE_COUNT entries each, since both
    /// are indexed directly.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);

        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            cs.Write(m_lstValueScope[i]);

            string str = UtilityFunction.AnalyticalIntValue(m_lstValue[i]);

            cs.Write(str);
        }

        cs.Write(m_iAnimation);
        cs.Write(m_fIntervalHitTime);
        cs.Write(m_fTotalHitTime);
        cs.Write(m_iEffectId);
        cs.Write(m_vecPos);
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        m_lstValue.Clear();
        m_lstValueScope.Clear();

        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            m_lstValueScope.Add(cs.ReadFloat());

            string str = cs.ReadStr();

            List<List<int>> value = UtilityFunction.AnalyticalStringValue(str);

            if (value.Count > 0)
            {
                m_lstValue.Add(value);
            }
        }

        m_iAnimation        = cs.ReadInt32();
        m_fIntervalHitTime  = cs.ReadFloat();
        m_fTotalHitTime     = cs.ReadFloat();
        m_iEffectId         = cs.ReadInt32();
        // The position closes the record, matching the last value Write emits.
        m_vecPos            = cs.ReadVector3();
    }

    /// <summary>
    /// After the base's entries this consumes 2 value-pair entries, 4 scalars and 3 coordinates, 9
    /// in all; index ends just past them.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_lstValue.Clear();
        m_lstValueScope.Clear();

        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            m_lstValueScope.Add(System.Convert.ToSingle(infoList[index++]));

            string str = infoList[index++];

            List<List<int>> value = UtilityFunction.AnalyticalStringValue(str);

            if (value.Count > 0)
            {
                m_lstValue.Add(value);
            }
        }

        this.m_iAnimation       = System.Convert.ToInt32(infoList[index++]);
        this.m_fIntervalHitTime = System.Convert.ToSingle(infoList[index++]);
        this.m_fTotalHitTime    = System.Convert.ToSingle(infoList[index++]);
        this.m_iEffectId        = System.Convert.ToInt32(infoList[index++]);

        float x = System.Convert.ToSingle(infoList[index++]);
        float y = System.Convert.ToSingle(infoList[index++]);
        float z = System.Convert.ToSingle(infoList[index++]);

        this.m_vecPos = new Vector3(x, y, z);
    }

    public override void Destory()
    {
        base.Destory();
    }

    public override bool Update()
    {
        if (false == base.Update())
        {
            return false;
        }

        ModAnimation ma = m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;

        switch (m_sUpdateStatus) 
        { 
            case SKILL_STATUS_BEGIN:
                {
                    m_sUpdateStatus ++;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    // Played in the default mode; SHOOT_MIDDLE waits for it to stop playing.
                    ma.PlayAnimation((ACTION_INDEX)m_iAnimation);

                    // Both effects take the caster's rotation; the second is placed at m_vecPos,
                    // not at the target.
                    SingletonMono<EffectManager>.GetInstance().AddEffectFixure(319, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);

                    SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, m_vecPos, m_cSourceRole.GetTrans().rotation);

                    m_sUpdateStatus ++;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    // Both timers start when the animation stops, so the first tick comes one full
                    // interval later; with an interval of 0, the >= test lets every frame tick.
                    if (ma.IsPlaying((ACTION_INDEX)m_iAnimation) == false)
                    {
                        m_fHitStartTime = GameTime.time;
                        m_fCreateTime = GameTime.time;
                        m_sUpdateStatus++;
                    }
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                {
                    // The last-tick time is set to the current frame time instead of adding the
                    // interval. For example, 0.5 s ticks over 2 s give about four ticks, drifting
                    // later with frame lag.
                    if (GameTime.time - m_fHitStartTime >= m_fIntervalHitTime)
                    {
                        m_fHitStartTime = GameTime.time;
                        // Applies value slot 0 from the caster to the target role and the base
                        // class's m_vecTargetPos.
                        CalculationValue(0, m_cSourceRole, m_cTargetRole, m_vecTargetPos);
                    }

                    // The tick test runs first, so the frame that ends the phase can still deal
                    // one last tick.
                    if (GameTime.time - m_fCreateTime > m_fTotalHitTime)
                    {
                        m_sUpdateStatus ++;
                    }
                }
                break;
            // An extra empty state that adds one frame before END.
            case SKILL_STATUS_SHOOT_END_END:
                {
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_END:
                {
                    // END ends the skill by returning false.
                    return false;
                }
        }

        return true;
    }
}
