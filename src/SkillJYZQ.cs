/*
 * Plays a configured attack animation, then places three fixed effects at random spots around a
 * role and, counting from the moment they appear, replaces each one with effect 458 after two
 * seconds and with effect 459 after seven. Update moves m_sUpdateStatus forward one stage per call
 * once the base update allows it. The three lists of effect ids use the same index i as RolePos
 * and quate, so each replacement reuses the same spot and rotation. Init clears all five lists
 * before each cast, because the later stages read indices 0 to 2 and only ever append.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityUtility;

public class SkillJYZQ : CSkillBase
{
    const short SKILL_VALUE_COUNT = 1;

    /// <summary>
    /// Update steps through these values in order and reports the skill finished when it reaches
    /// END.
    /// </summary>
    const short SKILL_STATUS_NONE = 0;
    const short SKILL_STATUS_BEGIN = 1;
    const short SKILL_STATUS_SHOOT_BEGIN = 2;
    const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    const short SKILL_STATUS_SHOOT_END = 4;
    const short SKILL_STATUS_END = 5;

    // 动作 ID
    private int m_iAnimation;
    // 特效 ID
    private int m_iEffectId;
    /// <summary>
    /// Passed as the radius argument to GetRandomPosOnAngleRadius when the three effect spots are
    /// picked.
    /// </summary>
    private float m_fBreakTime;
    private int m_iBuffId;
    private float m_fTime;
    /// <summary>
    /// Ids returned for the first effect; entry i belongs to RolePos[i] and quate[i].
    /// </summary>
    List<int> m_lstNowEffectId = new List<int>();
    /// <summary>
    /// Ids of the effect 458 copies that replace the first ones, in the same index order.
    /// </summary>
    List<int> m_lstCXEffectId = new List<int>();
    List<int> m_lstEDEffectId = new List<int>();

    /// <summary>
    /// Spot and yaw of each of the three effects, reused by every later swap.
    /// </summary>
    List<Vector3> RolePos = new List<Vector3>();
    List<Quaternion> quate = new List<Quaternion>();
    public SkillJYZQ()
    {
        m_sTargetType = TARGET_TYPE.TARGET_TYPE_POINT;
        m_sRangeType = RANGE_TYPE.RANGE_TYPE_CLOSE;
        m_sStopAnimateState = 4;
    }

    /// <summary>
    /// Copies only the configured values. The per-cast lists start out as new empty lists in the
    /// clone, and Init clears them again.
    /// </summary>
    public SkillJYZQ(SkillJYZQ suzq)
        : base(suzq)
    {
        m_iAnimation = suzq.m_iAnimation;
        m_iEffectId = suzq.m_iEffectId;
        m_fBreakTime = suzq.m_fBreakTime;
        m_iBuffId = suzq.m_iBuffId;
        m_fTime = suzq.m_fTime;
    }

    /// <summary>
    /// Collects the base resources, the configured effect and effects 458 and 459 so they can be
    /// loaded before use; any lookup that returns null is skipped rather than added.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> lstRes = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            lstRes.AddRange(base.GetRes());
        }
        KeyValuePair<string, Type>[] ePrs = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (ePrs != null)
        {
            lstRes.AddRange(ePrs);
        }
        KeyValuePair<string, Type>[] aPrs = UtilityRoleResource.GetEffectResPath(458);
        if (aPrs != null)
        {
            lstRes.AddRange(aPrs);
        }
        KeyValuePair<string, Type>[] bPrs = UtilityRoleResource.GetEffectResPath(459);
        if (bPrs != null)
        {
            lstRes.AddRange(bPrs);
        }
        return lstRes.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillJYZQ skill = new SkillJYZQ(this);
        return skill;
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {

        base.Init(sourceRole, targetRole, targetPos);
        m_lstNowEffectId.Clear();
        m_lstCXEffectId.Clear();
        m_lstEDEffectId.Clear();
        RolePos.Clear();
        quate.Clear();
    }
    /// <summary>
    /// The order of fields must match Read and TextRead exactly, because the reader takes values by
    /// position.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);

        cs.Write(m_iAnimation);
        cs.Write(m_iEffectId);
        cs.Write(m_fBreakTime);
        cs.Write(m_iBuffId);
        cs.Write(m_fTime);
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        m_iAnimation = cs.ReadInt32();
        m_iEffectId = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_iBuffId = cs.ReadInt32();
        m_fTime = cs.ReadFloat();
    }

    /// <summary>
    /// Reads five entries after the base's and moves index past them, so the caller can go on
    /// reading from that point.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_iEffectId = Convert.ToInt32(infoList[index++]);
        m_fBreakTime = Convert.ToSingle(infoList[index++]);
        m_iBuffId = Convert.ToInt32(infoList[index++]);
        m_fTime = Convert.ToSingle(infoList[index++]);
    }

    /// <summary>
    /// Returns false when the base update refuses or when END is reached, and true while the skill
    /// is still running.
    /// </summary>
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        ModAnimation modAnimation = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {
                    // The animation starts on the first stage, and the next call goes straight on
                    // to placing the effects.
                    modAnimation.PlayAnimation((ACTION_INDEX)m_iAnimation);
                    ++m_sUpdateStatus;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    // Effects are placed around the role fetched with id 1, not around the target
                    // passed to Init.
                    Role targetRole = SceneManager.RoleMan.GetRole(1);
                  
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            // Each spot is drawn from the role's position with m_fBreakTime and
                            // angle bounds of -60 and 60. Each effect also gets a random yaw
                            // between -45 and 45 degrees about the up axis.
                            RolePos.Add(NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnAngleRadius(targetRole.GetPos(), m_fBreakTime, targetRole, -60f, 60f));

                            float result = UnityEngine.Random.Range(-45f, 45f);

                            Quaternion q = Quaternion.AngleAxis(result, Vector3.up);
                            quate.Add(q);
                            m_lstNowEffectId.Add(SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, RolePos[i], quate[i]));

                        }
                        // Both later thresholds count from this stamp. For example, if it is taken
                        // at time 10, the swap to 458 happens after 12 and the swap to 459 after
                        // 17.
                        m_fCreateTime = GameTime.time;
                        ++m_sUpdateStatus;
                 
                    }
                    break;
                }
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    // Once more than two seconds have passed, each first effect is deleted and
                    // effect 458 is placed at the same spot and rotation.
                    if ((GameTime.time - m_fCreateTime) > 2)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            SingletonMono<EffectManager>.GetInstance().Delete(m_lstNowEffectId[i]);
                            m_lstCXEffectId.Add(SingletonMono<EffectManager>.GetInstance().AddEffectFixure(458, RolePos[i], quate[i]));
                        }
                        ++m_sUpdateStatus;
                    }
                    // This check runs on every call in this stage, apart from the timer; once the
                    // animation has stopped, m_sStopAnimateState is set to 3.
                    if (!modAnimation.IsPlaying((ACTION_INDEX)m_iAnimation))
                    {
                        m_sStopAnimateState = 3;
                    }
                   
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                {
                    // Deletes by index 0 to 2, so m_lstCXEffectId must hold exactly the three ids
                    // added in the previous stage.
                    if ((GameTime.time - m_fCreateTime) > 7)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            SingletonMono<EffectManager>.GetInstance().Delete(m_lstCXEffectId[i]);
                            m_lstEDEffectId.Add(SingletonMono<EffectManager>.GetInstance().AddEffectFixure(459, RolePos[i], quate[i]));
                        }
                        ++m_sUpdateStatus;
                    }
                }
                break;
            case SKILL_STATUS_END:
                {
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
