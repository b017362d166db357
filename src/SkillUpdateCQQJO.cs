/*
 * Runs a caster skill that plays one animation, binds an effect to the caster and, in timed
 * windows, switches that effect's collision check on so that enemies it touches take damage.
 * Configuration comes from Read, TextRead or the copy constructor, and Clone makes a per-cast
 * copy. Init then resets the per-cast hit flags, and Update walks a fixed status sequence once per
 * frame. All hit windows share the one ColliderCheckObject found on the bound effect, and HitEnter
 * reads the index of the window opened last to pick its damage. Destory stops the caster's
 * collider module before base cleanup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;
using System.Xml.Serialization;
using NS_RoleBaseFun;
public class SkillUpdateCQQJO : CSkillBase
{
    #region 技能状态枚举定义
    /// <summary>
    /// Update steps these values one at a time with m_sUpdateStatus++, so their numeric order is
    /// the order the skill runs in. NONE has no case, so while the status is NONE, Update returns
    /// true and does nothing.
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
    /// m_iHitCount is the number of hit windows, and the three lists below are parallel, indexed
    /// together by window. Each list must hold at least that many entries. Window i opens at
    /// m_lstHitTime[i], closes after m_lstEndTime[i] (both measured from m_fCreateTime on
    /// GameTime.time) and deals m_lstHurtValue[i].
    /// </summary>
    private int m_iHitCount;
    private List<float> m_lstHitTime = new List<float>();
    private List<float> m_lstEndTime = new List<float>();
    private List<float> m_lstHurtValue = new List<float>();

    /// <summary>
    /// Passed as FightInfo.hurtBev on every hit this skill deals.
    /// </summary>
    private int m_iHitId;
    #endregion

    /// <summary>
    /// Holds the id returned for the bound effect, used to look up its actor object through
    /// ActorManager.
    /// </summary>
    int m_iNowEffectId;
    /// <summary>
    /// Index of the window whose damage HitEnter applies; Update sets it each frame a window is
    /// open.
    /// </summary>
    int m_iNowHitIndex;
    ColliderCheckObject m_collider;
    ColliderCheckColumnRay cccr;
    Rotate rotate;
    /// <summary>
    /// m_lstIsHit[i] records that window i opened the collider, so its closing branch runs once.
    /// Init sizes this list to m_iHitCount, so Update must not run before Init.
    /// </summary>
    List<bool> m_lstIsHit = new List<bool>();


    /// <summary>
    /// Sets enemy targeting, no range type and AN_ATTACK7 as the stop animation state; the
    /// remaining parameters come later from Read or TextRead.
    /// </summary>
    public SkillUpdateCQQJO()
    {
        m_sTargetType = (int)SkillStrike.TAR_TYPE.TAR_ENEMY;
        m_sRangeType = (int)SkillStrike.RANGE_TYPE.RANGE_NONE;
        m_sStopAnimateState = (int)ACTION_INDEX.AN_ATTACK7;
    }

    /// <summary>
    /// Copies configuration only. The lists are rebuilt from the source's first m_iHitCount
    /// entries, so the copy never shares list instances with the source. Per-cast fields such as
    /// the collider and the hit flags are left for Init and Update to fill.
    /// </summary>
    public SkillUpdateCQQJO(SkillUpdateCQQJO sujw) : base(sujw)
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
        // Collects the base resources and those of the configured effect, skipping either when it
        // is null, so the effect Update binds is included in the returned paths.
        List<KeyValuePair<string, System.Type>> resList = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            resList.AddRange(base.GetRes());
        }

        KeyValuePair<string, System.Type>[] effectRes = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (effectRes != null)
        {
            resList.AddRange(effectRes);
        }

        return resList.ToArray();
    }

    // 克隆接口
    public override CSkillBase Clone()
    {
        SkillUpdateCQQJO sujo = new SkillUpdateCQQJO(this);
        return sujo;
    }

    // 初始化
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        // Resets per cast: one false flag per window, so a reused instance does not carry windows
        // left open by an earlier cast.
        m_iNowEffectId = 0;
        m_lstIsHit.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstIsHit.Add(false);
        }
    }

    /// writer
    public override void Write(CSerializer cs)
    {
        // Field order here must match Read exactly. After the count, windows are written as
        // interleaved triplets of hit time, end time and hurt value.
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
        // The lists are cleared before refilling, so reading into an existing instance replaces
        // its windows instead of appending to them.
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
        // Consumes entries in the same order as Read and leaves index past them for the caller.
        // The vector takes three separate entries, so with m_iHitCount 2 this reads 5 + 3 + 2 + 1
        // + 2×3 + 1 = 18 entries after the base fields. A non-numeric entry makes Convert throw.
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
        // Stops the caster's collider module when the caster has one, then runs base cleanup.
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
        // When the base update reports the skill finished, this one ends too without touching the
        // status.
        if (!base.Update())
            return false;
        // 获取攻击者动画播放模块		
        ModAnimation mam = (ModAnimation)this.m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);

        switch (this.m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {
                    // BEGIN only advances, so the animation starts on the following frame.
                    this.m_sUpdateStatus++;
                    break;
                }
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    // Starts the animation, binds the effect to the caster's object and fetches
                    // both collider components from that effect's actor. The check starts closed
                    // so nothing is hit before the first window. m_fCreateTime is time zero for
                    // all windows.
                    mam.PlayAnimation((ACTION_INDEX)this.m_iAnimation, this.m_fAnimationSpeed);
                    m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectBind(m_iEffectId, m_cSourceRole.GetTrans().gameObject);
                    m_collider = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponentInChildren<ColliderCheckObject>();
                    cccr = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponentInChildren<ColliderCheckColumnRay>();
                    m_collider.CloseCheck();
                    this.m_fCreateTime = GameTime.time;
                    this.m_sUpdateStatus++;
                    break;
                }
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    // Example with hit times 0.2 and 0.6 and end times 0.5 and 0.9. At elapsed
                    // 0.3, window 0 opens the collider; at 0.55, window 0 closes it; at 0.7,
                    // window 1 reshapes the column ray and reopens it. At exactly an end time
                    // neither branch runs, so the close waits for the next frame.
                    for (int i = 0; i < m_iHitCount; i++)
                    {
                        ModColliderProperty mcp = this.m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                        float timeMathMT = GameTime.time - m_fCreateTime;
                        /// 特效轨迹碰撞体
                        if (timeMathMT >= m_lstHitTime[i] && timeMathMT < m_lstEndTime[i])
                        {
                            if (null != mcp)
                            {
                                // Only the second window changes the ray's height and vertical
                                // offset. The change stays on the effect's component for the rest
                                // of the cast, and with fewer than two windows it never applies.
                                if (i == 1)
                                {
                                    cccr.Height = 5.0f;
                                    cccr.Offset.y = -2.5f;
                                }
                                // The handler is assigned with = on every open frame, replacing
                                // rather than combining, so one HitEnter is attached at a time.
                                m_collider.OnHitEnter = new ColliderCheckHandle(HitEnter);
                                m_collider.OpenCheck();
                                m_lstIsHit[i] = true;
                                m_iNowHitIndex = i;
                            }
                        }
                        else if (timeMathMT > m_lstEndTime[i] && m_lstIsHit[i] == true)
                        {
                            m_collider.CloseCheck();
                            m_lstIsHit[i] = false;
                        }
                    }
                    // The skill leaves the middle stage once the animation stops, whether or not
                    // every window has run.
                    if (!mam.IsPlaying((ACTION_INDEX)this.m_iAnimation))
                    {
                        this.m_sUpdateStatus++;
                    }

                    break;
                }
            case SKILL_STATUS_SHOOT_END:
                {
                    // SHOOT_END only advances; END then returns false, which tells the caller the
                    // skill is over.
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
    /// Called by the collider while its check is open. It ignores colliders with no role and roles
    /// of the caster's own role type. For any other role, it shows effect 159 1.2 units above the
    /// role and applies magic damage for the current window through that role's fight module.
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
                // Each window uses its own damage value; the value is negated when passed as
                // damage, so it is configured as a positive number.
                fInfo._damage = m_lstHurtValue[m_iNowHitIndex] * -1;
                fInfo._fightType = FightInfo.FightType.FT_MAG;
                fInfo.hurtBev = m_iHitId;
                fInfo.attackPoint = m_cSourceRole.GetPos();
                attackee.Hurt(fInfo, ACTION_INDEX.AN_NONE);
            }


        }
    }

}
