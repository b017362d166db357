/*
 * Runs a skill as a per-frame state machine: Update moves m_sUpdateStatus from BEGIN to END, one
 * step per call except where a timer or a stop flag holds it. The skill moves the caster to a
 * configured point, switches a camera area feature and builds three sets of points around the
 * caster. It spawns a fixed effect at six points of each set, then 0.7 s later the ready effect at
 * the same 18 points. During SHOOT_MIDDLE those 18 effects orbit the caster, and their colliders
 * report player contacts to EffectCallBack; Update turns each contact into one-second damage ticks
 * and, after 8 s, a knockback through HitFly. Init must run before each cast, because BEGIN and
 * SHOOT_MIDDLE append to the per-cast lists, and Destory stops any colliders still running.
 */
using System.Collections.Generic;
using UnityEngine;
using NS_RoleBaseFun;
using UnityUtility;

/// <summary>
/// Configuration fields up to m_iInitalId come from Read or TextRead and are copied by Clone; the
/// lists and flags declared after Destory hold runtime state for one cast and are reset in Init.
/// </summary>
public class SkillUpdateLFYHLFB : CSkillBase
{
    private const short SKILL_VALUE_COUNT = 1;                      //技能参数数量

    private const short SKILL_STATUS_NONE = 0;                      //当前状态:无技能，可使用 
    private const short SKILL_STATUS_BEGIN = 1;                     //当前状态:开始技能，释放技能前置动作
    private const short SKILL_STATUS_BEGIN_END = 2;                 //当前状态:释放技能前置动作完毕
    private const short SKILL_STATUS_SHOOT_BEGIN = 3;               //当前状态:释放技能开始
    private const short SKILL_STATUS_SHOOT_MIDDLE = 4;              //当前状态:释放技能特效
    private const short SKILL_STATUS_SHOOT_MIDDLE_END = 5;          //当前状态:释放技能动作
    private const short SKILL_STATUS_SHOOT_END = 6;                 //当前状态:技能结束
    private const short SKILL_STATUS_END = 7;                       //当前状态:技能结束

    /// <summary>
    /// Configuration fields. Read and TextRead fill them in this order, and Write writes them back
    /// in the same order.
    /// </summary>
    private int m_iAnimation;
    private int m_iReadyEffectId;
    /// <summary>
    /// Degrees per second that the spawned effects orbit the caster in SHOOT_MIDDLE; the sign is
    /// flipped for odd-indexed points.
    /// </summary>
    private float m_fAngleSpeed;
    /// <summary>
    /// Seconds that SHOOT_MIDDLE lasts, counted from the moment the ready effects are spawned.
    /// </summary>
    private float m_fContinueTime;
    /// <summary>
    /// Positive amount; it is negated into FightInfo._damage on each one-second tick while a player
    /// is in contact.
    /// </summary>
    private float m_fHurtValue;
    /// <summary>
    /// World position the caster is moved to at the start of the cast.
    /// </summary>
    private Vector3 m_vecPos;

    /// <summary>
    /// Camera area looked up in BEGIN; m_iFaetureId is applied to it then, and m_iInitalId is
    /// applied when the cast ends.
    /// </summary>
    private int m_iAreaId;
    private int m_iFaetureId;
    private int m_iInitalId;

    /// <summary>
    /// Aims at no target and uses the caster itself as its range, so the cast is placed by m_vecPos
    /// and the caster's position, not by a picked target.
    /// </summary>
    public SkillUpdateLFYHLFB()
    {
        this.m_sTargetType = (short)TARGET_TYPE.TT_NONE;
        this.m_sRangeType = (short)RANGE_TYPE.RT_SELF;
        this.m_sStopAnimateState = (short)SkillStopAnimateType.SKILL_STOP_ANIMATE_TYPE_USE_ATTACK_SPEED;
    }

    /// <summary>
    /// Copies only configuration; the runtime lists get fresh empty instances from their field
    /// initializers, so a clone never shares per-cast state with its source.
    /// </summary>
    public SkillUpdateLFYHLFB(SkillUpdateLFYHLFB suhlfb)
        : base(suhlfb)
    {
        this.m_iAnimation = suhlfb.m_iAnimation;
        this.m_iReadyEffectId = suhlfb.m_iReadyEffectId;
        this.m_fAngleSpeed = suhlfb.m_fAngleSpeed;
        this.m_fContinueTime = suhlfb.m_fContinueTime;
        this.m_fHurtValue = suhlfb.m_fHurtValue;
        this.m_vecPos = suhlfb.m_vecPos;
        this.m_iAreaId = suhlfb.m_iAreaId;
        this.m_iFaetureId = suhlfb.m_iFaetureId;
        this.m_iInitalId = suhlfb.m_iInitalId;
    }

    /// <summary>
    /// Combines the base resources with the effect paths for m_iReadyEffectId and for the fixed
    /// effect 431 spawned in BEGIN_END. A null result from any source is skipped, so the returned
    /// array can be empty but not null.
    /// </summary>
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        List<System.Collections.Generic.KeyValuePair<string, System.Type>> list = new List<KeyValuePair<string, System.Type>>();
        if (null != base.GetRes())
        {
            list.AddRange(base.GetRes());
        }

        KeyValuePair<string, System.Type>[] effs = UtilityRoleResource.GetEffectResPath(m_iReadyEffectId);
        if (null != effs)
        {
            list.AddRange(effs);
        }

        KeyValuePair<string, System.Type>[] effectAdd = UtilityRoleResource.GetEffectResPath(431);
        if (null != effectAdd)
        {
            list.AddRange(effectAdd);
        }

        return list.ToArray();
    }

    public override CSkillBase Clone()
    {
        CSkillBase Ret = new SkillUpdateLFYHLFB(this);

        return Ret;
    }

    /// <summary>
    /// Resets all per-cast state. It must run before each cast, because BEGIN and SHOOT_MIDDLE
    /// append to these lists and later stages index them from 0.
    /// </summary>
    public override void Init(global::Role sourceRole, global::Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_lstFPos.Clear();
        m_lstBPos.Clear();
        m_lstPos.Clear();
        m_iFId.Clear();
        m_iBId.Clear();
        m_iId.Clear();
        lstFGo.Clear();
        lstBGo.Clear();
        lstGo.Clear();
        Fef.Clear();
        Bef.Clear();
        ef.Clear();
        // BossStopLoop is static on CSkillBase, so clearing it here affects every skill; setting
        // it to true while SHOOT_MIDDLE runs ends that state early.
        CSkillBase.BossStopLoop = false;
        m_bIsHit = false;
        m_bIsStart = false;
        m_bIsRestart = false;

    }

    /// <summary>
    /// The field order must match Read exactly, because the serializer stream carries no field
    /// names.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        cs.Write(this.m_iAnimation);
        cs.Write(this.m_iReadyEffectId);
        cs.Write(this.m_fAngleSpeed);
        cs.Write(this.m_fContinueTime);
        cs.Write(this.m_fHurtValue);
        cs.Write(this.m_vecPos);
        cs.Write(this.m_iAreaId);
        cs.Write(this.m_iFaetureId);
        cs.Write(this.m_iInitalId);
        


    }

    /// <summary>
    /// Reads in the same order that Write writes, with the base fields first in both.
    /// </summary>
    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        this.m_iAnimation = cs.ReadInt32();
        this.m_iReadyEffectId = cs.ReadInt32();
        this.m_fAngleSpeed = cs.ReadFloat();
        this.m_fContinueTime = cs.ReadFloat();
        this.m_fHurtValue = cs.ReadFloat();
        this.m_vecPos = cs.ReadVector3();
        this.m_iAreaId = cs.ReadInt32();
        this.m_iFaetureId = cs.ReadInt32();
        this.m_iInitalId = cs.ReadInt32();
    }

    /// <summary>
    /// Consumes eleven strings after the base fields: animation, ready effect id, angle speed,
    /// duration, hurt value, the x, y and z of m_vecPos, then the area, feature and initial ids.
    /// Convert.ToSingle parses using the current culture.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_iReadyEffectId = System.Convert.ToInt32(infoList[index++]);
        m_fAngleSpeed = System.Convert.ToSingle(infoList[index++]);
        m_fContinueTime = System.Convert.ToSingle(infoList[index++]);
        m_fHurtValue = System.Convert.ToSingle(infoList[index++]);
        float x = System.Convert.ToSingle(infoList[index++]);
        float y = System.Convert.ToSingle(infoList[index++]);
        float z = System.Convert.ToSingle(infoList[index++]);
        m_vecPos = new Vector3(x, y, z);

        this.m_iAreaId = System.Convert.ToInt32(infoList[index++]);
        this.m_iFaetureId = System.Convert.ToInt32(infoList[index++]);
        this.m_iInitalId = System.Convert.ToInt32(infoList[index++]);
        
    }

    /// <summary>
    /// Returns false when the base update fails or the END state is reached, which tells the caller
    /// the skill has finished; otherwise returns true.
    /// </summary>
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        switch (this.m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {
                    // fca is kept so that SHOOT_END can restore m_iInitalId on the same area; if
                    // the area is null here, both feature changes are skipped with a warning.
                    fca = BroadcastManager.Instance.GetArea(m_iAreaId);
                    if (fca != null)
                    {
                        fca.ApplyFeature(m_iFaetureId);
                    }
                    else
                    {
                        Debug.LogWarning("*****can't find  Camera  AreaId");
                    }
                    if (m_cTargetRole != null)
                    {
                        // Uses the caster's own y, so the caster turns only about the vertical
                        // axis toward the target.
                        m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                    }
                    // The turn happens before this move, so the facing toward the target is taken
                    // from the old position; the points below are generated from the new position.
                    m_cSourceRole.GetTrans().position = m_vecPos;
                    ModBuffProperty buff = m_cSourceRole.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty;
                    // Buff 229 stays on the caster until SHOOT_END removes it.
                    buff.AddBuff(229);
                    for (int i = 0; i < 7; i++)
                    {
                        // Each list gets one point per radius 2.6 + i * 2.8, which gives 2.6, 5.4
                        // … 19.4 for i = 0 to 6. Both angle arguments are set to 60, -60 or 180,
                        // so the three lists form three separate sets of points.
                        m_lstFPos.Add(RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), 2.6f + i * 2.8f, m_cSourceRole, 60.0f, 60.0f));
                        m_lstBPos.Add(RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), 2.6f + i * 2.8f, m_cSourceRole, -60.0f, -60.0f));
                        // m_lstPos is cleared in Init, so indices 0 to 5 hold this cast's
                        // positions.
                        m_lstPos.Add(RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), 2.6f + i * 2.8f, m_cSourceRole, 180.0f, 180.0f));
                    }
                    base.m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_BEGIN_END:
                {

                    // Only indices 0 to 5 of each list are used here and in every later stage. The
                    // ids returned for these 18 effects are not kept.
                    for (int i = 0; i < 6; i++)
                    {
                        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(431, m_lstFPos[i], Quaternion.identity);
                        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(431, m_lstBPos[i], Quaternion.identity);
                        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(431, m_lstPos[i], Quaternion.identity);
                    }

                    // Starts the 0.7 s wait that SHOOT_BEGIN checks.
                    m_fCreateTime = GameTime.time;
                    base.m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                {



                    // Stays in this state until more than 0.7 s has passed since BEGIN_END, then
                    // spawns the ready effect at the same 18 points.
                    if (GameTime.time - m_fCreateTime > 0.7f)
                    {
                        for (int i = 0; i < 6; i++)
                        {

                            // The three id lists are appended in lockstep, so their counts stay
                            // equal; Destory relies on this when it indexes all three using
                            // m_iFId.Count.
                            m_iFId.Add(SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iReadyEffectId, m_lstFPos[i], Quaternion.identity));
                            m_iBId.Add(SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iReadyEffectId, m_lstBPos[i], Quaternion.identity));
                            m_iId.Add(SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iReadyEffectId, m_lstPos[i], Quaternion.identity));

                        }

                        // Restarts m_fCreateTime so that m_fContinueTime in SHOOT_MIDDLE is
                        // measured from the spawn of the ready effects.
                        m_fCreateTime = GameTime.time;
                        base.m_sUpdateStatus++;

                    }
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    for (int i = 0; i < 6; i++)
                    {
                        // These lists are appended on every pass through SHOOT_MIDDLE, so index i
                        // keeps reading the object and effect resolved on the first pass after
                        // Init.
                        lstFGo.Add(Singleton<ActorManager>.GetInstance().GetObject(m_iFId[i]));
                        lstBGo.Add(Singleton<ActorManager>.GetInstance().GetObject(m_iBId[i]));
                        lstGo.Add(Singleton<ActorManager>.GetInstance().GetObject(m_iId[i]));

                        Fef.Add(SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iFId[i]));
                        Bef.Add(SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iBId[i]));
                        ef.Add(SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iId[i]));
                        // While m_bIsStart is false, the colliders are re-armed on every frame;
                        // after a knockback it stays true for 2 s, which pauses contact detection.
                        if (!m_bIsStart)
                        {
                            if (Fef[i] != null)
                            {
                                // Every collider reports to EffectCallBack. Start receives null
                                // here because damage is dealt from Update and HitFly, not through
                                // the collider.
                                Fef[i].ColliderProperty.SetCallBack(EffectCallBack);
                                Fef[i].ColliderProperty.Start(null);
                                Fef[i].ColliderProperty.DependOn();
                            }
                            if (Bef[i] != null)
                            {
                                Bef[i].ColliderProperty.SetCallBack(EffectCallBack);
                                Bef[i].ColliderProperty.Start(null);
                                Bef[i].ColliderProperty.DependOn();
                            }
                            if (ef[i] != null)
                            {
                                ef[i].ColliderProperty.SetCallBack(EffectCallBack);
                                ef[i].ColliderProperty.Start(null);
                                ef[i].ColliderProperty.DependOn();
                            }
                        }
                    }
                    for (int i = 0; i < 6; i++)
                    {

                        // Even indices turn by +m_fAngleSpeed * deltaTime degrees about the
                        // vertical axis through the caster, and odd indices by the negative of
                        // that, so neighbouring points orbit in opposite directions. For example,
                        // at 90 degrees per second and a 0.02 s frame, each point moves 1.8
                        // degrees.
                        if (i % 2 != 0)
                        {
                            lstFGo[i].transform.RotateAround(m_cSourceRole.GetPos(), Vector3.up, -1.0f * m_fAngleSpeed * Time.deltaTime);
                            lstBGo[i].transform.RotateAround(m_cSourceRole.GetPos(), Vector3.up, -1.0f * m_fAngleSpeed * Time.deltaTime);
                            lstGo[i].transform.RotateAround(m_cSourceRole.GetPos(), Vector3.up, -1.0f * m_fAngleSpeed * Time.deltaTime);
                        }
                        else
                        {
                            lstFGo[i].transform.RotateAround(m_cSourceRole.GetPos(), Vector3.up, 1.0f * m_fAngleSpeed * Time.deltaTime);
                            lstBGo[i].transform.RotateAround(m_cSourceRole.GetPos(), Vector3.up, 1.0f * m_fAngleSpeed * Time.deltaTime);
                            lstGo[i].transform.RotateAround(m_cSourceRole.GetPos(), Vector3.up, 1.0f * m_fAngleSpeed * Time.deltaTime);
                        }

                    }
                    // EffectCallBack sets m_bIsHit; role is the last player it reported.
                    if (m_bIsHit)
                    {
                        // Damage ticks at most once per second. EffectCallBack also stamps
                        // m_fHitStartTime, so the first tick comes 1 s after the latest contact
                        // report.
                        if (GameTime.time - m_fHitStartTime >= 1.0f)
                        {
                            m_fHitStartTime = GameTime.time;
                            ModFight fighr = role.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;

                            FightInfo Info = new FightInfo();
                            {
                                Info._role = m_cSourceRole;
                                Info._damage = m_fHurtValue * -1.0f;
                                Info._fightType = (FightInfo.FightType)(this.m_sDamageType);
                                Info.hurtBev = 1;
                                Info.attackPoint = m_cSourceRole.GetPos();
                                Info.screenShakeID = 1;
                                Info.timeScaleID = 1;
                                Info.skillID = ID;
                            };
                            fighr.Hurt(Info, ACTION_INDEX.ACT_1014G);
                        }
                        // Each contact report restamps m_fTime, so this fires once more than 8 s
                        // has passed since the latest report. It stops all colliders, arms the 2 s
                        // pause and knocks the player back through HitFly.
                        if (GameTime.time - m_fTime > 8.0f)
                        {
                            m_bIsStart = true;
                            m_bIsRestart = true;
                            for (int i = 0; i < 6; i++)
                            {
                                Fef[i].ColliderProperty.Stop();
                                Bef[i].ColliderProperty.Stop();
                                ef[i].ColliderProperty.Stop();
                            }
                            m_bIsHit = false;
                            m_fTime = GameTime.time;
                            m_fRestartTime = GameTime.time;
                            HitFly();
                        }
                    }
                    // After the 2 s pause, m_bIsStart is cleared, so on the next frame the loop
                    // above restarts the colliders.
                    if (!m_bIsHit && m_bIsRestart)
                    {
                        if (GameTime.time - m_fRestartTime > 2.0f)
                        {
                            m_bIsStart = false;
                            m_bIsRestart = false;
                        }
                    }

                    // Both checks can fire in the same frame, which moves two states at once,
                    // straight to SHOOT_END. SHOOT_MIDDLE_END only advances, so nothing is lost.
                    if (GameTime.time - m_fCreateTime > m_fContinueTime)
                    {
                        base.m_sUpdateStatus++;
                    }

                    if (CSkillBase.BossStopLoop)
                    {
                        base.m_sUpdateStatus++;
                    }
                }

                break;
            case SKILL_STATUS_SHOOT_MIDDLE_END:
                {



                    base.m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                {
                    // Deletes the 18 ready effects using the ids stored in SHOOT_BEGIN.
                    for (int i = 0; i < 6; i++)
                    {
                        SingletonMono<EffectManager>.GetInstance().Delete(m_iFId[i]);
                        SingletonMono<EffectManager>.GetInstance().Delete(m_iBId[i]);
                        SingletonMono<EffectManager>.GetInstance().Delete(m_iId[i]);
                    }

                    // Removes buff 229 added in BEGIN, then puts the camera area back to
                    // m_iInitalId.
                    if (m_cSourceRole != null)
                    {
                        ModBuffProperty buff = m_cSourceRole.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty;
                        buff.DelBuff(229);
                    }
                    if (fca != null)
                    {
                        fca.ApplyFeature(m_iInitalId);
                    }
                    else
                    {
                        Debug.LogWarning("** FightCameraArea  is  Null**");
                    }
                    base.m_sUpdateStatus++;

                }

                break;
            case SKILL_STATUS_END:
                {
                    // Clears the object lists before reporting the end; the id and effect lists
                    // are left for Destory and the next Init.
                    lstFGo.Clear();
                    lstBGo.Clear();
                    lstGo.Clear();
                    return false;
                }
            default:
                break;
        }
        return true;
    }
    /// <summary>
    /// Stops the colliders of any ready effects that can still be found by id, so a cast that ends
    /// early stops reporting contacts. Ids that no longer resolve to an effect are skipped.
    /// </summary>
    public override void Destory()
    {
        for (int i = 0; i < m_iFId.Count; i++)
        {
            EffectBase fEffect = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iFId[i]);
            if (fEffect != null)
            {
                fEffect.ColliderProperty.Stop();
            }
            EffectBase bEffect = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iBId[i]);
            if (bEffect != null)
            {
                bEffect.ColliderProperty.Stop();
            }
            EffectBase effect = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iId[i]);
            if (effect != null)
            {
                effect.ColliderProperty.Stop();
            }
        }
        base.Destory();
    }

    /// <summary>
    /// Runtime state for one cast, cleared in Init. The F, B and unprefixed lists mirror each other
    /// index for index, one entry per point in the three sets built in BEGIN.
    /// </summary>
    private FightCameraArea fca;
    private List<Vector3> m_lstFPos = new List<Vector3>();
    private List<Vector3> m_lstBPos = new List<Vector3>();
    private List<Vector3> m_lstPos = new List<Vector3>();
    private List<int> m_iFId = new List<int>();
    private List<int> m_iBId = new List<int>();
    private List<int> m_iId = new List<int>();
    private List<GameObject> lstFGo = new List<GameObject>();
    private List<GameObject> lstBGo = new List<GameObject>();
    private List<GameObject> lstGo = new List<GameObject>();
    private List<EffectBase> Fef = new List<EffectBase>();
    private List<EffectBase> Bef = new List<EffectBase>();
    private List<EffectBase> ef = new List<EffectBase>();
    private int lstNumF = 0;
    private int lstNumB = 0;
    /// <summary>
    /// EffectCallBack stamps both times: m_fTime measures the 8 s window before HitFly, and
    /// m_fHitStartTime measures the one-second damage ticks.
    /// </summary>
    private float m_fTime = 0;
    private bool m_bIsHit = false;
    private Role role;
    private float m_fHitStartTime = 0;
    /// <summary>
    /// m_bIsStart blocks collider re-arming in SHOOT_MIDDLE; m_bIsRestart marks the 2 s pause,
    /// timed from m_fRestartTime.
    /// </summary>
    bool m_bIsStart = false;
    bool m_bIsRestart = false;
    float m_fRestartTime;
    /// <summary>
    /// Collider callback for all 18 ready effects. arg1 is taken as the touched Collider, and only
    /// roles of type RT_PLAYER count; each new player replaces any earlier one in role.
    /// </summary>
    void EffectCallBack(object arg, object arg1)
    {
        Collider collider = arg1 as Collider;


        Role hitRole = RoleBaseFun.GetRoleScriptFromGo(collider.gameObject);
        if (hitRole != null && hitRole._roleType == ROLE_TYPE.RT_PLAYER)
        {
            role = hitRole;
            m_bIsHit = true;
            m_fTime = GameTime.time;
            m_fHitStartTime = GameTime.time;
        }
    }
    /// <summary>
    /// Stops every collider again, then deals a fixed 500 damage, negated, with hurtBev 5 and the
    /// HITFLY_TEST action to the last player recorded by EffectCallBack. Unlike the tick damage, it
    /// sets no attackPoint or skillID.
    /// </summary>
    void HitFly()
    {
        for (int i = 0; i < 6; i++)
        {
            Fef[i].ColliderProperty.Stop();
            Bef[i].ColliderProperty.Stop();
            ef[i].ColliderProperty.Stop();
        }
        ModFight fighr = role.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;

        FightInfo Info = new FightInfo();
        {
            Info._role = m_cSourceRole;
            Info._damage = -500;
            Info._fightType = (FightInfo.FightType)(this.m_sDamageType);
            Info.screenShakeID = 1;
            Info.timeScaleID = 1;
            Info.hurtBev = 5;
        };
        fighr.Hurt(Info, ACTION_INDEX.HITFLY_TEST);
    }
}
