/*
 * Runs a staged skill through repeated Update calls. It first switches a camera area to one
 * feature, then plays a configured attack animation with timed hit windows, then plays a second
 * fixed animation with one fixed hit window, and finally switches the camera area to another
 * feature. Configuration comes from Read (binary), TextRead (editor table) or the copy constructor
 * used by Clone, and each of these keeps the three hit lists in step with m_iHitCount. Init resets
 * the per-cast state before each use. Hits are dealt by starting and stopping the collider of the
 * effect instance whose id is held in m_iNowEffectId, and Destory also stops that collider on
 * teardown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class SkillUpdateEYZJ : CSkillBase
{
    /// <summary>
    /// Stage values for m_sUpdateStatus. Update moves through them with ++, so their numeric order
    /// is the order in which the stages run.
    /// </summary>
    const short SKILL_STATUS_NONE = 0;
    const short SKILL_STATUS_BEGIN = 1;
    const short SKILL_STATUS_SHOOT_BEGIN = 2;     // 开始动作
    const short SKILL_STATUS_SHOOT_MIDDLE = 3;    // 中间动作
    const short SKILL_STATUS_SHOOT_BEGIN_TWO = 4; //开始动作2
    const short SKILL_STATUS_SHOOT_MIDDLE_TWO = 5; //中间主动作2
    const short SKILL_STATUS_SHOOT_END = 6;       // 结束动作
    const short SKILL_STATUS_END = 7;
    /// <summary>
    /// 技能数据
    /// </summary>
    int m_iAnimation;
    float m_fAnimationSpeed;
    /// <summary>
    /// Effect spawned once at the caster's position when the first animation starts; 0 skips it.
    /// </summary>
    int m_iReadyEffectId;
    /// <summary>
    /// Main effect of the first stage, whose instance collider carries the hits; 0 means it is
    /// never spawned.
    /// </summary>
    int m_iEffectId;
    /// <summary>
    /// Seconds after the first animation starts before the main effect is spawned.
    /// </summary>
    float m_fEffBreakTime;
    string m_strEffectPart;

    /// <summary>
    /// When true, the camera shakes once; Update clears this field after shaking.
    /// </summary>
    bool m_bIsShakeCamera;
    Vector3 m_vecSCPosition;
    float m_fSCTime;
    /// <summary>
    /// Delay in seconds before the camera shake, measured from the start of whichever animation
    /// stage is running.
    /// </summary>
    float m_fBreakTime;

    int m_iHitAnimation;
    /// <summary>
    /// Number of hit windows. m_lstHitTime, m_lstEndTime and m_lstHurtValue each hold exactly this
    /// many entries and are indexed together.
    /// </summary>
    int m_iHitCount;
    /// <summary>
    /// A window opens when elapsed time is at least its hit time and closes once elapsed time
    /// passes its end time; both are seconds from the first animation's start.
    /// </summary>
    List<float> m_lstHitTime = new List<float>();
    List<float> m_lstEndTime = new List<float>();
    /// <summary>
    /// Stored as positive amounts; Update negates them into FightInfo._damage.
    /// </summary>
    List<float> m_lstHurtValue = new List<float>();
    /// <summary>
    /// Per-cast flag for each window, set when its collider is started, so Stop is called only for
    /// windows that actually opened.
    /// </summary>
    List<bool> m_lstIsHit = new List<bool>();

    /// <summary>
    /// Camera area looked up at the start; m_iFaetureId is applied to it when the skill begins and
    /// m_iInitalId when it ends.
    /// </summary>
    int m_iAreaId;
    int m_iFaetureId;
    int m_iInitalId;

    /// <summary>
    /// Id of the effect instance whose collider currently deals the hits; the second stage replaces
    /// it with its own effect.
    /// </summary>
    int m_iNowEffectId;
    /// <summary>
    /// Keeps the main effect from being spawned more than once per cast.
    /// </summary>
    bool m_bIsEffect;
    /// <summary>
    /// Base time for the shake delay, reset together with m_fCreateTime at each animation stage.
    /// </summary>
    float m_fSCCreateTime;

    /// <summary>
    /// Kept from the begin stage so the end stage restores the same area; null if the lookup
    /// failed.
    /// </summary>
    FightCameraArea fca;

    /// <summary>
    /// 构造函数
    /// </summary>
    public SkillUpdateEYZJ()
    {
        m_sTargetType = (short)TARGET_TYPE.TT_SINGLE;
        m_sRangeType = (short)RANGE_TYPE.RT_SALVO;
        m_sStopAnimateState = (short)StopAnimateState.eSAS_Never;
    }
    /// <summary>
    /// Copies configuration for Clone. The hit lists are rebuilt from the source's first
    /// m_iHitCount entries, so each copy owns its own lists. Per-cast state (m_lstIsHit,
    /// m_iNowEffectId, fca) is not copied; Init sets the first two.
    /// </summary>
    public SkillUpdateEYZJ(SkillUpdateEYZJ suec)
        : base(suec)
    {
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
        for (int i = 0; i < m_iHitCount; i++)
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
    /// Gathers the resources to load: the base list, then the ready effect, the main effect and the
    /// fixed effect 554 spawned by the second stage. Lookups that return null are skipped.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> lstRes = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            lstRes.AddRange(base.GetRes());
        }
        KeyValuePair<string, Type>[] arrPair1 = UtilityRoleResource.GetEffectResPath(m_iReadyEffectId);
        if (arrPair1 != null)
        {
            lstRes.AddRange(arrPair1);
        }
        KeyValuePair<string, Type>[] arrPair2 = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (arrPair2 != null)
        {
            lstRes.AddRange(arrPair2);
        }
        KeyValuePair<string, Type>[] arrPair3 = UtilityRoleResource.GetEffectResPath(554);
        if (arrPair3 != null)
        {
            lstRes.AddRange(arrPair3);
        }
        return lstRes.ToArray();
    }
    // override method
    public override CSkillBase Clone()
    {
        SkillUpdateEYZJ evFireChase = new SkillUpdateEYZJ(this);
        return evFireChase;
    }

    /// <summary>
    /// Resets per-cast state. It must run before Update, because the first animation stage indexes
    /// m_lstIsHit up to m_iHitCount - 1.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_iNowEffectId = 0;
        m_bIsEffect = false;
        m_fSCCreateTime = 0;
        m_lstIsHit.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstIsHit.Add(false);
        }
    }
    /// <summary>
    /// Field order must match Read exactly. After the count, the hit lists are written as
    /// interleaved triples of hit time, end time and damage.
    /// </summary>
    public override void Write(CSerializer cs)
    {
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
    /// Mirrors Write. The hit count read here decides how many triples follow, and the lists are
    /// cleared first so repeated reads do not append.
    /// </summary>
    public override void Read(CSerializer cs)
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

        m_iHitAnimation = cs.ReadInt32();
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
    //texgtRead()方法为技能编辑器使用读表用的
    public override void TextRead(List<string> infoList, ref int index)
    {
        // Takes infoList entries in the same field order as Read and advances the caller's index
        // by one per value. For example, with a hit count of 2 this consumes 23 entries after the
        // base's: six effect fields, one shake flag, three position parts, two timings, two hit
        // fields, six for the windows and three area ids. Convert.ToBoolean accepts only "True" or
        // "False" text and throws otherwise.
        base.TextRead(infoList, ref index);
        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_fAnimationSpeed = Convert.ToSingle(infoList[index++]);
        m_iReadyEffectId = Convert.ToInt32(infoList[index++]);
        m_iEffectId = Convert.ToInt32(infoList[index++]);
        m_fEffBreakTime = Convert.ToSingle(infoList[index++]);
        m_strEffectPart = infoList[index++];

        m_bIsShakeCamera = Convert.ToBoolean(infoList[index++]);
        float fPosx = Convert.ToSingle(infoList[index++]);
        float fPosy = Convert.ToSingle(infoList[index++]);
        float fPosz = Convert.ToSingle(infoList[index++]);
        m_vecSCPosition = new Vector3(fPosx, fPosy, fPosz);
        m_fSCTime = Convert.ToSingle(infoList[index++]);
        m_fBreakTime = Convert.ToSingle(infoList[index++]);

        m_iHitAnimation = Convert.ToInt32(infoList[index++]);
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
        m_iAreaId = Convert.ToInt32(infoList[index++]);
        m_iFaetureId = Convert.ToInt32(infoList[index++]);
        m_iInitalId = Convert.ToInt32(infoList[index++]);
    }
    // override method
    public override void Destory()
    { 
        // The caster's collider and the current part's effect collider are stopped on teardown so
        // that an open hit window of the current part does not stay active after the skill ends.
        ModColliderProperty modSourceColldiderProperty = (m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty);
        if (modSourceColldiderProperty != null)
        {
            modSourceColldiderProperty.Stop();
        }
        // m_iNowEffectId refers to whichever stage's effect was spawned last.
        EffectBase effBase = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
        if (effBase != null)
        {
            effBase.ColliderProperty.Stop();
        }
        base.Destory();
    }
    // override method
    public override bool Update()
    {
        // Returns false when the base stops the skill or when the END stage is reached; true keeps
        // the skill running for the next frame.
        if (base.Update() == false)
        {
            return false;
        }
        ModAnimation modSourceMoAnim = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                // Applies the start feature if the area exists; the stage advances either way.
                fca = BroadcastManager.Instance.GetArea(m_iAreaId);
                if (fca != null)
                {
                    fca.ApplyFeature(m_iFaetureId);
                }
                else
                {
                    Debug.LogWarning("*****can't find  Camera  AreaId");
                }
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                if (m_cTargetRole != null)
                {
                    // Uses the caster's own height in the look point, so the caster turns toward
                    // the target only in the horizontal plane.
                    m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                }
                modSourceMoAnim.PlayAnimation((ACTION_INDEX)m_iAnimation, m_fAnimationSpeed);
                if (m_iReadyEffectId != 0)
                {
                    SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iReadyEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                }
                // Both timers start here. The hit windows, the effect delay and the shake delay of
                // the next stage are all measured from this moment.
                m_fCreateTime = GameTime.time;
                m_fSCCreateTime = GameTime.time;
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                // Each frame, every window is tested against the same elapsed time. The effect
                // spawn and the shake sit inside the loop, but their flags make each fire once;
                // with a hit count of 0 neither happens in this stage.
                for (int i = 0; i < m_iHitCount; i++)
                {
                    if (GameTime.time - m_fCreateTime > m_fEffBreakTime && m_bIsEffect == false && m_iEffectId != 0)
                    {
                        m_bIsEffect = true;
                        CEffectData skillEff = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iEffectId);
                        if (m_iEffectId != 0)
                        {
                            // Type 2 binds the effect to the caster's transform; any other type
                            // places it at the caster's current position and rotation.
                            if (skillEff.Type == 2)
                            {
                                Transform parent = m_cSourceRole.GetTrans();
                                m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectBind(m_iEffectId, parent.gameObject);
                            }
                            else
                            {
                                m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                            }
                        }
                    }
                    //添加碰撞盒
                    ModColliderProperty modSourceColldiderProperty = (m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty);
                    float fdeltaTime = GameTime.time - m_fCreateTime;
                    // Example with hit time 0.5 and end time 0.8: at elapsed 0.6 the effect's
                    // collider is started and the flag is set, and Start repeats on every frame
                    // inside the window. On the first frame past 0.8 the collider is stopped once
                    // and the flag cleared. At exactly 0.8 neither branch runs.
                    if (fdeltaTime >= m_lstHitTime[i] && fdeltaTime < m_lstEndTime[i])
                    {
                        // The caster's collider module is only checked for presence; the hit
                        // itself goes through the effect's collider.
                        if (modSourceColldiderProperty != null)
                        {
                            FightInfo fightInfo = new FightInfo();
                            fightInfo._role = m_cSourceRole;
                            fightInfo._damage = m_lstHurtValue[i] * -1;
                            fightInfo._fightType = (FightInfo.FightType)m_sDamageType;
                            fightInfo.hurtBev = this.SkillHitID;
                            EffectBase effBase = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                            if (effBase != null)
                            {
                                // Windows with index 2 and above start the collider with 386, and
                                // the first two with 380.
                                if (i > 1)
                                {
                                    effBase.ColliderProperty.Start(fightInfo, 386);
                                }
                                else
                                {
                                    effBase.ColliderProperty.Start(fightInfo, 380);
                                }
                                // Set only when the effect was found, so a window whose effect was
                                // missing is never stopped later.
                                m_lstIsHit[i] = true;
                            }
                        }
                    }
                    else if (fdeltaTime > m_lstEndTime[i] && m_lstIsHit[i])
                    {
                        EffectBase effBase = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                        if (effBase != null)
                        {
                            effBase.ColliderProperty.Stop();
                        }
                        m_lstIsHit[i] = false;
                    }
                    if (GameTime.time - m_fSCCreateTime > m_fBreakTime && m_bIsShakeCamera == true)
                    {
                        m_bIsShakeCamera = false;
                        Player.Instance.m_cModCamera.ShakeCameraPosition(m_vecSCPosition, m_fSCTime);
                    }
                }
                // The stage ends when the configured animation stops playing, whether or not every
                // hit window has passed.
                if (!modSourceMoAnim.IsPlaying((ACTION_INDEX)m_iAnimation))
                {
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN_TWO:
                // Plays fixed animation 808 at default speed and spawns fixed effect 554 at the
                // caster. This replaces m_iNowEffectId, so later collider calls and Destory act on
                // this effect.
                modSourceMoAnim.PlayAnimation((ACTION_INDEX)808);
                m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(554, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                // Both timers restart, so the fixed window and the shake delay below count from
                // the start of the second animation.
                m_fCreateTime = GameTime.time;
                m_fSCCreateTime = GameTime.time;
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE_TWO:
                ModColliderProperty modSourceColldiderPropertyTwo = (m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty);
                float fdeltaTimeTwo = GameTime.time - m_fCreateTime;

                // A single fixed window runs from 1.6 to 1.8 seconds into the second stage, with
                // damage from the first entry of m_lstHurtValue. It therefore relies on at least
                // one hit window being configured.
                if (fdeltaTimeTwo >= 1.6f && fdeltaTimeTwo < 1.8f)
                {
                    if (modSourceColldiderPropertyTwo != null)
                    {
                        FightInfo fightInfo = new FightInfo();
                        fightInfo._role = m_cSourceRole;
                        fightInfo._damage =  m_lstHurtValue[0] * -1;
                        fightInfo._fightType = (FightInfo.FightType)m_sDamageType;
                        fightInfo.hurtBev = this.SkillHitID;
                        EffectBase effBase = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                        if (effBase != null)
                        {
                            effBase.ColliderProperty.Start(fightInfo, 380);
                        }
                    }
                }
                else if (fdeltaTimeTwo > 1.8f)
                {
                    EffectBase effBase = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                    if (effBase != null)
                    {
                        effBase.ColliderProperty.Stop();
                    }
                }
                // The flag is shared with the first stage, so the camera shakes here only if it
                // did not shake there.
                if (GameTime.time - m_fSCCreateTime > m_fBreakTime && m_bIsShakeCamera == true)
                {
                    m_bIsShakeCamera = false;
                    Player.Instance.m_cModCamera.ShakeCameraPosition(m_vecSCPosition, m_fSCTime);
                }
                // Advances once animation 808 stops playing.
                if (!modSourceMoAnim.IsPlaying((ACTION_INDEX)808))
                {
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                // Restores the camera area found at the start using m_iInitalId; the skill then
                // ends on the next Update.
                if (fca != null)
                {
                    fca.ApplyFeature(m_iInitalId);
                }
                else
                {
                    Debug.LogWarning("** FightCameraArea  is  Null**");
                }
                m_sUpdateStatus++;
                break;
            // Ending stage: returning false tells the caller the skill has finished.
            case SKILL_STATUS_END:
                return false;
        }
        return true;
    }
}
