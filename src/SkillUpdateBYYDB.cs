/*
 * Runs a configured skill as a per-frame state machine. Update moves m_sUpdateStatus through a
 * lead-in action with a forward slide, then the main cast action, then the end states, and returns
 * false once the skill is finished. Configuration comes from TextRead or Read and is saved by
 * Write. Clone copies it into each cast through the copy constructor, and Init then resets the
 * per-cast state. The camera area found in the first state is kept in fca so a later state can
 * restore the camera. The spawned effect's id in m_iNowEffectId ties the hit windows and Destory
 * to that effect's collider.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityUtility;

public class SkillUpdateBYYDB : CSkillBase
{
    /// <summary>
    /// Update handles states 1 to 7, one step at a time. State 0 has no case, so an instance at 0
    /// only returns true.
    /// </summary>
    private const short SKILL_STATUS_NONE = 0;                  ///< 无
    private const short SKILL_STATUS_BEGIN = 1;                 ///< 开始
    private const short SKILL_STATUS_BEGIN_MIDDLEL = 2;         ///< 开始中
    private const short SKILL_STATUS_BEGIN_END = 3;             ///< 开始结束
    private const short SKILL_STATUS_SHOOT_BEGIN = 4;           ///< 施法开始
    private const short SKILL_STATUS_SHOOT_MIDDLE = 5;          ///< 施法中
    private const short SKILL_STATUS_SHOOT_END = 6;             ///< 施法结束
    private const short SKILL_STATUS_END = 7;                   ///< 结束

    /*配置信息*/
    private int m_iAnimation = 0;                               ///< 动作
    private float m_fAnimationSpeed;                            ///< 动作速度
    private int m_iReadyEffectId = 0;                           ///< 开场特效ID
    private int m_iEffectId = 0;                                ///< 特效ID
    /// <summary>
    /// This delay is measured from SHOOT_BEGIN, which resets m_fCreateTime. The main effect spawns
    /// on the first frame whose elapsed time exceeds it.
    /// </summary>
    private float m_fEffBreakTime = 0.0f;                       ///< 特效开始时间
    private string m_strEffectPart;                             ///< 特效绑定的部位
    private bool m_bIsShakeCamera = false;                      ///< 是否镜头震动
    private Vector3 m_vecSCPosition = new Vector3();            ///< 镜头震动的参数
    private float m_fSCTime = 0.0f;                             ///< 震动的时间
    private float m_fSCCreateTime = 0.0f;                       ///< 镜头震动倒计时
    /// <summary>
    /// This is the delay before the camera shake, counted from m_fSCCreateTime. For example, 0.4
    /// shakes on the first frame more than 0.4 s after the cast action starts.
    /// </summary>
    private float m_fBreakTime = 0.0f;                          ///< 震动时间
    /// <summary>
    /// Entry i of m_lstHitTime, m_lstEndTime and m_lstHurtValue together form hit window i. All
    /// three lists hold m_iHitCount entries.
    /// </summary>
    private List<float> m_lstHitTime = new List<float>();       ///< 碰撞时间
    private List<float> m_lstEndTime = new List<float>();       ///< 结束时间
    private List<float> m_lstHurtValue = new List<float>();     ///< 伤害系数
    private int m_iHitAnimation = 0;                            ///< 命中动作
    private int m_iHitCount = 0;                                ///< 碰撞次数
    private int m_iAreaId = 0;                                  ///< 区域ID  用于表示摄像机特写的区域ID
    private int m_iFaetureId = 0;                               ///< 特写特效的ID
    private int m_iInitalId = 0;                                ///< 恢复摄像机的ID
    /// <summary>
    /// This is the id EffectManager returns for the spawned main effect. The hit windows and
    /// Destory look the effect up by it, and 0 means none was spawned this cast.
    /// </summary>
    private int m_iNowEffectId = 0;                             ///< 当前特效的ID
    private bool m_bIsEffect = false;                           ///< 特效是否添加
    /// <summary>
    /// Holds one flag per window and is sized by Init. A flag is set when the effect's collider was
    /// started for that window, so the collider is stopped once after the window ends, not every
    /// frame.
    /// </summary>
    private List<bool> m_lstIsHit = new List<bool>();

    /// <summary>
    /// The camera area found in the BEGIN state is reused in SHOOT_END to apply m_iInitalId. It
    /// stays null if the lookup failed.
    /// </summary>
    FightCameraArea fca;
    /// <summary>
    /// Sets default targeting: the current target, shoot range, and the run action as the stop
    /// state. Config fields keep their initializers until a reader fills them.
    /// </summary>
    public SkillUpdateBYYDB()
    {
        m_sTargetType = SKILL_TARGET_TYPE.CURRENT;
        m_sRangeType = SKILL_RANGE_TYPE.SHOOT;
        m_sStopAnimateState = (short)ACTION_INDEX.AN_RUN;
    }

    /// 拷贝构造
    public SkillUpdateBYYDB(SkillUpdateBYYDB suec)
            : base(suec)
    {
        // Copies configuration only. Per-cast state such as m_iNowEffectId, m_bIsEffect and
        // m_lstIsHit stays at defaults until Init sets it.
        m_iAnimation = suec.m_iAnimation;
        m_fAnimationSpeed = suec.m_fAnimationSpeed;
        m_iReadyEffectId = suec.m_iReadyEffectId;
        m_iEffectId = suec.m_iEffectId;
        m_fEffBreakTime = suec.m_fEffBreakTime;
        m_strEffectPart = suec.m_strEffectPart;

        m_bIsShakeCamera = suec.m_bIsShakeCamera;
        m_vecSCPosition = suec.m_vecSCPosition;
        m_fSCTime = suec.m_fSCTime;
        m_fBreakTime = suec.m_fBreakTime;

        m_iHitAnimation = suec.m_iHitAnimation;
        m_iHitCount = suec.m_iHitCount;
        m_lstEndTime.Clear();
        m_lstHitTime.Clear();
        m_lstHurtValue.Clear();
        // The source lists are indexed up to m_iHitCount, so each must hold at least that many
        // entries or the indexer throws ArgumentOutOfRangeException. A count of 0 or less copies
        // nothing.
        for (int i = 0; i < m_iHitCount; ++i)
        {
            m_lstHitTime.Add(suec.m_lstHitTime[i]);
            m_lstEndTime.Add(suec.m_lstEndTime[i]);
            m_lstHurtValue.Add(suec.m_lstHurtValue[i]);
        }
        m_iAreaId = suec.m_iAreaId;
        m_iFaetureId = suec.m_iFaetureId;
        m_iInitalId = suec.m_iInitalId;
    }

    public override KeyValuePair<string, Type>[] GetRes()
    {
        // Gathers the base resources plus the resource paths of the ready and main effects so they
        // can be loaded before the cast. A null result from any source is skipped.
        List<KeyValuePair<string, Type>> list = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            list.AddRange(base.GetRes());
        }

        KeyValuePair<string, Type>[] addRes = UtilityRoleResource.GetEffectResPath(m_iReadyEffectId);
        if (addRes != null)
        {
            list.AddRange(addRes);
        }

        addRes = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (addRes != null)
        {
            list.AddRange(addRes);
        }

        return list.ToArray();
    }

    /// 克隆
    public override CSkillBase Clone()
    {
        SkillUpdateBYYDB c = new SkillUpdateBYYDB(this);
        return c;
    }


    /// 初始化
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        // Init must run before Update, because the hit loop indexes m_lstIsHit up to m_iHitCount.
        // The list is rebuilt here with one false entry per window.
        base.Init(sourceRole, targetRole, targetPos);
        m_iNowEffectId = 0;
        m_bIsEffect = false;
        m_fSCCreateTime = 0.0f;
        m_lstIsHit.Clear();
        for (int i = 0; i < m_iHitCount; ++i)
        {
            m_lstIsHit.Add(false);
        }
    }

    /// 序列化
    /// @param cs 序列化器
    public override void Write(CSerializer cs)
    {
        // The field order here must match Read exactly. Each window is written as an interleaved
        // hit, end, hurt triple after the count.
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
        cs.Write(m_iAreaId);
        cs.Write(m_iFaetureId);
        cs.Write(m_iInitalId);
    }

    /// 反序列化
    /// @param cs 反序列化器
    public override void Read(CSerializer cs)
    {
        // Mirrors Write field for field. The count read into m_iHitCount decides how many triples
        // follow.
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
        m_iAreaId = cs.ReadInt32();
        m_iFaetureId = cs.ReadInt32();
        m_iInitalId = cs.ReadInt32();
    }

    /// 文本读取
    /// @param infoList 文本数据列表
    /// @param index 读取位置
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        // Consumes entries in order and leaves index just past this skill's data, so the caller
        // can continue with the next record. For example, with m_iHitCount 2 the loop takes six
        // entries.
        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_fAnimationSpeed = Convert.ToSingle(infoList[index++]);
        m_iReadyEffectId = Convert.ToInt32(infoList[index++]);
        m_iEffectId = Convert.ToInt32(infoList[index++]);
        m_fEffBreakTime = Convert.ToSingle(infoList[index++]);
        m_strEffectPart = infoList[index++];

        // Convert.ToBoolean on a string accepts only True or False, in any case. Other text, such
        // as 1, throws FormatException.
        m_bIsShakeCamera = Convert.ToBoolean(infoList[index++]);
        float x, y, z;
        // The shake vector is stored as three consecutive entries: x, y, z.
        x = Convert.ToSingle(infoList[index++]);
        y = Convert.ToSingle(infoList[index++]);
        z = Convert.ToSingle(infoList[index++]);
        m_vecSCPosition = new Vector3(x, y, z);
        m_fSCTime = Convert.ToSingle(infoList[index++]);
        m_fBreakTime = Convert.ToSingle(infoList[index++]);

        m_iHitAnimation = Convert.ToInt32(infoList[index++]);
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
        m_iAreaId = Convert.ToInt32(infoList[index++]);
        m_iFaetureId = Convert.ToInt32(infoList[index++]);
        m_iInitalId = Convert.ToInt32(infoList[index++]);
    }

    /// 销毁
    public override void Destory()
    {
        // Stops both the role's collider and the spawned effect's collider before the base
        // cleanup. Each stop is skipped when its target is missing.
        ModColliderProperty Collider = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (Collider != null) { Collider.Stop(); }
        EffectBase eb = EffectManager.Instance.GetEffectById(m_iNowEffectId);
        if (eb != null) { eb.ColliderProperty.Stop(); }
        base.Destory();
    }

    /// 更新
    public override Boolean Update()
    {
        // A false base result ends the skill at once, without running any state.
        if (false == base.Update())
        {
            return false;
        }
        ModAnimation Action = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                // Applies the close-up camera feature for the configured area. The area is kept in
                // fca so SHOOT_END can restore the camera.
                fca = BroadcastManager.Instance.GetArea(m_iAreaId);
                if (fca != null)
                    fca.ApplyFeature(m_iFaetureId, null);
                else
                    Debug.LogWarning("*****can't find  Camera  AreaId");
                // Plays the lead-in action. The next state waits for it to finish.
                Action.PlayAnimation(ACTION_INDEX.AN_SKILL_TREAD_END, m_fAnimationSpeed);
                if (m_cTargetRole != null)
                {
                    // Uses the source's own y so the role turns only around the vertical axis and
                    // does not tilt toward a target standing higher or lower.
                    m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                }
                ++m_sUpdateStatus;
                break;
            case SKILL_STATUS_BEGIN_MIDDLEL:
                CharacterController ccr_w = m_cSourceRole.GetTrans().GetComponent<CharacterController>();
                // The 0.5 s delay counts from m_fCreateTime as it stands here, because SHOOT_BEGIN
                // resets that value later.
                if (GameTime.time - m_fCreateTime > 0.5f)
                {
					// Each frame pushes the role one unit down, which CharacterController.Move
					// stops at colliders below. It then moves forward twice at 2 units per second,
					// 4 in total. For example, at a deltaTime of 0.02 the role slides 0.08 forward
					// per frame.
					ccr_w.Move(Vector3.up*-1f);
					ccr_w.Move(m_cSourceRole.GetTrans().forward * 2 * GameTime.deltaTime);
					ccr_w.Move(m_cSourceRole.GetTrans().forward * 2 * GameTime.deltaTime);
                }
                // The slide ends once the lead-in action stops playing, whether or not the 0.5 s
                // delay has passed.
                if (false == Action.IsPlaying(ACTION_INDEX.AN_SKILL_TREAD_END))
                {
                    ++m_sUpdateStatus;
                }
                    break;
            // A single pass-through frame before the cast starts.
            case SKILL_STATUS_BEGIN_END:
                ++m_sUpdateStatus;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                if (m_cTargetRole != null)
                {
                    m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                }
                // Starts the configured cast action. When it ends, the state machine moves past
                // SHOOT_MIDDLE.
                Action.PlayAnimation((ACTION_INDEX)m_iAnimation, m_fAnimationSpeed);
                if (m_iReadyEffectId != 0)
                {
                    // The ready effect is placed at the source's position and rotation and is not
                    // tracked. An id of 0 skips it.
                    EffectManager.Instance.AddEffectFixure(m_iReadyEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                }
                // Both timers restart here, so the hit windows, the effect delay and the shake
                // delay are all relative to the start of the cast action.
                m_fCreateTime = GameTime.time;
                m_fSCCreateTime = GameTime.time;
                ++m_sUpdateStatus;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                // Each pass checks one hit window; the effect spawn check sits inside the loop,
                // so with m_iHitCount of 0 the effect never spawns.
                for (int i = 0; i < m_iHitCount; ++i)
                {
                    if (GameTime.time - m_fCreateTime > m_fEffBreakTime)
                    {
                        // m_bIsEffect limits the main effect to a single spawn per cast, even
                        // though this check runs for every window each frame.
                        if (m_bIsEffect == false && m_iEffectId != 0)
                        {
                            m_bIsEffect = true;
                            CEffectData stEffect = EffectTableManager.Instance.GetEffectInfo(m_iEffectId);
                            if (m_iEffectId != 0)
                            {
                                // Type 2 effects are bound to the source's GameObject and follow
                                // it. Other types are placed once at the source position raised by
                                // 0.2 on y.
                                if (stEffect.Type == 2)
                                {
                                    Transform target = m_cSourceRole.GetTrans();
                                    m_iNowEffectId = EffectManager.Instance.AddEffectBind(m_iEffectId, target.gameObject);
                                }
                                else
                                {
                                    m_iNowEffectId = EffectManager.Instance.AddEffectFixure(m_iEffectId
                                        , m_cSourceRole.GetPos() + new Vector3(0f, 0.2f, 0.0f)
                                        , m_cSourceRole.GetTrans().rotation);
                                }
                            }
                        }
                    }
                    ModColliderProperty Collider = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                    float time = GameTime.time - m_fCreateTime;
                    // Window i is active for elapsed times in [hit, end). For example, hit 0.3 and
                    // end 0.6 start the effect's collider on each frame from 0.3 up to, but not
                    // including, 0.6.
                    if (time >= m_lstHitTime[i] && time < (m_lstEndTime[i]))
                    {
                        // The role collider is only checked for presence; the hits come from the
                        // spawned effect's collider. If no effect is found, the window is retried
                        // on later frames.
                        if (Collider != null)
                        {
                            FightInfo hurtInfo = new FightInfo();
                            hurtInfo._role = m_cSourceRole;
                            // The configured coefficient is negated, so 50 becomes -50 in the
                            // fight info.
                            hurtInfo._damage = m_lstHurtValue[i] * -1;
                            hurtInfo._fightType = (FightInfo.FightType)m_sDamageType;
                            hurtInfo.hurtBev = SkillHitID;
                            EffectBase eb = EffectManager.Instance.GetEffectById(m_iNowEffectId);
                            if (eb != null)
                            {
                                // Windows 0 and 1 pass 380, and windows from index 2 onward pass
                                // 386.
                                if (i > 1)
                                {
                                    eb.ColliderProperty.Start(hurtInfo, 386);
                                }
                                else
                                {
                                    eb.ColliderProperty.Start(hurtInfo, 380);
                                }
                                m_lstIsHit[i] = true;
                            }
                        }
                    }
                    else if (time > m_lstEndTime[i] && m_lstIsHit[i])
                    {
                        // Runs once per window after it ends, and only if that window started the
                        // collider. Clearing the flag keeps later frames from stopping it again.
                        EffectBase eb = EffectManager.Instance.GetEffectById(m_iNowEffectId);
                        if (eb != null)
                        {
                            eb.ColliderProperty.Stop();
                        }
                        m_lstIsHit[i] = false;
                    }
                }

                // Clearing m_bIsShakeCamera on this instance makes the shake fire at most once per
                // cast.
                if (GameTime.time - m_fSCCreateTime > m_fBreakTime && m_bIsShakeCamera)
                {
                    m_bIsShakeCamera = false;
                    Player.Instance.m_cModCamera.ShakeCameraPosition(m_vecSCPosition, m_fSCTime);
                }
                // The state advances only when the cast action stops. Windows still open at that
                // point get no more checks here, and Destory stops the effect collider.
                if (false == Action.IsPlaying((ACTION_INDEX)m_iAnimation))
                {
                    ++m_sUpdateStatus;
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                // Restores the camera with m_iInitalId through the area found in BEGIN. If that
                // lookup failed, fca is null and only a warning is logged.
                if (fca != null)
                    fca.ApplyFeature(m_iInitalId, null);
                else
                    Debug.LogWarning("** FightCameraArea  is  Null**");
                ++m_sUpdateStatus;
                break;
            case SKILL_STATUS_END:
                // Returning false reports that the skill is finished.
                return false;
        }
        return true;
    }



}
