/*
 * Runs a self-centred skill that plays an animation at a set speed and spawns an effect at the
 * caster. During configured time windows it opens that effect's collider, damaging monsters it
 * touches. An optional second effect, spawned after m_fEffBreakTime, replaces the first as the
 * collider source. When the animation finishes, one or two buffs are added to the caster and the
 * skill ends. TextRead or Read load the configuration, Clone copies it via the copy constructor,
 * and Write stores it, all in one field order.
 */
using System;
using System.Collections.Generic;
using UnityUtility;
using UnityEngine;
using NS_RoleBaseFun;
/// <summary>
/// 技能：飞轮带刃
/// </summary>
public class SkillFLDR : CSkillBase
{
    //-----------------------------------------------------
    /* 成员变量 */
    private int m_iAnimation;	// 动作ID
    private float m_fAnimationSpeed;    // 动作播放速度

    /// <summary>
    /// Effect spawned at the start of the cast.
    /// </summary>
    private int m_iEffectId; // 特效ID

    /// <summary>
    /// Optional second effect; a value of 0 means it is never spawned.
    /// </summary>
    private int m_iEffectIdi; // 受击特效
    /// <summary>
    /// Seconds after the cast starts before the second effect is spawned.
    /// </summary>
    private float m_fEffBreakTime;	// 特效播放提前

    private string m_strEffectPart; // 特效播放位置

    private int m_iHitAni;  // 受击动画

    List<float> m_lstHitTime = new List<float>();       // 开始判定伤害时间
    List<float> m_lstEndTime = new List<float>();       // 结束判定伤害时间
    List<float> m_lstHurtValue = new List<float>();     // 伤害值
    /// <summary>
    /// Number of hit windows. Window i spans [m_lstHitTime[i], m_lstEndTime[i]) seconds after the
    /// cast start and deals m_lstHurtValue[i].
    /// </summary>
    private int m_iHitCount;    // 判定次数

    private int m_iBuffId; // buff ID
    /// <summary>
    /// Second buff added at the end of the animation; 0 skips it.
    /// </summary>
    private int m_iBuffIdi; // buff ID

    /// <summary>
    /// Id of the effect whose collider is driven. It switches to the second effect once that one is
    /// spawned.
    /// </summary>
    private int m_iNowEffectId; //当前播放特效编号
    /// <summary>
    /// Index of the last window whose collider was started; EffectCallBack reads its damage value.
    /// </summary>
    private int m_iNowHitIndex;
    private Vector3 m_vecPos;

    /// <summary>
    /// Guards the second effect so it spawns at most once per cast.
    /// </summary>
    private bool m_bIsEffect;

    //状态
    const short SKILL_STATUS_NONE = 0;  // 刚构造
    const short SKILL_STATUS_BEGIN = 1; // 初始化完成
    const short SKILL_STATUS_SHOOT_BEGIN = 2; // 开枪，准备飞子弹
    const short SKILL_STATUS_SHOOT_MIDDLE = 3; // 飞子弹中，动作后期可以连接下个动作
    const short SKILL_STATUS_SHOOT_END = 4; // 飞子弹结束
    const short SKILL_STATUS_END = 5; // 技能结束

    public SkillFLDR()
    {
        m_sTargetType = (short)XmlConfig.SkillTargetType.SELF;
        m_sRangeType = (short)XmlConfig.SkillRangeType.CIRCLE;
        m_sStopAnimateState = 4;
    }
    public SkillFLDR(SkillFLDR sufb)
        : base(sufb)
    {
        m_iAnimation = sufb.m_iAnimation;
        m_fAnimationSpeed = sufb.m_fAnimationSpeed;
        m_iEffectId = sufb.m_iEffectId;
        m_iEffectIdi = sufb.m_iEffectIdi;

        m_fEffBreakTime = sufb.m_fEffBreakTime;

        m_strEffectPart = sufb.m_strEffectPart;
        m_iHitAni = sufb.m_iHitAni;

        m_iHitCount = sufb.m_iHitCount;
        m_lstEndTime.Clear();
        m_lstHitTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(sufb.m_lstHitTime[i]);
            m_lstEndTime.Add(sufb.m_lstEndTime[i]);
            m_lstHurtValue.Add(sufb.m_lstHurtValue[i]);
        }

        m_iBuffId = sufb.m_iBuffId;
        m_iBuffIdi = sufb.m_iBuffIdi;
    }
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> l = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            l.AddRange(base.GetRes());
        }
        // Resource paths for both effects are appended after the base class's; null results are
        // skipped.
        KeyValuePair<string, Type>[] e2 = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (e2 != null)
        {
            l.AddRange(e2);
        }
        KeyValuePair<string, Type>[] e3 = UtilityRoleResource.GetEffectResPath(m_iEffectIdi);
        if (e3 != null)
        {
            l.AddRange(e3);
        }
        return l.ToArray();
    }


    public override CSkillBase Clone()
    {
        SkillFLDR gc = new SkillFLDR(this);
        return gc;
    }
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_iNowEffectId = 0;
        // Reset per cast so the second effect can spawn again.
        m_bIsEffect = false;
    }
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_fAnimationSpeed);
        cs.Write(m_iEffectId);
        cs.Write(m_iEffectIdi);
        cs.Write(m_fEffBreakTime);
        cs.Write(m_strEffectPart);
        cs.Write(m_iHitAni);

        // Field order must match Read and TextRead exactly: the count precedes the triples, and
        // both buff ids come last.
        cs.Write(m_iHitCount);
        for (int i = 0; i < m_iHitCount; i++)
        {
            cs.Write(m_lstHitTime[i]);
            cs.Write(m_lstEndTime[i]);
            cs.Write(m_lstHurtValue[i]);
        }
        cs.Write(m_iBuffId);
        cs.Write(m_iBuffIdi);
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_fAnimationSpeed = cs.ReadFloat();
        m_iEffectId = cs.ReadInt32();
        m_iEffectIdi = cs.ReadInt32();
        m_fEffBreakTime = cs.ReadFloat();
        m_strEffectPart = cs.ReadStr();
        m_iHitAni = cs.ReadInt32();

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
        m_iBuffId = cs.ReadInt32();
        m_iBuffIdi = cs.ReadInt32();
    }
    //解析数据
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        // Text layout after the base fields: animation, speed, both effect ids, break time, effect
        // part, hit animation, hit count, the triples, then both buff ids. A malformed numeric
        // entry makes Convert throw.
        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_fAnimationSpeed = Convert.ToSingle(infoList[index++]);
        m_iEffectId = Convert.ToInt32(infoList[index++]);
        m_iEffectIdi = Convert.ToInt32(infoList[index++]);
        m_fEffBreakTime = Convert.ToSingle(infoList[index++]);
        m_strEffectPart = infoList[index++];
        m_iHitAni = Convert.ToInt32(infoList[index++]);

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
        m_iBuffId = Convert.ToInt32(infoList[index++]);
        m_iBuffIdi = Convert.ToInt32(infoList[index++]);
    }
    public override void Destory()
    {
        // The caster's collider module and the current effect's collider are both stopped before
        // base cleanup; a missing module or effect is skipped.
        ModColliderProperty colliderProperty = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (colliderProperty != null)
        {
            colliderProperty.Stop();
        }
        EffectBase pEffectBase = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
        if (pEffectBase != null)
        {
            pEffectBase.ColliderProperty.Stop();
        }
        base.Destory();
    }
    // 每一帧调用
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        ModAnimation animation = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        switch (m_sUpdateStatus)
        {
            //第一次初始化
            case SKILL_STATUS_BEGIN:
                m_sUpdateStatus++;
                break;

            case SKILL_STATUS_SHOOT_BEGIN:
                animation.PlayAnimation((ACTION_INDEX)m_iAnimation, m_fAnimationSpeed);
                // The effect takes the caster's position and facing at this frame. m_fCreateTime,
                // set next, is the zero point for the break time and every hit window.
                m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);

                m_fCreateTime = GameTime.time;
                m_sUpdateStatus++;
                break;

            case SKILL_STATUS_SHOOT_MIDDLE:
                //播放二次特效
                if (GameTime.time - m_fCreateTime > m_fEffBreakTime && !m_bIsEffect && m_iEffectIdi != 0)
                {
                    // Overwriting m_iNowEffectId moves all later collider starts and stops, and
                    // the Destory stop, to the second effect.
                    m_bIsEffect = true;
                    m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectIdi, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                }
                
                // Windows are scanned in order each frame. A window containing the elapsed time
                // starts the collider again and ends the scan, while a window already passed stops
                // it. Example with windows [0.2,0.5) and [0.8,1.1): at 0.9 s window 0 stops the
                // collider, then window 1 starts it and sets m_iNowHitIndex to 1; at 0.6 s only
                // the stop runs.
                for (int i = 0; i < m_iHitCount; i++)
                {
                    ModColliderProperty colliderProperty = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                    float fNowAnimationTime = GameTime.time - m_fCreateTime;
                    if (fNowAnimationTime >= m_lstHitTime[i] && fNowAnimationTime < m_lstEndTime[i])
                    {
                        if (colliderProperty != null)
                        {
                            EffectBase pEffectBase = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                            if (pEffectBase != null)
                            {
                                pEffectBase.ColliderProperty.SetCallBack(EffectCallBack);
                                pEffectBase.ColliderProperty.Start(null, 0);
                                m_iNowHitIndex = i;
                            }
                            // The scan ends here only when the caster has a collider module;
                            // without one, later windows are still checked.
                            break;
                        }
                    }
                    else if (fNowAnimationTime > m_lstEndTime[i])
                    {
                        EffectBase pEffectBase = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                        if (pEffectBase != null)
                        {
                            pEffectBase.ColliderProperty.Stop();
                        }
                    }
                }

                // The end of the animation ends the skill. m_iBuffId is always added and
                // m_iBuffIdi only if nonzero, but neither is added when the caster has no buff
                // module; the state advances either way.
                if (!animation.IsPlaying((ACTION_INDEX)m_iAnimation))
                {
                    ModBuffProperty modBuffProperty = (ModBuffProperty)m_cSourceRole.GetModule(MODULE_TYPE.MT_BUFF);
                    if (modBuffProperty!=null)
                    {
                        modBuffProperty.AddBuff(m_iBuffId);
                        if (m_iBuffIdi != 0)
                        {
                            modBuffProperty.AddBuff(m_iBuffIdi);
                        }
                    }
                    m_sUpdateStatus++;
                }
                break;

            case SKILL_STATUS_SHOOT_END:
                // One pass-through frame before END.
                m_sUpdateStatus++;
                break;

            // 已经结束
            case SKILL_STATUS_END:
                return false;
                 
        }
        return true;
    }
    private void EffectCallBack(object arg, object arg1)//碰撞
    {
        // arg1 is taken as the touching Collider, and the role is looked up from its GameObject.
        Collider impactor = arg1 as Collider;
        Role hitedRole = RoleBaseFun.GetRoleScriptFromGo(impactor.gameObject);
        if (hitedRole != null)
        {
            ModOrganization modOrganization = hitedRole.GetModule(MODULE_TYPE.MT_ORGANIZATION) as ModOrganization;
            // Only roles whose organisation type is monster take damage; any other role is
            // ignored.
            if (modOrganization.OrgType == ORG_TYPE.OT_MONSTER)
            {

                // A hit effect with fixed id 311 is spawned 1.2 units above the hit role on each
                // handled contact.
                SingletonMono<EffectManager>.GetInstance().AddEffectFixure(311, hitedRole.GetPos() + new Vector3(0, 1.2f, 0), Quaternion.identity);

                ModFight eFight = (ModFight)hitedRole.GetModule(MODULE_TYPE.MT_FIGHT);
                FightInfo fi = new FightInfo();
                fi._role = m_cSourceRole; //战斗来源
                // Every contact uses the damage value of the most recently opened hit window.
                fi._damage = m_lstHurtValue[m_iNowHitIndex] * -1; //战斗数值
                fi._fightType = (FightInfo.FightType)m_sDamageType; //战斗类型
                fi.hurtBev = 3; //收伤系数为3
                fi.attackPoint = m_cSourceRole.GetPos();
                fi.screenShakeID = 1; //镜头震动1
                fi.timeScaleID = 1;   //时间缩放事 1
                // Push comes from the base-class fields m_fVForce and m_fHForce, applied as the y
                // and z parts of the force.
                fi.attackForce = new Vector3(0, m_fVForce, m_fHForce);
                eFight.Hurt(fi, (ACTION_INDEX)385);
            }
        }
    }

}
