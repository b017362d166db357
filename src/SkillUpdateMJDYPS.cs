/*
 * Runs a venom skill centred on the caster as a per-frame state machine. Each Update call handles
 * one value of m_sUpdateStatus: it faces the target, plays the animation, spawns a mouth-bound
 * effect and a fixed venom effect, and then pulses the bound effect's hit collider until five
 * seconds have passed. Read or TextRead fill the configuration fields, and Write emits them in the
 * same order. The copy constructor that Clone uses copies them too. Init must run before Update to
 * clear the per-cast state that is not copied, and Destory stops the bound effect's collider so an
 * interrupted cast leaves no hit volume active.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityUtility;


public class SkillUpdateMJDYPS : CSkillBase
{
    const Int16 SKILL_VALUE_COUNT = 1;
    private const Int16 SKILL_STATUS_NONE = 0;
    private const Int16 SKILL_STATUS_BEGIN = 1;
    private const Int16 SKILL_STATUS_SHOOT_BEGIN = 2;
    private const Int16 SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const Int16 SKILL_STATUS_SHOOT_MIDDLE1 = 4;
    private const Int16 SKILL_STATUS_SHOOT_END = 5;
    private const Int16 SKILL_STATUS_END = 6;

    private int m_iAnimation = 0;               //动作
    private float m_fBreakTime;                 // 持续时间
    private string m_strMouseEffectPart;        // 嘴部特效挂接点
    private int m_iEffectID = 0;                // 手部特效
    private int m_iVenomEffectID = 0;           // 毒液特效
    private float m_fStartTime;                 // 技能开始时间
    private float m_fEndTime;                   // 技能结束时间
    /// <summary>
    /// Damage magnitude; Update negates it before putting it into the hit info.
    /// </summary>
    private float m_fHurtValue = 0;             // 变化比例

    /// <summary>
    /// Handle of the mouth-bound effect created in SHOOT_MIDDLE. Its collider delivers the hits and
    /// Destory stops it. Init resets it to 0.
    /// </summary>
    private int m_iNowEffectID = 0;
    /// <summary>
    /// Set on the first SHOOT_MIDDLE tick so that both effects are spawned only once per cast.
    /// </summary>
    private bool m_bIsBreak;
    List<int> m_lstNowEffectId = new List<int>();
    List<int> m_lstSignEffectID = new List<int>();
    private GameObject obj;


    private GameObject go;
    private GameObject gogo;
    /// <summary>
    /// Start time of the current collider pulse; it is reset whenever a pulse closes, so dTime in
    /// Update counts from there.
    /// </summary>
    private float m_fCTime;
    /// <summary>
    /// Defaults for a fresh instance; the serialized fields keep their initial values until Read or
    /// TextRead fills them.
    /// </summary>
    public SkillUpdateMJDYPS()
    {
        // 技能默认设置
        m_sTargetType = (Int16)ENUM_SKILL_TARGET.SKILL_TARGET_SELF;
        m_sRangeType = (Int16)ENUM_SKILL_RANGE.SKILL_RANGE_TARGET;
        m_sStopAnimateState = (Int16)ANIMATE_STATUS.ANIMATE_STATUS_USESKILL;
    }
    // 构造函数
    public SkillUpdateMJDYPS(SkillUpdateMJDYPS sudyps)
        : base(sudyps)
    {
        // Copies only configuration. Effect handles, m_bIsBreak and the timers keep their
        // defaults, and Init clears them again.
        m_iAnimation = sudyps.m_iAnimation;
        m_fBreakTime = sudyps.m_fBreakTime;
        m_strMouseEffectPart = sudyps.m_strMouseEffectPart;
        m_iEffectID = sudyps.m_iEffectID;
        m_iVenomEffectID = sudyps.m_iVenomEffectID;
        m_fStartTime = sudyps.m_fStartTime;
        m_fEndTime = sudyps.m_fEndTime;
        m_fHurtValue = sudyps.m_fHurtValue;

    }
    /// <summary>
    /// Gathers resource paths for preloading: base resources first, then those of the bound effect
    /// and of the venom effect, skipping any lookup that returns null.
    /// </summary>
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> lstPath = new List<KeyValuePair<string, System.Type>>();

        if (base.GetRes() != null)
        {
            lstPath.AddRange(base.GetRes());
        }

        KeyValuePair<string, System.Type>[] data3 = UtilityRoleResource.GetEffectResPath(m_iEffectID);
        if (data3 != null)
        {
            lstPath.AddRange(data3);
        }

        KeyValuePair<string, System.Type>[] data4 = UtilityRoleResource.GetEffectResPath(m_iVenomEffectID);
        if (data4 != null)
        {
            lstPath.AddRange(data4);
        }

        return lstPath.ToArray();
    }
    public override CSkillBase Clone()
    {
        // Goes through the copy constructor, so every clone starts with fresh runtime state.
        SkillUpdateMJDYPS data = new SkillUpdateMJDYPS(this);
        return data;
    }

    /// <summary>
    /// Must run before the first Update of a cast, because the copy constructor does not reset the
    /// effect handle or the spawn flag.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_lstNowEffectId.Clear();
        m_iNowEffectID = 0;
        m_lstSignEffectID.Clear();
        m_bIsBreak = false;
    }

    /// <summary>
    /// The stream carries no field names, so this order must match Read and TextRead exactly.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_fBreakTime);
        cs.Write(m_strMouseEffectPart);
        cs.Write(m_iEffectID);
        cs.Write(m_iVenomEffectID);
        cs.Write(m_fStartTime);
        cs.Write(m_fEndTime);
        cs.Write(m_fHurtValue);

    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_strMouseEffectPart = cs.ReadStr();
        m_iEffectID = cs.ReadInt32();
        m_iVenomEffectID = cs.ReadInt32();
        m_fStartTime = cs.ReadFloat();
        m_fEndTime = cs.ReadFloat();
        m_fHurtValue = cs.ReadFloat();
    }
    /// <summary>
    /// Consumes eight columns after the base ones and leaves index past them for the caller; a
    /// non-numeric column makes Convert throw.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_fBreakTime = System.Convert.ToSingle(infoList[index++]);
        m_strMouseEffectPart = infoList[index++];
        m_iEffectID = System.Convert.ToInt32(infoList[index++]);
        m_iVenomEffectID = System.Convert.ToInt32(infoList[index++]);
        m_fStartTime = System.Convert.ToSingle(infoList[index++]);
        m_fEndTime = System.Convert.ToSingle(infoList[index++]);
        m_fHurtValue = System.Convert.ToSingle(infoList[index++]);

    }

    /// <summary>
    /// Handles one state per call and returns true to keep running; it returns false when the base
    /// update refuses or the state reaches SKILL_STATUS_END, which ends the cast.
    /// </summary>
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        //技能开始释放
        ModAnimation _modAnimation = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {
                    //面向目标朝向
                    Role _trole = m_cTargetRole;
                    if (_trole != null)
                    {
                        Vector3 v = _trole.GetPos();
                        // Flattening y keeps the turn horizontal, so the role does not tilt toward
                        // a target standing higher or lower.
                        v.y = m_cSourceRole.GetPos().y;
                        m_cSourceRole.GetTrans().LookAt(v);
                    }
                }
                ++m_sUpdateStatus;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                {

                    _modAnimation.PlayAnimation((ACTION_INDEX)m_iAnimation);
                    // Both stamps start here: m_fCreateTime gates the 1.6 s delay and the 5 s
                    // limit, and m_fCTime drives the pulse timer.
                    m_fCreateTime = GameTime.time;
                    m_fCTime = GameTime.time;
                }
                ++m_sUpdateStatus;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    if (!m_bIsBreak)
                    {
                        // Setting the flag first limits the spawning below to a single run per
                        // cast.
                        m_bIsBreak = true;
                        obj = GetMeshObjByBone(m_cSourceRole, m_strMouseEffectPart).gameObject;
                        m_iNowEffectID = SingletonMono<EffectManager>.GetInstance().AddEffectBind(m_iEffectID, obj);
                        // The venom effect sits at the caster's x and z at a fixed height of 6,
                        // facing the caster's way; its handle is not stored.
                        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iVenomEffectID, new Vector3(m_cSourceRole.GetPos().x, 6f, m_cSourceRole.GetPos().z), m_cSourceRole.GetTrans().rotation);
                        go = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectID);
                        // Turns the bound effect 270 degrees around its own y axis after attaching
                        // it.
                        go.transform.Rotate(0f, 270f, 0);
                    }

                    ModColliderProperty _sourceColProperty = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                    EffectBase eb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectID);
                    // Pulses begin 1.6 s after the animation. m_fCTime still holds the animation
                    // start then, so the first check sees dTime above 0.3, stops the collider and
                    // restarts the timer. Example: animation at t=0; the frame at 1.61 resets
                    // m_fCTime, the frame at 1.85 starts the collider and the frame at 1.92 stops
                    // it and resets again.
                    if (GameTime.time - m_fCreateTime > 1.6f)
                    {
                        float dTime = GameTime.time - m_fCTime;
                        // Start window; the collider may be started on several consecutive frames
                        // that fall inside it.
                        if (dTime >= 0.2f && dTime < 0.3f)
                        {
                            if (_sourceColProperty != null)
                            {
                                FightInfo _fight = new FightInfo();
                                _fight._role = m_cSourceRole;                       //战斗来源
                                _fight._damage = m_fHurtValue * -1;             //伤害数值
                                _fight._fightType = (FightInfo.FightType)m_sDamageType;
                                _fight.hurtBev = FightMsg.HURT_BEVAVIOR_TYPE.HURT_BEVAVIOR_TYPE_FALL;  //受击表现类型
                                _fight.attackPoint = m_cSourceRole.GetPos();            //攻击位置
                                _fight.screenShakeID = (int)FightInfo.enScreenShakeEffectType.NORMAL;        //震屏效果
                                _fight.timeScaleID = (int)FightInfo.enScreenTimeScaleEffectType.NORMAL;        //时间缩放效果
                                _fight.skillID = ID;
                                if (eb != null)
                                {
                                    // Starts the bound effect's collider with this hit info, which
                                    // makes it deliver hits until stopped.
                                    eb.ColliderProperty.Start(_fight, 386);
                                }
                                // Leaves the whole switch, so on frames that open a pulse the
                                // five-second check below is skipped until a later frame.
                                break;
                            }
                        }
                        else if (dTime >= 0.3f)
                        {
                            if (eb != null)
                            {
                                eb.ColliderProperty.Stop();
                            }
                            // Restarting the pulse timer makes the window repeat roughly every 0.3
                            // s.
                            m_fCTime = GameTime.time;
                        }
                    }

                    // After five seconds the collider is stopped even in the middle of a pulse,
                    // and the state moves on.
                    if (GameTime.time - m_fCreateTime > 5f)
                    {
                        if (eb != null)
                        {
                            eb.ColliderProperty.Stop();
                        }
                        m_sUpdateStatus += 1;
                    }
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE1:
                // The remaining states each pass through in one tick before SKILL_STATUS_END.
                ++m_sUpdateStatus;
                break;
            case SKILL_STATUS_SHOOT_END:
                {

                    ++m_sUpdateStatus;
                }
                break;
            case SKILL_STATUS_END:
                return false;
        }
        return true;
    }
    public override void Destory()
    {
        // Stops the bound effect's collider before base cleanup, so a cast destroyed mid-pulse
        // keeps no active hit volume.
        EffectBase eb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectID);
        if (eb != null)
        {
            eb.ColliderProperty.Stop();
        }
        base.Destory();
    }
}
