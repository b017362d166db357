/*
 * Runs a configured skill as a per-frame state machine. Update plays the cast action, spawns one
 * effect at the source, and turns the source role's collider on for each configured hit window. It
 * also shakes the camera once and returns false after the action ends. Configuration comes from
 * TextRead or Read, is saved by Write, and is copied into each cast by Clone through the copy
 * constructor. Init resets the effect flag and shake timer before a cast.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityUtility;
/// <summary>
/// 大爆炸
/// </summary>
public class SkillUpdateBigBang : CSkillBase
{
    /// <summary>
    /// Update handles states 1 to 5. State 0 has no case, so an instance at 0 only returns true.
    /// </summary>
    private const short SKILL_STATUS_NONE = 0;                  ///< 无
    private const short SKILL_STATUS_BEGIN = 1;                 ///< 开始
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;           ///< 施法开始
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;          ///< 施法中
    private const short SKILL_STATUS_SHOOT_END = 4;             ///< 施法结束
    private const short SKILL_STATUS_END = 5;                   ///< 结束

    /*配置信息*/
    private int m_iAnimation = 0;                               ///< 动作
    private float m_fAnimationSpeed;                            ///< 动作速度
    private int m_iEffectId = 0;                                ///< 特效ID
    private string m_strEffectPart;                             ///< 特效绑定的部位
    private bool m_bIsShakeCamera = false;                      ///< 是否镜头震动
    private Vector3 m_vecSCPosition = new Vector3();            ///< 镜头震动的参数
    private float m_fSCTime = 0.0f;                             ///< 震动的时间
    /// <summary>
    /// This is the delay before the shake, counted from m_fSCCreateTime, which SHOOT_BEGIN sets.
    /// </summary>
    private float m_fBreakTime = 0.0f;                          ///< 震动时间
    /// <summary>
    /// Entry i of the three lists forms hit window i. All three hold m_iHitCount entries.
    /// </summary>
    private List<float> m_lstHitTime = new List<float>();       ///< 碰撞时间
    private List<float> m_lstEndTime = new List<float>();       ///< 结束时间
    private List<float> m_lstHurtValue = new List<float>();     ///< 伤害系数
    private int m_iHitCount = 0;                                ///< 碰撞次数

    /// <summary>
    /// A per-cast flag reset by Init, so the effect spawns once per cast.
    /// </summary>
    private bool m_bIsEffect = false;                           ///< 特效是否添加

    private float m_fSCCreateTime = 0.0f;                       ///< 镜头震动倒计时

    /// <summary>
    /// Sets default targeting: the current target, shoot range, and the run action as the stop
    /// state.
    /// </summary>
    public SkillUpdateBigBang()
    {
        m_sTargetType = SKILL_TARGET_TYPE.CURRENT;
        m_sRangeType = SKILL_RANGE_TYPE.SHOOT;
        m_sStopAnimateState = (short)ACTION_INDEX.AN_RUN;
    }

    /// 拷贝构造
    public SkillUpdateBigBang(SkillUpdateBigBang sun)
        : base(sun)
    {
        // Copies configuration only. m_bIsEffect and m_fSCCreateTime are reset by Init.
        m_iAnimation = sun.m_iAnimation;
        m_fAnimationSpeed = sun.m_fAnimationSpeed;
        m_iEffectId = sun.m_iEffectId;
        m_strEffectPart = sun.m_strEffectPart;

        m_bIsShakeCamera = sun.m_bIsShakeCamera;
        m_vecSCPosition = sun.m_vecSCPosition;
        m_fSCTime = sun.m_fSCTime;
        m_fBreakTime = sun.m_fBreakTime;

        m_iHitCount = sun.m_iHitCount;
        m_lstEndTime.Clear();
        m_lstHitTime.Clear();
        m_lstHurtValue.Clear();
        // The source lists must hold at least m_iHitCount entries, or the indexer throws
        // ArgumentOutOfRangeException. A count of 0 or less copies nothing.
        for (int i = 0; i < m_iHitCount; ++i)
        {
            m_lstHitTime.Add(sun.m_lstHitTime[i]);
            m_lstEndTime.Add(sun.m_lstEndTime[i]);
            m_lstHurtValue.Add(sun.m_lstHurtValue[i]);
        }
    }

    public override KeyValuePair<string, Type>[] GetRes()
    {
        // Adds the effect's resource paths to the base list so they can be loaded before the cast.
        // Null results are skipped.
        List<KeyValuePair<string, Type>> list = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            list.AddRange(base.GetRes());
        }

        KeyValuePair<string, Type>[] addRes = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (addRes != null)
        {
            list.AddRange(addRes);
        }

        return list.ToArray();
    }

    /// 克隆
    public override CSkillBase Clone()
    {
        SkillUpdateBigBang c = new SkillUpdateBigBang(this);
        return c;
    }


    /// 初始化
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_bIsEffect = false;
        m_fSCCreateTime = 0.0f;
    }

    /// 序列化
    /// @param cs 序列化器
    public override void Write(CSerializer cs)
    {
        // The field order must match Read. Windows are written as hit, end, hurt triples after the
        // count.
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
        for (int i = 0; i < m_iHitCount; ++i)
        {
            cs.Write(m_lstHitTime[i]);
            cs.Write(m_lstEndTime[i]);
            cs.Write(m_lstHurtValue[i]);
        }
    }

    /// 反序列化
    /// @param cs 反序列化器
    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_fAnimationSpeed = cs.ReadFloat();
        m_iEffectId = cs.ReadInt32();
        m_strEffectPart = cs.ReadStr();
        // The binary reader takes the hit count after m_fBreakTime,
        // as Write puts it; keep both orders identical.

        m_bIsShakeCamera = cs.ReadBool();
        m_vecSCPosition = cs.ReadVector3();
        m_fSCTime = cs.ReadFloat();
        m_fBreakTime = cs.ReadFloat();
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

    /// 文本读取
    /// @param infoList 文本数据列表
    /// @param index 读取位置
    public override void TextRead(List<string> infoList, ref int index)
    {
        // Advances index past every entry consumed. With m_iHitCount 3 the loop takes nine
        // entries, and a count of 0 or less takes none.
        base.TextRead(infoList, ref index);
        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_fAnimationSpeed = Convert.ToSingle(infoList[index++]);
        m_iEffectId = Convert.ToInt32(infoList[index++]);
        m_strEffectPart = infoList[index++];

        // Convert.ToBoolean on a string accepts only True or False, in any case. Other text throws
        // FormatException.
        m_bIsShakeCamera = Convert.ToBoolean(infoList[index++]);
        float x, y, z;
        x = Convert.ToSingle(infoList[index++]);
        y = Convert.ToSingle(infoList[index++]);
        z = Convert.ToSingle(infoList[index++]);
        m_vecSCPosition = new Vector3(x, y, z);
        m_fSCTime = Convert.ToSingle(infoList[index++]);
        m_fBreakTime = Convert.ToSingle(infoList[index++]);

        m_iHitCount = Convert.ToInt32(infoList[index++]);
        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; ++i)
        {
            m_lstHitTime.Add(Convert.ToSingle(infoList[index++]));
            m_lstEndTime.Add(Convert.ToSingle(infoList[index++]));
            m_lstHurtValue.Add(Convert.ToSingle(infoList[index++]));
        }
    }

    /// 销毁
    public override void Destory()
    {
        // Stops the role's collider, which the hit windows start, before the base cleanup. This is
        // skipped when the role has no collider module.
        ModColliderProperty Collider = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (Collider != null) { Collider.Stop(); }
        base.Destory();
    }

    /// 更新
    public override Boolean Update()
    {
        // A false base result ends the skill without running any state.
        if (false == base.Update())
        {
            return false;
        }
        ModAnimation Action = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        switch (m_sUpdateStatus)
        {
            // BEGIN does no setup and only moves on to SHOOT_BEGIN.
            case SKILL_STATUS_BEGIN:
                ++m_sUpdateStatus;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                Action.PlayAnimation((ACTION_INDEX)m_iAnimation, m_fAnimationSpeed);
                // Both timers restart here, so the hit windows and the shake delay count from the
                // start of the cast action.
                m_fCreateTime = GameTime.time;
                m_fSCCreateTime = GameTime.time;
                ++m_sUpdateStatus;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                for (int i = 0; i < m_iHitCount; ++i)
                {
                    // The effect spawns on the first loop pass of the first SHOOT_MIDDLE frame,
                    // with no delay, and its id is not kept. With m_iHitCount of 0 the loop body
                    // never runs, so no effect spawns.
                    if (m_bIsEffect == false && m_iEffectId != 0)
                    {
                        m_bIsEffect = true;
                        EffectManager.Instance.AddEffectFixure(m_iEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                    }
                    ModColliderProperty Collider = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                    float time = GameTime.time - m_fCreateTime;
                    // Window i is active for elapsed times in [hit, end). For example, hit 0.2 and
                    // end 0.5 are active from 0.2 up to, but not including, 0.5.
                    if (time >= m_lstHitTime[i] && time < (m_lstEndTime[i]))
                    {
                        if (Collider != null)
                        {
                            FightInfo hurtInfo = new FightInfo();
                            hurtInfo._role = m_cSourceRole;
                            // The configured coefficient is negated, so 50 becomes -50.
                            hurtInfo._damage = m_lstHurtValue[i] * -1;
                            hurtInfo._fightType = (FightInfo.FightType)m_sDamageType;
                            hurtInfo.hurtBev = SkillHitID;

                            // The collider is started on the source role itself, limited to the
                            // five listed hit ids, and restarted on every frame the window is
                            // active.
                            Collider.Start(hurtInfo, new int[]{(int)SKILL_HIT_ID.SHI_PLAYER,
                                                               (int)SKILL_HIT_ID.SHI_NPC,
                                                               (int)SKILL_HIT_ID.SHI_BOSS,
                                                               (int)SKILL_HIT_ID.SHI_BOX,
                                                               (int)SKILL_HIT_ID.SHI_EXAMINE});
                            // Leaves the loop once a window is active, so later windows are
                            // skipped for that frame.
                            break;
                        }
                    }
                    else if (time > m_lstEndTime[i])
                    {
                        // Windows are checked in order, so one frame can stop the collider for an
                        // ended window and then start it for a later active one. For example, take
                        // windows [0.2, 0.5) and [0.8, 1.1). At 0.6 only the stop runs. At 0.9 the
                        // stop runs and then the second window starts. At 1.2 both windows stop
                        // it.
                        if (Collider != null) { Collider.Stop(); }
                    }
                }

                // Clearing m_bIsShakeCamera on this instance makes the shake fire at most once per
                // cast.
                if (GameTime.time - m_fSCCreateTime > m_fBreakTime && m_bIsShakeCamera)
                {
                    m_bIsShakeCamera = false;
                    Player.Instance.m_cModCamera.ShakeCameraPosition(m_vecSCPosition, m_fSCTime);
                }
                // The state advances only when the cast action stops. A collider still running
                // then is stopped by Destory.
                if (false == Action.IsPlaying((ACTION_INDEX)m_iAnimation))
                {
                    ++m_sUpdateStatus;
                }
                break;
            // A single pass-through frame before the end state.
            case SKILL_STATUS_SHOOT_END:
                ++m_sUpdateStatus;
                break;
            case SKILL_STATUS_END:
                // Returning false reports that the skill is finished.
                return false;
        }
        return true;
    }



}
