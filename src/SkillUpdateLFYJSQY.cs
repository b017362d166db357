/*
 * Runs a skill as a per-frame state machine that drops one damaging effect near a target point and
 * switches its collider on and off over configured time windows. BEGIN takes the target's
 * position, or the caster's, plays the cast animation, and then either goes on to spawn the effect
 * or, if GetNearestParty returns any roles, jumps straight to SHOOT_END. SHOOT_MIDDLE compares the
 * time since the spawn with each window in m_lstHitTime and m_lstEndTime. Inside a window it
 * starts the effect's collider with a FightInfo, and once the window has passed it stops the
 * collider. Read, TextRead and the copy constructor fill the per-window lists, and Init must size
 * m_lstIsHit to m_iHitCount before Update runs.
 */
using System.Collections.Generic;
using UnityEngine;
using NS_RoleBaseFun;
using UnityUtility;

public class SkillUpdateLFYJSQY : CSkillBase
{

    private const short SKILL_STATUS_NONE = 0;                      //当前状态:无技能，可使用 
    private const short SKILL_STATUS_BEGIN = 1;                     //当前状态:开始技能，释放技能前置动作
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;               //当前状态:释放技能开始
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;              //当前状态:释放技能特效
    private const short SKILL_STATUS_SHOOT_END = 4;                 //当前状态:技能结束
    private const short SKILL_STATUS_END = 5;                       //当前状态:技能结束

    private int m_iAnimation;
    private int m_iReadyEffectId;
    private int m_iEffectId;
    private float m_fEffBreakTime;
    private string m_strEffectPart;
    private float m_fContiueTime;
    private float m_fSpaceTime;
    /// <summary>
    /// Number of entries in each of the three window lists; index i of m_lstHitTime, m_lstEndTime
    /// and m_lstHurtValue describes the same window.
    /// </summary>
    private int m_iHitCount;
    private List<float> m_lstHitTime = new List<float>();
    private List<float> m_lstEndTime = new List<float>();
    private List<float> m_lstHurtValue = new List<float>();

    private int m_iNowEffectId;

    private float m_fHitStartTime;
    private List<int> m_lisNowEffectId = new List<int>();
    /// <summary>
    /// Records for each window whether its collider was started, so the stop runs only for windows
    /// that actually started it.
    /// </summary>
    private List<bool> m_lstIsHit = new List<bool>();


    /// <summary>
    /// Centre point chosen in BEGIN and used in SHOOT_BEGIN to place the effect.
    /// </summary>
    private Vector3 pos;
    /// <summary>
    /// Targets a single role within party range.
    /// </summary>
    public SkillUpdateLFYJSQY()
    {
        this.m_sTargetType = (short)TARGET_TYPE.TT_SINGLE;
        this.m_sRangeType = (short)RANGE_TYPE.RT_PARTY;
        this.m_sStopAnimateState = (short)SkillStopAnimateType.SKILL_STOP_ANIMATE_TYPE_USE_ATTACK_SPEED;
    }

    /// <summary>
    /// Copies the first m_iHitCount entries of each window list, so the source's lists must hold at
    /// least that many; Init still has to build m_lstIsHit for the copy.
    /// </summary>
    public SkillUpdateLFYJSQY(SkillUpdateLFYJSQY sujs)
        : base(sujs)
    {
        this.m_iAnimation = sujs.m_iAnimation;
        this.m_iReadyEffectId = sujs.m_iReadyEffectId;
        this.m_iEffectId = sujs.m_iEffectId;
        this.m_fEffBreakTime = sujs.m_fEffBreakTime;
        this.m_strEffectPart = sujs.m_strEffectPart;
        this.m_fContiueTime = sujs.m_fContiueTime;
        this.m_fSpaceTime = sujs.m_fSpaceTime;
        this.m_iHitCount = sujs.m_iHitCount;
        this.m_lstEndTime.Clear();
        this.m_lstHitTime.Clear();
        this.m_lstHurtValue.Clear();
        for (int i = 0; i < this.m_iHitCount; i++)
        {
            this.m_lstHitTime.Add(sujs.m_lstHitTime[i]);
            this.m_lstEndTime.Add(sujs.m_lstEndTime[i]);
            this.m_lstHurtValue.Add(sujs.m_lstHurtValue[i]);
        }

    }
    /// <summary>
    /// Adds only the path for m_iEffectId to the base resources.
    /// </summary>
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        List<System.Collections.Generic.KeyValuePair<string, System.Type>> list = new List<KeyValuePair<string, System.Type>>();
        if (null != base.GetRes())
        {
            list.AddRange(base.GetRes());
        }

        KeyValuePair<string, System.Type>[] effs = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (null != effs)
        {
            list.AddRange(effs);
        }
        return list.ToArray();
    }

    public override CSkillBase Clone()
    {
        CSkillBase Ret = new SkillUpdateLFYJSQY(this);

        return Ret;
    }

    /// <summary>
    /// Fills m_lstIsHit with m_iHitCount false entries; SHOOT_MIDDLE indexes it by window, so
    /// without Init the list is too short.
    /// </summary>
    public override void Init(global::Role sourceRole, global::Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_lisNowEffectId.Clear();
        m_lstIsHit.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstIsHit.Add(false);
        }   
    }

    /// <summary>
    /// After the fixed fields, each window is written as a triple of hit time, end time and hurt
    /// value, not as three separate lists; Read and TextRead expect the same interleaving.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        cs.Write(this.m_iAnimation);
        cs.Write(this.m_iReadyEffectId);
        cs.Write(this.m_iEffectId);
        cs.Write(this.m_fEffBreakTime);
        cs.Write(this.m_strEffectPart);
        cs.Write(this.m_fContiueTime);
        cs.Write(this.m_fSpaceTime);
        cs.Write(this.m_iHitCount);
        for (int i = 0; i < m_iHitCount; i++)
        {
            cs.Write(this.m_lstHitTime[i]);
            cs.Write(this.m_lstEndTime[i]);
            cs.Write(this.m_lstHurtValue[i]);
        }
    }

    /// <summary>
    /// Clears the window lists first, so reading into a reused instance replaces the entries
    /// instead of appending to them.
    /// </summary>
    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        this.m_iAnimation = cs.ReadInt32();
        this.m_iReadyEffectId = cs.ReadInt32();
        this.m_iEffectId = cs.ReadInt32();
        this.m_fEffBreakTime = cs.ReadFloat();
        this.m_strEffectPart = cs.ReadStr();
        this.m_fContiueTime = cs.ReadFloat();
        this.m_fSpaceTime = cs.ReadFloat();
        this.m_iHitCount = cs.ReadInt32();
        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            this.m_lstHitTime.Add(cs.ReadFloat());
            this.m_lstEndTime.Add(cs.ReadFloat());
            this.m_lstHurtValue.Add(cs.ReadFloat());
        }
    }

    /// <summary>
    /// Consumes eight strings after the base fields, then three per window. For example,
    /// m_iHitCount = 2 reads six more values in the order hit, end, hurt, hit, end, hurt.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_iReadyEffectId = System.Convert.ToInt32(infoList[index++]);
        m_iEffectId = System.Convert.ToInt32(infoList[index++]);
        m_fEffBreakTime = System.Convert.ToSingle(infoList[index++]);
        m_strEffectPart = infoList[index++];
        m_fContiueTime = System.Convert.ToSingle(infoList[index++]);
        m_fSpaceTime = System.Convert.ToSingle(infoList[index++]);
        m_iHitCount = System.Convert.ToInt32(infoList[index++]);
        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            this.m_lstHitTime.Add(System.Convert.ToSingle(infoList[index++]));
            this.m_lstEndTime.Add(System.Convert.ToSingle(infoList[index++]));
            this.m_lstHurtValue.Add(System.Convert.ToSingle(infoList[index++]));
        }
    }

    /// <summary>
    /// Stops both the caster's collider module and the collider of the last spawned effect;
    /// m_cSourceRole must be non-null.
    /// </summary>
    public override void Destory()
    {
        ModColliderProperty pro = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;

        if (pro != null)
        {
            pro.Stop();
        }
        EffectBase ef = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
        if (ef != null)
        {
            ef.ColliderProperty.Stop();
        }

        base.Destory();
    }

    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        // Fetched on every call, though only BEGIN uses it.
        ModAnimation animation = m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
        switch (this.m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {
                    if (m_cTargetRole != null)
                    {
                        pos = m_cTargetRole.GetPos();
                    }
                    else
                    {
                        pos = new Vector3(m_cSourceRole.GetPos().x, m_cSourceRole.GetPos().y, m_cSourceRole.GetPos().z);
                    }

                    var roles = SceneManager.RoleMan.GetNearestParty(m_cSourceRole, pos, 20);
                    animation.PlayAnimation((ACTION_INDEX)m_iAnimation);
                    // Adding 3 moves from BEGIN (1) to SHOOT_END (4), which skips the effect
                    // whenever any role comes back. With no roles, the skill goes on to
                    // SHOOT_BEGIN (2).
                    if (roles.Count != 0)
                    {
                        base.m_sUpdateStatus += 3;
                    }
                    else
                    {
                        base.m_sUpdateStatus += 1;
                    }

                }
                break;

            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    // The effect is placed at a random point within radius 10 of pos, and only
                    // when a target role exists; otherwise m_iNowEffectId keeps its previous
                    // value.
                    Vector3 posChange = RoleBaseFun.GetRandomPosInRadius(pos, 10);
                    if (m_cTargetRole != null)
                    {
                        m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, posChange, Quaternion.identity);
                    }

                    // Starts the clock that every window and m_fContiueTime are measured against.
                    m_fCreateTime = GameTime.time;
                    base.m_sUpdateStatus++;
                }

                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    for (int i = 0; i < m_iHitCount; i++)
                    {
                        ModColliderProperty colldierPro = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;

                        // Example: for a window from 0.5 to 1.0 s, each frame from 0.5 up to just
                        // under 1.0 restarts the collider. The first frame after 1.0 stops it once
                        // and clears the flag, and at exactly 1.0 neither branch runs.
                        float changeTime = GameTime.time - m_fCreateTime;

                        if ((changeTime >= m_lstHitTime[i] && changeTime < m_lstEndTime[i]))
                        {
                            // The caster's collider module is only checked for null here; the
                            // collider that is actually started belongs to the effect.
                            if (colldierPro != null)
                            {
                                FightInfo Info = new FightInfo();
                                {
                                    Info._role = m_cSourceRole;
                                    Info._damage = m_lstHurtValue[i] * -1.0f;
                                    Info._fightType = (FightInfo.FightType)(this.m_sDamageType);
                                    Info.hurtBev = SkillHitID;
                                    Info.attackPoint = m_cSourceRole.GetPos();
                                    Info.screenShakeID = 1;
                                    Info.timeScaleID = 1;
                                    Info.skillID = ID;
                                    EffectBase ef = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                                    if (ef != null)
                                    {
                                        // Start receives the FightInfo and the HITFLY_TEST action,
                                        // so the effect's collider delivers both damage and
                                        // reaction; the camera shake uses an upward offset of 1.2
                                        // for 0.2 s.
                                        ef.ColliderProperty.Start(Info, (int)ACTION_INDEX.HITFLY_TEST);
                                        Player.Instance.m_cModCamera.ShakeCameraPosition(new Vector3(0.0f, 1.2f, 0.0f), 0.2f);
                                        m_lstIsHit[i] = true;
                                    }
                                }
                                // Leaves the window loop, so later windows are not checked on a
                                // frame in which window i is active.
                                break;
                            }

                        }
                        else if ((changeTime > m_lstEndTime[i]) && m_lstIsHit[i])
                        {
                            EffectBase ef = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                            if (ef != null)
                            {
                                ef.ColliderProperty.Stop();

                            }
                            m_lstIsHit[i] = false;

                        }

                    }

                    // The skill leaves SHOOT_MIDDLE once m_fContiueTime seconds have passed,
                    // whether or not a window is still open.
                    if (GameTime.time - m_fCreateTime > m_fContiueTime)
                    {
                        base.m_sUpdateStatus++;
                    }


                }

                break;
            case SKILL_STATUS_SHOOT_END:
                {
                    base.m_sUpdateStatus++;
                }

                break;
            case SKILL_STATUS_END:
                {

                    // Returning false reports the skill as finished.
                    return false;
                }
            default:
                break;
        }
        return true;

    }
}
