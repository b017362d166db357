/*
 * Runs a ground-targeted skill. It spawns one effect at a random point on a circle around the
 * caster, spawns it again at the same point twice more, and late in each cycle moves enemies near
 * that point onto it. TextRead or Read load the configuration: animation, effect, radius, and
 * triples of hit time, end time and damage. Clone copies it through the copy constructor, and
 * Write stores it in the same field order. After Init, Update walks m_sUpdateStatus from BEGIN to
 * END and returns false once finished.
 */
using System;
using System.Collections.Generic;
using UnityUtility;
using UnityEngine;
using NS_RoleBaseFun;

/// <summary>
/// 技能：飞轮带劲
/// </summary>
public class SkillFLDJ : CSkillBase
{
    //-----------------------------------------------------
    /* 成员变量 */
    private int m_iAnimation;	// 动作ID
    private int m_iEffect;	// 特效ID
    /// <summary>
    /// Distance from the caster at which m_vecPos is picked in SHOOT_BEGIN.
    /// </summary>
    private float m_fRadius;	//半径
    List<float> m_lstHitTime = new List<float>();       // 开始判定伤害时间
    List<float> m_lstEndTime = new List<float>();       // 结束判定伤害时间
    List<float> m_lstHurtValue = new List<float>();     // 伤害值
    /// <summary>
    /// Number of triples in the three lists above. Write and the copy constructor index each list
    /// up to this count, so every list must hold at least this many entries.
    /// </summary>
    private int m_iHitCount;    // 判定次数

    /// <summary>
    /// Id of the most recently spawned effect. Each re-spawn overwrites it, so SHOOT_END deletes
    /// only the last one.
    /// </summary>
    private int m_iNowEffectId; //当前播放特效编号
    /// <summary>
    /// Fixed centre for every spawn and for the enemy move. It is chosen once, in SHOOT_BEGIN.
    /// </summary>
    private Vector3 m_vecPos;

    //状态
    const short SKILL_VALUE_COUNT = 1;
    const short SKILL_STATUS_NONE = 0;  // 刚构造
    const short SKILL_STATUS_BEGIN = 1; // 初始化完成
    const short SKILL_STATUS_SHOOT_BEGIN = 2; // 开枪，准备飞子弹
    const short SKILL_STATUS_SHOOT_MIDDLE = 3; // 飞子弹中，动作后期可以连接下个动作
    const short SKILL_STATUS_SHOOT_MIDDLE_END = 4; // 飞子弹中，动作后期可以连接下个动作
    const short SKILL_STATUS_SHOOT_END = 5; // 飞子弹结束
    const short SKILL_STATUS_END = 6; // 技能结束
    /// <summary>
    /// Time of the latest spawn; the 3-second re-spawn check counts from here.
    /// </summary>
    private float m_fHitStartTime;  //伤害比较开始时间
    /// <summary>
    /// Time of the first spawn; the 10-second end check counts from here, and this value is not
    /// reset afterwards.
    /// </summary>
    private float m_fCTime;
    /// <summary>
    /// Re-spawns done so far. It is capped at 2, so the effect appears three times in total.
    /// </summary>
    private int m_iCount;
    public SkillFLDJ()
    {
        m_sTargetType = (short)XmlConfig.SkillTargetType.GROUND;
        m_sRangeType = (short)XmlConfig.SkillRangeType.CIRCLE;
        // Update lowers this to 3 once the animation is no longer playing.
        m_sStopAnimateState = 4;
    }
    public SkillFLDJ(SkillFLDJ sudj)
        : base(sudj)
    {
        m_iAnimation = sudj.m_iAnimation;
        m_iEffect = sudj.m_iEffect;
        m_fRadius = sudj.m_fRadius;

        m_iHitCount = sudj.m_iHitCount;
        // Lists are cleared first so the copy holds exactly m_iHitCount entries taken from the
        // source.
        m_lstEndTime.Clear();
        m_lstHitTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(sudj.m_lstHitTime[i]);
            m_lstEndTime.Add(sudj.m_lstEndTime[i]);
            m_lstHurtValue.Add(sudj.m_lstHurtValue[i]);
        }
    }
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> l = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            l.AddRange(base.GetRes());
        }
        // Appends the resource paths of the effect spawned in Update after those of the base
        // class; a null result adds nothing.
        KeyValuePair<string, Type>[] e2 = UtilityRoleResource.GetEffectResPath(m_iEffect);
        if (e2 != null)
        {
            l.AddRange(e2);
        }
        return l.ToArray();
    }

    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_iEffect);
        cs.Write(m_fRadius);

        // The count is written before the triples so the reader knows how many to take back. This
        // order must match Read and TextRead.
        cs.Write(m_iHitCount);
        for (int i = 0; i < m_iHitCount; i++)
        {
            cs.Write(m_lstHitTime[i]);
            cs.Write(m_lstEndTime[i]);
            cs.Write(m_lstHurtValue[i]);
        }
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_iEffect = cs.ReadInt32();
        m_fRadius = cs.ReadFloat();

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
    //解析数据
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_iEffect = Convert.ToInt32(infoList[index++]);
        m_fRadius = Convert.ToSingle(infoList[index++]);

        // Text layout after the base fields: animation, effect, radius, hit count, then hit time,
        // end time and damage for each hit. A malformed numeric entry makes Convert throw.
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

    public override CSkillBase Clone()
    {
        SkillFLDJ gc = new SkillFLDJ(this);
        return gc;
    }
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_iNowEffectId = 0;
        m_iCount = 0;
        // Cleared so the first cycle performs its enemy move.
        m_bIsXi = false;
        
    }
    private bool m_bIsXi;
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
                // One frame is spent here before the cast starts.
                m_sUpdateStatus++;
                break;

            case SKILL_STATUS_SHOOT_BEGIN:
                animation.PlayAnimation((ACTION_INDEX)m_iAnimation);
                m_vecPos = RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), m_fRadius,m_cSourceRole,0,0);
                m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffect, m_vecPos, Quaternion.identity);
                SkillAutoOpenCheck sc = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).AddComponent<SkillAutoOpenCheck>();
                sc.Init(GameTime.time, 2.9f, m_cSourceRole, 100f, SkillHitID);
                // All three timers start from this frame: m_fHitStartTime drives re-spawns,
                // m_fCreateTime drives the enemy move, and m_fCTime drives the end check.
                m_fHitStartTime = GameTime.time;
                m_fCreateTime = GameTime.time;
                m_fCTime = GameTime.time;
                m_sUpdateStatus++;
                break;

            case SKILL_STATUS_SHOOT_MIDDLE:
                // Checked per frame, so each re-spawn lands on the first frame at or after 3 s.
                // Example: spawns happen near t=0, 3 and 6 s (m_iCount becomes 1, then 2), after
                // which m_iCount<2 fails and no further effect appears.
                if (GameTime.time - m_fHitStartTime>=3 &&m_iCount<2)
                {
                    m_iCount ++;
                    m_fHitStartTime = GameTime.time;
                    m_fCreateTime = GameTime.time;
                    // Re-arms the enemy move for the new cycle.
                    m_bIsXi = false;
                    m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffect, m_vecPos, Quaternion.identity);
                    SkillAutoOpenCheck sc1 = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).AddComponent<SkillAutoOpenCheck>();
                    sc1.Init(GameTime.time, 2.9f, m_cSourceRole,100f, SkillHitID);
                }
  
                ModColliderProperty colliderProperty = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                float fNowAnimationTime = GameTime.time - m_fCreateTime;
                // Runs once per cycle, 2.4 s after the latest spawn (near t=2.4, 5.4 and 8.4).
                // Every role returned for m_vecPos is placed at a random point within 3 of it,
                // raised 0.5 on y.
                if (fNowAnimationTime > 2.4f && !m_bIsXi)
                {
                    m_bIsXi = true;
                    List<Role> lstEnemyRole = SceneManager.RoleMan.GetNearestEnmitys(m_cSourceRole, m_vecPos, 5);
                    foreach (Role t in lstEnemyRole)
                    {
                        Vector3 vec = RoleBaseFun.GetRandomPosInRadius(m_vecPos, 3);
                        t.GetTrans().position = new Vector3(vec.x, vec.y + 0.5f, vec.z);
                    }
                }
                // The stop state drops to 3 when the animation is over, while Update stays in this
                // state until the end check below passes.
                if (!animation.IsPlaying((ACTION_INDEX)m_iAnimation))
                {
                    m_sStopAnimateState = 3;
                }

                // Leaves only after both the third spawn and more than 10 s since the first, so
                // the last cycle gets about 4 s before its effect is deleted.
                if (GameTime.time - m_fCTime > 10 && m_iCount >= 2)
                {
                    m_sUpdateStatus++;
                }
                break;

            case SKILL_STATUS_SHOOT_MIDDLE_END:
                m_sUpdateStatus++;
                break;

            case SKILL_STATUS_SHOOT_END:
                // Deletes only the id held now, which is the third spawn's.
                SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);
                m_sUpdateStatus++;
                break;

            // 已经结束
            case SKILL_STATUS_END:
                return false;
        }
        return true;
        
    }
    /// <summary>
    /// Only the base cleanup runs; nothing specific to this skill is released here.
    /// </summary>
    public override void Destory()
    {
        base.Destory();
    }
}
