/*
 * Runs a timed, multi-stage skill. After a cast animation starts, it fires two volleys of ten ray
 * effects in a ring around a random point near the caster. Each ray that hits drops a bomb effect,
 * which warns and then explodes, and each explosion's collider runs for 0.3 seconds with a
 * FightInfo built from the first hurt value. Configuration is loaded by Read or TextRead, saved by
 * Write in the same field order, and copied by the copy constructor that Clone uses. Update steps
 * m_sUpdateStatus forward one state at a time and times every stage from m_fSCCreateTime, while
 * the collision callbacks store bomb ids and timers into ten-slot arrays that Update polls; the
 * fields ending in D mirror the first volley for the second. At the end it restores the camera
 * area, removes itself from the skill manager and calls Destory, which stops the caster's collider
 * module and every bomb and explosion collider.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityUtility;

public class SkillUpdateYWBQD : CSkillBase
{
    // 技能状态
    const short SKILL_STATUS_NONE = 0;
    const short SKILL_STATUS_BEGIN = 1;
    const short SKILL_STATUS_SHOOT_BEGIN = 2;
    const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    const short SKILL_STATUS_SHOOT_MIDDLE_ONE = 4;
    const short SKILL_STATUS_SHOOT_MIDDLE_TWO = 5;
    const short SKILL_STATUS_SHOOT_MIDDLE_THREE = 6;
    const short SKILL_STATUS_SHOOT_MIDDLE_FOUR = 7;
    const short SKILL_STATUS_SHOOT_END = 8;
    const short SKILL_STATUS_END = 9;
    int m_iAnimation = 0;
    float m_fAnimationSpeed = 0f;
    int m_iEffectId;
    /// <summary>
    /// Delay after m_fSCCreateTime before SHOOT_MIDDLE spawns the first m_iEffectId effect at the
    /// caster.
    /// </summary>
    float m_fEffBreakTime;
    float m_fEffBreakTimeD;
    string m_strEffectPart;
    bool m_bIsShakeCamera;
    int m_iShakeId;
    float m_fSCTime;
    /// <summary>
    /// Delay after m_fSCCreateTime before the camera shake with m_iShakeId. The shake only happens
    /// if this delay has passed by the frame the first volley fires, because SHOOT_MIDDLE_TWO
    /// clears m_bIsShakeCamera.
    /// </summary>
    float m_fBreakTime;

    /// <summary>
    /// Camera area id; m_iFaetureId is applied to that area in BEGIN and m_iInitalId in SHOOT_END.
    /// </summary>
    int m_iAreaId;
    int m_iFaetureId;
    int m_iInitalId;

    /// <summary>
    /// Parallel lists with m_iHitCount entries each, stored as interleaved triples. Update only
    /// reads m_lstHurtValue[0], so at least one entry must exist before any bomb explodes.
    /// </summary>
    int m_iHitCount;
    List<float> m_lstHitTime = new List<float>();
    List<float> m_lstEndTime = new List<float>();
    List<float> m_lstHurtValue = new List<float>();

    /// <summary>
    /// Delays after m_fSCCreateTime before the first and second volley of ten rays are fired.
    /// </summary>
    float m_fBombBreakTime;
    float m_fBombBreakTimeD;
    /// <summary>
    /// m_iBombEffId is placed where a ray hits, m_iWarningEffId over a bomb whose countdown has
    /// begun, and m_iBoonEffId is the explosion whose collider is started with the FightInfo.
    /// </summary>
    int m_iBombEffId;
    int m_iWarningEffId;
    int m_iBoonEffId;
    /// <summary>
    /// Bone names used as the ray origin for the first and second volley respectively.
    /// </summary>
    string m_strShootEffectPart;
    string m_strShootEffectPartD;
    int m_iShootEffect;
    /// <summary>
    /// First-volley ray ids in spawn order; a ray's position in this list is the slot index its
    /// bomb uses in the m_lstEffectBoom* arrays.
    /// </summary>
    List<int> m_lstNowEffectId = new List<int>();
    List<Vector3> m_lisShootTarget = new List<Vector3>();
    List<Vector3> m_lisDir = new List<Vector3>();

    /// <summary>
    /// Cached in BEGIN so SHOOT_END can apply the closing feature to the same area.
    /// </summary>
    FightCameraArea fca;
    /// <summary>
    /// m_bEffOne turns on the per-frame first-volley bomb polling at the top of Update; m_bEff and
    /// m_bEffD make each volley fire only once.
    /// </summary>
    bool m_bEffOne = false;
    bool m_bEff = false;
    bool m_bEffD = false;
    /// <summary>
    /// Reference time taken when the animation starts in SHOOT_BEGIN; every later timed step
    /// compares GameTime.time against it.
    /// </summary>
    float m_fSCCreateTime;

    /// <summary>
    /// Ten-slot arrays, one slot per ray, allocated in BEGIN. Boomed marks the countdown as
    /// finished and Start that the warning has begun. Id and WarningId hold the bomb and warning
    /// effect ids, and Time is the slot's countdown start. BoomBoomId and BoomBoomTime hold the
    /// explosion effect and its spawn time, and BoomBoomed marks that the explosion collider was
    /// stopped.
    /// </summary>
    bool[] m_lstEffectBoomed;
    bool[] m_lstEffectBoomStart;
    int[] m_lstEffectBoomId;
    int[] m_lstEffectBoomWarningId;
    float[] m_lstEffectBoomTime;
    int[] m_lstEffectBoomBoomId;
    float[] m_lstEffectBoomBoomTime;
    bool[] m_lstEffectBoomBoomed;

    /// <summary>
    /// Second-volley copies of the ray, target, direction and slot state above, driven by
    /// SHOOT_MIDDLE_THREE, SHOOT_MIDDLE_FOUR and the D callbacks.
    /// </summary>
    List<int> m_lstNowEffectIdD = new List<int>();
    List<Vector3> m_lisShootTargetD = new List<Vector3>();
    List<Vector3> m_lisDirD = new List<Vector3>();
    float m_fSCCreateTimeD;

    bool[] m_lstEffectBoomedD;
    bool[] m_lstEffectBoomStartD;
    int[] m_lstEffectBoomIdD;
    int[] m_lstEffectBoomWarningIdD;
    float[] m_lstEffectBoomTimeD;
    int[] m_lstEffectBoomBoomIdD;
    float[] m_lstEffectBoomBoomTimeD;
    bool[] m_lstEffectBoomBoomedD;
    /// <summary>
    /// Created in SHOOT_BEGIN and polled in SHOOT_MIDDLE_THREE; the skill can't leave that state
    /// until its Update returns false.
    /// </summary>
    PlayRoleAnimationOnce m_AnimationOnce;

    /// <summary>
    /// Sets the target relation to enemies, the range check type and the stop animation state; all
    /// other settings come from Read or TextRead.
    /// </summary>
    public SkillUpdateYWBQD()
    {
        m_sTargetType = (short)eSkillRelation.SR_ENEMY;
        m_sRangeType = (short)eSkillCheckRange.SCR_SEAL;
        m_sStopAnimateState = (short)eRoleAnimationType.RAT_SKILL_1;

    }
    /// <summary>
    /// Copies only the configuration that Read and TextRead load. Runtime lists start empty, flags
    /// start false and the slot arrays stay null, so each clone begins a cast with its own state.
    /// </summary>
    public SkillUpdateYWBQD(SkillUpdateYWBQD subq)
        : base(subq)
    {
        m_iAnimation = subq.m_iAnimation;
        m_fAnimationSpeed = subq.m_fAnimationSpeed;
        m_iEffectId = subq.m_iEffectId;
        m_fEffBreakTime = subq.m_fEffBreakTime;
        m_fEffBreakTimeD = subq.m_fEffBreakTimeD;
        m_strEffectPart = subq.m_strEffectPart;
        m_bIsShakeCamera = subq.m_bIsShakeCamera;
        m_iShakeId = subq.m_iShakeId;
        m_fBreakTime = subq.m_fBreakTime;

        // subq's three hit lists must each hold at least m_iHitCount entries, or the indexing
        // below throws.
        m_iHitCount = subq.m_iHitCount;
        m_lstEndTime.Clear();
        m_lstHitTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(subq.m_lstHitTime[i]);
            m_lstEndTime.Add(subq.m_lstEndTime[i]);
            m_lstHurtValue.Add(subq.m_lstHurtValue[i]);
        }
        m_fBombBreakTime = subq.m_fBombBreakTime;
        m_fBombBreakTimeD = subq.m_fBombBreakTimeD;
        m_iBombEffId = subq.m_iBombEffId;
        m_iWarningEffId = subq.m_iWarningEffId;
        m_iBoonEffId = subq.m_iBoonEffId;
        m_strShootEffectPart = subq.m_strShootEffectPart;
        m_strShootEffectPartD = subq.m_strShootEffectPartD;
        m_iShootEffect = subq.m_iShootEffect;

        m_iAreaId = subq.m_iAreaId;
        m_iFaetureId = subq.m_iFaetureId;
        m_iInitalId = subq.m_iInitalId;
    }

    /// <summary>
    /// Collects resource paths for the base skill plus the cast, ray, warning, bomb and explosion
    /// effects, skipping any id whose GetEffectResPath result is null.
    /// </summary>
    public override System.Collections.Generic.KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> gameObjectList = new List<KeyValuePair<string, System.Type>>();

        if (base.GetRes() != null)
        {
            gameObjectList.AddRange(base.GetRes());
        }

        KeyValuePair<string, System.Type>[] effectRes = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (effectRes != null)
        {
            gameObjectList.AddRange(effectRes);
        }
        KeyValuePair<string, System.Type>[] shootEffRes = UtilityRoleResource.GetEffectResPath(m_iShootEffect);
        if (shootEffRes != null)
        {
            gameObjectList.AddRange(shootEffRes);
        }
        KeyValuePair<string, System.Type>[] warningEffRes = UtilityRoleResource.GetEffectResPath(m_iWarningEffId);
        if (warningEffRes != null)
        {
            gameObjectList.AddRange(warningEffRes);
        }
        KeyValuePair<string, System.Type>[] boomEffRes = UtilityRoleResource.GetEffectResPath(m_iBombEffId);
        if (boomEffRes != null)
        {
            gameObjectList.AddRange(boomEffRes);
        }
        KeyValuePair<string, System.Type>[] boomBoonEffRes = UtilityRoleResource.GetEffectResPath(m_iBoonEffId);
        if (boomBoonEffRes != null)
        {
            gameObjectList.AddRange(boomBoonEffRes);
        }

        return gameObjectList.ToArray();
    }

    /// <summary>
    /// Builds a new instance through the copy constructor, so the shake flag, volley flags and slot
    /// arrays a cast changes belong to that instance.
    /// </summary>
    public override CSkillBase Clone()
    {
        CSkillBase Instance = new SkillUpdateYWBQD(this);
        return Instance;
    }

    /// <summary>
    /// Clears the first-volley ray list and the three flags before a cast; m_fSCCreateTime is set
    /// again in SHOOT_BEGIN.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_fSCCreateTime = 0;
        m_lstNowEffectId.Clear();
        m_bEff = false;
        m_bEffD = false;
        m_bEffOne = false;
    }

    /// <summary>
    /// Field order must match Read and TextRead exactly; after the count, the hit lists are written
    /// as m_iHitCount triples of hit, end and hurt.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_fAnimationSpeed);
        cs.Write(m_iEffectId);
        cs.Write(m_fEffBreakTime);
        cs.Write(m_fEffBreakTimeD);
        cs.Write(m_strEffectPart);
        cs.Write(m_bIsShakeCamera);
        cs.Write(m_iShakeId);
        cs.Write(m_fBreakTime);
        cs.Write(m_iHitCount);
        for (int i = 0; i < m_iHitCount; i++)
        {
            cs.Write(m_lstHitTime[i]);
            cs.Write(m_lstEndTime[i]);
            cs.Write(m_lstHurtValue[i]);
        }
        cs.Write(m_fBombBreakTime);
        cs.Write(m_fBombBreakTimeD);
        cs.Write(m_iBombEffId);
        cs.Write(m_iWarningEffId);
        cs.Write(m_iBoonEffId);
        cs.Write(m_strShootEffectPart);
        cs.Write(m_strShootEffectPartD);
        cs.Write(m_iShootEffect);
        cs.Write(m_iAreaId);
        cs.Write(m_iFaetureId);
        cs.Write(m_iInitalId);
    }

    /// <summary>
    /// Reads the same fields in the same order Write wrote them, rebuilding the hit lists from the
    /// count that precedes them.
    /// </summary>
    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_fAnimationSpeed = cs.ReadFloat();
        m_iEffectId = cs.ReadInt32();
        m_fEffBreakTime = cs.ReadFloat();
        m_fEffBreakTimeD = cs.ReadFloat();
        m_strEffectPart = cs.ReadStr();
        m_bIsShakeCamera = cs.ReadBool();
        m_iShakeId = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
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
        m_fBombBreakTime = cs.ReadFloat();
        m_fBombBreakTimeD = cs.ReadFloat();
        m_iBombEffId = cs.ReadInt32();
        m_iWarningEffId = cs.ReadInt32();
        m_iBoonEffId = cs.ReadInt32();
        m_strShootEffectPart = cs.ReadStr();
        m_strShootEffectPartD = cs.ReadStr();
        m_iShootEffect = cs.ReadInt32();
        m_iAreaId = cs.ReadInt32();
        m_iFaetureId = cs.ReadInt32();
        m_iInitalId = cs.ReadInt32();
    }

    /// <summary>
    /// Parses the same field sequence as Read from string tokens and moves index past each one, so
    /// the caller can continue after this skill. For example, a hit count of 2 consumes six tokens:
    /// hit, end and hurt for entry 0, then the same for entry 1.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_fAnimationSpeed = System.Convert.ToSingle(infoList[index++]);
        m_iEffectId = System.Convert.ToInt32(infoList[index++]);
        m_fEffBreakTime = System.Convert.ToSingle(infoList[index++]);
        m_fEffBreakTimeD = System.Convert.ToSingle(infoList[index++]);
        m_strEffectPart = infoList[index++];
        // System.Convert.ToBoolean accepts only "True" or "False" text, ignoring case, and throws
        // FormatException for any other token.
        m_bIsShakeCamera = System.Convert.ToBoolean(infoList[index++]);
        m_iShakeId = System.Convert.ToInt32(infoList[index++]);
        m_fBreakTime = System.Convert.ToSingle(infoList[index++]);
        m_iHitCount = System.Convert.ToInt32(infoList[index++]);
        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(System.Convert.ToSingle(infoList[index++]));
            m_lstEndTime.Add(System.Convert.ToSingle(infoList[index++]));
            m_lstHurtValue.Add(System.Convert.ToSingle(infoList[index++]));
        }
        m_fBombBreakTime = System.Convert.ToSingle(infoList[index++]);
        m_fBombBreakTimeD = System.Convert.ToSingle(infoList[index++]);
        m_iBombEffId = System.Convert.ToInt32(infoList[index++]);
        m_iWarningEffId = System.Convert.ToInt32(infoList[index++]);
        m_iBoonEffId = System.Convert.ToInt32(infoList[index++]);
        m_strShootEffectPart = infoList[index++];
        m_strShootEffectPartD = infoList[index++];
        m_iShootEffect = System.Convert.ToInt32(infoList[index++]);
        m_iAreaId = System.Convert.ToInt32(infoList[index++]);
        m_iFaetureId = System.Convert.ToInt32(infoList[index++]);
        m_iInitalId = System.Convert.ToInt32(infoList[index++]);
    }

    /// <summary>
    /// Stops the caster's collider module, then the collider of every bomb and explosion in both
    /// volleys, before the base cleanup.
    /// </summary>
    public override void Destory()
    {
        //恢复武器碰撞
        ModColliderProperty mod_col = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if(mod_col != null)
        {
            mod_col.Stop();
        }
        // The null check skips the loop when BEGIN never ran; BEGIN allocates the first- and
        // second-volley arrays together, so the D arrays can be indexed with the same Index.
        for (int Index = 0; m_lstEffectBoomId != null && Index < m_lstEffectBoomId.Length; ++Index)
        {
            EffectBase Effect = EffectManager.GetInstance().GetEffectById(m_lstEffectBoomId[Index]);
            if (Effect != null)
            {
                Effect.ColliderProperty.Stop();
            }
            Effect = EffectManager.GetInstance().GetEffectById(m_lstEffectBoomIdD[Index]);
            if (Effect != null)
            {
                Effect.ColliderProperty.Stop();
            }
            Effect = EffectManager.GetInstance().GetEffectById(m_lstEffectBoomBoomId[Index]);
            if (Effect != null)
            {
                Effect.ColliderProperty.Stop();
            }
            Effect = EffectManager.GetInstance().GetEffectById(m_lstEffectBoomBoomIdD[Index]);
            if (Effect != null)
            {
                Effect.ColliderProperty.Stop();
            }
        }
        base.Destory();
    }

    /// <summary>
    /// Returns false when the base update fails, or when the END state can't find this skill in the
    /// manager's list; in every other case it returns true.
    /// </summary>
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        // First-volley bombs are polled here, outside the switch, so their countdowns keep running
        // while the switch moves on to the second volley.
        if (m_bEffOne)
        {
            // This polling only stops once every second-volley explosion is done, so the first
            // volley keeps being handled until the skill is ready to leave SHOOT_MIDDLE_FOUR.
            bool BoonedBool = true;
            for (int Index = 0; Index < m_lstEffectBoomBoomedD.Length; ++Index)
            {
                if (!m_lstEffectBoomBoomedD[Index])
                {
                    BoonedBool = false;
                }
            }
            if (BoonedBool)
            {
                m_bEffOne = false;
            }
            for (int Index = 0; Index < m_lstEffectBoomed.Length; ++Index)
            {
                if (!m_lstEffectBoomed[Index])
                {
                    // Five seconds after the slot time with no warning yet, the warning starts and
                    // the slot time restarts. For example, a bomb placed at t=10 that nothing
                    // triggers starts warning at t=15.
                    if (GameTime.time - m_lstEffectBoomTime[Index] >= 5 && !m_lstEffectBoomStart[Index])
                    {
                        EffectBase Effect = EffectManager.GetInstance().GetEffectById(m_lstEffectBoomId[Index]);
                        if (Effect != null)
                        {
                            m_lstEffectBoomStart[Index] = true;
                            m_lstEffectBoomTime[Index] = GameTime.time;
                            m_lstEffectBoomWarningId[Index] = EffectManager.GetInstance().AddEffectFixure(m_iWarningEffId, Effect.transform.position, Effect.transform.rotation);
                        }
                    }
                    // Explodes three seconds into the warning, or eight seconds after the slot
                    // time if the warning never started (for example, if the bomb effect wasn't
                    // found at the five-second check). Continuing the example: warning at t=15,
                    // explosion at t=18; a bomb triggered at t=12 explodes at t=15.
                    if (GameTime.time - m_lstEffectBoomTime[Index] >= 8 || (m_lstEffectBoomStart[Index] && GameTime.time - m_lstEffectBoomTime[Index] >= 3))
                    {
                        m_lstEffectBoomed[Index] = true;
                        EffectBase Effect = EffectManager.GetInstance().GetEffectById(m_lstEffectBoomId[Index]);
                        if (Effect != null)
                        {
                            Vector3 BoomPos = Effect.transform.position;
                            Quaternion BoomRot = Effect.transform.rotation;
                            // The explosion replaces the bomb at its position and rotation, its
                            // collider is started with a FightInfo from the caster, and the bomb
                            // and warning effects are then deleted.
                            m_lstEffectBoomBoomId[Index] = EffectManager.GetInstance().AddEffectFixure(m_iBoonEffId, BoomPos, BoomRot);
                            Effect = EffectManager.GetInstance().GetEffectById(m_lstEffectBoomBoomId[Index]);
                            FightInfo fi = new FightInfo();
                            // Negated first hurt value: a hurt value of 120 is passed as -120
                            // together with the HP attribute.
                            fi._damage = -1 * m_lstHurtValue[0];
                            fi._role = m_cSourceRole;
                            fi._fightType = (FightInfo.FightType)m_sDamageType;
                            // First-volley explosions use FLY; the second volley uses BACK.
                            fi.hurtBev = RoleHurtBevType.FLY;
                            Effect.ColliderProperty.Start(fi, (int)eRoleAttr.HP);
                            EffectManager.GetInstance().Delete(m_lstEffectBoomId[Index]);
                            EffectManager.GetInstance().Delete(m_lstEffectBoomWarningId[Index]);
                            m_lstEffectBoomBoomTime[Index] = GameTime.time;
                        }
                    }
                }
                else
                {
                    // Explosion colliders run for 0.3 seconds: continuing the example, the
                    // collider spawned at t=18 is stopped on the first frame at or after t=18.3.
                    if (GameTime.time - m_lstEffectBoomBoomTime[Index] >= 0.3f)
                    {
                        EffectBase Effect = EffectManager.GetInstance().GetEffectById(m_lstEffectBoomBoomId[Index]);
                        if (Effect != null)
                        {
                            m_lstEffectBoomBoomed[Index] = true;
                            Effect.ColliderProperty.Stop();
                        }
                    }
                }
            }
        }
        switch (m_sUpdateStatus)
        {
            // Applies the start feature to the camera area, then allocates both volleys' ten-slot
            // arrays; explosion ids start at -1, while the other ids and all times start at 0.
            case SKILL_STATUS_BEGIN:
                {
                    fca = BroadcastManager.Instance.GetArea(m_iAreaId);
                    if (fca != null)
                    {
                        fca.ApplyFeature(m_iFaetureId, null);
                    }
                    else
                    {
                        Debug.LogWarning("*****can't find  Camera  AreaId");
                    }
                    m_lstEffectBoomed = new bool[10] { false, false, false, false, false, false, false, false, false, false };
                    m_lstEffectBoomStart = new bool[10] { false, false, false, false, false, false, false, false, false, false };
                    m_lstEffectBoomBoomed = new bool[10] { false, false, false, false, false, false, false, false, false, false };
                    m_lstEffectBoomId = new int[10];
                    m_lstEffectBoomTime = new float[10];
                    m_lstEffectBoomWarningId = new int[10];
                    m_lstEffectBoomBoomId = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
                    m_lstEffectBoomBoomTime = new float[10];

                    m_lstEffectBoomedD = new bool[10] { false, false, false, false, false, false, false, false, false, false };
                    m_lstEffectBoomStartD = new bool[10] { false, false, false, false, false, false, false, false, false, false };
                    m_lstEffectBoomBoomedD = new bool[10] { false, false, false, false, false, false, false, false, false, false };
                    m_lstEffectBoomIdD = new int[10];
                    m_lstEffectBoomTimeD = new float[10];
                    m_lstEffectBoomWarningIdD = new int[10];
                    m_lstEffectBoomBoomIdD = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
                    m_lstEffectBoomBoomTimeD = new float[10];

                    m_sUpdateStatus++;
                }
                break;
            // Starts the cast animation once with a 0.2 fade and records m_fSCCreateTime, the base
            // for every later delay.
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    m_AnimationOnce = new PlayRoleAnimationOnce();
                    m_AnimationOnce.SetActor(m_cSourceRole);
                    m_AnimationOnce.ResetPlay = true;
                    m_AnimationOnce.FadeLength = 0.2f;
                    m_AnimationOnce.AniINdex = m_iAnimation;
                    // This first Update starts the animation; SHOOT_MIDDLE_THREE later uses the
                    // result of Update as its play check.
                    m_AnimationOnce.Update();
                    m_fCreateTime = GameTime.time;
                    m_fSCCreateTime = GameTime.time;
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    // Spawns the cast effect at the caster once m_fEffBreakTime has passed; with
                    // 0.5 it fires on the first frame more than 0.5 s after SHOOT_BEGIN.
                    if (GameTime.time - m_fSCCreateTime > m_fEffBreakTime)
                    {
                        EffectManager.GetInstance().AddEffectFixure(m_iEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                        m_fCreateTime = GameTime.time;
                        m_sUpdateStatus++;
                    }
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE_ONE:
                {
                    // Fires the first volley once m_fBombBreakTime has passed; m_bEff stops it
                    // from firing twice, and the state advances on the same frame.
                    if (GameTime.time - m_fSCCreateTime > m_fBombBreakTime && !m_bEff)
                    {
                        m_bEff = true;
                        m_lstNowEffectId.Clear();
                        // The ring centre is a random position from the caster's position with
                        // radius argument 2 (3 for the second volley). The ten targets use radius
                        // 5 and angle 36 * Index, giving 0, 36, …, 324.
                        Vector3 t_srcVec = NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), 2, m_cSourceRole);
                        for (int Index = 0; Index < 10; ++Index)
                        {
                            // Each slot's timer starts at launch, so a slot whose ray never hits
                            // still reaches the eight-second limit; a hit restarts it in
                            // EffCollisionEnter.
                            m_lstEffectBoomTime[Index] = GameTime.time;
                            m_lisShootTarget.Add(NS_RoleBaseFun.RoleBaseFun.GetPosOnSameAngleInRadius(t_srcVec, 5, 36 * Index));
                            CEffectData eData = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iShootEffect);
                            if (eData != null)
                            {
                                // Rays are only created when the shoot effect's table entry is of
                                // two-point type; each ray starts at the bone position and faces
                                // its target.
                                if (eData.Type == (byte)CEffectData.EFFECT_TYPE.EFFECT_TYPE_TWO_POINTS)
                                {
                                    Vector3 bonePos = GetMeshPosByBone(m_cSourceRole, m_strShootEffectPart);
                                    m_lisDir.Add(m_lisShootTarget[Index] - bonePos);
                                    // m_lisDir[Index] relies on one direction having been added
                                    // for each earlier index.
                                    m_lstNowEffectId.Add(EffectManager.GetInstance().AddEffectRay(m_iShootEffect, bonePos, Quaternion.LookRotation(m_lisDir[Index]), Vector3.forward * 2));
                                }
                            }
                            // For every ray spawned so far, registers the hit callback and calls
                            // Physics.IgnoreCollision so Unity physics doesn't report contacts
                            // between the ray and the caster or the listed allies.
                            foreach (int val in m_lstNowEffectId)
                            {
                                Singleton<ActorManager>.GetInstance().GetObject(val).GetComponent<EffectRadial>().SetCallBackFun(EffCollisionEnter);
                                //忽略武器跟人物的碰撞
                                Collider effcollider = Singleton<ActorManager>.GetInstance().GetObject(val).GetComponent<Collider>();
                                Physics.IgnoreCollision(effcollider, m_cSourceRole.GetTrans().GetComponent<Collider>());

                                List<Role> az = SceneManager.RoleMan.GetAllyRole(m_cSourceRole);

                                // Ally colliders are ignored only when the caster's own collider
                                // exists and is enabled and its object is active; each ally must
                                // meet the same three conditions.
                                if (m_cSourceRole.GetTrans().GetComponent<Collider>() != null && m_cSourceRole.GetTrans().GetComponent<Collider>().enabled && m_cSourceRole.GetTrans().gameObject.activeSelf)
                                {
                                    foreach (var val1 in az)
                                    {
                                        Collider b = val1.GetTrans().GetComponent<Collider>();

                                        if (b != null && b.enabled && val1.GetTrans().gameObject.activeSelf)
                                            Physics.IgnoreCollision(effcollider, b);

                                    }
                                }
                            }
                        }

                        m_fCreateTime = GameTime.time;
                        m_sUpdateStatus++;
                    }
                    // The shake happens at most once because the flag is cleared here, and
                    // SHOOT_MIDDLE_TWO clears it too.
                    if (GameTime.time - m_fSCCreateTime > m_fBreakTime && m_bIsShakeCamera)
                    {
                        m_bIsShakeCamera = false;
                        ScreenShockController.GetInstance().Shock(m_iShakeId);
                    }
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE_TWO:
                {
                    // Enables first-volley bomb polling at the top of Update; from this frame on,
                    // the first-volley countdowns advance every frame.
                    m_bEffOne = true;
                    // Three seconds after the animation start, the cast effect is spawned again at
                    // the caster, independent of m_fBombBreakTime.
                    if (GameTime.time - m_fSCCreateTime > 3)
                    {
                        EffectManager.GetInstance().AddEffectFixure(m_iEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                        m_fCreateTime = GameTime.time;
                        m_bIsShakeCamera = false;
                        m_sUpdateStatus++;
                    }

                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE_THREE:
                {
                    // Same steps as the first volley, but with m_fBombBreakTimeD, the D bone, the
                    // D lists and EffCollisionEnterD; firing here doesn't advance the state.
                    if (GameTime.time - m_fSCCreateTime > m_fBombBreakTimeD && !m_bEffD)
                    {
                        m_bEffD = true;
                        m_lstNowEffectIdD.Clear();
                        Vector3 t_srcVec = NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), 3, m_cSourceRole);
                        for (int Index = 0; Index < 10; ++Index)
                        {
                            m_lstEffectBoomTimeD[Index] = GameTime.time;
                            m_lisShootTargetD.Add(NS_RoleBaseFun.RoleBaseFun.GetPosOnSameAngleInRadius(t_srcVec, 5, 36 * Index));
                            CEffectData eData = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iShootEffect);
                            if (eData != null)
                            {
                                if (eData.Type == (byte)CEffectData.EFFECT_TYPE.EFFECT_TYPE_TWO_POINTS)
                                {
                                    Vector3 bonePos = GetMeshPosByBone(m_cSourceRole, m_strShootEffectPartD);
                                    m_lisDirD.Add(m_lisShootTargetD[Index] - bonePos);
                                    m_lstNowEffectIdD.Add(EffectManager.GetInstance().AddEffectRay(m_iShootEffect, bonePos, Quaternion.LookRotation(m_lisDirD[Index]), Vector3.forward * 2));
                                }
                            }
                            foreach (int val in m_lstNowEffectIdD)
                            {
                                Singleton<ActorManager>.GetInstance().GetObject(val).GetComponent<EffectRadial>().SetCallBackFun(EffCollisionEnterD);

                                //忽略武器跟人物的碰撞
                                Collider effcollider = Singleton<ActorManager>.GetInstance().GetObject(val).GetComponent<Collider>();
                                Physics.IgnoreCollision(effcollider, m_cSourceRole.GetTrans().GetComponent<Collider>());

                                List<Role> az = SceneManager.RoleMan.GetAllyRole(m_cSourceRole);

                                if (m_cSourceRole.GetTrans().GetComponent<Collider>() != null && m_cSourceRole.GetTrans().GetComponent<Collider>().enabled && m_cSourceRole.GetTrans().gameObject.activeSelf)
                                {
                                    foreach (var val1 in az)
                                    {
                                        Collider b = val1.GetTrans().GetComponent<Collider>();

                                        if (b != null && b.enabled && val1.GetTrans().gameObject.activeSelf)
                                            Physics.IgnoreCollision(effcollider, b);

                                    }
                                }
                            }

                        }
                    }
                    if (GameTime.time - m_fSCCreateTime > m_fBreakTime && m_bIsShakeCamera)
                    {
                        m_bIsShakeCamera = false;
                        ScreenShockController.GetInstance().Shock(m_iShakeId);
                    }
                    // The state advances when the one-shot animation stops reporting that it is
                    // playing and the second volley has been fired.
                    if (!m_AnimationOnce.Update() && m_bEffD)
                    {
                        //开始检测爆射状态
                        m_sUpdateStatus++;
                    }

                }
                break;
            // Polls the second-volley slots with the same timings as the first volley: warning at
            // 5 s, explosion at 3 s into the warning or at 8 s, and the collider stopped after 0.3
            // s.
            case SKILL_STATUS_SHOOT_MIDDLE_FOUR:
                {
                    // The skill moves on only once all ten second-volley slots have finished. A
                    // slot whose bomb never landed counts as finished once its timer runs out.
                    bool BoonedBool = true;
                    for (int Index = 0; Index < m_lstEffectBoomBoomedD.Length; ++Index)
                    {
                        if (!m_lstEffectBoomBoomedD[Index])
                        {
                            BoonedBool = false;
                        }
                    }
                    // The check uses flags set on earlier frames, so the state advances on the
                    // frame after the last slot finishes.
                    if (BoonedBool)
                    {
                        m_fCreateTime = GameTime.time;
                        m_sUpdateStatus++;
                    }
                    for (int Index = 0; Index < m_lstEffectBoomedD.Length; ++Index)
                    {
                        if (!m_lstEffectBoomedD[Index])
                        {
                            if (GameTime.time - m_lstEffectBoomTimeD[Index] >= 5 && !m_lstEffectBoomStartD[Index])
                            {
                                EffectBase Effect = EffectManager.GetInstance().GetEffectById(m_lstEffectBoomIdD[Index]);
                                if (Effect != null)
                                {
                                    m_lstEffectBoomStartD[Index] = true;
                                    m_lstEffectBoomTimeD[Index] = GameTime.time;
                                    m_lstEffectBoomWarningIdD[Index] = EffectManager.GetInstance().AddEffectFixure(m_iWarningEffId, Effect.transform.position, Effect.transform.rotation);
                                }
                            }
                            if (GameTime.time - m_lstEffectBoomTimeD[Index] >= 8 || (m_lstEffectBoomStartD[Index] && GameTime.time - m_lstEffectBoomTimeD[Index] >= 3))
                            {
                                m_lstEffectBoomedD[Index] = true;
                                EffectBase Effect = EffectManager.GetInstance().GetEffectById(m_lstEffectBoomIdD[Index]);
                                if (Effect != null)
                                {
                                    Vector3 BoomPos = Effect.transform.position;
                                    Quaternion BoomRot = Effect.transform.rotation;
                                    m_lstEffectBoomBoomIdD[Index] = EffectManager.GetInstance().AddEffectFixure(m_iBoonEffId, BoomPos, BoomRot);
                                    Effect = EffectManager.GetInstance().GetEffectById(m_lstEffectBoomBoomIdD[Index]);
                                    FightInfo fi = new FightInfo();
                                    fi._damage = -1 * m_lstHurtValue[0];
                                    fi._role = m_cSourceRole;
                                    fi._fightType = (FightInfo.FightType)m_sDamageType;
                                    // Second-volley explosions use BACK instead of FLY.
                                    fi.hurtBev = RoleHurtBevType.BACK;
                                    Effect.ColliderProperty.Start(fi, (int)eRoleAttr.HP);
                                    EffectManager.GetInstance().Delete(m_lstEffectBoomIdD[Index]);
                                    EffectManager.GetInstance().Delete(m_lstEffectBoomWarningIdD[Index]);
                                    m_lstEffectBoomBoomTimeD[Index] = GameTime.time;

                                }
                                else
                                {
                                    m_lstEffectBoomBoomedD[Index] = true;
                                }
                            }
                        }
                        else
                        {
                            // With the example timings, an explosion spawned at t=18 has its
                            // collider stopped and its slot marked done on the first frame at or
                            // after t=18.3.
                            if (m_lstEffectBoomedD[Index] && GameTime.time - m_lstEffectBoomBoomTimeD[Index] >= 0.3f)
                            {
                                EffectBase Effect = EffectManager.GetInstance().GetEffectById(m_lstEffectBoomBoomIdD[Index]);
                                if (Effect != null)
                                {
                                    m_lstEffectBoomBoomedD[Index] = true;
                                    Effect.ColliderProperty.Stop();
                                }
                            }
                        }
                    }
                }
                break;
            // Applies m_iInitalId to the camera area cached in BEGIN, or logs a warning if BEGIN
            // found no area.
            case SKILL_STATUS_SHOOT_END:
                {
                    if (fca != null)
                    {
                        fca.ApplyFeature(m_iInitalId, null);
                    }
                    else
                    {
                        Debug.LogWarning("** FightCameraArea  is  Null**");
                    }
                    m_sUpdateStatus++;
                }
                break;
            // Removes this instance from the manager's skill list and destroys it. Returning right
            // after Remove matters: continuing a foreach over a List that was changed during
            // enumeration would throw InvalidOperationException.
            case SKILL_STATUS_END:
                {
                    foreach (CSkillBase skill in CSkillManager.Instance.m_lstSkill)
                    {
                        if (skill == this)
                        {
                            CSkillManager.Instance.m_lstSkill.Remove(this);
                            Destory();
                            return true;
                        }
                    }
                    // Reached only when this skill isn't in the list; Update then keeps returning
                    // false on each frame in this state.
                    return false;
                }
        }
        return true;
    }
    /// <summary>
    /// Hit callback for first-volley rays: replaces the ray with a bomb effect at the contact point
    /// and restarts that slot's timer.
    /// </summary>
    void EffCollisionEnter(int id, GameObject go, ContactPoint[] contactPoints)
    {
        // The slot is the ray's position in m_lstNowEffectId; an id that isn't in the list falls
        // back to slot 0.
        int t_index = 0;
        for (int Index = 0; Index < m_lstNowEffectId.Count; ++Index)
        {
            if (id == m_lstNowEffectId[Index])
            {
                t_index = Index;
                break;
            }
        }
        // Uses only x and z of the first contact point with the caster's height, so the bomb sits
        // level with the caster; contactPoints must not be empty.
        int t_tempId = EffectManager.GetInstance().AddEffectFixure(m_iBombEffId, new Vector3(contactPoints[0].point.x, m_cSourceRole.GetPos().y, contactPoints[0].point.z), Quaternion.identity);
        m_lstEffectBoomId[t_index] = t_tempId;
        m_lstEffectBoomTime[t_index] = GameTime.time;
        EffectBase t_Base = EffectManager.GetInstance().GetEffectById(t_tempId);
        // The bomb's collider starts without a FightInfo; when it invokes EffectCallBack, that
        // slot's warning starts early.
        t_Base.ColliderProperty.SetCallBack(EffectCallBack);
        t_Base.ColliderProperty.Start(null, 0);
        EffectManager.GetInstance().Delete(id);
    }

    /// <summary>
    /// Called with the bomb's effect id in arg (arg1 isn't read). It finds the matching slot and,
    /// if the warning hasn't started, starts it now, so Update explodes that bomb three seconds
    /// later.
    /// </summary>
    void EffectCallBack(object arg, object arg1)
    {
        int id = (int)arg;
        EffectBase EF = EffectManager.GetInstance().GetEffectById(id);

        int Index = 0;
        for (int i = 0; i < m_lstEffectBoomId.Length; ++i)
        {
            if (id == m_lstEffectBoomId[i])
            {
                // A slot whose warning already began, whether from the five-second timer or an
                // earlier callback, is left alone so its timer isn't pushed back.
                if (!m_lstEffectBoomStart[i])
                {
                    m_lstEffectBoomStart[i] = true;
                    m_lstEffectBoomTime[i] = GameTime.time;
                    Index = i;
                    m_lstEffectBoomWarningId[Index] = EffectManager.GetInstance().AddEffectFixure(m_iWarningEffId, EF.transform.position, EF.transform.rotation);
                }
                break;
            }
        }
    }
    /// <summary>
    /// Second-volley version of EffCollisionEnter: stores the bomb in the D arrays and attaches
    /// EffectCallBackD.
    /// </summary>
    void EffCollisionEnterD(int id, GameObject go, ContactPoint[] contactPoints)
    {
        int t_index = 0;
        for (int Index = 0; Index < m_lstNowEffectIdD.Count; ++Index)
        {
            if (id == m_lstNowEffectIdD[Index])
            {
                t_index = Index;
                break;
            }
        }
        int t_tempId = EffectManager.GetInstance().AddEffectFixure(m_iBombEffId, new Vector3(contactPoints[0].point.x, m_cSourceRole.GetPos().y, contactPoints[0].point.z), Quaternion.identity);
        m_lstEffectBoomIdD[t_index] = t_tempId;
        m_lstEffectBoomTimeD[t_index] = GameTime.time;
        EffectBase t_Base = EffectManager.GetInstance().GetEffectById(t_tempId);
        t_Base.ColliderProperty.SetCallBack(EffectCallBackD);
        t_Base.ColliderProperty.Start(null, 0);
        EffectManager.GetInstance().Delete(id);
    }

    /// <summary>
    /// Second-volley version of EffectCallBack, working on the D slot arrays.
    /// </summary>
    void EffectCallBackD(object arg, object arg1)
    {
        int id = (int)arg;
        EffectBase EF = EffectManager.GetInstance().GetEffectById(id);

        int Index = 0;
        for (int i = 0; i < m_lstEffectBoomIdD.Length; ++i)
        {
            if (id == m_lstEffectBoomIdD[i])
            {
                if (!m_lstEffectBoomStartD[i])
                {
                    m_lstEffectBoomStartD[i] = true;
                    m_lstEffectBoomTimeD[i] = GameTime.time;
                    Index = i;
                    m_lstEffectBoomWarningIdD[Index] = EffectManager.GetInstance().AddEffectFixure(m_iWarningEffId, EF.transform.position, EF.transform.rotation);
                }
                break;
            }
        }
    }

}
