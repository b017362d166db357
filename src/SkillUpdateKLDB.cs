/*
 * Once the base class lets a frame run, this skill steps through its states one per Update call:
 * it first hands each role in SJMonsters to SceneManager.RoleMan.DelRole, then adds buff m_iBuffId
 * to the caster, and then steps through empty states until it reports it is finished. Its settings
 * are one value scope with one parsed integer table, followed by the animation, effect and buff
 * ids. Write, Read and TextRead keep that field order so binary and text sources fill the same
 * fields. Clone goes through the copy constructor, which adds the three ids to whatever the base
 * copy constructor carries.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityUtility;

public class SkillUpdateKLDB : CSkillBase
{
    /// <summary>
    /// Number of (scope, value) pairs stored after the base data; Write, Read and TextRead all loop
    /// this many times, so changing it changes the stored layout.
    /// </summary>
    const short SKILL_VALUE_COUNT = 1;

    /// <summary>
    /// Update adds one to m_sUpdateStatus per call, so the numeric order of these values is the
    /// order in which the phases run.
    /// </summary>
    protected const short SKILL_STATUS_NONE = 0;
    protected const short SKILL_STATUS_BEGIN = 1;
    protected const short SKILL_STATUS_SHOOT_BEGIN = 2;
    protected const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    protected const short SKILL_STATUS_SHOOT_MIDDLE_END = 4;
    protected const short SKILL_STATUS_SHOOT_END = 5;
    protected const short SKILL_STATUS_END = 6;

    protected int m_iAnimation;

    protected int m_iEffect;

    protected int m_iBuffId;

    protected float m_fHitStartTime;

    protected Vector3 m_vecShootTarget;

    protected Role m_cRole;

    public SkillUpdateKLDB()
    {
        m_sTargetType = (int)SKILL_TARGET_TYPE.STT_TARGET;
        m_sRangeType = (int)SKILL_RANGE_TYPE.SRT_FAN_SHAPED;
        m_sStopAnimateState = (int)ModAnimation.ANIMATION_TYPE.AT_ATTACK;
    }

    /// <summary>
    /// Used by Clone; the value lists reach the copy only through the base copy constructor.
    /// </summary>
    public SkillUpdateKLDB(SkillUpdateKLDB sudb)
        : base(sudb)
    {
        m_iAnimation = sudb.m_iAnimation;
        m_iEffect    = sudb.m_iEffect;
        m_iBuffId    = sudb.m_iBuffId;
    }
    /// <summary>
    /// Returns a fresh array holding only the base class's resources; base.GetRes is called once
    /// for the null check and again for the contents.
    /// </summary>
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> kklstRes = new List<KeyValuePair<string, System.Type>>();

        if (base.GetRes() != null)
        {
            kklstRes.AddRange(base.GetRes());
        }

        return kklstRes.ToArray();
    }

    public override void Write(CSerializer cs)
    {
        base.Write(cs);

        // Write falls back to an empty value when m_lstValue has fewer than SKILL_VALUE_COUNT
        // entries, since Read skips entries that parse to nothing.
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            // Requires m_lstValueScope to hold at least SKILL_VALUE_COUNT entries, because it is
            // indexed without a length check.
            cs.Write(m_lstValueScope[i]);

            string str = UtilityFunction.AnalyticalIntValue(i < m_lstValue.Count ? m_lstValue[i] : new List<List<int>>());

            cs.Write(str);
        }

        cs.Write(m_iAnimation);
        cs.Write(m_iEffect);
        cs.Write(m_iBuffId);
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        // Clearing first lets the same instance be read again. A scope is always added, but a
        // value is added only when it parses to at least one row, so the two lists can end up with
        // different lengths.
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

        // These three ints follow the value pairs in the same order Write emits them.
        m_iAnimation = cs.ReadInt32();
        m_iEffect    = cs.ReadInt32();
        m_iBuffId    = cs.ReadInt32();
    }

    /// <summary>
    /// Consumes consecutive entries of infoList from index and leaves index just past them, so the
    /// caller can go on with the next record; with one value pair that is 2 + 3 = 5 entries after
    /// the base's. Non-numeric text makes Convert throw a FormatException.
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

        this.m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        this.m_iEffect = System.Convert.ToInt32(infoList[index++]);
        this.m_iBuffId = System.Convert.ToInt32(infoList[index++]);
    }

    public override CSkillBase Clone()
    {
        SkillUpdateKLDB sub = new SkillUpdateKLDB(this);

        return sub;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
    }

    public override bool Update()
    {
        // When the base refuses the frame, the skill ends at once and no state advances.
        if (false == base.Update())
        {
            return false;
        }

        switch (m_sUpdateStatus)
        { 
            case SKILL_STATUS_BEGIN:
                {
                    foreach (Role oRole in SJMonsters)
                    {
                        SceneManager.RoleMan.DelRole(oRole);
                    }
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    // The buff goes on the caster, not on m_cTargetRole; without a buff module the
                    // buff is skipped but the state still advances.
                    ModBuffProperty buffProperty = m_cSourceRole.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty;

                    if (buffProperty != null)
                    {
                        buffProperty.AddBuff(m_iBuffId);
                    }
                    m_sUpdateStatus++;
                }
                break;
            // The remaining states only advance. Counting from BEGIN, five calls move the state to
            // END and the sixth returns false.
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE_END:
                {
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                {
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_END:
                {
                    // Returning false tells the caller this skill has finished.
                    return false;
                }
        }

        return true;
    }

    public override void Destory()
    {
        base.Destory();
    }
}
