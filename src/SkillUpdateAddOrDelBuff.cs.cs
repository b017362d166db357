/*
 * After a configured delay that starts at its first update stage, adds one buff to the casting
 * role, removes another, and switches which of two child objects under the role's model is shown.
 * Update moves m_sUpdateStatus forward once the base update allows it. The first stage records the
 * start time and the second waits for m_fBreakTime, then changes the buffs. The remaining stages
 * only advance to the end. Read, TextRead, Write and the copy constructor all handle the fields in
 * one fixed order, and all four must keep it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class SkillUpdateAddOrDelBuff : CSkillBase
{
    const short SKILL_VALUE_COUNT = 1;


    const short SKILL_STATUS_NONE = 0;
    const short SKILL_STATUS_BEGIN = 1;
    const short SKILL_STATUS_SHOOT_BEGIN = 2;
    const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    const short SKILL_STATUS_SHOOT_END = 4;
    const short SKILL_STATUS_END = 5;

    // 动作 ID
    private int m_iAnimation;
    // buffid
    private int m_iAddBuffId;
    /// <summary>
    /// Removed only if the role holds it at the time of the check. A zero m_iAddBuffId skips the
    /// add instead.
    /// </summary>
    private int m_iDelBuffId;
    // 父物体名
    private string m_strFatherGoName;
    private string m_strCloseGoName;
    private string m_strOpenGoName;

    private string m_strEndOpenGoName;
    /// <summary>
    /// Seconds after the start stamp before the buff change runs; the test is strictly greater than
    /// this value.
    /// </summary>
    private float m_fBreakTime;
    GameObject Go;
    public SkillUpdateAddOrDelBuff()
    {
        m_sTargetType = TARGET_TYPE.TARGET_TYPE_POINT;
        m_sRangeType = RANGE_TYPE.RANGE_TYPE_CLOSE;
        m_sStopAnimateState = 4;
    }

    /// <summary>
    /// Copies every configured field, so a clone behaves like its template.
    /// </summary>
    public SkillUpdateAddOrDelBuff(SkillUpdateAddOrDelBuff sufl)
        : base(sufl)
    {
        m_iAnimation = sufl.m_iAnimation;
        m_iAddBuffId = sufl.m_iAddBuffId;
        m_iDelBuffId = sufl.m_iDelBuffId;
        m_strFatherGoName = sufl.m_strFatherGoName;
        m_strCloseGoName = sufl.m_strCloseGoName;
        m_strOpenGoName = sufl.m_strOpenGoName;
        m_strEndOpenGoName = sufl.m_strEndOpenGoName;
        m_fBreakTime = sufl.m_fBreakTime;

    }

    public override CSkillBase Clone()
    {
        SkillUpdateAddOrDelBuff skill = new SkillUpdateAddOrDelBuff(this);
        return skill;
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {

        base.Init(sourceRole, targetRole, targetPos);
    }
    /// <summary>
    /// The order of fields must match Read and TextRead, because they read values by position.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);

        cs.Write(m_iAnimation);
        cs.Write(m_iAddBuffId);
        cs.Write(m_iDelBuffId);
        cs.Write(m_strFatherGoName);
        cs.Write(m_strCloseGoName);
        cs.Write(m_strOpenGoName);
        cs.Write(m_strEndOpenGoName);
        cs.Write(m_fBreakTime);
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        m_iAnimation = cs.ReadInt32();
        m_iAddBuffId = cs.ReadInt32();
        m_iDelBuffId = cs.ReadInt32();
        m_strFatherGoName = cs.ReadStr();
        m_strCloseGoName = cs.ReadStr();
        m_strOpenGoName = cs.ReadStr();
        m_strEndOpenGoName = cs.ReadStr();
        m_fBreakTime = cs.ReadFloat();
    }

    /// <summary>
    /// Reads eight entries after the base's. The four string entries are taken as they are, without
    /// conversion.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_iAddBuffId = Convert.ToInt32(infoList[index++]);
        m_iDelBuffId = Convert.ToInt32(infoList[index++]);
        m_strFatherGoName = infoList[index++];
        m_strCloseGoName = infoList[index++];
        m_strOpenGoName = infoList[index++];
        m_strEndOpenGoName = infoList[index++];
        m_fBreakTime = Convert.ToSingle(infoList[index++]);

    }

    /// <summary>
    /// Returns false when the base update refuses or when END is reached, and true otherwise.
    /// </summary>
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {
                    // The delay counts from this stage, which is the first update that gets past
                    // the base check.
                    m_fCreateTime = GameTime.time;
                    ++m_sUpdateStatus;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    // For example, with m_fBreakTime 1.5 and a start stamp of 10, the change runs
                    // on the first call after 11.5. Until then the status does not change and
                    // Update keeps returning true.
                    if ((GameTime.time - m_fCreateTime) > m_fBreakTime)
                    {
                        ModBuffProperty modBuff = (ModBuffProperty)m_cSourceRole.GetModule(MODULE_TYPE.MT_BUFF);
                        // Zero means there is no buff to add. The configured children are looked
                        // up under the configured father, and one that cannot be found is skipped.
                        if (m_iAddBuffId != 0)
                        {
                            modBuff.AddBuff(m_iAddBuffId);
                            SetChildActive(m_strCloseGoName, false);
                            SetChildActive(m_strOpenGoName, true);
                        }
                        // Runs after the add, so if both ids are the same and the add makes
                        // ContainBuff true, the buff is removed at once and the two objects end in
                        // the reverse state.
                        if (modBuff.ContainBuff(m_iDelBuffId))
                        {
                            modBuff.DelBuff(m_iDelBuffId);
                            SetChildActive(m_strOpenGoName, false);
                            SetChildActive(m_strCloseGoName, true);
                        }
                        // The status advances even when neither branch ran, so the buff change is
                        // tried only once.
                        ++m_sUpdateStatus;
                    }
                    break;
                }
            // These two stages only advance, so Update returns false on the third call after the
            // buff change.
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                        ++m_sUpdateStatus;
                        
                }
                break;
           
            case SKILL_STATUS_SHOOT_END:
                {
                        ++m_sUpdateStatus;
                }
                break;
          case SKILL_STATUS_END:
                {
                    return false;
                }
        }

        return true;
    }

    private void SetChildActive(string strGoName, bool bActive)
    {
        Transform father = this.m_cSourceRole.GetTrans().FindChild(m_strFatherGoName);
        if (father == null)
        {
            return;
        }
        Transform child = father.FindChild(strGoName);
        if (child != null)
        {
            child.gameObject.active = bActive;
        }
    }

    public override void Destory()
    {
        base.Destory();
    }
}
