/*
 * Runs a multi-stage skill. It plays a looping cast animation with a ready effect, and opens a
 * single timed damage window on that effect's collider. It then runs a fixed animation sequence
 * with a self buff and two more effects before ending. Update advances m_sUpdateStatus one step
 * each time a stage's time or animation condition holds. Only entry 0 of the hit lists is used, so
 * Read or TextRead must supply at least one hit. Init resets per-use state and must precede
 * Update, and Destory stops the source collider module.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;
using NS_RoleBaseFun;


public class SkillUpdateLFYLFB : CSkillBase
{
    //烈风洪流斩
    private const Int16 SKILL_STATUS_NONE = 0;
    private const Int16 SKILL_STATUS_BEGIN = 1;
    private const Int16 SKILL_STATUS_SHOOT_BEGIN = 2;
    private const Int16 SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const Int16 SKILL_STATUS_SHOOT_MIDDLE_END = 4;
    private const Int16 SKILL_STATUS_SHOOT_END = 5;
    private const Int16 SKILL_STATUS_END = 6;

    private int m_iAnimation;
    private float m_fAnimationSpeed;
    private int m_iReadyEffectId;
    /// <summary>
    /// Cleared after the first shake, and Init does not set it again, so a given instance shakes at
    /// most once.
    /// </summary>
    private bool m_bIsShakeCamera;
    /// <summary>
    /// Offset and duration passed to ShakeCameraPosition. m_fSCCreateTime is the reference time for
    /// the m_fBreakTime delay.
    /// </summary>
    private Vector3 m_vecSCPosition;
    private float m_fSCTime;
    private float m_fSCCreateTime;
    private float m_fBreakTime;
    private int m_iHitAnimation;
    private int m_iHitCount;
    private List<float> m_lstHitTime = new List<float>();
    private List<float> m_lstEndTime = new List<float>();
    private List<float> m_lstHurtValue = new List<float>();
    /// <summary>
    /// Id of the ready effect spawned at BEGIN; its collider carries the damage window.
    /// </summary>
    private int m_iNowEffectId;
    private List<bool> m_lstIsHit = new List<bool>();
    public SkillUpdateLFYLFB()
    {
        m_sTargetType = (short)TARGET_TYPE.TAT_ENEMY;
        m_sRangeType = (short)ATTACK_RANGE.AR_SPHERE;
        // These defaults are set only by the parameterless constructor; the copy constructor hands
        // them to base(sulfb).
        m_sStopAnimateState = (short)ACTION_INDEX.SHUAIXUE_SK2;
    }

    public SkillUpdateLFYLFB(SkillUpdateLFYLFB sulfb)
        : base(sulfb)
    {
        m_iAnimation = sulfb.m_iAnimation;
        m_fAnimationSpeed = sulfb.m_fAnimationSpeed;
        m_iReadyEffectId = sulfb.m_iReadyEffectId;
        m_bIsShakeCamera = sulfb.m_bIsShakeCamera;
        m_vecSCPosition = sulfb.m_vecSCPosition;
        m_fSCTime = sulfb.m_fSCTime;
        m_fBreakTime = sulfb.m_fBreakTime;
        m_iHitAnimation = sulfb.m_iHitAnimation;
        m_iHitCount = sulfb.m_iHitCount;
        // m_fSCCreateTime and m_iNowEffectId are not copied because Init sets both. The loop
        // requires each source list to hold m_iHitCount entries.
        m_lstEndTime.Clear();
        m_lstHitTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(sulfb.m_lstHitTime[i]);
            m_lstEndTime.Add(sulfb.m_lstEndTime[i]);
            m_lstHurtValue.Add(sulfb.m_lstHurtValue[i]);
        }
    }

    /// <summary>
    /// Adds the base resources, effects 427 and 426, and the ready effect, which covers each effect
    /// that Update spawns. A null lookup result is skipped.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> resList = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            resList.AddRange(base.GetRes());
        }

        KeyValuePair<string, Type>[] effectArgs1 = UtilityRoleResource.GetEffectResPath(427);
        if (effectArgs1 != null)
        {
            resList.AddRange(effectArgs1);
        }

        KeyValuePair<string, Type>[] readyEffectArgs = UtilityRoleResource.GetEffectResPath(m_iReadyEffectId);
        if (readyEffectArgs != null)
        {
            resList.AddRange(readyEffectArgs);
        }

        KeyValuePair<string, Type>[] readyEffectArgs1 = UtilityRoleResource.GetEffectResPath(426);
        if (readyEffectArgs1 != null)
        {
            resList.AddRange(readyEffectArgs1);
        }

        return resList.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateLFYLFB skill = new SkillUpdateLFYLFB(this);
        return skill;
    }

    /// <summary>
    /// Update reads m_lstIsHit[0] and the shake timer, so this must run before the first Update.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_iNowEffectId = 0;
        m_fSCCreateTime = 0;
        BossStopLoop = false;
        m_lstIsHit.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstIsHit.Add(false);
        }
    }

    /// <summary>
    /// The order must match Read: scalars, the vector, more scalars, the count, then one hit, end
    /// and damage triple per hit.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);

        cs.Write(m_iAnimation);
        cs.Write(m_fAnimationSpeed);
        cs.Write(m_iReadyEffectId);
        cs.Write(m_bIsShakeCamera);
        cs.Write(m_vecSCPosition);
        cs.Write(m_fSCTime);
        cs.Write(m_fBreakTime);
        cs.Write(m_iHitAnimation);
        cs.Write(m_iHitCount);
        for (int i = 0; i < m_iHitCount; i++)
        {
            cs.Write(m_lstHitTime[i]);
            cs.Write(m_lstEndTime[i]);
            cs.Write(m_lstHurtValue[i]);
        }
    }

    /// <summary>
    /// Mirror of Write. The lists are cleared first so repeated reads do not accumulate entries.
    /// </summary>
    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        m_iAnimation = cs.ReadInt32();
        m_fAnimationSpeed = cs.ReadFloat();
        m_iReadyEffectId = cs.ReadInt32();
        m_bIsShakeCamera = cs.ReadBool();
        m_vecSCPosition = cs.ReadVector3();
        m_fSCTime = cs.ReadFloat();
        m_fBreakTime = cs.ReadFloat();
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
    }

    /// <summary>
    /// The text form spells the vector as three entries x, y, z. The flag uses Convert.ToBoolean,
    /// which accepts "True" or "False" and throws on other text. With one hit this consumes 11 + 3
    /// = 14 entries after the base fields.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_fAnimationSpeed = Convert.ToSingle(infoList[index++]);
        m_iReadyEffectId = Convert.ToInt32(infoList[index++]);
        m_bIsShakeCamera = Convert.ToBoolean(infoList[index++]);
        float x = Convert.ToSingle(infoList[index++]);
        float y = Convert.ToSingle(infoList[index++]);
        float z = Convert.ToSingle(infoList[index++]);
        m_vecSCPosition = new Vector3(x, y, z);
        m_fSCTime = Convert.ToSingle(infoList[index++]);
        m_fBreakTime = Convert.ToSingle(infoList[index++]);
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
    }

    public override void Destory()
    {
        ModColliderProperty myColliderProperty = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (myColliderProperty != null)
        {
            myColliderProperty.Stop();
        }
        base.Destory();
    }

    /// <summary>
    /// Returns false when base.Update says the skill is over or the state is END; otherwise true.
    /// </summary>
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        ModAnimation cMotion = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);

        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                // The cast animation loops until a later stage replaces it. The ready effect
                // follows the source rotation, and both the hit timer and the shake timer start
                // now.
                cMotion.PlayAnimation((ACTION_INDEX)m_iAnimation, WrapMode.Loop);
                m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iReadyEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                m_fCreateTime = GameTime.time;
                m_fSCCreateTime = GameTime.time;
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:

                // A single window from entry 0. Inside [hit, end), the effect collider starts with
                // a FightInfo holding the negated damage, behaviour 5 and 386, on each frame of
                // the window. Once past the end, the collider is stopped once, guarded by the
                // flag.
                ModColliderProperty myColliderProperty = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                float nowTime = GameTime.time - m_fCreateTime;
                if (nowTime >= m_lstHitTime[0] && nowTime < m_lstEndTime[0])
                {
                    if (myColliderProperty != null)
                    {
                        FightInfo fightInfo = new FightInfo();
                        fightInfo._role = m_cSourceRole;
                        fightInfo._damage = m_lstHurtValue[0] * -1;
                        fightInfo._fightType = (FightInfo.FightType)m_sDamageType;
                        fightInfo.hurtBev = 5;
                        fightInfo.attackPoint = m_cSourceRole.GetPos();
                        fightInfo.screenShakeID = 1;
                        fightInfo.timeScaleID = 1;
                        fightInfo.skillID = ID;
                        EffectBase effectBase = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                        if (effectBase != null)
                        {
                            effectBase.ColliderProperty.Start(fightInfo,386);
                            m_lstIsHit[0] = true;
                        }
                    }
                }
                else if (nowTime > m_lstEndTime[0] && m_lstIsHit[0])
                {
                    EffectBase effectBase = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                    if (effectBase != null)
                    {
                        effectBase.ColliderProperty.Stop();
                    }
                    m_lstIsHit[0] = false;
                }

                // The shake delay is measured from m_fSCCreateTime: with m_fBreakTime 0.3, the
                // shake fires on the first frame more than 0.3 s after BEGIN.
                if (GameTime.time - m_fSCCreateTime > m_fBreakTime && m_bIsShakeCamera)
                {
                    m_bIsShakeCamera = false;
                    Player.Instance.m_cModCamera.ShakeCameraPosition(m_vecSCPosition, m_fSCTime);
                }
                // The stage leaves 0.2 s after the window ends: with end 1.0, it switches on the
                // first frame past 1.2 s. The stop branch above is checked earlier in the same
                // call.
                if (GameTime.time - m_fCreateTime > m_lstEndTime[0] + 0.2f)
                {
                    cMotion.PlayAnimation((ACTION_INDEX)807);
                    ModBuffProperty modBuff = (ModBuffProperty)m_cSourceRole.GetModule(MODULE_TYPE.MT_BUFF);
                    // The buff goes on the source role itself, while the damage lands through the
                    // effect collider.
                    modBuff.AddBuff(226);
                    SingletonMono<EffectManager>.GetInstance().AddEffectFixure(427, m_cSourceRole.GetPos(), Quaternion.identity);
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                // Waits for animation 807 to finish, then loops 808 and restarts the timer for the
                // next stage.
                if (!cMotion.IsPlaying((ACTION_INDEX)807))
                {
                    cMotion.PlayAnimation((ACTION_INDEX)808, WrapMode.Loop);
                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus++;
                }
                break;
			case SKILL_STATUS_SHOOT_MIDDLE_END:
                // A fixed 5 s hold from the restart above. After it, 809 plays once and effect 426
                // appears at the source.
                if (GameTime.time - m_fCreateTime > 5)
                {
                    cMotion.PlayAnimation((ACTION_INDEX)809);
                    SingletonMono<EffectManager>.GetInstance().AddEffectFixure(426, m_cSourceRole.GetPos(), Quaternion.identity);
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                // Advances once 809 stops playing; END then makes the next Update return false.
                if (!cMotion.IsPlaying((ACTION_INDEX)809))
                {
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_END:
                return false;
        }
        return true;
    }
}
