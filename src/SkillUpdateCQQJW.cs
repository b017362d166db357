/*
 * Runs a timed melee skill: one cast animation, one effect placed at the caster, and a list of hit
 * windows during which that effect's collider carries a damage packet. Settings arrive through
 * TextRead (a flat string list) or Read (binary), and clones copy them through the copy
 * constructor. Init then resets the per-cast state before Update is driven. Update moves through
 * BEGIN, SHOOT_BEGIN, SHOOT_MIDDLE, SHOOT_END and END, returning false at END or when the base
 * update fails. The hit-start, hit-end and hurt lists are parallel, indexed by hit and sized by
 * m_iHitCount, and Destory stops any collider still running.
 */
using System.Collections.Generic;
using System;
using UnityUtility;
using UnityEngine;

/// <summary>
/// 粗钱六剑无
/// </summary>
public class SkillUpdateCQQJW : CSkillBase
{
    /// <summary>
    /// 0.无 1.开始 2.攻击begin 3.攻击middle 4.攻击end 5.结束
    /// </summary>
    private const short SKILL_STATUS_NONE = 0, SKILL_STATUS_BEGIN = 1, SKILL_STATUS_SHOOT_BEGIN = 2,
        SKILL_STATUS_SHOOT_MIDDLE = 3, SKILL_STATUS_SHOOT_END = 4, SKILL_STATUS_END = 5;

    /// <summary>
    /// 动作ID
    /// </summary>
    private int m_iAnimation;

    /// <summary>
    /// 动作速度
    /// </summary>
    private float m_fAnimationSpeed;

    /// <summary>
    /// 特效ID
    /// </summary>
    private int m_iEffectId;

    /// <summary>
    /// 特效绑点
    /// </summary>
    private string m_strEffectPart;

    /// <summary>
    /// 是否震动摄像机
    /// </summary>
    private bool m_bIsShakeCamera;

    /// <summary>
    /// 摄像机震动位置
    /// </summary>
    private Vector3 m_vecSCPosition;

    /// <summary>
    /// 摄像机震动时间
    /// </summary>
    private float m_fSCTime;

    /// <summary>
    /// 摄像机震动时间间隔
    /// </summary>
    private float m_fBreakTime;

    /// <summary>
    /// 攻击次数
    /// </summary>
    private int m_iHitCount;

    /// <summary>
    /// 攻击开始时间列表
    /// </summary>
    private List<float> m_lstHitTime = new List<float>();

    /// <summary>
    /// 攻击结束时间列表
    /// </summary>
    private List<float> m_lstEndTime = new List<float>();

    /// <summary>
    /// 攻击伤害列表
    /// </summary>
    private List<float> m_lstHurtValue = new List<float>();

    /// <summary>
    /// 是否已经攻击过列表
    /// </summary>
    private List<bool> m_lstIsHit = new List<bool>();

    /// <summary>
    /// 当前创建的特效ID
    /// </summary>
    private int m_iNowEffectId = 0;

    /// <summary>
    /// 摄像机开始震动时间
    /// </summary>
    private float m_fSCCreateTime = 0;

    #region Public


    /// <summary>
    /// 构造函数
    /// </summary>
    public SkillUpdateCQQJW()
    {
        // The defaults are a single target, mid range and the stand pose as the state to return
        // to; Read or TextRead then fill in the per-skill settings.
        m_sTargetType = (short)TARGET_TYPE.TT_SINGLE;
        m_sRangeType = (short)RANGE_TYPE.RT_MID;
        m_sStopAnimateState = (short)ACTION_INDEX.NM_STAND1;
    }

    /// <summary>
    /// 复制构造
    /// </summary>
    public SkillUpdateCQQJW(SkillUpdateCQQJW sujw)
        : base(sujw)
    {
        // Only configuration is copied here; the per-cast fields m_lstIsHit, m_iNowEffectId and
        // m_fSCCreateTime are left to Init.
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
        // This indexes the source lists up to m_iHitCount, which holds because Read and TextRead
        // build those lists in the same loop that reads the count.
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(sujw.m_lstHitTime[i]);
            m_lstEndTime.Add(sujw.m_lstEndTime[i]);
            m_lstHurtValue.Add(sujw.m_lstHurtValue[i]);
        }
    }

    /// <summary>
    /// 获取所有资源
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        // Merges the base resources with every resource path of the configured effect, skipping
        // null arrays, so the effect spawned in SHOOT_BEGIN can be preloaded.
        List<KeyValuePair<string, Type>> lstRes = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            lstRes.AddRange(base.GetRes());
        }

        KeyValuePair<string, Type>[] tempRes = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (tempRes != null)
        {
            lstRes.AddRange(tempRes);   //需要预加载资源的不需要单独load
        }

        return lstRes.ToArray();
    }

    /// <summary>
    /// 克隆
    /// </summary>
    /// <returns></returns>
    public override CSkillBase Clone()
    {
        // The clone shares this object's configuration but has empty hit flags, so Init must run
        // on it before Update.
        SkillUpdateCQQJW sujw = new SkillUpdateCQQJW(this);
        return sujw;
    }

    /// <summary>
    /// 技能初始化，覆盖父类方法
    /// </summary>
    /// <param name="sourceRole">释放技能的源角色,</param>
    /// <param name="targetRole">释放技能的目标角色,</param>
    /// <param name="targetPos">技能释放的目标位置,默认为源角色位置</param>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        // The base Init runs first; then the effect id and shake timer are cleared and m_lstIsHit
        // is rebuilt with one false per hit (3 hits gives false, false, false), so Update can
        // index it for every window.
        base.Init(sourceRole, targetRole, targetPos);
        m_iNowEffectId = 0;
        m_fSCCreateTime = 0;
        m_lstIsHit.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstIsHit.Add(false);
        }
    }

    /// <summary>
    /// 序列化写入
    /// </summary>
    public override void Write(CSerializer cs)
    {
        // Field order is the binary format and must match Read exactly: fixed fields, the count,
        // then one start/end/hurt triplet per hit, so 2 hits write 6 floats after the count.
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
    }

    /// <summary>
    /// 序列化读出
    /// </summary>
    public override void Read(CSerializer cs)
    {
        // The lists are cleared before refilling so a second Read replaces entries instead of
        // appending to them.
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
    }

    /// <summary>
    /// 从文件读取
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        // Entries are consumed in order through the shared index, leaving it just past this
        // skill's data for the next reader; with 3 hits this takes 11 fixed entries plus 9 per-hit
        // values, 20 in all.
        base.TextRead(infoList, ref index);
        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_fAnimationSpeed = Convert.ToSingle(infoList[index++]);
        m_iEffectId = Convert.ToInt32(infoList[index++]);
        m_strEffectPart = infoList[index++];
        // Convert.ToBoolean accepts "True" or "False" in any case and throws FormatException on
        // other text.
        m_bIsShakeCamera = Convert.ToBoolean(infoList[index++]);
        float px = Convert.ToSingle(infoList[index++]);
        float py = Convert.ToSingle(infoList[index++]);
        float pz = Convert.ToSingle(infoList[index++]);
        m_vecSCPosition = new Vector3(px, py, pz);
        m_fSCTime = Convert.ToSingle(infoList[index++]);
        m_fBreakTime = Convert.ToSingle(infoList[index++]);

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

    /// <summary>
    /// 摧毁时
    /// </summary>
    public override void Destory()
    {
        // Stops the caster's collider module and the effect's collider on teardown so a hit window
        // that is still open cannot outlive the skill.
        ModColliderProperty mc = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (mc != null)
        {
            mc.Stop();
        }
        // Looks up the effect by the id saved in SHOOT_BEGIN and stops its collider only if the
        // lookup returns an object.
        EffectBase effBase = EffectManager.GetInstance().GetEffectById(m_iNowEffectId);
        if (effBase != null)
        {
            effBase.ColliderProperty.Stop();
        }
        base.Destory();
    }

    /// <summary>
    /// 更新，覆盖父类方法
    /// </summary>
    public override bool Update()
    {
        // When the base update fails, the skill ends at once without running this state machine.
        if (!base.Update())
        {
            return false;
        }
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {
                    if (m_cTargetRole != null)
                    {
                        // The look point uses the caster's own height, so the caster turns only
                        // around the vertical axis and does not tilt toward the target.
                        m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                    }
                    // A script method is run once, as the cast begins, before any animation plays.
                    GameData.Instance.ScrMan.Exec((int)SCRIPTMETHOD.SCRIPTMETHOD_SKILL_HONGSHA_1, 1000014);
                    // BEGIN and SHOOT_BEGIN each last exactly one Update call.
                    m_sUpdateStatus = SKILL_STATUS_SHOOT_BEGIN;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    ModAnimation ani = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
                    ani.PlayAnimation((ACTION_INDEX)m_iAnimation, m_fAnimationSpeed);
                    // The effect is created from the caster's position and rotation at this frame,
                    // and its id is kept for the collider calls and for Destory.
                    m_iNowEffectId = EffectManager.GetInstance().AddEffectFixure(m_iEffectId,
                         m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                    // Both timers start in the same frame: hit windows are measured from
                    // m_fCreateTime, and the shake delay from m_fSCCreateTime.
                    m_fCreateTime = GameTime.time;
                    m_fSCCreateTime = GameTime.time;
                    m_sUpdateStatus = SKILL_STATUS_SHOOT_MIDDLE;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    // Window i is open while hitTime[i] <= now < endTime[i]; with start 0.5 and
                    // end 0.8, the collider starts at now 0.6 and is stopped on the first frame
                    // after 0.8.
                    for (int i = 0; i < m_iHitCount; i++)
                    {
                        ModColliderProperty mc = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                        float now = GameTime.time - m_fCreateTime;
                        // While a window is open, a new FightInfo is built and Start is called on
                        // every frame, not just the first.
                        if (now >= m_lstHitTime[i] && now < m_lstEndTime[i])
                        {
                            if (mc != null)
                            {
                                FightInfo fightInfo = new FightInfo();
                                fightInfo._role = m_cSourceRole;
                                // Hurt values are stored positive and negated here, so a hurt
                                // value of 120 is passed as damage -120.
                                fightInfo._damage = m_lstHurtValue[i] * -1;
                                fightInfo._fightType = (FightInfo.FightType)m_sDamageType;
                                fightInfo.hurtBev = this.SkillHitID;
                                fightInfo.attackPoint = m_cSourceRole.GetPos();
                                fightInfo.screenShakeID = 1;
                                fightInfo.timeScaleID = 1;
                                fightInfo.skillID = this.ID;
                                EffectBase effBase = EffectManager.GetInstance().GetEffectById(m_iNowEffectId);
                                if (effBase != null)
                                {
                                    // The third window (index 2) starts the effect collider with
                                    // EC_CQQJSJL; every other window uses EC_CQQJSJ.
                                    if (i == 2)
                                    {
                                        effBase.ColliderProperty.Start(fightInfo, (int)EffectManager.EFFECT_COLLIDER.EC_CQQJSJL);
                                    }
                                    else
                                    {
                                        effBase.ColliderProperty.Start(fightInfo, (int)EffectManager.EFFECT_COLLIDER.EC_CQQJSJ);
                                    }
                                }
                                // The flag is set only when the caster has a collider module, even
                                // though the collider started is the effect's; without the module
                                // neither Start nor the later Stop branch runs.
                                m_lstIsHit[i] = true;
                            }
                        }
                        else if (now > m_lstEndTime[i] && m_lstIsHit[i])
                        {
                            // This runs only once the window has passed and was flagged, so it
                            // stops the collider once and clears the flag; at now exactly equal to
                            // the end time, neither branch runs.
                            EffectBase effBase = EffectManager.GetInstance().GetEffectById(m_iNowEffectId);
                            if (effBase != null)
                            {
                                effBase.ColliderProperty.Stop();
                            }
                            m_lstIsHit[i] = false;
                        }
                    }
                    // The flag turns itself off, so the shake fires once per cast after
                    // m_fBreakTime.
                    if (GameTime.time - m_fSCCreateTime > m_fBreakTime && m_bIsShakeCamera)
                    {
                        m_bIsShakeCamera = false;
                        Player.Instance.m_cModCamera.ShakeCameraPosition(m_vecSCPosition, m_fSCTime);
                    }

                    ModAnimation ani = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
                    // SHOOT_MIDDLE ends when the cast animation stops playing, so a window that
                    // starts after the animation ends never opens.
                    if (!ani.IsPlaying((ACTION_INDEX)m_iAnimation))
                    {
                        m_sUpdateStatus = SKILL_STATUS_SHOOT_END;
                    }
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                {
                    // The skill reports false on the Update after this one, two calls after the
                    // animation finished.
                    m_sUpdateStatus = SKILL_STATUS_END;
                }
                break;
            case SKILL_STATUS_END:
                {
                    // Returning false tells the caller that the skill has finished.
                    return false;
                }
            default:
                break;
        }
        return true;
    }
    #endregion
}
