/*
 * Runs a caster skill that plays an animation, places one effect at the caster and keeps the
 * caster turned toward its target. Once more than 1.5 has elapsed on GameTime.time, it places
 * effect 726 at the target's position, and that effect's collider deals damage in timed windows.
 * Read, TextRead or the copy constructor fill the parallel hit-window lists, Init resets m_bEff
 * and the hit flags, and Update advances the status each frame. Windows are timed from the
 * animation start but are only processed once effect 726 exists, and HitEnter uses the damage of
 * the window opened last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;
using System.Xml.Serialization;
using NS_RoleBaseFun;
public class SkillUpdateCQQJT : CSkillBase
{
    #region 技能状态枚举定义
    /// <summary>
    /// Update steps these values one at a time with m_sUpdateStatus++, so numeric order is run
    /// order. NONE has no case, so while the status is NONE, Update returns true and does nothing.
    /// </summary>
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_END = 4;
    private const short SKILL_STATUS_END = 5;
    #endregion
    #region 技能使用参数定义
    private int m_iAnimation;
    private float m_fAnimationSpeed;
    private int m_iEffectId;
    private string m_strEffectPart;
    private bool m_bIsShakeCamera;
    private Vector3 m_vecSCPosition;
    private float m_fSCTime;
    private float m_fBreakTime;

    /// <summary>
    /// Count of hit windows for the three parallel lists below, each of which must hold at least
    /// this many entries. Window i runs from m_lstHitTime[i] to m_lstEndTime[i], measured from
    /// m_fCreateTime, and deals m_lstHurtValue[i].
    /// </summary>
    private int m_iHitCount;
    private List<float> m_lstHitTime = new List<float>();
    private List<float> m_lstEndTime = new List<float>();
    private List<float> m_lstHurtValue = new List<float>();

    private int m_iHitId;
    #endregion

    int m_iNowEffectId;
    int m_iNowHitIndex;
    /// <summary>
    /// Stays false until effect 726 is placed in this cast. It stops the caster's turning, prevents
    /// a second placement and gates hit processing.
    /// </summary>
    bool m_bEff = false;
    ColliderCheckObject m_collider;
    ColliderCheckColumnRay cccr;
    /// <summary>
    /// Marks that window i opened the shared collider so its close runs once. Init sizes this list,
    /// so Init must run before Update.
    /// </summary>
    List<bool> m_lstIsHit = new List<bool>();


    /// <summary>
    /// Sets enemy targeting, no range type and AN_ATTACK7 as the stop animation state; the other
    /// parameters come from Read or TextRead.
    /// </summary>
    public SkillUpdateCQQJT()
    {
        m_sTargetType = (int)SkillStrike.TAR_TYPE.TAR_ENEMY;
        m_sRangeType = (int)SkillStrike.RANGE_TYPE.RANGE_NONE;
        m_sStopAnimateState = (int)ACTION_INDEX.AN_ATTACK7;
    }

    /// <summary>
    /// Copies configuration only, rebuilding each list from the source's first m_iHitCount entries.
    /// Per-cast fields such as m_bEff, the collider and the hit flags are left for Init and Update.
    /// </summary>
    public SkillUpdateCQQJT(SkillUpdateCQQJT sujw) : base(sujw)
    {
        m_iAnimation = sujw.m_iAnimation;
        m_fAnimationSpeed = sujw.m_fAnimationSpeed;
        m_iEffectId = sujw.m_iEffectId;
        m_strEffectPart = sujw.m_strEffectPart;
        m_bIsShakeCamera = sujw.m_bIsShakeCamera;
        m_vecSCPosition = sujw.m_vecSCPosition;
        m_fSCTime = sujw.m_fSCTime;
        m_fBreakTime = sujw.m_fBreakTime;
        m_iHitCount = sujw.m_iHitCount;
        m_lstEndTime.Clear();
        m_lstHitTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(sujw.m_lstHitTime[i]);
            m_lstEndTime.Add(sujw.m_lstEndTime[i]);
            m_lstHurtValue.Add(sujw.m_lstHurtValue[i]);
        }
        m_iHitId = sujw.m_iHitId;
    }

    // 准备所需资源的路径
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        // Lists the base resources, the fixed effect 726 that Update places at the target, and the
        // configured effect placed at the caster; any null array is skipped.
        List<KeyValuePair<string, System.Type>> resList = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            resList.AddRange(base.GetRes());
        }

        KeyValuePair<string, System.Type>[] effectRes = UtilityRoleResource.GetEffectResPath(726);
        if (effectRes != null)
        {
            resList.AddRange(effectRes);
        }

        KeyValuePair<string, System.Type>[] effectRes1 = UtilityRoleResource.GetEffectResPath(m_iEffectId);

        if (effectRes1 != null)
        {
            resList.AddRange(effectRes1);
        }
        return resList.ToArray();
    }

    // 克隆接口
    public override CSkillBase Clone()
    {
        SkillUpdateCQQJT sujo = new SkillUpdateCQQJT(this);
        return sujo;
    }

    // 初始化
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_iNowEffectId = 0;
        // Resetting m_bEff each cast lets effect 726 be placed once per cast, even when an
        // instance is reused.
        m_bEff = false;
        m_lstIsHit.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstIsHit.Add(false);
        }
    }

    /// writer
    public override void Write(CSerializer cs)
    {
        // Must match Read field for field. Windows follow the count as triplets of hit time, end
        // time and hurt value.
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_fAnimationSpeed);
        cs.Write(m_iEffectId);
        cs.Write(m_strEffectPart);
        cs.Write(m_bIsShakeCamera);
        cs.Write(m_vecSCPosition);
        cs.Write(m_fSCTime);
        cs.Write(m_fBreakTime);
        cs.Write(m_iHitCount);
        for (int i = 0; i < m_iHitCount; i++)
        {
            cs.Write(m_lstHitTime[i]);
            cs.Write(m_lstEndTime[i]);
            cs.Write(m_lstHurtValue[i]);
        }
        cs.Write(this.m_iHitId);
    }

    // reader
    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_fAnimationSpeed = cs.ReadFloat();
        m_iEffectId = cs.ReadInt32();
        m_strEffectPart = cs.ReadStr();
        m_bIsShakeCamera = cs.ReadBool();
        m_vecSCPosition = cs.ReadVector3();
        m_fSCTime = cs.ReadFloat();
        m_fBreakTime = cs.ReadFloat();
        m_iHitCount = cs.ReadInt32();
        // Clearing first makes a repeated read replace the windows instead of appending to them.
        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(cs.ReadFloat());
            m_lstEndTime.Add(cs.ReadFloat());
            m_lstHurtValue.Add(cs.ReadFloat());
        }
        m_iHitId = cs.ReadInt32();
    }

    // 文本文件读取方式
    public override void TextRead(List<string> infoList, ref int index)
    {
        // Reads in Read's order, with the vector split into three entries, and leaves index past
        // the last one. With m_iHitCount 3, this consumes 5 + 3 + 2 + 1 + 9 + 1 = 21 entries after
        // the base fields. A malformed number makes Convert throw.
        base.TextRead(infoList, ref index);
        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_fAnimationSpeed = System.Convert.ToSingle(infoList[index++]);
        m_iEffectId = System.Convert.ToInt32(infoList[index++]);
        m_strEffectPart = infoList[index++];
        m_bIsShakeCamera = System.Convert.ToBoolean(infoList[index++]);

        float value_x = System.Convert.ToSingle(infoList[index++]);
        float value_y = System.Convert.ToSingle(infoList[index++]);
        float value_z = System.Convert.ToSingle(infoList[index++]);
        m_vecSCPosition = new Vector3(value_x, value_y, value_z);
        m_fSCTime = System.Convert.ToSingle(infoList[index++]);
        m_fBreakTime = System.Convert.ToSingle(infoList[index++]);
        m_iHitCount = System.Convert.ToInt32(infoList[index++]);
        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(System.Convert.ToSingle(infoList[index++]));
            m_lstEndTime.Add(System.Convert.ToSingle(infoList[index++]));
            m_lstHurtValue.Add(System.Convert.ToSingle(infoList[index++]));
        }

        m_iHitId = System.Convert.ToInt32(infoList[index++]);
    }

    // 技能释放完毕
    public override void Destory()
    {
        // Stops the caster's collider module when present, before base cleanup.
        ModColliderProperty mcp = this.m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (null != mcp)
        {
            mcp.Stop();
        }

        base.Destory();
    }

    // 技能每帧更新
    public override bool Update()
    {
        // When the base update reports the skill finished, this one ends too without changing
        // status.
        if (!base.Update())
            return false;
        // 获取攻击者动画播放模块		
        ModAnimation mam = (ModAnimation)this.m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);

        switch (this.m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {
                    // BEGIN only advances, so the animation starts on the next frame.
                    this.m_sUpdateStatus++;
                    break;
                }
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    // The configured effect is placed once at the caster's current position and
                    // rotation and is not bound to it. The caster is then turned toward the
                    // target, using the caster's own height in place of the target's, so it
                    // rotates only about the vertical axis. m_fCreateTime is time zero for the 1.5
                    // delay and for all windows.
                    mam.PlayAnimation((ACTION_INDEX)this.m_iAnimation, this.m_fAnimationSpeed);
                    SingletonMono<EffectManager>.GetInstance().AddEffectFixure(this.m_iEffectId, this.m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                    m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                    this.m_fCreateTime = GameTime.time;
                    this.m_sUpdateStatus++;
                    break;
                }
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    if (!m_bEff)
                    {
                        // Tracks the target every frame until effect 726 appears, after which the
                        // facing is left alone. This reads the target's position, so the skill
                        // needs a target role from Init.
                        m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                    }
                    if (GameTime.time - m_fCreateTime > 1.5f && !m_bEff)
                    {
                        // Effect 726 is placed at where the target stands at this moment, with the
                        // caster's rotation, so it does not follow the target afterwards. Its
                        // collider starts closed until a window opens.
                        m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(726, m_cTargetRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                        m_collider = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponentInChildren<ColliderCheckObject>();
                        cccr = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponentInChildren<ColliderCheckColumnRay>();
                        m_collider.CloseCheck();
                        m_bEff = true;
                    }
                    if (m_bEff)
                    {
                        // Windows are still measured from m_fCreateTime, not from the placement.
                        // With hit time 1.0 and end time 2.0, the window opens on the first frame
                        // after 1.5, in the same frame as the placement. A window ending at or
                        // before 1.5 never opens.
                        for (int i = 0; i < m_iHitCount; i++)
                        {
                            ModColliderProperty mcp = this.m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                            float timeMathMT = GameTime.time - m_fCreateTime;
                            /// 特效轨迹碰撞体
                            if (timeMathMT >= m_lstHitTime[i] && timeMathMT < m_lstEndTime[i])
                            {
                                if (null != mcp)
                                {
                                    // Only the second window sets the column ray's radius to 1.5
                                    // and its z offset to 2.2. The change persists for the rest of
                                    // the cast and never applies with fewer than two windows.
                                    if (i == 1)
                                    {
                                        cccr.Radius = 1.5f;
                                        cccr.Offset.z = 2.2f;
                                    }
                                    // Assigned with = on each open frame, so the handler is
                                    // replaced rather than combined.
                                    m_collider.OnHitEnter = new ColliderCheckHandle(HitEnter);
                                    m_collider.OpenCheck();
                                    m_lstIsHit[i] = true;
                                    m_iNowHitIndex = i;
                                }
                            }
                            else if (timeMathMT > m_lstEndTime[i] && m_lstIsHit[i] == true)
                            {
                                // Runs only once the elapsed time is strictly past the end time
                                // and this window had opened the collider. At exactly the end time
                                // neither branch runs.
                                m_collider.CloseCheck();
                                m_lstIsHit[i] = false;
                            }
                        }
                    }
                    // If the animation stops before 1.5 has elapsed, the skill advances without
                    // ever placing effect 726 or dealing damage.
                    if (!mam.IsPlaying((ACTION_INDEX)this.m_iAnimation))
                    {
                        this.m_sUpdateStatus++;
                    }

                    break;
                }
            case SKILL_STATUS_SHOOT_END:
                {
                    // SHOOT_END only advances; END then returns false to report the skill
                    // finished.
                    this.m_sUpdateStatus++;
                    break;
                }
            case SKILL_STATUS_END:
                {
                    return false;
                }
        }

        return true;
    }
    /// <summary>
    /// Invoked by effect 726's collider while its check is open. It skips colliders with no role
    /// and roles sharing the caster's role type. For any other role, it shows effect 159 1.2 units
    /// above the role and sends magic damage for the current window to that role's fight module.
    /// </summary>
    void HitEnter(object sender, HitEventArgs hea)
    {
        Collider source = hea.collider;
        Role hitter = RoleBaseFun.GetRoleScriptFromGo(source.gameObject);
        if (hitter != null)
        {
            if (hitter._roleType != m_cSourceRole._roleType)
            {
                SingletonMono<EffectManager>.GetInstance().AddEffectFixure(159, hitter.GetPos() + new Vector3(0, 1.2f, 0), Quaternion.identity);
                ModFight attackee = (ModFight)hitter.GetModule(MODULE_TYPE.MT_FIGHT);
                FightInfo fInfo = new FightInfo();
                fInfo._role = m_cSourceRole;
                // Each window uses its own damage value, negated when passed as damage.
                fInfo._damage = m_lstHurtValue[m_iNowHitIndex] * -1;
                fInfo._fightType = FightInfo.FightType.FT_MAG;
                fInfo.hurtBev = m_iHitId;
                fInfo.attackPoint = m_cSourceRole.GetPos();
                attackee.Hurt(fInfo, ACTION_INDEX.AN_NONE);
            }


        }
    }
}
