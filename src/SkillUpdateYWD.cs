/*
 * Runs a multi-stage casting skill driven by a status counter that Update advances frame by frame.
 * The stages are: an opening animation that spawns one effect and runs one hit window, then a
 * shooting animation replayed m_iSkillAniCount times with a new effect and hit windows each pass,
 * then a closing animation that restores the camera. Configuration comes from Read (binary) or
 * TextRead (string list), and Write emits the same field order. Clone copies only that
 * configuration through the copy constructor. Init must run before Update, because Update reads
 * the per-hit flags, the animation helper and the target position that Init sets up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class SkillUpdateYWD : CSkillBase
{
    /// <summary>
    /// Update moves m_sUpdateStatus from BEGIN to SHOOT_BEGIN to SHOOT_MIDDLE by increments.
    /// SHOOT_MIDDLE either sends it back to SHOOT_BEGIN or on to SHOOT_END, and SHOOT_END assigns
    /// END directly, so the jump from 4 to 8 never goes through an increment.
    /// </summary>
    const short SKILL_STATUS_NONE = 0;
    const short SKILL_STATUS_BEGIN = 1; //开始
    const short SKILL_STATUS_SHOOT_BEGIN = 2;
    const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    const short SKILL_STATUS_SHOOT_END = 4;
    const short SKILL_STATUS_END = 8;    //结束
    /// <summary>
    /// 开始动作
    /// </summary>
    int m_iSkillAniBegin;
    /// <summary>
    /// 开始切中间
    /// </summary>
    float m_fMiddleAniBreakTime;
    /// <summary>
    /// 发射动作
    /// </summary>
    int m_iSkillAniMiddle;
    /// <summary>
    /// 发射次数
    /// </summary>
    int m_iSkillAniCount;

    /// <summary>
    ///  发射结束，开始结束
    /// </summary>
    float m_fEndAniBreakTime;
    /// <summary>
    ///  发射结束动作
    /// </summary>
    int m_iSkillAniEnd;

    bool m_bIsShakeCamera;
    /// <summary>
    /// 震动ID
    /// </summary>
    int m_iShakeId;
    /// <summary>
    /// 每次特效
    /// </summary>
    int m_iEffectId;
    /// <summary>
    /// 第一次开始播放特效时间
    /// </summary>
    float m_fEffBreakTime;
    /// <summary>
    /// 第二次播放起始时间
    /// </summary>
    float m_fEffBreakTimeTwo;

    /// <summary>
    /// Delay after the opening stage's timer start at which the target's position is sampled again
    /// into m_vec; m_fEffTimeTwo does the same for each shooting pass.
    /// </summary>
    float m_fEffTime;
    float m_fEffTimeTwo;

    /// <summary>
    /// 镜头ID
    /// </summary>
    int m_iAreaId;
    //镜头群组ID这个 在镜头AREA里面设置AREA ID
    int m_iFaetureId;
    /// <summary>
    /// Camera feature id applied to the same camera area once the closing animation finishes.
    /// </summary>
    int m_iInitalId;
    /// <summary>
    /// Buff given to the caster during the opening stage when this id is non-zero.
    /// </summary>
    int m_iBuffId;
    /// <summary>
    /// 受击动作类型
    /// </summary>
    int m_iHitAnimation;
    /// <summary>
    /// 伤害次数
    /// </summary>
    int m_iHitCount;
    /// <summary>
    /// 伤害时间数组
    /// </summary>
    List<float> m_lstHitTime = new List<float>();
    /// <summary>
    /// End of each hit's collider window, paired by index with m_lstHitTime and m_lstHurtValue;
    /// after Read, TextRead or copying, all three hold m_iHitCount entries.
    /// </summary>
    List<float> m_lstEndTime = new List<float>();
    /// <summary>
    /// Stored as positive amounts and negated into FightInfo._damage, so 120 here becomes -120.
    /// </summary>
    List<float> m_lstHurtValue = new List<float>();

    /// <summary>
    /// Counts shooting passes already started, beginning at 1 because the first entry into
    /// SHOOT_BEGIN is pass one. With m_iSkillAniCount 3, SHOOT_MIDDLE raises it to 2, then to 3,
    /// then moves on, so the shooting animation plays three times; with 1 or less it plays once.
    /// </summary>
    int m_iAniCount = 1;

    /// <summary>
    /// Camera area found during the opening stage and kept so the closing stage can apply
    /// m_iInitalId to the same area.
    /// </summary>
    FightCameraArea fca;
    /// <summary>
    /// Target position used as the fixed effect spawn point and as the attack point in FightInfo.
    /// It is seeded in Init and refreshed at most once per stage, guarded by m_bTime.
    /// </summary>
    Vector3 m_vec;

    /// <summary>
    /// 第一个动作开始
    /// </summary>
    bool m_bAniBegin = false;
    /// <summary>
    /// 第二个动作缓存准备
    /// </summary>
    bool m_bAniMid = false;
    /// <summary>
    /// 第三个动作攻击结束
    /// </summary>
    bool m_bAniEnd = false;
    /// <summary>
    /// 攻击特效ID
    /// </summary>
    int m_iNowEffectId = 0;
    /// <summary>
    /// 第二波特效
    /// </summary>
    int m_iNowEffectIdT = 0;
    /// <summary>
    /// 是否进入特效部分
    /// </summary>
    bool m_bIsEffect = false;
    /// <summary>
    /// 是否播放震动
    /// </summary>
    bool m_bShake = false;
    /// <summary>
    /// 是否命中状态
    /// </summary>
    List<bool> m_lstIsHit = new List<bool>();
    /// <summary>
    /// 伤害时间
    /// </summary>
    float m_fHitTime;
    /// <summary>
    /// Created fresh in each Init, bound to the caster and ticked at the top of every Update.
    /// </summary>
    PlayRoleAnimationOnce m_AnimationOnce;
    /// <summary>
    /// True once m_vec has been refreshed in the current stage; cleared on stage changes so the
    /// next stage samples again.
    /// </summary>
    bool m_bTime = false;
    /// <summary>
    /// Sets single-target search and single-target damage range for this skill.
    /// </summary>
    public SkillUpdateYWD()
    {
        m_sTargetType = (short)TARGET_SEARCH_TYPE.TARGET_SEARCH_TYPE_SINGLE;
        m_sRangeType = (short)DAMAGE_RANGE.DAMAGE_RANGE_SINGLE;
    }
    /// <summary>
    /// Used by Clone to copy configuration only; runtime flags keep their field initializers until
    /// Init resets them. The hit lists are rebuilt from the source's first m_iHitCount entries, so
    /// the source lists must be at least that long.
    /// </summary>
    public SkillUpdateYWD(SkillUpdateYWD susp)
        : base(susp)
    {
        m_iSkillAniBegin = susp.m_iSkillAniBegin;
        m_fMiddleAniBreakTime = susp.m_fMiddleAniBreakTime;

        m_iSkillAniMiddle = susp.m_iSkillAniMiddle;
        m_iSkillAniCount = susp.m_iSkillAniCount;
        m_fEndAniBreakTime = susp.m_fEndAniBreakTime;
        m_iSkillAniEnd = susp.m_iSkillAniEnd;
        m_bIsShakeCamera = susp.m_bIsShakeCamera;

        m_iShakeId = susp.m_iShakeId;
        m_iEffectId = susp.m_iEffectId;
        m_fEffBreakTime = susp.m_fEffBreakTime;
        m_fEffBreakTimeTwo = susp.m_fEffBreakTimeTwo;

        m_fEffTime = susp.m_fEffTime;
        m_fEffTimeTwo = susp.m_fEffTimeTwo;
        m_iBuffId = susp.m_iBuffId;
        m_iHitAnimation = susp.m_iHitAnimation;
        m_iHitCount = susp.m_iHitCount;
        m_lstEndTime.Clear();
        m_lstHitTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; ++i)
        {
            m_lstHitTime.Add(susp.m_lstHitTime[i]);
            m_lstEndTime.Add(susp.m_lstEndTime[i]);
            m_lstHurtValue.Add(susp.m_lstHurtValue[i]);
        }
        m_iAreaId = susp.m_iAreaId;
        m_iFaetureId = susp.m_iFaetureId;
        m_iInitalId = susp.m_iInitalId;
    }
    /// <summary>
    /// Adds the effect's resources to the base list so they can be loaded with the skill; a null
    /// array from either source is skipped rather than added.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> lstResPath = new List<KeyValuePair<string, Type>>();
        KeyValuePair<string, Type>[] arrResPath = base.GetRes();
        if (arrResPath != null)
        {
            lstResPath.AddRange(arrResPath);
        }

        KeyValuePair<string, Type>[] arrEffectPath = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (arrEffectPath != null)
        {
            lstResPath.AddRange(arrEffectPath);
        }
        return lstResPath.ToArray();
    }
    public override CSkillBase Clone()
    {
        SkillUpdateYWD suspClone = new SkillUpdateYWD(this);
        return suspClone;
    }
    /// <summary>
    /// Resets per-cast state so a cloned skill can be started again. m_lstIsHit gets one false
    /// entry per configured hit. A target role is required because its position is read here to
    /// seed m_vec.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_iAniCount = 1;
        m_iNowEffectId = 0;
        m_bIsEffect = false;
        m_bAniBegin = false;
        m_bShake = false;
        m_bTime = false;
        m_lstIsHit.Clear();
        m_AnimationOnce = new PlayRoleAnimationOnce();
        m_AnimationOnce.Reset();
        m_AnimationOnce.SetActor(m_cSourceRole);
        m_vec = m_cTargetRole.GetPos();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstIsHit.Add(false);
        }
        m_iNowEffectIdT = 0;
    }
    /// <summary>
    /// Field order here is the binary layout and must match Read exactly; the hit data is
    /// interleaved per index as hit time, end time, hurt value.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);

        cs.Write(m_iSkillAniBegin);
        cs.Write(m_fMiddleAniBreakTime);
        cs.Write(m_iSkillAniMiddle);
        cs.Write(m_iSkillAniCount);
        cs.Write(m_fEndAniBreakTime);
        cs.Write(m_iSkillAniEnd);
        cs.Write(m_bIsShakeCamera);
        cs.Write(m_iShakeId);
        cs.Write(m_iEffectId);
        cs.Write(m_fEffBreakTime);
        cs.Write(m_fEffBreakTimeTwo);
        cs.Write(m_fEffTime);
        cs.Write(m_fEffTimeTwo);
        cs.Write(m_iBuffId);
        cs.Write(m_iHitAnimation);
        cs.Write(m_iHitCount);
        for (int i = 0; i < m_iHitCount; i++)
        {
            cs.Write(m_lstHitTime[i]);
            cs.Write(m_lstEndTime[i]);
            cs.Write(m_lstHurtValue[i]);
        }
        cs.Write(m_iAreaId);
        cs.Write(m_iFaetureId);
        cs.Write(m_iInitalId);
    }
    /// <summary>
    /// Mirrors Write field for field; the hit lists are cleared first so repeated reads do not
    /// append to old data.
    /// </summary>
    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        m_iSkillAniBegin = cs.ReadInt32();
        m_fMiddleAniBreakTime = cs.ReadFloat();
        m_iSkillAniMiddle = cs.ReadInt32();
        m_iSkillAniCount = cs.ReadInt32();
        m_fEndAniBreakTime = cs.ReadFloat();
        m_iSkillAniEnd = cs.ReadInt32();
        m_bIsShakeCamera = cs.ReadBool();
        m_iShakeId = cs.ReadInt32();
        m_iEffectId = cs.ReadInt32();
        m_fEffBreakTime = cs.ReadFloat();
        m_fEffBreakTimeTwo = cs.ReadFloat();
        m_fEffTime = cs.ReadFloat();
        m_fEffTimeTwo = cs.ReadFloat();
        m_iBuffId = cs.ReadInt32();
        m_iHitAnimation = cs.ReadInt32();
        m_iHitCount = cs.ReadInt32();
        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(cs.ReadFloat());
            m_lstEndTime.Add(cs.ReadFloat());
            m_lstHurtValue.Add(cs.ReadFloat());
        }
        m_iAreaId = cs.ReadInt32();
        m_iFaetureId = cs.ReadInt32();
        m_iInitalId = cs.ReadInt32();
    }
    /// <summary>
    /// Consumes the same field sequence as Read from the string list, advancing the shared index so
    /// the caller can keep reading after this skill. Convert throws if an entry is not in the
    /// expected format.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_iSkillAniBegin = Convert.ToInt32(infoList[index++]);
        m_fMiddleAniBreakTime = Convert.ToSingle(infoList[index++]);
        m_iSkillAniMiddle = Convert.ToInt32(infoList[index++]);
        m_iSkillAniCount = Convert.ToInt32(infoList[index++]);
        m_fEndAniBreakTime = Convert.ToSingle(infoList[index++]);
        m_iSkillAniEnd = Convert.ToInt32(infoList[index++]);
        m_bIsShakeCamera = Convert.ToBoolean(infoList[index++]);
        m_iShakeId = Convert.ToInt32(infoList[index++]);

        m_iEffectId = Convert.ToInt32(infoList[index++]);
        m_fEffBreakTime = Convert.ToSingle(infoList[index++]);
        m_fEffBreakTimeTwo = Convert.ToSingle(infoList[index++]);
        m_fEffTime = Convert.ToSingle(infoList[index++]);
        m_fEffTimeTwo = Convert.ToSingle(infoList[index++]);
        m_iBuffId = Convert.ToInt32(infoList[index++]);
        m_iHitAnimation = Convert.ToInt32(infoList[index++]);
        m_iHitCount = Convert.ToInt32(infoList[index++]);
        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(Convert.ToSingle(infoList[index++]));
            m_lstEndTime.Add(Convert.ToSingle(infoList[index++]));
            m_lstHurtValue.Add(Convert.ToSingle(infoList[index++]));
        }
        m_iAreaId = Convert.ToInt32(infoList[index++]);
        m_iFaetureId = Convert.ToInt32(infoList[index++]);
        m_iInitalId = Convert.ToInt32(infoList[index++]);
    }

    #region
    /// <summary>
    /// Stops the caster's collider module and both effects' colliders before the base teardown.
    /// </summary>
    public override void Destory()
    {
        // Stops the caster's collider and the colliders of the opening and shooting effects,
        // whatever stage the skill reached. Effect ids stay 0 until an effect is spawned, and a
        // null lookup result is skipped.
        ModColliderProperty modCollider = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (modCollider != null) modCollider.Stop();
        EffectBase eb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
        if (eb != null) eb.ColliderProperty.Stop();
        eb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectIdT);
        if (eb != null) eb.ColliderProperty.Stop();

        base.Destory();
    }
    public void AddEffect()
    {
    }
    //返回值 true 持续  false结束
    public override bool Update()
    {
        // When the base skill reports it is finished, no stage logic runs and the skill ends.
        if (base.Update() == false)
        {
            return false;
        }
        ModAnimation modAnimation = m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;

        if (m_AnimationOnce != null)
            m_AnimationOnce.Update();

        // Stage dispatch. Every stage except END returns true, so the skill keeps running until
        // SHOOT_END assigns END and the following frame returns false.
        switch ((int)m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                // The area lookup and feature application run on every frame of the opening stage,
                // not only the first.
                fca = BroadcastManager.Instance.GetArea(m_iAreaId);
                if (fca != null)
                {
                    fca.ApplyFeature(m_iFaetureId, null);
                }
                else
                {
                    Debug.LogWarning("*****can't find  Camera  AreaId");
                }
                ModBuffProperty modBuffProperty = m_cSourceRole.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty;

                // m_bAniBegin makes the opening animation start only once per cast.
                if (modAnimation != null && m_bAniBegin == false)
                {
                    m_bAniBegin = true;
                    modAnimation.PlayAnimation((ACTION_INDEX)m_iSkillAniBegin, 1.0f, WrapMode.Once, false, true);
                }
                if (GameTime.time - m_fCreateTime > m_fEffTime && m_bTime == false)
                {
                    m_vec = m_cTargetRole.GetPos();
                    m_bTime = true;
                }
                // Spawns the effect once, after m_fEffBreakTime, and restarts m_fCreateTime there
                // so the first hit window is measured from the spawn. For example, with break 0.5,
                // hit 0.2 and end 0.4, the collider runs from about 0.7 s to 0.9 s after the stage
                // began.
                if (GameTime.time - m_fCreateTime > m_fEffBreakTime && m_bIsEffect == false && m_iEffectId != 0)
                {
                    m_bIsEffect = true;
                    CEffectData ced = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iEffectId);
                    m_fCreateTime = GameTime.time;

                    if (m_iEffectId != 0)
                    {
                        // Effect type 2 is attached to the caster's object; any other type is
                        // placed at m_vec with the target's rotation.
                        if (ced.Type == 2)
                        {
                            Transform Source_Trans = m_cSourceRole.GetTrans();
                            m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectBind(m_iEffectId, Source_Trans.gameObject);
                        }
                        else
                        {
                            m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(
                                m_iEffectId
                                , m_vec, m_cTargetRole.GetTrans().rotation);
                        }
                    }
                }
                ModColliderProperty modCollider1 = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                float fNowTime1 = GameTime.time - m_fCreateTime;
                // Hit slot 0 uses the time since the spawn. Inside [hit, end) the effect's
                // collider is started with a fresh FightInfo every frame; after the end,
                // m_lstIsHit[0] makes the stop happen once. This needs m_iHitCount of at least 1.
                if (fNowTime1 >= m_lstHitTime[0] && fNowTime1 < m_lstEndTime[0])
                {
                    if (modCollider1 != null)
                    {
                        FightInfo fi = new FightInfo();
                        fi._role = m_cSourceRole;
                        fi._damage = m_lstHurtValue[0] * -1;
                        fi._fightType = (FightInfo.FightType)m_sDamageType;
                        fi.hurtBev = m_iHitAnimation;
                        fi.attackPoint = m_vec;

                        EffectBase eb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                        if (eb != null)
                        {
                            eb.ColliderProperty.Start(fi, 380);
                            m_lstIsHit[0] = true;
                        }
                    }
                }
                else if (fNowTime1 > m_lstEndTime[0] && m_lstIsHit[0] == true)
                {
                    EffectBase eb1 = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                    if (eb1 != null)
                    {
                        eb1.ColliderProperty.Stop();
                    }
                    m_lstIsHit[0] = false;
                }
                // The buff is requested on every frame of the opening stage while the buff id is
                // non-zero.
                if (modBuffProperty != null && m_iBuffId != 0)
                {
                    modBuffProperty.AddBuff(m_iBuffId);
                }
                // One screen shake 3 seconds after m_fCreateTime, which is the spawn time once the
                // effect exists.
                if (GameTime.time - m_fCreateTime > 3.0f && m_bShake == false)
                {
                    SingletonMono<ScreenShockController>.GetInstance().Shock(m_iShakeId);
                    m_bShake = true;
                }
                // When the opening animation stops, the timers restart and the effect, shake and
                // position flags clear so the shooting stage can spawn, shake and sample again.
                // m_fHitTime starts the shooting hit clock.
                if (!modAnimation.IsPlaying((ACTION_INDEX)m_iSkillAniBegin))
                {
                    m_fCreateTime = GameTime.time;
                    m_bTime = false;
                    m_sUpdateStatus++;
                    m_bIsEffect = false;
                    m_bShake = false;
                    m_fHitTime = GameTime.time;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                // m_bAniMid makes the shooting animation start once per pass; SHOOT_MIDDLE clears
                // it to replay.
                if (m_bAniMid == false)
                {
                    if (modAnimation != null)
                    {
                        modAnimation.PlayAnimation((ACTION_INDEX)m_iSkillAniMiddle, 1.0f, WrapMode.Once, false, true);
                    }
                    m_bAniMid = true;
                }
                if (GameTime.time - m_fCreateTime > m_fEffTimeTwo && m_bTime == false)
                {
                    m_vec = m_cTargetRole.GetPos();
                    m_bTime = true;
                }
                // Two iterations per frame share one time window, hit slot 1 measured from
                // m_fHitTime. The damage value and hit flag come from index j, so both slots 0 and
                // 1 are used and m_iHitCount must be at least 2.
                for (int j = 0; j < 2; j++)
                {
                    if (GameTime.time - m_fCreateTime > m_fEffBreakTimeTwo && m_bIsEffect == false && m_iEffectId != 0)
                    {
                        // Restarting both clocks at spawn makes the shooting window relative to
                        // the new effect. With break-two 0.3, hit 0.1 and end 0.5, damage runs
                        // from about 0.4 s to 0.8 s after the pass began.
                        m_fCreateTime = GameTime.time;
                        m_fHitTime = GameTime.time;
                        m_bIsEffect = true;
                        CEffectData ced1 = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iEffectId);

                        if (m_iEffectId != 0)
                        {
                            if (ced1.Type == 2)
                            {
                                Transform Source_Trans = m_cSourceRole.GetTrans();
                                m_iNowEffectIdT = SingletonMono<EffectManager>.GetInstance().AddEffectBind(m_iEffectId, Source_Trans.gameObject);
                            }
                            else
                            {
                                m_iNowEffectIdT =
                                    SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, m_vec, m_cTargetRole.GetTrans().rotation);
                            }
                        }
                    }
                    // Within the window, each iteration starts the shooting effect's collider with
                    // its own damage; after the window, each flagged slot stops the collider once
                    // and clears its flag.
                    ModColliderProperty modCollider2 = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                    float fNowTime2 = GameTime.time - m_fHitTime;
                    if (fNowTime2 >= m_lstHitTime[1] && fNowTime2 < m_lstEndTime[1])
                    {
                        if (modCollider2 != null)
                        {
                            FightInfo fi = new FightInfo();
                            fi._role = m_cSourceRole;
                            fi._damage = m_lstHurtValue[j] * -1;
                            fi._fightType = (FightInfo.FightType)m_sDamageType;
                            fi.hurtBev = m_iHitAnimation;
                            fi.attackPoint = m_vec;
                            EffectBase eb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectIdT);
                            if (eb != null)
                            {
                                if (j > 1)
                                {
                                    eb.ColliderProperty.Start(fi, 386);
                                }
                                else
                                {
                                    eb.ColliderProperty.Start(fi, 380);
                                }
                                m_lstIsHit[j] = true;
                            }
                        }
                    }
                    else if (fNowTime2 > m_lstEndTime[1] && m_lstIsHit[j] == true)
                    {
                        EffectBase eb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectIdT);
                        if (eb != null)
                        {
                            eb.ColliderProperty.Stop();
                        }
                        m_lstIsHit[j] = false;
                    }

                }
                // After the shooting animation ends, the shake fires once. The stage then waits
                // until m_fMiddleAniBreakTime plus 0.6 s have passed since the last timer restart,
                // for example 1.0 s when the break is 0.4.
                if (!modAnimation.IsPlaying((ACTION_INDEX)m_iSkillAniMiddle))
                {
                    if (m_bShake == false)
                    {
                        SingletonMono<ScreenShockController>.GetInstance().Shock(m_iShakeId);
                        m_bShake = true;
                    }

                    if (GameTime.time - m_fCreateTime > m_fMiddleAniBreakTime + 0.6f)
                    {
                        m_fCreateTime = GameTime.time;

                        m_sUpdateStatus++;
                        // Clearing m_bIsEffect and m_bShake lets the next pass spawn a new effect
                        // and shake again.
                        m_bIsEffect = false;
                        m_bShake = false;
                    }
                }
                break;
            // A one-frame decision stage: it either starts another shooting pass with the position
            // sample and animation flags cleared, or moves on to the closing animation.
            case SKILL_STATUS_SHOOT_MIDDLE:
                if (m_iAniCount < m_iSkillAniCount)
                {
                    m_bTime = false;
                    m_bAniMid = false;
                    m_iAniCount++;
                    m_sUpdateStatus = SKILL_STATUS_SHOOT_BEGIN;
                }
                else
                {
                    m_sUpdateStatus++;
                }
                // Restarts the timer for whichever stage comes next.
                m_fCreateTime = GameTime.time;
                break;
            case SKILL_STATUS_SHOOT_END:
                // m_bAniEnd makes the closing animation start only once.
                if (m_bAniEnd == false)
                {
                    if (modAnimation != null)
                    {
                        modAnimation.PlayAnimation((ACTION_INDEX)m_iSkillAniEnd, 1.0f, WrapMode.Once, false, true);
                    }
                    m_bAniEnd = true;
                }
                // When the closing animation stops, the camera area stored during the opening
                // stage gets the m_iInitalId feature. END is then set, so the next Update returns
                // false.
                if (!modAnimation.IsPlaying((ACTION_INDEX)m_iSkillAniEnd))
                {
                    if (fca != null)
                    {
                        fca.ApplyFeature(m_iInitalId, null);
                    }
                    else
                    {
                        Debug.LogWarning("** FightCameraArea  is  Null**");
                    }
                    m_sUpdateStatus = SKILL_STATUS_END;
                }
                break;
            case SKILL_STATUS_END:
                return false;
        }
        return true;
    }
    #endregion
}
