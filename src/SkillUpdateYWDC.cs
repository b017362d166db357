/*
 * Runs one leaping ground-slam skill for a role as a frame-driven state machine stepped by Update
 * through m_sUpdateStatus. First the role turns toward and jumps to a configured point. It then
 * plays the skill animation and places a warning effect. Next it spawns four shockwave effects a
 * quarter turn apart, whose colliders deal damage during the first hit window. When the animation
 * stops, it restores the camera area. Configuration comes from TextRead, Read or the copy
 * constructor, and Write and Read must keep the same field order. Init must run before Update,
 * because it builds the jump and animation helpers and resets per-cast state.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using NS_RoleBaseFun;
using System.Xml.Serialization;

public class SkillUpdateYWDC : CSkillBase
{

    #region  技能状态（自己加吧）

    /// <summary>
    /// Update moves through these values in order by adding 1 to m_sUpdateStatus, so the numbers
    /// must stay consecutive and in this order. Status 0 matches no case and does nothing.
    /// </summary>
    private const Int16 SKILL_STATUS_NONE = 0; //不处理 
    private const Int16 SKILL_STATUS_BEGIN = 1;//开始
    private const Int16 SKILL_STATUS_SHOOT_BEGIN = 2; //移动到指定位置
    private const Int16 SKILL_STATUS_SHOOT_MIDDLE = 3; //动画

    private const Int16 SKILL_STATUS_SHOOT_END = 4; //特效
    private const Int16 SKILL_STATUS_SHOOT_END1 = 5;
    private const Int16 SKILL_STATUS_SHOOT_END2 = 6;

    private const Int16 SKILL_STATUS_SHOOT_END3 = 7; //技能结束
    private const Int16 SKILL_STATUS_END = 8; //技能结束

    #endregion

    #region 技能参数(自己加吧)
    private int m_iSkillAni;                               //技能动作
    private int m_iShakeId;                                //屏幕震动ID
    private float m_fJumpTime;                             //跳动时间
    private int m_iEffectId;                               //特效ID
    private Vector3 m_vecPos;
    private int m_iBuffId;                                 //BuffID
    private int m_iWarnEff;                                //预警特效
    private float m_fWarnEffTime;                          //预警特效生成时间
    private float m_fWarnRot;                              //偏移角度
    private int m_iDCEffectId;                             //地震特效ID
    private float m_fEffBreakTime;                         //特效breaktime
    private string m_strEffectPart;                        //骨骼节点
    private float m_fEffRot;
    private int m_iAreaId;                                 //相机ID
    private int m_iFaetureId;
    private int m_iInitalId;
    private bool m_bIsShakeCamera;                         //相机振动效果
    private Vector3 m_vecSCPosition;
    private float m_fSCTime;
    private float m_fBreakTime;
    private int m_iHitAnimation;                           //受击动作
    private int m_iHitCount;                               //伤害段数
    /// <summary>
    /// The three hit lists are parallel and each holds m_iHitCount entries. Update and HitEnter
    /// read only index 0.
    /// </summary>
    private List<float> m_lstHitTime = new List<float>();  //伤害碰撞开始时间
    private List<float> m_lstEndTime = new List<float>();  //伤害碰撞结束时间
    private List<float> m_lstHurtValue = new List<float>(); //伤害大小
    private FightCameraArea fca;                           //相机活动区域
    #endregion
    #region  临时参数

    /// <summary>
    /// Holds the id of the most recently spawned effect; each spawn overwrites it, so after the
    /// shockwave loop it is the fourth shockwave.
    /// </summary>
    private int m_iNowEffectId;                            //当前特效ID
    /// <summary>
    /// Keeps the four shockwaves to one spawn per cast, even though SHOOT_END2 runs on many frames.
    /// </summary>
    private bool m_bIsEffect;                              //是否生成地震特效
    private float m_fSCCreateTime;                         //创建屏幕震动的时间              
    /// <summary>
    /// Holds one entry per hit segment, set true while the first window's collision checks are open
    /// so they are closed only once.
    /// </summary>
    private List<bool> m_lstIsHit = new List<bool>();      //碰撞检测结束标志
    /// <summary>
    /// Index i matches the i-th shockwave spawned, so Init must clear this list before the spawn
    /// loop appends to it.
    /// </summary>
    private List<ColliderCheckObject> m_lstCollider = new List<ColliderCheckObject>(); //碰撞控制器
    private PlayRoleAnimationOnce m_AnimationOnce;         //播放一次动画
    private RoleJump m_AniJump;                            //跳动控制器
    private bool m_bJump;                                  //是否跳动
    #endregion
    #region   生命周期函数

    /// <summary>
    /// 构造函数
    /// </summary>
    public SkillUpdateYWDC()
    {
        // The copy constructor passes these values on through base(susp).
        m_sTargetType = (Int16)NS_RoleBaseFun.ETargetType.ETT_NONE;
        m_sRangeType = 3;
    }

    /// <summary>
    /// 拷贝构造函数
    /// </summary>
    /// <param name="susp"></param>
    public SkillUpdateYWDC(SkillUpdateYWDC susp)
        : base(susp)
    {
        //参数
        m_iSkillAni = susp.m_iSkillAni;
        m_iShakeId = susp.m_iShakeId;
        m_fJumpTime = susp.m_fJumpTime;
        m_iEffectId = susp.m_iEffectId;
        m_vecPos = susp.m_vecPos;
        m_iBuffId = susp.m_iBuffId;
        m_iWarnEff = susp.m_iWarnEff;
        m_fWarnEffTime = susp.m_fWarnEffTime;
        m_fWarnRot = susp.m_fWarnRot;
        m_iDCEffectId = susp.m_iDCEffectId;
        m_fEffBreakTime = susp.m_fEffBreakTime;
        m_strEffectPart = susp.m_strEffectPart;
        m_fEffRot = susp.m_fEffRot;
        m_bIsShakeCamera = susp.m_bIsShakeCamera;
        m_vecSCPosition = susp.m_vecSCPosition;
        m_fSCTime = susp.m_fSCTime;
        m_fBreakTime = susp.m_fBreakTime;
        m_iHitAnimation = susp.m_iHitAnimation;
        m_iHitCount = susp.m_iHitCount;
        m_lstEndTime.Clear();
        m_lstHitTime.Clear();
        m_lstHurtValue.Clear();
        // Indexes the source lists up to m_iHitCount, so the source must already hold that many
        // entries in each list. The copy gets its own lists rather than sharing the source's.
        for (int i = 0; i < m_iHitCount; i++)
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
    /// 获取资源
    /// </summary>
    /// <returns></returns>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        // Gathers the base class resources plus the paths of the three effect ids this skill
        // spawns, so they can be loaded ahead. An id whose lookup returns null adds nothing.
        List<KeyValuePair<string, Type>> lst = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
            lst.AddRange(base.GetRes());
        KeyValuePair<string, Type>[] tmprst;
        tmprst = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (tmprst != null)
            lst.AddRange(tmprst);
        tmprst = UtilityRoleResource.GetEffectResPath(m_iWarnEff);
        if (tmprst != null)
            lst.AddRange(tmprst);
        tmprst = UtilityRoleResource.GetEffectResPath(m_iDCEffectId);
        if (tmprst != null)
            lst.AddRange(tmprst);
        return lst.ToArray();
    }
    /// <summary>
    /// 复制
    /// </summary>
    /// <returns></returns>
    public override CSkillBase Clone()
    {
        // The copy constructor copies only configuration; the per-cast fields stay unset until
        // Init.
        SkillUpdateYWDC susp = new SkillUpdateYWDC(this);
        return susp;
    }
    /// <summary>
    /// 初始
    /// </summary>
    /// <param name="sourceRole"></param>
    /// <param name="targetRole"></param>
    /// <param name="targetPos"></param>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        // Resets every per-cast field so a cloned or reused instance starts clean.
        // m_bIsShakeCamera is configuration and is not restored here.
        base.Init(sourceRole, targetRole, targetPos);

        //参数初始化
        m_iNowEffectId = 0;
        m_bIsEffect = false;
        m_fSCCreateTime = 0.0f;
        m_lstIsHit.Clear();
        m_AnimationOnce = new PlayRoleAnimationOnce();
        m_AnimationOnce.Reset();
        m_AnimationOnce.SetActor(m_cSourceRole);
        m_AnimationOnce.AniINdex = m_iSkillAni;
        m_AniJump = new RoleJump();
        m_AniJump.SetActor(m_cSourceRole);
        m_AniJump.SetDampGravity(1.0f, 0.0f, 107.0f);
        m_bJump = false;
        // Gives one false flag per hit segment, so m_lstIsHit has the same length as the hit-time
        // lists.
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstIsHit.Add(false);
        }
        m_lstCollider.Clear();
    }
    /// <summary>
    /// 序列化
    /// </summary>
    /// <param name="cs"></param>
    public override void Write(UnityUtility.CSerializer cs)
    {
        // The order of writes must match Read exactly: the three hit lists are interleaved per
        // segment, not written one list after another.
        base.Write(cs);
        cs.Write(m_iSkillAni);
        cs.Write(m_iShakeId);
        cs.Write(m_fJumpTime);
        cs.Write(m_iEffectId);
        cs.Write(m_vecPos);
        cs.Write(m_iBuffId);
        cs.Write(m_iWarnEff);
        cs.Write(m_fWarnEffTime);
        cs.Write(m_fWarnRot);
        cs.Write(m_iDCEffectId);
        cs.Write(m_fEffBreakTime);
        cs.Write(m_strEffectPart);
        cs.Write(m_fEffRot);
        cs.Write(m_bIsShakeCamera);
        cs.Write(m_vecSCPosition);
        cs.Write(m_fSCTime);
        cs.Write(m_fBreakTime);
        cs.Write(m_iHitAnimation);
        // The count is written before the list entries so Read knows how many triples to consume.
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
    /// 反序列化
    /// </summary>
    /// <param name="cs"></param>
    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        m_iSkillAni = cs.ReadInt32();
        m_iShakeId = cs.ReadInt32();
        m_fJumpTime = cs.ReadFloat();
        m_iEffectId = cs.ReadInt32();
        m_vecPos = cs.ReadVector3();
        m_iBuffId = cs.ReadInt32();
        m_iWarnEff = cs.ReadInt32();
        m_fWarnEffTime = cs.ReadFloat();
        m_fWarnRot = cs.ReadFloat();
        m_iDCEffectId = cs.ReadInt32();
        m_fEffBreakTime = cs.ReadFloat();
        m_strEffectPart = cs.ReadStr();
        m_fEffRot = cs.ReadFloat();
        m_bIsShakeCamera = cs.ReadBool();
        m_vecSCPosition = cs.ReadVector3();
        m_fSCTime = cs.ReadFloat();
        m_fBreakTime = cs.ReadFloat();
        m_iHitAnimation = cs.ReadInt32();
        // m_iHitCount must be read before the loop, and the lists are cleared so a second Read
        // does not append to old data.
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
    /// 文本数据读取
    /// </summary>
    /// <param name="infoList"></param>
    /// <param name="index"></param>
    public override void TextRead(List<string> infoList, ref int index)
    {
        float x, y, z;
        int i;
        
        // Consumes entries from index onward and leaves index just past this skill's data for the
        // next reader. After the base part it takes 26 + 3 × m_iHitCount strings, for example 32
        // when there are two hit segments.
        base.TextRead(infoList, ref index);

        m_iSkillAni = Convert.ToInt32(infoList[index++]);
        m_iShakeId = Convert.ToInt32(infoList[index++]);

        m_fJumpTime = Convert.ToSingle(infoList[index++]);
        m_iEffectId = Convert.ToInt32(infoList[index++]);
       
        // A vector is stored as three separate entries, x then y then z.
        x = Convert.ToSingle(infoList[index++]);
        y = Convert.ToSingle(infoList[index++]);
        z = Convert.ToSingle(infoList[index++]);
        m_vecPos = new Vector3(x, y, z);

        m_iBuffId = Convert.ToInt32(infoList[index++]);
        
        m_iWarnEff = Convert.ToInt32(infoList[index++]);
        m_fWarnEffTime = Convert.ToSingle(infoList[index++]);
        m_fWarnRot = Convert.ToSingle(infoList[index++]);
        m_iDCEffectId = Convert.ToInt32(infoList[index++]);
        m_fEffBreakTime = Convert.ToSingle(infoList[index++]);
        m_strEffectPart = infoList[index++];
        m_fEffRot = Convert.ToSingle(infoList[index++]);
        // Convert.ToBoolean on a string accepts only "True" or "False", ignoring case, and throws
        // FormatException on anything else.
        m_bIsShakeCamera = Convert.ToBoolean(infoList[index++]);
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
        // Each segment takes three consecutive entries: start time, end time and then hurt value.
        for ( i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(Convert.ToSingle(infoList[index++]));
            m_lstEndTime.Add(Convert.ToSingle(infoList[index++]));
            m_lstHurtValue.Add(Convert.ToSingle(infoList[index++]));
        }
        m_iAreaId = Convert.ToInt32(infoList[index++]);
        m_iFaetureId = Convert.ToInt32(infoList[index++]);
        m_iInitalId = Convert.ToInt32(infoList[index++]);
        
    }
    /// <summary>
    /// 释放
    /// </summary>
    public override void Destory()
    {
        // Stops the role's collider module, if it has one, before the base class releases the
        // skill.
        ModColliderProperty ac = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (ac != null)
        {
            ac.Stop();
        }
        base.Destory();
    }
    /// <summary>
    /// 更新
    /// </summary>
    /// <returns></returns>
    public override bool Update()
    {
        // Update returns true while the skill is still running and false once it has finished or
        // the base class stops it.
        if (!base.Update())
            return false;
        ModAnimation m = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        // The helper is advanced every frame, whatever the current state.
        if (m_AnimationOnce != null)
        {
            m_AnimationOnce.Update();
        }
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {
                    // fca is kept for SHOOT_END2, which restores the camera with m_iInitalId. If
                    // the area is missing, both calls are skipped and only a warning is logged.
                    fca = BroadcastManager.Instance.GetArea(m_iAreaId);
                    if (fca != null)
                    {
                        fca.ApplyFeature(m_iFaetureId);
                    }
                    else
                    {
                        Debug.LogWarning("*****can't find  Camera  AreaId");
                    }
                    if (m_iEffectId != 0)
                    {
                        GameObject go = GetMeshObjByBone(m_cSourceRole, "MobMesh/Bip001").gameObject;
                        SingletonMono<EffectManager>.GetInstance().AddEffectBind(m_iEffectId,go);
                    }
                    ModBuffProperty bc = (ModBuffProperty)m_cSourceRole.GetModule(MODULE_TYPE.MT_BUFF);
                    if (bc != null && m_iBuffId != 0)
                    {
                        bc.AddBuff(m_iBuffId);
                    }
                    // The vertical offset is zeroed so the role turns only about its vertical
                    // axis. Example: role at (0,0,0) and m_vecPos at (3,2,4) give a look target of
                    // (3,0,4).
                    Vector3 temp = m_vecPos - m_cSourceRole.GetPos();
                    temp.y = 0;
                    Vector3 temp1 = (m_cSourceRole.GetPos() + temp);

                    m_cSourceRole.GetTrans().LookAt(temp1);
                    // Sets up a jump that reaches m_vecPos over m_fJumpTime. SHOOT_BEGIN then
                    // drives it each frame.
                    m_AniJump.SetTargetPos(m_vecPos, m_fJumpTime);
                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus += 1;
                    break;
                }
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    // The state advances once the jump's Update returns false, and the landing
                    // check below still runs on that same frame.
                    if (!m_AniJump.Update())
                    {
                        m_fCreateTime = GameTime.time;
                        m_sUpdateStatus += 1;
                    }
                   
                    // m_bJump makes the landing shake fire once per cast, even though IsGrounded
                    // may stay true for several frames.
                    if (m_AniJump.IsGrounded() && !m_bJump)
                    {
                        SingletonMono<ScreenShockController>.GetInstance().Shock(m_iShakeId);
                        m_bJump = true;
                    }
                    break;
                }
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                     // Waits just over 0.1 seconds after the jump ends before starting the skill
                     // animation once.
                     if (GameTime.time - m_fCreateTime > 0.1)
                    {
                        m.PlayAnimation((ACTION_INDEX)m_iSkillAni,1.0f,WrapMode.Once ,false, true);
                        m_fCreateTime = GameTime.time;
                        m_sUpdateStatus += 1;
                    }
                    break;
                }
            case SKILL_STATUS_SHOOT_END:
                {
                     // With m_iWarnEff equal to 0 no warning effect is placed, but the skill still
                     // moves on to the shockwaves.
                     if (GameTime.time - m_fCreateTime > m_fWarnEffTime)
                    {
                        // Both branches place the warning effect at the role's current position;
                        // the first adds m_fWarnRot degrees to its yaw. With an offset of 0 the
                        // second branch gives the same rotation.
                        if (m_fWarnRot!=0 && m_iWarnEff != 0)
                        {
                            m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iWarnEff, m_cSourceRole.GetPos(), Quaternion.Euler(m_cSourceRole.GetTrans().localEulerAngles.x, m_cSourceRole.GetTrans().localEulerAngles.y + m_fWarnRot, m_cSourceRole.GetTrans().localEulerAngles.z));
                        }
                        else if (m_iWarnEff != 0)
                        {
                            m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iWarnEff, m_cSourceRole.GetPos(), Quaternion.Euler(m_cSourceRole.GetTrans().localEulerAngles.x, m_cSourceRole.GetTrans().localEulerAngles.y, m_cSourceRole.GetTrans().localEulerAngles.z));
                        }
                        m_fCreateTime = GameTime.time;
                        m_sUpdateStatus += 1;
                    }
                    break;
                }
            case SKILL_STATUS_SHOOT_END1:
                {
                    // Both timers restart here, so the shockwave delay, the hit window and the
                    // camera shake in SHOOT_END2 are all timed from entering that state.
                    m_fCreateTime = GameTime.time;
                    m_fSCCreateTime = GameTime.time;
                    m_sUpdateStatus += 1;
                    break;
                }
            case SKILL_STATUS_SHOOT_END2:
                {
                    // Once m_fEffBreakTime has passed, this spawns the shockwaves a single time.
                    // With m_iDCEffectId equal to 0, no shockwaves or colliders are created, but
                    // the hit-window code below still runs.
                    if (GameTime.time - m_fCreateTime > m_fEffBreakTime && !m_bIsEffect && m_iDCEffectId !=0)
                    {
                        m_bIsEffect = true;
                        if (m_iDCEffectId != 0)
                        {
                            // Yaw is the role's heading plus m_fEffRot plus 90 × i. Example:
                            // heading 10 and m_fEffRot 45 give 55, 145, 235 and 325 degrees.
                            for (int i = 0; i < 4; i++)
                            {
                                m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iDCEffectId, m_cSourceRole.GetPos(), Quaternion.Euler(m_cSourceRole.GetTrans().localEulerAngles.x, m_cSourceRole.GetTrans().localEulerAngles.y + m_fEffRot + 90 * i, m_cSourceRole.GetTrans().localEulerAngles.z));
                                // If the spawned effect has no ColliderCheckObject this adds null,
                                // and null entries are skipped here and in the loops below.
                                m_lstCollider.Add(Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponentInChildren<ColliderCheckObject>());
                                // Each collider starts closed, so it can only hit during the
                                // window opened below.
                                if (m_lstCollider[i] != null)
                                    m_lstCollider[i].CloseCheck();
                            }
                        }

                    }
                    // m_lstHitTime and m_lstEndTime must hold at least one entry here, because
                    // index 0 is read every frame. Example: with a window of 0.5 to 0.8, checks
                    // are open from 0.5 s up to 0.8 s after entering this state.
                    float tmpTime = GameTime.time - m_fCreateTime;
                    if (tmpTime >= m_lstHitTime[0] && tmpTime < m_lstEndTime[0])
                    {
                        for (int i = 0; i < m_lstCollider.Count; i++)
                        {
                            if (m_lstCollider[i] != null)
                            {
                                // The handler is reassigned and checks are reopened on every frame
                                // inside the window, which includes colliders spawned after the
                                // window began.
                                m_lstCollider[i].OnHitEnter = HitEnter;
                                m_lstCollider[i].OpenCheck();
                            }
                        }
                        m_lstIsHit[0] = true;
                    }
                    else if (tmpTime > m_lstEndTime[0] && m_lstIsHit[0])
                    {
                        for (int i = 0; i < m_lstCollider.Count; i++)
                        {
                            if (m_lstCollider[i] != null)
                            {
                                m_lstCollider[i].CloseCheck();
                            }
                        }
                        m_lstIsHit[0] = false;
                    }

                    // Clearing the configured flag makes this instance shake at most once over its
                    // lifetime, because Init does not set it back.
                    if (GameTime.time - m_fSCCreateTime > m_fBreakTime && m_bIsShakeCamera)
                    {
                        m_bIsShakeCamera = false;
                        SingletonMono<ScreenShockController>.GetInstance().Shock(m_iShakeId);
                    }

                    // The end of the skill follows the animation, not the hit window. If the
                    // animation stops early, any still-open colliders are not closed in this
                    // state.
                    if (!m.IsPlaying((ACTION_INDEX)m_iSkillAni))
                    {
                        if (fca != null)
                        {
                            fca.ApplyFeature(m_iInitalId);
                        }
                        else
                        {
                            Debug.LogWarning("** FightCameraArea  is  Null**");
                        }
                        // The next state only advances once more, so the skill reports finished
                        // one frame later, in SKILL_STATUS_END.
                        m_sUpdateStatus += 1;
                    }
                    break;
                }
            case SKILL_STATUS_SHOOT_END3:
                {
                    m_sUpdateStatus += 1;
                    break;
                }
            case SKILL_STATUS_END:
                return false;
        }
        return true;
    }

    /// <summary>
    /// Called by a shockwave collider when it touches something. Only an object that maps to a Role
    /// whose _roleType differs from the caster's takes damage.
    /// </summary>
    void HitEnter(object sender, HitEventArgs hea)
    {
        Collider col = hea.collider;
        Role r = RoleBaseFun.GetRoleScriptFromGo(col.gameObject);
        if (r != null)
        {
            if (r._roleType != m_cSourceRole._roleType)
            {
                ModFight mf = (ModFight)r.GetModule(MODULE_TYPE.MT_FIGHT);
                FightInfo _info = new FightInfo();
                _info._role = m_cSourceRole;
                // The first segment's hurt value is negated before it is passed to Hurt. Example:
                // a hurt value of 120 becomes a damage of -120.
                _info._damage = m_lstHurtValue[0] * -1;
                _info._fightType = FightInfo.FightType.FT_MAG;
                _info.hurtBev = 2;
                _info.attackPoint = m_cSourceRole.GetPos();
                _info.screenShakeID= 1;
                _info.timeScaleID = 1;
                // The knockback uses the base class's vertical and horizontal force values along
                // the y and z axes.
                _info.attackForce = new Vector3(0.0f, m_fVForce, m_fHForce);
                mf.Hurt(_info);
            }
        }
    }
}
#endregion
