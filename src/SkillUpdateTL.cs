/*
 * Runs a multi-stage dash attack as a frame-driven state machine: each Update call acts on
 * m_sUpdateStatus, and most stages step it forward once a timer or an animation condition is met.
 * The caster plays AN_SKILL_ICE_CIRCLE and dashes toward a random point 8 units around the target.
 * It then repeats a shorter dash three times and makes one final dash, and each dash ends in a
 * blast effect that carries a SkillAutoOpenCheck with the configured hit value and hit animation.
 * HitEnter, installed by Init on the caster's collider check, also advances the state when the
 * caster touches a non-terrain collider. Write, Read and TextRead must handle the eight configured
 * fields in the same order.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 对应冰雪天羅 技能
/// </summary>
public class SkillUpdateTL : CSkillBase
{
    /// <summary>
    /// Update walks these status values in numeric order: most stages add one, and the repeating
    /// dash subtracts one to return to SHOOT_MIDDLE_O, so the values must stay consecutive and in
    /// this order.
    /// </summary>
    private const short SKILL_VALUE_COUNT = 1;
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_MIDDLE_O = 4;
    private const short SKILL_STATUS_SHOOT_MIDDLE_OO = 5;
    private const short SKILL_STATUS_SHOOT_MIDDLE_T = 6;
    private const short SKILL_STATUS_SHOOT_MIDDLE_TT = 7;
    private const short SKILL_STATUS_SHOOT_END = 8;
    private const short SKILL_STATUS_SHOOT_END_O = 9;
    private const short SKILL_STATUS_END = 10;
    //////////////////////////////////////////////////////
    //技能专用外部数据
    //施法动作
    private int m_iAnimation;
    //动作持续时间
    private float m_fBreakTime;
    //特效ID
    private int m_iEffectId;
    //伤害百分比
    private float m_fHitValue;
    //被击动作
    private int m_iHitAni;
    //镜头区域ID
    private int m_iAreaId;
    //镜头特效ID
    private int m_iFaetureId;
    //镜头恢复特效ID
    private int m_iInitalId;
    /////////////////////////////////////////////////////
    //技能专用内部数据
    //施法时间,与斩击时间的数组
    private List<float> m_lstBombTime = new List<float>();
    //特效数组
    private List<int> m_lstEffId = new List<int>();
    //当前特效ID
    private int m_iNowEffectId = 0;
    //爆炸特效对象
    GameObject Go;
    //飙雪镜头
    private FightCameraArea fca;
    //爆炸方向
    Vector3 m_vecDirection;
    //动作
    PlayRoleAnimationOnce m_AnimationOnce;
	/// <summary>
	/// Initializes a new instance of the <see cref="SkillUpdateTL"/> class.
	/// </summary>
    public SkillUpdateTL()
    {
        // Update calls m_cTargetRole.GetPos() at every dash setup, so these stages expect a
        // non-null target role even though the range is a selected point.
        m_sTargetType = (short)ENUM_SKILL_TARGET_TYPE.TARGET_TYPE_ENEMY;
        m_sRangeType = (short)ENUM_SKILL_RANGE_TYPE.RANGE_TYPE_SELECT_POINT;
        m_sStopAnimateState = (short)ROLE_ACTION.STATE_GIANT_SKILL;
    }
    /// <summary>
    /// Clone
    /// </summary>
    /// <param name="sur">Sur.</param>
    public SkillUpdateTL(SkillUpdateTL sur)
        : base(sur)
    {
        // Copies only the eight configured fields; per-cast state such as flags, dash vectors and
        // the dash counter is set up by Init and by the stages of Update.
        m_iAnimation = sur.m_iAnimation;
        m_fBreakTime = sur.m_fBreakTime;
        m_iEffectId = sur.m_iEffectId;
        m_fHitValue = sur.m_fHitValue;
        m_iHitAni = sur.m_iHitAni;
        m_iAreaId = sur.m_iAreaId;
        m_iFaetureId = sur.m_iFaetureId;
        m_iInitalId = sur.m_iInitalId;
    }
    /// <summary>
    /// 获取技能相关资源
    /// </summary>
    /// <returns></returns>
    override public System.Collections.Generic.KeyValuePair<string, System.Type>[] GetRes()
    {
        // Preloads the base resources plus the fixed dash-trail (607), the fixed ice-circle (575),
        // the impact (147) and the blast (495) effects. A null result from any lookup is skipped.
        List<KeyValuePair<string, System.Type>> lstRes = new List<KeyValuePair<string, System.Type>>();

        // Base resources are added first, so the returned array lists them ahead of this skill's
        // effects.
        if (base.GetRes() != null)
        {
            lstRes.AddRange(base.GetRes());
        }
        KeyValuePair<string, System.Type>[] results = UtilityRoleResource.GetEffectResPath(607);
        if (results != null)
        {
            lstRes.AddRange(results);
        }

        KeyValuePair<string, System.Type>[] results1 = UtilityRoleResource.GetEffectResPath(575);
        if (results1 != null)
        {
            lstRes.AddRange(results1);
        }
        KeyValuePair<string, System.Type>[] results2 = UtilityRoleResource.GetEffectResPath(147);
        if (results2 != null)
        {
            lstRes.AddRange(results2);
        }
        KeyValuePair<string, System.Type>[] results3 = UtilityRoleResource.GetEffectResPath(495);
        if (results3 != null)
        {
            lstRes.AddRange(results3);
        }
        return lstRes.ToArray();
    }
    /// <summary>
    /// 写数据
    /// </summary>
    /// <param name="cs"></param>
    override public void Write(UnityUtility.CSerializer cs)
    {
        // Writes the base data first and then the eight configured fields; Read and TextRead
        // consume them in exactly this order, so adding or moving a field means changing all three
        // methods.
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_fBreakTime);
        cs.Write(m_iEffectId);
        cs.Write(m_fHitValue);
        cs.Write(m_iHitAni);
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
        // Mirrors Write field by field; a mismatch in order or type would shift every later value
        // read from the stream.
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_iEffectId = cs.ReadInt32();
        m_fHitValue = cs.ReadFloat();
        m_iHitAni = cs.ReadInt32();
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
        // Consumes eight tokens after the base ones and leaves index just past them, so the caller
        // can go on parsing; each token must parse as the listed int or float, or Convert throws.
        base.TextRead(infoList, ref index);
        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_fBreakTime = System.Convert.ToSingle(infoList[index++]);
        m_iEffectId = System.Convert.ToInt32(infoList[index++]);
        m_fHitValue = System.Convert.ToSingle(infoList[index++]);
        m_iHitAni = System.Convert.ToInt32(infoList[index++]);
        m_iAreaId = System.Convert.ToInt32(infoList[index++]);
        m_iFaetureId = System.Convert.ToInt32(infoList[index++]);
        m_iInitalId = System.Convert.ToInt32(infoList[index++]);
    }
    /// <summary>
    /// 克隆
    /// </summary>
    /// <returns></returns>
    override public CSkillBase Clone()
    {
        // Goes through the copy constructor, so the clone carries configuration only and must be
        // initialised with Init before Update.
        SkillUpdateTL sur = new SkillUpdateTL(this);
        return sur;
    }
    /// <summary>
    /// 初始化
    /// </summary>
    /// <returns></returns>
    override public void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        // Prepares the instance for one cast; it has to run before Update because the stages read
        // the source and target roles set by the base and rely on count starting at zero.
        base.Init(sourceRole, targetRole, targetPos);
        m_iNowEffectId = 0;
        m_bIsEffect = false;
        // Assigning rather than adding replaces whatever handler the caster's collider check had,
        // so only HitEnter receives hits during this cast.
        m_cSourceRole.roleGameObject.RoleColliderCheck.OnHitEnter = new ColliderCheckHandle(HitEnter);
        m_lstBombTime.Clear();
        m_lstEffId.Clear();
        m_bIsBomb = false;
        // count tracks finished repeating dashes; a value left over from a previous cast would end
        // the repeat loop early.
        count = 0;
    }
    /// <summary>
    /// Caster position at the start of the current dash; the repeating dash measures its 10-unit
    /// limit from here.
    /// </summary>
    private Vector3 m_vecStartPos;
    /// <summary>
    /// Set once the trail effect for the current dash is attached, so it is attached once per dash
    /// rather than on every frame.
    /// </summary>
    bool m_bIsEffect = false;
    /// <summary>
    /// Vector from the dash start to the chosen point, reused as the per-second velocity scale for
    /// cc.Move.
    /// </summary>
    Vector3 dir;
    /// <summary>
    /// GameTime.time at the start of the current stage; every dash window is measured from it.
    /// </summary>
    private float CTime = 0;
    /// <summary>
    /// 更新
    /// </summary>
    /// <returns></returns>
    /// 
    private bool m_bIsBomb = false;
    /// <summary>
    /// Number of repeating dashes that ended in a blast; reaching three sends the state on to the
    /// final dash.
    /// </summary>
    int count = 0;
    /// <summary>
    /// Current dash destination, a random point 8 units around the target's position at stage
    /// setup.
    /// </summary>
    Vector3 pos;
    override public bool Update()
    {
        // When the base update reports the skill finished, this skill stops too without running
        // any stage.
        if (false == base.Update())
        {
            return false;
        }
        // Fetched every frame because several stages poll IsPlaying to decide when to move on.
        ModAnimation modAnimation = m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {
                    // fca is kept so SHOOT_END can apply m_iInitalId to the same area; a missing
                    // area only logs a warning, and the cast continues.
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
                    // Sets up the first dash: the animation starts, both timers restart, and the
                    // destination is fixed now so every movement frame of this dash shares one
                    // dir.
                    modAnimation.PlayAnimation(ACTION_INDEX.AN_SKILL_ICE_CIRCLE);
                    m_fCreateTime = GameTime.time;
                    CTime = GameTime.time;
                    m_vecStartPos = m_cSourceRole.GetPos();
                    pos = NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnRadius(m_cTargetRole.GetPos(), 8);
                    // dir is not normalized, so dash speed is proportional to distance. A 6-unit
                    // gap moves 6*5 = 30 units per second, and a 12-unit gap moves 60.
                    dir = pos - m_vecStartPos;
                    // Looks at the destination at the caster's own height, so the caster turns
                    // only around the vertical axis.
                    m_cSourceRole.GetTrans().LookAt(new Vector3(pos.x, m_cSourceRole.GetPos().y, pos.z));
                    m_bIsBomb = false;
                    ++m_sUpdateStatus;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE://移动
                {
                    // Moves only in the 0.2 s window between 2.5 s and 2.7 s. At dir*5 per second
                    // that is about 0.2*5 = 1 times dir, so the caster ends near pos; frame timing
                    // makes the exact distance vary.
                    if (GameTime.time - CTime > 2.5f && GameTime.time - CTime < 2.7f)
                    {
                        if (!m_bIsEffect)
                        {
                            m_bIsEffect = true;
                            SingletonMono<EffectManager>.GetInstance().AddEffectBind(607, m_cSourceRole.GetTrans().gameObject);
                        }
                        CharacterController cc = m_cSourceRole.GetTrans().GetComponent<CharacterController>();
                        cc.Move(dir * 5 * (GameTime.deltaTime));
                    }

                    // From 2.7 s the first blast spawns wherever the caster stopped, and the stage
                    // advances at once, so this runs on one frame only.
                    if (GameTime.time - CTime >= 2.7f)
                    {
                        m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(495, m_cSourceRole.GetPos(), Quaternion.identity);
                        // The blast's actor gets a SkillAutoOpenCheck with the current time, 3,
                        // the caster, m_fHitValue and m_iHitAni; this skill uses the hit value and
                        // hit animation nowhere else.
                        SkillAutoOpenCheck sso = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).AddComponent<SkillAutoOpenCheck>();
                        sso.Init(GameTime.time, 3, m_cSourceRole, m_fHitValue, m_iHitAni);
                        ++m_sUpdateStatus;
                    }

                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE_O:
                {
                    // Waits for AN_SKILL_ICE_CIRCLE to finish before the first repeating dash. The
                    // repeat loop also returns here, and because that animation has ended by then,
                    // setup runs again on the next frame.
                    if (!modAnimation.IsPlaying(ACTION_INDEX.AN_SKILL_ICE_CIRCLE))
                    {

                        // Same setup as SHOOT_BEGIN, now with AN_SKILL_TREAD_START, plus clearing
                        // m_bIsEffect so the next dash attaches a new trail.
                        modAnimation.PlayAnimation(ACTION_INDEX.AN_SKILL_TREAD_START);
                        m_fCreateTime = GameTime.time;
                        CTime = GameTime.time;
                        m_vecStartPos = m_cSourceRole.GetPos();
                        pos = NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnRadius(m_cTargetRole.GetPos(), 8);
                        dir = pos - m_vecStartPos;
                        m_cSourceRole.GetTrans().LookAt(new Vector3(pos.x, m_cSourceRole.GetPos().y, pos.z));
                        m_bIsBomb = false;
                        m_bIsEffect = false;
                        ++m_sUpdateStatus;
                    }

                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE_OO:
                {

                    // Repeating dash: the caster moves only between 0.35 s and 0.55 s after its
                    // stage start. The collider check is reopened on every frame until the blast.
                    if (GameTime.time - CTime > 0.35f)
                    {
                        CharacterController cc = m_cSourceRole.GetTrans().GetComponent<CharacterController>();
                        if (!m_bIsEffect)
                        {
                            m_bIsEffect = true;
                            SingletonMono<EffectManager>.GetInstance().AddEffectBind(607, m_cSourceRole.GetTrans().gameObject);
                        }
                        // At dir*10 per second over 0.2 s the caster could cover about twice the
                        // gap, so the distance checks below normally end the dash first. Example:
                        // a 6-unit gap gives 60 units per second, and the within-2-units test is
                        // met after about 4/60 = 0.067 s.
                        if (GameTime.time - CTime < 0.55f)
                            cc.Move(dir * 10 * (GameTime.deltaTime));
                        m_cSourceRole.roleGameObject.RoleColliderCheck.OpenCheck();
                        // Dash ends after 10 units of travel or within 2 units of the destination.
                        // A dash that meets neither before 0.55 s places its blast at 0.55 s.
                        if ((m_cSourceRole.GetPos() - m_vecStartPos).magnitude >= 10 || (m_cSourceRole.GetPos() - pos).magnitude <= 2 || GameTime.time - CTime >= 0.55f)
                        {
                            // m_bIsBomb keeps this dash to a single blast and a single count
                            // increment.
                            if (!m_bIsBomb)
                            {
                                m_bIsBomb = true;
                                m_cSourceRole.roleGameObject.RoleColliderCheck.CloseCheck();
                                m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(495, m_cSourceRole.GetPos(), Quaternion.identity);
                                SkillAutoOpenCheck sso = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).AddComponent<SkillAutoOpenCheck>();
                                sso.Init(GameTime.time, 3, m_cSourceRole, m_fHitValue, m_iHitAni);

                                // Trace: the first and second blasts leave count at 1 and 2, so
                                // the state steps back to SHOOT_MIDDLE_O for a new destination;
                                // the third makes it 3 and moves on to SHOOT_MIDDLE_T, giving
                                // three repeating dashes.
                                ++count;
                                if (count >= 3)
                                {
                                    ++m_sUpdateStatus;
                                }
                                else
                                {

                                    --m_sUpdateStatus;
                                }
                            }
                        }
                    }
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE_T:
                {
                    // Waits for AN_SKILL_TREAD_START to finish, then sets up the final dash with
                    // AN_SKILL_TREAD_END and a new destination.
                    if (!modAnimation.IsPlaying(ACTION_INDEX.AN_SKILL_TREAD_START))
                    {

                        modAnimation.PlayAnimation(ACTION_INDEX.AN_SKILL_TREAD_END);
                        m_fCreateTime = GameTime.time;
                        CTime = GameTime.time;
                        m_vecStartPos = m_cSourceRole.GetPos();
                        pos = NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnRadius(m_cTargetRole.GetPos(), 8);
                        dir = pos - m_vecStartPos;
                        m_cSourceRole.GetTrans().LookAt(new Vector3(pos.x, m_cSourceRole.GetPos().y, pos.z));
                        m_bIsBomb = false;
                        m_bIsEffect = false;
                        ++m_sUpdateStatus;
                    }

                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE_TT:
                {

                    // Final dash: moves only between 0.3 s and 0.4 s at dir*10 per second, about
                    // 0.1*10 = 1 times dir, so the caster ends near pos.
                    if (GameTime.time - CTime > 0.3f && GameTime.time - CTime < 0.4f)
                    {
                        CharacterController cc = m_cSourceRole.GetTrans().GetComponent<CharacterController>();
                        if (!m_bIsEffect)
                        {
                            m_bIsEffect = true;
                            SingletonMono<EffectManager>.GetInstance().AddEffectBind(607, m_cSourceRole.GetTrans().gameObject);
                        }
                        cc.Move(dir * 10 * (GameTime.deltaTime));
                        m_cSourceRole.roleGameObject.RoleColliderCheck.OpenCheck();
                    }
                    // No m_bIsBomb guard is needed here, because the state advances on the same
                    // frame the blast spawns.
                    if (GameTime.time - CTime >= 0.4f)
                    {
                        m_bIsBomb = true;
                        m_cSourceRole.roleGameObject.RoleColliderCheck.CloseCheck();
                        m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(495, m_cSourceRole.GetPos(), Quaternion.identity);
                        SkillAutoOpenCheck sso = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).AddComponent<SkillAutoOpenCheck>();
                        sso.Init(GameTime.time, 3, m_cSourceRole, m_fHitValue, m_iHitAni);
                        ++m_sUpdateStatus;
                    }

                }
                break;
            case SKILL_STATUS_SHOOT_END://结束
                {
                    // Waits for AN_SKILL_TREAD_END to finish, then applies m_iInitalId to the area
                    // saved in SKILL_STATUS_BEGIN; if that lookup failed, the restore only logs a
                    // warning.
                    if (!modAnimation.IsPlaying(ACTION_INDEX.AN_SKILL_TREAD_END))
                    {

                        if (fca != null)
                        {
                            fca.ApplyFeature(m_iInitalId);
                        }
                        else
                            Debug.LogWarning("** FightCameraArea  is  Null**");
                        ++m_sUpdateStatus;
                    }

                }
                break;
            case SKILL_STATUS_SHOOT_END_O:
                {
                    // Spends one frame before SKILL_STATUS_END, where Update returns false and the
                    // skill ends.
                    m_sUpdateStatus++;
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
    /// <summary>
    /// 当碰撞体触发
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="hea"></param>
    void HitEnter(object sender, HitEventArgs hea)
    {
        // Hits on an object named Terrain are ignored. Any other hit turns the caster toward the
        // target, attaches effect 147 to the MobMesh/Bip001 bone object, closes the check and
        // moves the state one stage forward on top of Update's own steps; a hit during
        // SHOOT_MIDDLE_OO therefore moves to SHOOT_MIDDLE_T before count reaches 3.
        if (hea.collider.name != "Terrain")
        {
            if (m_cTargetRole != null)
            {
                m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
            }
            GameObject obj = GetMeshObjByBone(m_cSourceRole, "MobMesh/Bip001").gameObject;
            SingletonMono<EffectManager>.GetInstance().AddEffectBind(147, obj);
            m_cSourceRole.roleGameObject.RoleColliderCheck.CloseCheck();
            ++m_sUpdateStatus;
        }
    }
    /// <summary>
    /// 销毁
    /// </summary>
    /// <returns></returns>
    override public void Destory()
    {
        // Only the base cleanup runs; the blast effects spawned by Update are not removed here.
        base.Destory();
    }
}
