/*
 * Plays a configured attack animation four times over a full cast and, during each play, runs
 * timed damage windows through a moving effect. Once m_fEffBreakTime has passed in a play, it
 * spawns effect m_iEffectId, takes the world positions of its children 1 to 4 as waypoints, and
 * spawns effect 269. Inside each configured window, that second effect hops between the waypoints
 * and its collider is started with a FightInfo built from the window's hurt value. A camera area
 * feature is applied at the start and restored at the end, and a camera shake fires once. Write,
 * Read and TextRead share one field layout in which m_iHitCount sets how many hit triples follow.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityUtility;

/// <summary>
/// 冰雪天羅 镰鼬特效用
/// </summary>
public class SkillUpdateTLKS : CSkillBase
{
    /// <summary>
    /// Update steps these values in numeric order and returns from SHOOT_MIDDLE to SHOOT_BEGIN to
    /// replay the animation, so they must stay consecutive.
    /// </summary>
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_END = 4;
    private const short SKILL_STATUS_END = 5;
    //////////////////////////////////////////////////////
    //技能专用外部数据
    //施法动作
    private int m_iAnimation;
    //动作速度
    private float m_fAnimationSpeed;
    //准备特效
    private int m_iReadyEffectId;
    //特效
    private int m_iEffectId;
    //特效延时
    private float m_fEffBreakTime;
    //身位绑定骨骼路径
    private string m_strEffectPart;
    //屏幕是否摇晃
    private bool m_bIsShakeCamera;
    //屏幕偏移位置
    private Vector3 m_vecSCPosition;
    //屏幕摇晃时间
    private float m_fSCTime;
    //屏幕晃动延迟
    private float m_fBreakTime;
    //动作攻击次数
    private int m_iHitCount;
    //动作攻击时间 数组List<float>
    private List<float> m_lstHitTime = new List<float>();
    //动作结束时间 数组List<float>
    private List<float> m_lstEndTime = new List<float>();
    //动作伤害百分比 数组List<float> 
    private List<float> m_lstHurtValue = new List<float>();
    //镜头区域ID
    private int m_iAreaId;
    //镜头特效ID
    private int m_iFaetureId;
    //镜头恢复特效ID
    private int m_iInitalId;
    /////////////////////////////////////////////////////
    //技能专用内部数据
    //当前特效ID
    private int m_iNowEffectId;
    //特效标记
    private bool m_bIsEffect;
    //屏幕晃动时间
    private float m_fSCCreateTime;
    //碰撞对象
    ColliderCheckObject cco;
    //飙雪镜头
    private FightCameraArea fca;

    /// <summary>
    /// World positions of the four children of the m_iEffectId effect, captured when it spawns and
    /// refilled on each play; during a hit window the moving effect is placed on them in order.
    /// </summary>
    private List<Vector3> listEffPos = new List<Vector3>();
	/// <summary>
	/// Initializes a new instance of the <see cref="SkillUpdateTLKS"/> class.
	/// </summary>
    public SkillUpdateTLKS()
    {
        // Targets self; SHOOT_BEGIN turns toward m_cTargetRole only when it is non-null.
        m_sTargetType = (short)ENUM_SKILL_TARGET_TYPE.TARGET_TYPE_SELF;
        m_sRangeType = (short)ENUM_SKILL_RANGE_TYPE.RANGE_TYPE_SELECT_POINT;
        m_sStopAnimateState = (short)ROLE_ACTION.STATE_GIANT_SKILL;
    }
    /// <summary>
    /// 克隆备用
    /// </summary>
    /// <param name="suec"></param>
    public SkillUpdateTLKS(SkillUpdateTLKS suec)
        : base(suec)
    {
        // Copies configuration only. The three hit lists are rebuilt from the source's first
        // m_iHitCount entries, so each source list must hold at least that many items, and the
        // copy gets lists of its own instead of sharing the source's.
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
        m_iHitCount = suec.m_iHitCount;
        m_lstEndTime.Clear();
        m_lstHitTime.Clear();
        m_lstHurtValue.Clear();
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
    /// <summary>
    /// 获取技能相关资源
    /// </summary>
    /// <returns></returns>
    override public System.Collections.Generic.KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> lstRes = new List<KeyValuePair<string, System.Type>>();

        if (base.GetRes() != null)
        {
            lstRes.AddRange(base.GetRes());
        }
        KeyValuePair<string, System.Type>[] results = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (results != null)
        {
            lstRes.AddRange(results);
        }
        KeyValuePair<string, System.Type>[] results1 = UtilityRoleResource.GetEffectResPath(m_iReadyEffectId);
        if (results1 != null)
        {
            lstRes.AddRange(results1);
        }
        // Besides the two configured effects, 269 is preloaded because Update spawns it as the
        // moving damage effect.
        KeyValuePair<string, System.Type>[] results2 = UtilityRoleResource.GetEffectResPath(269);
        if (results2 != null)
        {
            lstRes.AddRange(results2);
        }
        return lstRes.ToArray();
    }
    /// <summary>
    /// 克隆
    /// </summary>
    /// <returns></returns>
    override public CSkillBase Clone()
    {
        // The clone carries configuration only; Init must run before Update.
        SkillUpdateTLKS suec = new SkillUpdateTLKS(this);
        return suec;
    }
    /// <summary>
    /// 初始化
    /// </summary>
    /// <returns></returns>
    override public void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        // Resets per-cast state; count must start at zero so the animation replays the full four
        // times.
        base.Init(sourceRole, targetRole, targetPos);
        m_iNowEffectId = 0;
        m_bIsEffect = false;
        m_fSCCreateTime = 0;
        listEffPos.Clear();
        count = 0;
    }
    /// <summary>
    /// 写数据
    /// </summary>
    /// <param name="cs"></param>
    override public void Write(UnityUtility.CSerializer cs)
    {
        // Layout: base data, the scalar fields, m_iHitCount followed by one hit, end and hurt
        // triple per hit, then the three camera ids; Read and TextRead must follow the same
        // layout.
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
        cs.Write(m_iHitCount);
        // The loop writes exactly m_iHitCount triples, so the three lists must hold at least that
        // many entries.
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
    /// <summary>
    /// 读取烦人数据
    /// </summary>
    /// <param name="cs"></param>
    override public void Read(UnityUtility.CSerializer cs)
    {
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
        // The count read here sets how many triples follow; the lists are cleared first so that
        // reading into a reused instance does not append to old data.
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
    /// <summary>
    /// 读取文本数据
    /// </summary>
    /// <param name="infoList"></param>
    /// <param name="index"></param>
    override public void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_fAnimationSpeed = System.Convert.ToSingle(infoList[index++]);
        m_iReadyEffectId = System.Convert.ToInt32(infoList[index++]);
        m_iEffectId = System.Convert.ToInt32(infoList[index++]);
        m_fEffBreakTime = System.Convert.ToSingle(infoList[index++]);
        m_strEffectPart = infoList[index++];
        m_bIsShakeCamera = System.Convert.ToBoolean(infoList[index++]);
        // The shake offset is three separate float tokens. Tokens after the base for a record with
        // m_iHitCount 2: 7 leading values, 3 offset parts, 2 times, the count, 6 list values and 3
        // ids, 22 in all.
        float i = System.Convert.ToSingle(infoList[index++]);
        float j = System.Convert.ToSingle(infoList[index++]);
        float k = System.Convert.ToSingle(infoList[index++]);
        m_vecSCPosition = new Vector3(i, j, k);
        m_fSCTime = System.Convert.ToSingle(infoList[index++]);
        m_fBreakTime = System.Convert.ToSingle(infoList[index++]);
        m_iHitCount = System.Convert.ToInt32(infoList[index++]);
        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();
        for (int kk = 0; kk < m_iHitCount; ++kk)
        {
            m_lstHitTime.Add(System.Convert.ToSingle(infoList[index++]));
            m_lstEndTime.Add(System.Convert.ToSingle(infoList[index++]));
            m_lstHurtValue.Add(System.Convert.ToSingle(infoList[index++]));
        }
        m_iAreaId = System.Convert.ToInt32(infoList[index++]);
        m_iFaetureId = System.Convert.ToInt32(infoList[index++]);
        m_iInitalId = System.Convert.ToInt32(infoList[index++]);
    }
    /// <summary>
    /// 销毁
    /// </summary>
    /// <returns></returns>
    override public void Destory()
    {
        // Stops the caster's and the moving effect's collider damage and deletes that effect, so an
        // aborted cast leaves no active damage.
        ModColliderProperty cp = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (cp != null)
        {
            cp.Stop();
        }
        EffectBase eb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
        if (eb != null)
        {
            eb.ColliderProperty.Stop();
            SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);
        }
        base.Destory();
    }
    /// <summary>
    /// 更新
    /// </summary>
    /// <returns></returns>
    int count = 0;
    override public bool Update()
    {
        // A false base update ends this skill without running any stage.
        if (false == base.Update())
        {
            return false;
        }
        ModAnimation modAnimation = m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {
                    // Stores the camera area so SHOOT_END restores m_iInitalId on the same one; a
                    // missing area only logs a warning.
                    fca = BroadcastManager.Instance.GetArea(m_iAreaId);
                    if (fca != null)
                    {
                        fca.ApplyFeature(m_iFaetureId);
                    }
                    else
                        Debug.LogWarning("*****can't find  Camera  AreaId");
                    ++m_sUpdateStatus;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN://开始施放动作
                {
                    // Runs once per play: the caster faces the target at its own height, the
                    // configured animation restarts, the optional ready effect spawns, and both
                    // timers restart, so hit windows and the shake delay count from this play's
                    // start.
                    if (m_cTargetRole != null)
                    {
                        m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                    }
                    modAnimation.PlayAnimation((ACTION_INDEX)m_iAnimation);
                    if (m_iReadyEffectId != 0)
                    {
                        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iReadyEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                    }
                    m_fCreateTime = GameTime.time;
                    m_fSCCreateTime = GameTime.time;
                    ++m_sUpdateStatus;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE://移动
                {
                    // Each frame scans the hit windows in index order, and the break below ends
                    // the scan at the first window that starts damage, so overlapping windows
                    // resolve to the earliest index.
                    for (int i = 0; i < m_iHitCount; ++i)
                    {
                        // The spawn check sits inside the loop, but m_bIsEffect makes it run once
                        // per play, and it runs only when m_iHitCount is at least one.
                        if (GameTime.time - m_fCreateTime > m_fEffBreakTime && !m_bIsEffect)
                        {
                            if (m_iEffectId != 0)
                            {
                                listEffPos.Clear();//加载特效，赋值list
                                m_bIsEffect = true;
                                // This effect serves as the source of the four waypoint positions
                                // read below.
                                int effId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                                EffectBase sda = SingletonMono<EffectManager>.GetInstance().GetEffectById(effId);
                                // Find looks up direct children named 1 to 4; each must exist,
                                // because reading position through a missing one throws.
                                listEffPos.Add(sda.transform.Find("1").position);
                                listEffPos.Add(sda.transform.Find("2").position);
                                listEffPos.Add(sda.transform.Find("3").position);
                                listEffPos.Add(sda.transform.Find("4").position);
                                // The moving effect, whose id is kept in m_iNowEffectId; hit
                                // windows move it and start or stop its collider, and Destory
                                // removes it.
                                m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(269, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);

                            }
                        }
                        ModColliderProperty cp = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                        float time = GameTime.time - m_fCreateTime;
                        
                        // Window i is active for hit_i <= time < end_i, measured from this play's
                        // start.
                        if (time >= m_lstHitTime[i] && time < m_lstEndTime[i])
                        {
                            EffectBase sda = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                            bool canMove = sda != null;
                            // Later checks overwrite earlier ones, so the effect sits on the last
                            // waypoint reached. Example with hit_i = 1.0: at time 1.3 it is on
                            // index 1, set again every frame, and from 1.6 on it is on index 3.
                            if (canMove && time >= m_lstHitTime[i]+0.1f)
                            {
                                sda.transform.position = listEffPos[0];
                            }
                            if (canMove && time >= m_lstHitTime[i]+0.25f)
                            {
                                sda.transform.position = listEffPos[1];
                            }
                            if (canMove && time >= m_lstHitTime[i] + 0.4f)
                            {
                                sda.transform.position = listEffPos[2];
                            }
                            if (canMove && time >= m_lstHitTime[i] + 0.6f)
                            {
                                sda.transform.position = listEffPos[3];
                            }
                            // Damage starts only when the caster has a collider module, but the
                            // collider that is started belongs to the moving effect.
                            if (cp != null)
                            {
                                FightInfo fi = new FightInfo();
                                fi._role = m_cSourceRole;
                                // The stored hurt value is negated, so a configured 1.5 becomes
                                // -1.5 in _damage.
                                fi._damage = m_lstHurtValue[i] * -1;
                                fi._fightType = (FightInfo.FightType)m_sDamageType;
                                fi.hurtBev = 2; //击飞
                                fi.attackPoint = m_cSourceRole.GetPos();
                                fi.screenShakeID = 1;   //大砍启动
                                fi.timeScaleID = 1; //顿帧启动
                                fi.skillID = ID;

                                EffectBase eb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                                if (eb != null)
                                {
                                    // Windows with index 2 and above pass 386 to Start; the first
                                    // two pass 380.
                                    if (i > 1)
                                    {
                                        eb.ColliderProperty.Start(fi, 386);
                                    }
                                    else
                                    {
                                        eb.ColliderProperty.Start(fi, 380);
                                    }
                                }
                                // Leaves the window loop once the first active window has started
                                // the collider.
                                break;
                            }
                        }
                        else if (time > m_lstEndTime[i])
                        {
                            // An ended window earlier in the list stops the collider before a
                            // later active window restarts it in the same frame.
                            EffectBase eb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                            if (eb != null)
                            {
                                eb.ColliderProperty.Stop();
                            }
                        }
                    }

                    // Fires once, on the first frame where the time since the current play's start
                    // exceeds m_fBreakTime; clearing the flag keeps it from firing again in later
                    // plays.
                    if (GameTime.time - m_fSCCreateTime > m_fBreakTime && m_bIsShakeCamera)
                    {
                        m_bIsShakeCamera = false;
                        //摇晃镜头
                        Player.Instance.m_cModCamera.ShakeCameraPosition(m_vecSCPosition, m_fSCTime);
                    }
                    // When the animation ends, the moving effect is deleted. Trace: plays 1 to 3
                    // leave count at 1 to 3, clear m_bIsEffect and go back to SHOOT_BEGIN; play 4
                    // makes count 4 and moves on, so the animation plays four times per cast.
                    if (!modAnimation.IsPlaying((ACTION_INDEX)m_iAnimation))
                    {
                        count++;
                        if (count<=3)
                        {
                            SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);
                            m_bIsEffect = false;
                            --m_sUpdateStatus;
                        }
                        else
                        {
                            SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);
                            ++m_sUpdateStatus;
                        }
                       
                    }
                }
                break;
            case SKILL_STATUS_SHOOT_END://结束
                {
                    // Restores the camera with m_iInitalId on the area stored at
                    // SKILL_STATUS_BEGIN, only logging a warning if that lookup failed.
                    if (fca != null)
                    {
                        fca.ApplyFeature(m_iInitalId);
                    }
                    else
                        Debug.LogWarning("** FightCameraArea  is  Null**");
                    ++m_sUpdateStatus;
                }
                break;
            case SKILL_STATUS_END://结束
                {
                    return false;
                }
                break;
            // SKILL_STATUS_NONE and unknown values do nothing and keep the skill running.
            default:
                break;
        }
        return true;
    }
}
