/*
 * Runs a three-strike area skill as a per-frame state machine. Update is called each frame after
 * Init, moves m_sUpdateStatus through the SKILL_STATUS constants, and returns false once the
 * sequence ends or the base update stops. It builds three positions: two points on a circle of
 * m_fRadius plus the circle's centre, placed around the target or around a point 4 units from the
 * caster. At each position in turn it spawns effects, a timed hit check and a screen shock, then
 * swaps the lasting effects for a closing effect. Read or TextRead fill the configuration fields,
 * the copy constructor copies them, and Init resets the per-cast state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityUtility;

public class SkillUpdateHLJZC : SkillPlayer
{
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_BEGIN_END = 3;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 4;
    private const short SKILL_STATUS_SHOOT_END = 5;
    private const short SKILL_STATUS_END = 6;

    private int m_iAnimation = 0;
    /// <summary>
    /// The three strike positions, filled once in SKILL_STATUS_SHOOT_BEGIN, indexed by count, and
    /// cleared in Init.
    /// </summary>
    private List<Vector3> m_lstPos = new List<Vector3>();
    private float m_fRadius = 0;
    private float m_fHitValue = 0;        // 技能伤害
    private int m_iHitId = 0;             // 伤害效果技能ID
    private int m_iShockId = 0;           // 震屏ID
    private float m_fHitValue2 = 0;        // 技能伤害
    private int m_iHitId2 = 0;             // 伤害效果技能ID
    private int m_iShockId2 = 0;           // 震屏ID
    private int m_iBuffId = 0;
    private int m_iNowEffectId = 0;

    /// <summary>
    /// Start of the current position's cycle; the strike at that position spawns 0.25 s after it.
    /// </summary>
    private float m_fBreakTime = 0;
    /// <summary>
    /// Index into m_lstPos of the position being struck; reaching m_lstPos.Count ends the middle
    /// phase.
    /// </summary>
    private int count;
    /// <summary>
    /// Ids of the effect 674 instances, one per position, deleted and replaced in
    /// SKILL_STATUS_SHOOT_END.
    /// </summary>
    private List<int> m_lstEffId = new List<int>();
    /// <summary>
    /// True once the current position's strike has spawned, so it fires only once per cycle.
    /// </summary>
    private bool m_bIsCEff;

   /// <summary>
   /// Drives the caster animation; it is created in Init, so Update must not run before Init.
   /// </summary>
   private PlayRoleAnimationOnce play;

    /// <summary>
    /// Sets only the base-class type fields; the configuration fields stay zero until Read or
    /// TextRead.
    /// </summary>
    public SkillUpdateHLJZC()
    {
        m_sTargetType = 0;
        m_sRangeType = 3;
        m_sStopAnimateState = 4;
    }

    /// <summary>
    /// Copies only the configuration fields; the per-cast lists, counters and animation player are
    /// set up by Init.
    /// </summary>
    public SkillUpdateHLJZC(SkillUpdateHLJZC sujzb)
        : base(sujzb)
    {
        m_iAnimation = sujzb.m_iAnimation;
        m_fRadius = sujzb.m_fRadius;
        m_fHitValue = sujzb.m_fHitValue;
        m_iHitId = sujzb.m_iHitId;
        m_iShockId = sujzb.m_iShockId;
        m_fHitValue2 = sujzb.m_fHitValue2;
        m_iHitId2 = sujzb.m_iHitId2;
        m_iShockId2 = sujzb.m_iShockId2;
        m_iBuffId = sujzb.m_iBuffId;
    }

    /// <summary>
    /// Gathers the base skill's resources plus those of effects 673 to 676, the ids Update spawns,
    /// and skips any lookup that returns null.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> res = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            res.AddRange(base.GetRes());
        }

        KeyValuePair<string, Type>[] temp1 = UtilityRoleResource.GetEffectResPath(673);
        if (temp1 != null)
        {
            res.AddRange(temp1);
        }
        KeyValuePair<string, Type>[] temp2 = UtilityRoleResource.GetEffectResPath(674);
        if (temp2 != null)
        {
            res.AddRange(temp2);
        }
        KeyValuePair<string, Type>[] temp3 = UtilityRoleResource.GetEffectResPath(675);
        if (temp3 != null)
        {
            res.AddRange(temp3);
        }
        KeyValuePair<string, Type>[] temp4 = UtilityRoleResource.GetEffectResPath(676);
        if (temp4 != null)
        {
            res.AddRange(temp4);
        }

        return res.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateHLJZC sujzb = new SkillUpdateHLJZC(this);
        return sujzb;
    }

    /// <summary>
    /// Resets every per-cast field so a cloned instance starts at position 0 with empty lists, and
    /// binds a new animation player to the caster.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);

        m_fBreakTime = 0;
        m_lstPos.Clear();
        count = 0;
        m_lstEffId.Clear();
        m_bIsCEff = false;

        play = new PlayRoleAnimationOnce();
        play.SetActor(m_cSourceRole);
        play.AniINdex = m_iAnimation;
    }

    /// <summary>
    /// Field order here must match Read and TextRead, which read the values back by position after
    /// the base fields.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);

        cs.Write(m_iAnimation);
        cs.Write(m_fRadius);
        cs.Write(m_fHitValue);
        cs.Write(m_iHitId);
        cs.Write(m_iShockId);
        cs.Write(m_fHitValue2);
        cs.Write(m_iHitId2);
        cs.Write(m_iShockId2);
        cs.Write(m_iBuffId);
    }

    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);

        m_iAnimation = cs.ReadInt32();
        m_fRadius = cs.ReadFloat();
        m_fHitValue = cs.ReadFloat();
        m_iHitId = cs.ReadInt32();
        m_iShockId = cs.ReadInt32();
        m_fHitValue2 = cs.ReadFloat();
        m_iHitId2 = cs.ReadInt32();
        m_iShockId2 = cs.ReadInt32();
        m_iBuffId = cs.ReadInt32();
    }

    /// <summary>
    /// Consumes nine entries after the base entries and advances index past them; a conversion
    /// throws if an entry is not numeric.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_fRadius = Convert.ToSingle(infoList[index++]);
        m_fHitValue = Convert.ToSingle(infoList[index++]);
        m_iHitId = Convert.ToInt32(infoList[index++]);
        m_iShockId = Convert.ToInt32(infoList[index++]);
        m_fHitValue2 = Convert.ToSingle(infoList[index++]);
        m_iHitId2 = Convert.ToInt32(infoList[index++]);
        m_iShockId2 = Convert.ToInt32(infoList[index++]);
        m_iBuffId = Convert.ToInt32(infoList[index++]);
    }

    /// <summary>
    /// Stops the caster's collider module, when it is a ModColliderProperty, before the base
    /// cleanup.
    /// </summary>
    public override void Destory()
    {
        ModColliderProperty collider = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (collider != null)
        {
            collider.Stop();
        }
        base.Destory();
    }

    /// <summary>
    /// Returns true while the skill is still running. When the animation finishes, the caster may
    /// change state. IsOutControl is raised once the remaining animation time is backTime or less.
    /// </summary>
    public override bool Update()
    {
        if (!base.Update())
            return false;

        if(!play.Update())
            m_bCanChangeState = true;

        if (play.GetLength() - play.GetCurrentTime() <= backTime)
        {
            IsOutControl = true;
        }

        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {
                    // Only advances, so the shoot phase starts on the next frame.
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    if (m_cTargetRole != null)
                    {
                        // With a target, the order is the circle points at angles 0 and 180, then
                        // the target's own position.
                        m_cSourceRole.GetTrans().LookAt(GetTargetPos());
                        m_lstPos.Add(NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnAngleRadius(m_cTargetRole.GetPos(), m_fRadius, m_cTargetRole, 0, 0));
                        m_lstPos.Add(NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnAngleRadius(m_cTargetRole.GetPos(), m_fRadius, m_cTargetRole, 180, 180));
                        m_lstPos.Add(m_cTargetRole.GetPos());
                    }
                    else
                    {
                        // Without a target, the same layout is built around a point 4 units from
                        // the caster.
                        Vector3 temp = NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), 4, m_cSourceRole, 0, 0);
                        m_lstPos.Add(NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnAngleRadius(temp, m_fRadius, m_cSourceRole, 0, 0));
                        m_lstPos.Add(NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnAngleRadius(temp, m_fRadius, m_cSourceRole, 180, 180));
                        m_lstPos.Add(temp);
                    }
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN_END:
                {
                    // Effect 673 appears only at the first position, because count is still 0
                    // here; both cycle timers start now.
                    EffectManager.GetInstance().AddEffectFixure(673, m_lstPos[count], Quaternion.identity);
                    m_bIsCEff = false;
                    m_fBreakTime = GameTime.time;
                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    // Each position runs one cycle, and the worked times are measured from the
                    // cycle start. At 0.25 s the strike spawns once, and at 0.3 s count moves on.
                    // With cycles starting at 0, 0.3 and 0.6 s, strikes land near 0.25, 0.55 and
                    // 0.85 s.
                    if (GameTime.time - m_fBreakTime > 0.25f)
                    {
                        if (!m_bIsCEff)
                        {

                            m_bIsCEff = true;
                            // Rotation grows by 45 degrees per position (0, 45, 90). The second
                            // hit values, buff and forces feed a 0.3 s hit check on effect 676.
                            m_lstEffId.Add(EffectManager.GetInstance().AddEffectFixure(674, m_lstPos[count], Quaternion.Euler(0, 45 * count, 0)));
                            int temp = EffectManager.GetInstance().AddEffectFixure(676, m_lstPos[count], Quaternion.identity);
                            SkillAutoOpenCheck skillHit = ActorManager.GetInstance().GetObject(temp).AddComponent<SkillAutoOpenCheck>();
                            skillHit.Init(GameTime.time, 0.3f, m_cSourceRole, m_fHitValue2, m_iHitId2, m_iBuffId, m_fVForce, m_fHForce);
                            ScreenShockController.GetInstance().Shock(m_iShockId2);
                        }
                        // This runs in the same frame as the spawn, so a long frame can both
                        // strike and advance. Each position still adds exactly one entry to
                        // m_lstEffId.
                        if (GameTime.time - m_fCreateTime > 0.3f)
                        {
                            m_fCreateTime = GameTime.time;
                            m_fBreakTime = GameTime.time;
                            m_bIsCEff = false;
                            count++;
                        }
                        // After the third position the end phase starts, and m_fCreateTime marks
                        // the start of its 2 s wait.
                        if (count >= m_lstPos.Count)
                        {
                            m_sUpdateStatus++;
                            m_fCreateTime = GameTime.time;
                        }
                    }
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                {
                    if (GameTime.time - m_fCreateTime > 2f)
                    {
                        // Relies on the three positions and three effect ids built above, one per
                        // position.
                        for (int i = 0; i < 3; i++)
                        {
                            EffectManager.GetInstance().Delete(m_lstEffId[i]);
                            EffectManager.GetInstance().AddEffectFixure(675, m_lstPos[i], Quaternion.Euler(0, 45 * i, 0));
                        }
                        m_sUpdateStatus++;
                    }
                }
                break;
            case SKILL_STATUS_END:
                {
                    // Returning false reports the skill as finished.
                    return false;
                }
        }
        return true;
    }
}
