/*
 * Runs a sector-range skill against players as a timed state machine. Its settings come from a
 * binary stream (Read/Write) or a text row (TextRead), and Clone copies them into a fresh
 * instance. Init must run before Update because it resets the per-cast flags. Update turns the
 * role toward its target, plays the cast animation and a ready effect, and stamps m_fCreateTime.
 * It then spawns the main effect after a delay and starts and stops that effect's collider for
 * each configured hit window. Destory stops both the role's and the spawned effect's colliders.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class SkillFLLY : CSkillBase
{
    /// <summary>
    /// Update moves m_sUpdateStatus through these values in order by incrementing it. Reaching
    /// SKILL_STATUS_END makes Update return false.
    /// </summary>
    const short SKILL_STATUS_NONE = 0;
    const short SKILL_STATUS_BEGIN = 1;
    const short SKILL_STATUS_SHOOT_BEGIN = 2;
    const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    const short SKILL_STATUS_SHOOT_END = 4;
    const short SKILL_STATUS_END = 5;

    int m_iAnimation = 0;
    float m_fAnimationSpeed = 0.0f;
    int m_iReadyEffectId = 0;
    int m_iEffectId = 0;
    float m_fEffBreakTime = 0.0f;
    string m_strEffectPart = "";
    bool m_bIsShakeCamera = false;              //震动屏幕
    Vector3 m_vecSCPosition = Vector3.zero;     //震动坐标
    float m_fSCTime = 0.0f;                     //持续时间
    float m_fBreakTime = 0;
    int m_iHitAnimation = 0;
    /// <summary>
    /// These three lists run parallel, indexed by hit, and each holds m_iHitCount entries. Hit and
    /// end times are seconds measured from m_fCreateTime, and the hurt value is the damage for that
    /// hit.
    /// </summary>
    List<float> m_lstHitTime = new List<float>();
    List<float> m_lstEndTime = new List<float>();
    List<float> m_lstHurtValue = new List<float>();
    int m_iHitCount = 0;
    int m_iNowEffectId = 0;
    /// <summary>
    /// Per-hit flag, rebuilt in Init. It is set when that hit's collider is started, so the stop
    /// branch runs only for hits that actually started.
    /// </summary>
    List<bool> m_lstIsHit = new List<bool>();
    /// <summary>
    /// Makes the main effect spawn at most once per cast, although the spawn check sits inside the
    /// per-hit loop.
    /// </summary>
    bool m_bIsEffect = false;

    public SkillFLLY()
    {
        m_sTargetType = (short)SKILL_TARGET.ST_Player;
        m_sRangeType = (short)SKILL_RANGE.SR_Sector;
        m_sStopAnimateState = (short)SKILL_STATUS.SS_EDN;
    }
    /// <summary>
    /// Copies the scalar settings and the first m_iHitCount entries of each per-hit list. The
    /// source lists must hold at least that many entries. m_lstIsHit is not copied here; Init
    /// rebuilds it.
    /// </summary>
    public SkillFLLY(SkillFLLY suly)
        : base(suly)
    {
        m_iAnimation = suly.m_iAnimation;
        m_fAnimationSpeed = suly.m_fAnimationSpeed;
        m_iReadyEffectId = suly.m_iReadyEffectId;
        m_iEffectId = suly.m_iEffectId;
        m_fEffBreakTime = suly.m_fEffBreakTime;
        m_strEffectPart = suly.m_strEffectPart;
        m_bIsShakeCamera = suly.m_bIsShakeCamera;
        m_vecSCPosition = suly.m_vecSCPosition;
        m_fSCTime = suly.m_fSCTime;
        m_fBreakTime = suly.m_fBreakTime;
        m_iHitAnimation = suly.m_iHitAnimation;
        m_iHitCount = suly.m_iHitCount;
        m_lstEndTime.Clear();
        m_lstHitTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; ++i)
        {
            m_lstHitTime.Add(suly.m_lstHitTime[i]);
            m_lstEndTime.Add(suly.m_lstEndTime[i]);
            m_lstHurtValue.Add(suly.m_lstHurtValue[i]);
        }
    }
    /// <summary>
    /// Collects the base resources plus the effect assets for the ready and main effect ids,
    /// skipping any lookup that returns null.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> lstRes = new List<KeyValuePair<string, Type>>();
        KeyValuePair<string, Type>[] resBase = base.GetRes();
        if (resBase != null) lstRes.AddRange(resBase);
        KeyValuePair<string, Type>[] resPath = UtilityRoleResource.GetEffectResPath(m_iReadyEffectId);
        if (resPath != null) lstRes.AddRange(resPath);
        resPath = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (resPath != null) lstRes.AddRange(resPath);
        return lstRes.ToArray();
    }
    public override CSkillBase Clone()
    {
        SkillFLLY suly = new SkillFLLY(this);
        return suly;
    }
    /// <summary>
    /// Resets the runtime state so a cloned skill can be cast again: no spawned effect, and one
    /// false hit flag per configured hit.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_iNowEffectId = 0;
        m_bIsEffect = false;
        m_lstIsHit.Clear();
        for (int i = 0; i < m_iHitCount; ++i)
            m_lstIsHit.Add(false);

    }
    /// <summary>
    /// The field order here must match Read and TextRead exactly, because the readers consume
    /// values by position.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_fAnimationSpeed);
        cs.Write(m_iReadyEffectId);
        cs.Write(m_iEffectId);
        cs.Write(m_fEffBreakTime);
        cs.Write(m_strEffectPart);
        cs.Write(m_bIsShakeCamera);
        cs.Write(m_vecSCPosition);
        cs.Write(m_fSCTime);
        cs.Write(m_fBreakTime);
        cs.Write(m_iHitAnimation);
        cs.Write(m_iHitCount);
        for (int i = 0; i < m_iHitCount; ++i)
        {
            cs.Write(m_lstHitTime[i]);
            cs.Write(m_lstEndTime[i]);
            cs.Write(m_lstHurtValue[i]);
        }
    }
    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_fAnimationSpeed = cs.ReadFloat();
        m_iReadyEffectId = cs.ReadInt32();
        m_iEffectId = cs.ReadInt32();
        m_fEffBreakTime = cs.ReadFloat();
        m_strEffectPart = cs.ReadStr();
        m_bIsShakeCamera = cs.ReadBool();
        m_vecSCPosition = cs.ReadVector3();
        m_fSCTime = cs.ReadFloat();
        m_fBreakTime = cs.ReadFloat();
        m_iHitAnimation = cs.ReadInt32();
        // The count is read before the triples, and each hit takes three floats. For example, a
        // count of 2 consumes six floats: hit, end, hurt, then hit, end, hurt.
        m_iHitCount = cs.ReadInt32();
        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; ++i)
        {
            m_lstHitTime.Add(cs.ReadFloat());
            m_lstEndTime.Add(cs.ReadFloat());
            m_lstHurtValue.Add(cs.ReadFloat());
        }
    }
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_fAnimationSpeed = System.Convert.ToSingle(infoList[index++]);
        m_iReadyEffectId = System.Convert.ToInt32(infoList[index++]);
        m_iEffectId = System.Convert.ToInt32(infoList[index++]);
        m_fEffBreakTime = System.Convert.ToSingle(infoList[index++]);
        m_strEffectPart = infoList[index++];
        //震动
        m_bIsShakeCamera = System.Convert.ToBoolean(infoList[index++]);
        // The camera shake position takes three consecutive text entries, x then y then z.
        float _x = System.Convert.ToSingle(infoList[index++]);
        float _y = System.Convert.ToSingle(infoList[index++]);
        float _z = System.Convert.ToSingle(infoList[index++]);
        m_vecSCPosition = new Vector3(_x, _y, _z);
        m_fSCTime = System.Convert.ToSingle(infoList[index++]);

        m_fBreakTime = System.Convert.ToSingle(infoList[index++]);
        m_iHitAnimation = System.Convert.ToInt32(infoList[index++]);
        m_iHitCount = System.Convert.ToInt32(infoList[index++]);
        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; ++i)
        {
            m_lstHitTime.Add(System.Convert.ToSingle(infoList[index++]));
            m_lstEndTime.Add(System.Convert.ToSingle(infoList[index++]));
            m_lstHurtValue.Add(System.Convert.ToSingle(infoList[index++]));
        }
    }
    /// <summary>
    /// Stops the role's collider module and the collider of the main effect if one is still found
    /// under m_iNowEffectId. The null checks cover a cast that never spawned the effect.
    /// </summary>
    public override void Destory()
    {
        ModColliderProperty pModCollider = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (pModCollider != null)
        {
            pModCollider.Stop();
        }
        EffectBase effectBase = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
        if (effectBase != null)
            effectBase.ColliderProperty.Stop();
        base.Destory();
    }
    public override bool Update()
    {
        // When the base update reports false, the skill stops without running any state step.
        if (!base.Update())
            return false;
        ModAnimation pModAnimation = m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {
                    ++m_sUpdateStatus;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    if (m_cTargetRole != null)
                    {
                        // Uses the source role's own height, so the role turns only around the
                        // vertical axis and does not tilt toward a higher or lower target.
                        m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                    }
                    pModAnimation.PlayAnimation((ACTION_INDEX)m_iAnimation, m_fAnimationSpeed);
                    if (m_iReadyEffectId != 0)
                        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iReadyEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                    // Every later delay and hit window in the middle phase is measured from this
                    // timestamp.
                    m_fCreateTime = GameTime.time;
                    ++m_sUpdateStatus;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    for (int i = 0; i < m_iHitCount; ++i)
                    {
                        // Once m_fEffBreakTime has elapsed, the main effect is placed at a
                        // position from GetRandomPosOnAngleRadius (radius 3, angles 0 and 0)
                        // around the role. When m_iEffectId is 0, nothing is spawned and the
                        // effect lookups below return nothing to start.
                        if (GameTime.time - m_fCreateTime > m_fEffBreakTime && m_bIsEffect == false)
                        {
                            if (m_iEffectId != 0)
                            {
                                m_bIsEffect = true;
                                Vector3 attackpos = NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), 3.0f, m_cSourceRole, 0, 0);
                                m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, attackpos, m_cSourceRole.GetTrans().rotation);
                            }
                        }
                        ModColliderProperty pModCollider = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                        float time = GameTime.time - m_fCreateTime;
                        // Example: with hit time 0.5 and end time 0.8, elapsed times from 0.5 up
                        // to 0.8 (not including 0.8) start the collider. This branch runs on every
                        // frame that falls inside the window.
                        if (time >= m_lstHitTime[i] && time < m_lstEndTime[i])
                        {
                            if (pModCollider != null)
                            {
                                FightInfo fightInfo = new FightInfo();
                                fightInfo._role = m_cSourceRole;
                                // The configured hurt value is stored as a positive number and
                                // negated here into the damage field.
                                fightInfo._damage = m_lstHurtValue[i] * -1;
                                fightInfo._fightType = (FightInfo.FightType)m_sDamageType;
                                fightInfo.attackPoint = m_cSourceRole.GetPos();
                                fightInfo.attackForce = new Vector3(0, m_fVForce, m_fHForce);
                                fightInfo.hurtBev = SkillHitID;
                                EffectBase effectBase = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                                if (effectBase != null)
                                {
                                    // The first two hits (index 0 and 1) start the collider with
                                    // the common attack index, and every later hit uses the fixed
                                    // index 386.
                                    if (i > 1)
                                        effectBase.ColliderProperty.Start(fightInfo, 386);
                                    else
                                        effectBase.ColliderProperty.Start(fightInfo, (int)ATTACK_INDEX.ST_IE_COMMON_ATTACK_BEGIN);
                                    m_lstIsHit[i] = true;
                                    if (m_bIsShakeCamera)
                                        Player.Instance.m_cModCamera.ShakeCameraPosition(m_vecSCPosition, m_fSCTime);
                                }
                            }
                        }
                        else if (time > m_lstEndTime[i] && m_lstIsHit[i])
                        {
                            // Runs once the window has passed, and only for a hit whose collider
                            // was started, then clears the flag so the stop is not repeated.
                            EffectBase effectBase = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                            if (effectBase != null)
                            {
                                effectBase.ColliderProperty.Stop();
                            }
                            m_lstIsHit[i] = false;
                        }
                    }
                    // Needs at least one hit entry, since the last end time decides the exit.
                    // Example: a last end time of 1.3 moves to the next phase once elapsed time
                    // exceeds 1.4.
                    if (GameTime.time - m_fCreateTime > m_lstEndTime[m_iHitCount - 1] + 0.1f)
                    {
                        ++m_sUpdateStatus;

                    }
                    // When the cast animation is no longer playing, the base stop-animation state
                    // is switched while the hit windows keep running.
                    if (!pModAnimation.IsPlaying((ACTION_INDEX)m_iAnimation))
                        m_sStopAnimateState = (short)SKILL_STATUS.SS_Middle;
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                {
                    ++m_sUpdateStatus;
                }
                break;
            // The finished state makes Update return false.
            case SKILL_STATUS_END:
                {
                }
                return false;
            default:
                break;
        }
        return true;
    }
}
