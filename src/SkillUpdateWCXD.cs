/*
 * Runs a multi-cast area strike through a frame-by-frame state machine in Update, casting once or
 * several times in a row. Read or TextRead load the configuration in the same order Write emits
 * it, the copy constructor carries it into clones, and Init clears per-cast flags and builds the
 * damage record. Each cast faces the target and picks one of two animations at random. It then
 * fires timed effects and a camera shake, and opens the spawned effect's collider, whose hits
 * reach HitEnter and are queued on m_harm. When the animation ends, the camera feature is restored
 * and the cast either repeats from the facing stage or finishes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class SkillUpdateWCXD : CSkillBase
{
    private const short SKILL_VALUE_COUNT = 1; //本技能参数的个数

    private const short SKILL_STATUS_NONE = 0; //起始状态
    private const short SKILL_STATUS_BEGIN = 1; //开始
    private const short SKILL_STATUS_BEGIN_END = 2; //转向动作播放完

    /// <summary>
    /// Stages 3 to 5 form one cast; stage 4 sends control back to stage 2 until the configured
    /// number of casts is reached.
    /// </summary>
    private const short SKILL_STATUS_SHOOT_BEGIN = 3; //第一波神翔神翔升天
    private const short SKILL_STATUS_SHOOT_MIDDLE = 4; //第一波神翔神翔到地
    private const short SKILL_STATUS_SHOOT_END = 5;//第一波神翔神翔动作播放完成

    private const short SKILL_STATUS_END = 6; //到达完成状态

    private int m_iAnimation;             //动作ID
    private float m_fPreBreakTime;        //预处理特效播放时间
    private int m_iPreEffID;              //预处理特效
    private float m_fBreakTime;           //破裂阵特效时间
    private int m_iEffID;                 //破裂阵特效
    private float m_fShakeTime;           //屏幕震动开始时间
    private bool m_bIsShakeCamera;        //是否震动屏幕
    private int m_iShake;                 //震动的类型
    private float m_fColTime;             //碰撞开始时间
    private float m_fHurtValue;         //受伤的生命血量
    private int m_iHitAnimation;          //播放的被击动画
    /// <summary>
    /// Compared with m_iCount each time a cast's animation finishes; when they are equal the skill
    /// stops repeating.
    /// </summary>
    private int m_iCou;           //技能播放的次数
    private int	m_iAreaId;        //照相机效果ID
    private int m_iFaetureId;     //相机区域的特征索引Id
    private int m_iInitalId;      //相机开始的特征值索引

    /// <summary>
    /// Receives hurtable objects from HitEnter. Its damage record is set in Init, and it is reset
    /// before each repeated cast.
    /// </summary>
    private HarmOnce m_harm = new HarmOnce();
    private FightCameraArea fca;
    /// <summary>
    /// This flag and m_bPreEff, m_bShake and m_bIsColl stop each timed event in stage 3 from firing
    /// more than once per cast; all four are cleared when a cast repeats.
    /// </summary>
    private bool m_bEff = false;
    private bool m_bPreEff = false;
    private bool m_bShake = false;
    /// <summary>
    /// Holds the id of the most recently spawned effect, so the main effect overwrites the
    /// pre-effect id; the collider is looked up through this id.
    /// </summary>
    private int m_iNowEffectId = 0;
    private PlayRoleAnimationOnce m_playAni = new PlayRoleAnimationOnce();
    private bool m_bIsColl = false;
    /// <summary>
    /// Number of casts finished so far. It can start at 1, which shortens a five-cast configuration
    /// to four casts.
    /// </summary>
    private int m_iCount = 0;
    /// <summary>
    /// Variant drawn each cast: 1 plays m_iAnimation and uses effect 642 as the pre-effect, 0 plays
    /// animation 802 with m_iPreEffID, and 1 also turns the main effect a further 90 degrees.
    /// </summary>
    private int m_iType = 0;
    /// <summary>
    /// Collider taken from the main effect's object; it stays assigned across repeated casts.
    /// </summary>
    private ColliderCheckObject m_collider;
    public SkillUpdateWCXD()
    {
        m_sTargetType = 4;
        m_sRangeType = 4;
        m_sStopAnimateState = 4;
    }

    /// <summary>
    /// Copies only configured values. Runtime fields keep their initializers and Init resets them,
    /// so a clone starts with fresh per-cast state.
    /// </summary>
    public SkillUpdateWCXD(SkillUpdateWCXD suc)
        : base(suc)
    {


        this.m_iAnimation = suc.m_iAnimation;
        this.m_fPreBreakTime = suc.m_fPreBreakTime;
        this.m_iPreEffID = suc.m_iPreEffID;
        this.m_fBreakTime = suc.m_fBreakTime;
        this.m_iEffID = suc.m_iEffID;
        this.m_fShakeTime = suc.m_fShakeTime;
        this.m_bIsShakeCamera = suc.m_bIsShakeCamera;
        this.m_iShake = suc.m_iShake;
        this.m_fColTime = suc.m_fColTime;
        this.m_fHurtValue = suc.m_fHurtValue;
        this.m_iHitAnimation = suc.m_iHitAnimation;
        this.m_iAreaId = suc.m_iAreaId;
        this.m_iFaetureId = suc.m_iFaetureId;
        this.m_iInitalId = suc.m_iInitalId;
        this.m_iCou = suc.m_iCou;
    }

    /// <summary>
    /// Lists base resources plus every effect this skill can spawn, so all of them can be loaded
    /// before use; null results are skipped.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> kList = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
            kList.AddRange(base.GetRes());

        KeyValuePair<string, Type>[] kRes = UtilityRoleResource.GetEffectResPath(m_iPreEffID);
        if (kRes != null)
            kList.AddRange(kRes);
        // Listed because the type-1 variant spawns effect 642 in place of m_iPreEffID.
        KeyValuePair<string, Type>[] kRes1 = UtilityRoleResource.GetEffectResPath(642);
        if (kRes1 != null)
            kList.AddRange(kRes1);
        KeyValuePair<string, Type>[] kRes2 = UtilityRoleResource.GetEffectResPath(m_iEffID);
        if (kRes2 != null)
            kList.AddRange(kRes2);
        return kList.ToArray();
    }

    public override CSkillBase Clone()
    {
        // Cloning goes through the copy constructor, so a new configured field must be added there
        // as well or clones lose it.
        SkillUpdateWCXD suc = new SkillUpdateWCXD(this);

        return suc;
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_bEff = false;
        m_bShake = false;
        m_bIsColl = false;
        m_bPreEff = false;
        m_iNowEffectId = 0;
        // Unity's integer Random.Range excludes the upper bound, giving 1..9; values 6 to 9 (4 of
        // 9 chances) start the count at 1. For example, with m_iCou 5 the skill then finishes
        // after 4 casts instead of 5.
        if (m_iCou == 5)
        {
            if (UnityEngine.Random.Range(1, 10) > 5)
            {
                m_iCount = 1;
            }
            else
            {
                m_iCount = 0;
            }
        }
        else
            m_iCount = 0;
        m_iType = 0;
        // The damage is negated, so a configured 100 becomes -100; the result is handed to m_harm
        // once per Init and reused for every cast.
        FightInfo Info = new FightInfo();
        Info._role = m_cSourceRole;
        Info._damage = m_fHurtValue * -1;
        Info.hurtBev = m_iHitAnimation;
        Info._fightType = (FightInfo.FightType)m_sDamageType;
        Info.hurtBev = m_iHitAnimation;
        m_harm.SetHarmInfo(Info);
        // A new player is created on each Init so that a reused skill instance does not carry
        // playback state from a previous use.
        m_playAni = new PlayRoleAnimationOnce();
        m_playAni.SetActor(sourceRole);
        m_playAni.ResetPlay = true;
    }

    public override void Write(CSerializer cs)
    {
        // Field order here must match Read exactly, because the stream has no field tags.
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_fPreBreakTime);
        cs.Write(m_iPreEffID);
        cs.Write(m_fBreakTime);
        cs.Write(m_iEffID);
        cs.Write(m_fShakeTime);
        cs.Write(m_bIsShakeCamera);
        cs.Write(m_iShake);
        cs.Write(m_fColTime);
        cs.Write(m_fHurtValue);
        cs.Write(m_iHitAnimation);
        cs.Write(m_iAreaId);
        cs.Write(m_iFaetureId);
        cs.Write(m_iInitalId);
        cs.Write(m_iCou);
    }

    public override void Read(CSerializer cs)
    {
        // Reads back the 15 fields in Write's order after the base fields.
        base.Read(cs);
        this.m_iAnimation = cs.ReadInt32();
        this.m_fPreBreakTime = cs.ReadFloat();
        this.m_iPreEffID = cs.ReadInt32();
        this.m_fBreakTime = cs.ReadFloat();
        this.m_iEffID = cs.ReadInt32();
        this.m_fShakeTime = cs.ReadFloat();
        this.m_bIsShakeCamera = cs.ReadBool();
        this.m_iShake = cs.ReadInt32();
        this.m_fColTime = cs.ReadFloat();
        this.m_fHurtValue = cs.ReadFloat();
        this.m_iHitAnimation = cs.ReadInt32();
        this.m_iAreaId = cs.ReadInt32();
        this.m_iFaetureId = cs.ReadInt32();
        this.m_iInitalId = cs.ReadInt32();
        this.m_iCou = cs.ReadInt32();
    }

    //--数据填写格式，按照填写顺序
    public override void TextRead(List<string> infoList, ref int index)
    {
        // Consumes 15 entries after the base ones and leaves index on the next unread entry for
        // whoever reads on; a malformed entry makes Convert throw.
        base.TextRead(infoList, ref index);
        this.m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        this.m_fPreBreakTime = System.Convert.ToSingle(infoList[index++]);
        this.m_iPreEffID = System.Convert.ToInt32(infoList[index++]);
        this.m_fBreakTime = System.Convert.ToSingle(infoList[index++]);
        this.m_iEffID = System.Convert.ToInt32(infoList[index++]);
        this.m_fShakeTime = System.Convert.ToSingle(infoList[index++]);
        this.m_bIsShakeCamera = System.Convert.ToBoolean(infoList[index++]);
        this.m_iShake = System.Convert.ToInt32(infoList[index++]);
        this.m_fColTime = System.Convert.ToSingle(infoList[index++]);
        this.m_fHurtValue = System.Convert.ToSingle(infoList[index++]);
        this.m_iHitAnimation = System.Convert.ToInt32(infoList[index++]);
        this.m_iAreaId = System.Convert.ToInt32(infoList[index++]);
        this.m_iFaetureId = System.Convert.ToInt32(infoList[index++]);
        this.m_iInitalId = System.Convert.ToInt32(infoList[index++]);
        this.m_iCou = System.Convert.ToInt32(infoList[index++]);
    }

    /// <summary>
    /// Each call runs one stage and returns true while the skill is active. It returns false once
    /// the base stops or stage 6 is reached. m_fCreateTime serves as the timer for the current
    /// stage.
    /// </summary>
    public override bool Update()
    {
        if (!base.Update()) return false;

        // Fetched every call but used only to reset the source's motion before a repeated cast.
        ModAnimation rvGaSAnim = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);

        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {
                    // The area is looked up once per use. Repeated casts re-enter at stage 2, so
                    // they keep this reference.
                    fca = BroadcastManager.Instance.GetArea(m_iAreaId);

                    if (fca != null)
                    {
                        fca.ApplyFeature(m_iFaetureId, null);
                    }
                    else
                        Debug.LogWarning("*****can't find  Camera  AreaId");

                    m_fCreateTime = GameTime.time;
                    ++m_sUpdateStatus;
                }
                break;  
                
            case SKILL_STATUS_BEGIN_END:
                {
                    // The target point takes the source's own height, so the source turns only
                    // around the vertical axis.
                    this.m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                    if (UnityEngine.Random.Range(1, 10) > 5)
                    {
                        m_iType = 1;
                        m_playAni.SetActor(m_cSourceRole);
                        m_playAni.AniINdex = m_iAnimation;
                    }
                    else
                    {
                        m_iType = 0;
                        m_playAni.SetActor(m_cSourceRole);
                        m_playAni.AniINdex = 802;
                    }
                    // The first Update starts the chosen animation; stage 3 keeps calling it each
                    // frame.
                    m_playAni.Update();
                    m_fCreateTime = GameTime.time;
                    ++m_sUpdateStatus;
                }
                break;  
                
               
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    m_playAni.Update();
                    // Each timed check in this stage is measured from the moment the animation
                    // started. Several checks can pass in the same frame, and their order there is
                    // pre-effect, main effect, shake, collision.
                    if (GameTime.time - m_fCreateTime > m_fPreBreakTime && !m_bPreEff)
                    {
                        // A zero m_iPreEffID skips the pre-effect for both variants, including the
                        // 642 one.
                        if (m_iPreEffID != 0)
                        {
                            m_bPreEff = true;
                            if (m_iType == 0)
                            {
                                m_iNowEffectId = EffectManager.GetInstance().AddEffectFixure(m_iPreEffID, m_cSourceRole.GetPos(),m_cSourceRole.GetTrans().rotation);
                            }
                            else
                            {
                                m_iNowEffectId = EffectManager.GetInstance().AddEffectFixure(642, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                            }
                        }
                    }
                    if (GameTime.time - m_fCreateTime > m_fBreakTime && !m_bEff)
                    {
                        if (m_iEffID != 0)
                        {
                            m_bEff = true;
                            if (m_iType == 0)
                            {
                                // The effect is placed at the target's ground position, taken at
                                // the source's height. Its rotation keeps the source's yaw and
                                // roll and drops pitch.
                                m_iNowEffectId = EffectManager.GetInstance().AddEffectFixure(m_iEffID, 
                                    new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z),Quaternion.Euler(0,m_cSourceRole.GetTrans().localEulerAngles.y,m_cSourceRole.GetTrans().localEulerAngles.z));
                            }
                            else
                            {
                                m_iNowEffectId = EffectManager.GetInstance().AddEffectFixure(m_iEffID,
                                    new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z), Quaternion.Euler(0f, m_cSourceRole.GetTrans().localEulerAngles.y + 90, m_cSourceRole.GetTrans().localEulerAngles.z));
                            }
                            // The effect's collider starts closed, so it cannot register hits
                            // before m_fColTime.
                            m_collider = ActorManager.GetInstance().GetObject(m_iNowEffectId).GetComponentInChildren<ColliderCheckObject>();
                            m_collider.CloseCheck();
                        }
                    }
                    if (GameTime.time - m_fCreateTime > m_fShakeTime && !m_bShake)
                    {
                        if (m_bIsShakeCamera)
                        {
                            ScreenShockController.GetInstance().Shock(m_iShake);
                        }
                        // The flag is set even when shaking is disabled, so this check stops
                        // running for the rest of the cast.
                        m_bShake = true;
                    }
                    // This event also ends the stage. Any of the three events above whose time is
                    // later than m_fColTime is therefore never reached in that cast.
                    if (GameTime.time - m_fCreateTime > m_fColTime && !m_bIsColl)
                    {
                        m_bIsColl = true;
                        if (m_collider != null)
                        {
                            m_collider.OnHitEnter = HitEnter;
                            m_collider.OpenCheck();			//打开战斗带
                        }
                        m_sUpdateStatus++;
                    }
                }
                break;

            case SKILL_STATUS_SHOOT_MIDDLE:
                 {
                     // Waits until the animation player reports that playback has ended.
                     if (!m_playAni.Update())
                     {
                         if (fca != null)
                         {
                             fca.ApplyFeature(m_iInitalId, null);
                         }
                         else
                         {
                             Debug.LogWarning("** FightCameraArea  is  Null**");
                         }
                      

                         ++m_iCount;
                         if (m_iCount == m_iCou)
                         {
                             ++m_sUpdateStatus;
                         }
                         else
                         {
                             // Repeating a cast: the collider is closed and every per-cast flag,
                             // the timer, the motion, m_harm and the animation player are reset.
                             // The stage then jumps back to facing the target, which skips the
                             // camera lookup.
                             if (m_collider != null)
                             {
                                 m_collider.CloseCheck();
                             }
                             m_bEff = false;
                             m_bShake = false;
                             m_bIsColl = false;
                             m_bPreEff = false;
                             m_iNowEffectId = 0;
                             m_fCreateTime = GameTime.time;
                             rvGaSAnim.Reset();
                             m_harm.Reset();
                             m_playAni.Reset();
                             m_playAni.ResetPlay = true;
                             m_sUpdateStatus = SKILL_STATUS_BEGIN_END;
                         }


                     }
    
                 }
                 break;


            case SKILL_STATUS_SHOOT_END:
                // The collider is closed before the skill ends, so the effect can no longer report
                // hits.
                if (m_collider != null)
                {
                    m_collider.CloseCheck();
                }
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_END:
                {
                    return false;
                }
        }


        return true;
    }

    public override void Destory()
    {
        base.Destory();
    }

    /// <summary>
    /// Colliders named Terrain are ignored. Others are queued on m_harm only if they carry a
    /// HurtGameObject component.
    /// </summary>
    private void HitEnter(System.Object sender, HitEventArgs hea)
    {
        Collider c = hea.collider;
        if (c.name != "Terrain")
        {
            HurtGameObject hgo = c.GetComponent<HurtGameObject>();
            if (hgo != null)
            {
                m_harm.AddTarget(hgo);
            }
        }
    }
}
