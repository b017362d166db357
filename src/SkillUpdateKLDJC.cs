/*
 * A channelled skill that moves a camera area to a set feature, turns the caster toward the target
 * and then, for m_fContiueTime seconds, drops an effect at the target every m_fSpaceTime seconds
 * and switches that effect's collider on during set hit windows. BEGIN sets up the camera and the
 * ready effect. SHOOT_BEGIN starts the looping animation and the timers. SHOOT_MIDDLE spawns and
 * arms effects until the duration passes or the shared static BossStopLoop flag is raised, and
 * SHOOT_END restores the camera feature m_iInitalId. Init resets the per-cast counters, and
 * Destory stops the caster's collider and the collider of every spawned effect. The hit windows
 * are stored as a count followed by that many (start, end, damage) triples.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityUtility;

public class SkillUpdateKLDJC : CSkillBase
{
    protected const short SKILL_STATUS_NONE               = 0;
    protected const short SKILL_STATUS_BEGIN              = 1;
    protected const short SKILL_STATUS_SHOOT_BEGIN        = 2;
    protected const short SKILL_STATUS_SHOOT_MIDDLE       = 3;
    protected const short SKILL_STATUS_SHOOT_END          = 4;
    protected const short SKILL_STATUS_END                = 5;

    /// <summary>
    /// Animation played in loop mode from SHOOT_BEGIN onward.
    /// </summary>
    protected int m_iAnimation;

    /// <summary>
    /// Spawned once at the caster in BEGIN when nonzero; GetRes also lists it for preloading.
    /// </summary>
    protected int m_iReadyEffectId;

    /// <summary>
    /// Spawned at the target's position once per interval during SHOOT_MIDDLE.
    /// </summary>
    protected int m_iEffectId;

    protected float m_fEffBreakTime;

    protected string m_strEffectPart;

    /// <summary>
    /// Channel length in seconds, measured from SHOOT_BEGIN; divided by m_fSpaceTime, it also caps
    /// the number of spawns.
    /// </summary>
    protected float m_fContiueTime;

    /// <summary>
    /// Minimum seconds between two spawns.
    /// </summary>
    protected float m_fSpaceTime;

    /// <summary>
    /// Number of hit windows. Read, TextRead and the copy constructor keep the three lists below at
    /// this length, and Write and Update index them up to it.
    /// </summary>
    protected int m_iHitCount;
    /// <summary>
    /// Window start and end times are seconds after the latest spawn (m_fHitStartTime);
    /// m_lstHurtValue is the damage for the matching window.
    /// </summary>
    protected List<float> m_lstHitTime = new List<float>();
    protected List<float> m_lstEndTime = new List<float>();
    protected List<float> m_lstHurtValue = new List<float>();
    /// <summary>
    /// Camera area to look up, the feature applied to it in BEGIN, and the feature restored in
    /// SHOOT_END.
    /// </summary>
    protected int m_iAreaId;
    protected int m_iFaetureId;
    protected int m_iInitalId;
    /// <summary>
    /// Number of spawns in this cast; m_lisNowEffectId[m_iCount - 1] is read as the latest effect.
    /// </summary>
    protected int m_iCount;
    protected int m_iNowEffectId;
    protected float m_fHitStartTime;
    /// <summary>
    /// Time of the last spawn. It starts at the SHOOT_BEGIN time, so the first spawn waits a full
    /// interval.
    /// </summary>
    protected float m_fEffectTime;
    /// <summary>
    /// Turned on by the first spawn; until then no hit window is checked.
    /// </summary>
    protected bool m_bIsHit;
    /// <summary>
    /// Ids returned by AddEffectFixure, in spawn order; Destory walks all of them.
    /// </summary>
    protected List<int> m_lisNowEffectId = new List<int>();
    /// <summary>
    /// Camera area found in BEGIN and used again in SHOOT_END, so both phases act on the same area.
    /// </summary>
    FightCameraArea fca;
    public SkillUpdateKLDJC()
    {
        m_sTargetType = (int)SKILL_TARGET_TYPE.STT_SIGLE;
        m_sRangeType = (int)SKILL_RANGE_TYPE.SRT_FAN_SHAPED;
        m_sStopAnimateState = (int)ModAnimation.ANIMATION_TYPE.AT_ATTACK;
    }

    /// <summary>
    /// Copies the hit windows one element at a time, so the clone owns its own lists; the source
    /// lists must hold at least m_iHitCount entries. Per-cast fields such as m_iCount are not
    /// copied, because Init resets them.
    /// </summary>
    public SkillUpdateKLDJC(SkillUpdateKLDJC sudjc)
        : base(sudjc)
    {
        this.m_iAnimation = sudjc.m_iAnimation;

        this.m_iReadyEffectId = sudjc.m_iReadyEffectId;

        this.m_iEffectId = sudjc.m_iEffectId;

        this.m_fEffBreakTime = sudjc.m_fEffBreakTime;

        this.m_strEffectPart = sudjc.m_strEffectPart;

        this.m_fContiueTime = sudjc.m_fContiueTime;

        this.m_fSpaceTime = sudjc.m_fSpaceTime;

        this.m_iHitCount = sudjc.m_iHitCount;
        m_lstEndTime.Clear();
        m_lstHitTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(sudjc.m_lstHitTime[i]);
            m_lstEndTime.Add(sudjc.m_lstEndTime[i]);
            m_lstHurtValue.Add(sudjc.m_lstHurtValue[i]);
        }

        this.m_iAreaId = sudjc.m_iAreaId;
        this.m_iFaetureId = sudjc.m_iFaetureId;
        this.m_iInitalId = sudjc.m_iInitalId;
    }

    /// <summary>
    /// Lists both the main effect and the ready effect so they can be loaded before the cast; a
    /// null path array is skipped.
    /// </summary>
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> kklstRes = new List<KeyValuePair<string, System.Type>>();

        if (base.GetRes() != null)
        {
            kklstRes.AddRange(base.GetRes());
        }

        KeyValuePair<string, System.Type>[] kEffectRes = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (kEffectRes != null)
        {
            kklstRes.AddRange(kEffectRes);
        }

        KeyValuePair<string, System.Type>[] kReadyEffectRes = UtilityRoleResource.GetEffectResPath(m_iReadyEffectId);
        if (kReadyEffectRes != null)
        {
            kklstRes.AddRange(kReadyEffectRes);
        }

        return kklstRes.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateKLDJC sub = new SkillUpdateKLDJC(this);

        return sub;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        // Resets per-cast state so that a reused clone starts clean. BossStopLoop is shared by all
        // instances, so clearing it here drops any stop request made before this cast began.
        base.Init(sourceRole, targetRole, targetPos);
        m_iCount = 0;
        m_bIsHit = false;
        m_lisNowEffectId.Clear();
        SkillUpdateKLDJC.BossStopLoop = false;
    }

    /// <summary>
    /// This field order must match Read and TextRead exactly.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);

        cs.Write(this.m_iAnimation);

        cs.Write(this.m_iReadyEffectId);

        cs.Write(this.m_iEffectId);

        cs.Write(this.m_fEffBreakTime);

        cs.Write(this.m_strEffectPart);

        cs.Write(this.m_fContiueTime);

        cs.Write(this.m_fSpaceTime);

        // The count is followed by interleaved triples; for example, two windows give 2, hit0,
        // end0, hurt0, hit1, end1, hurt1.
        cs.Write(this.m_iHitCount);
        for (int i = 0; i < m_iHitCount; i++)
        {
            cs.Write(this.m_lstHitTime[i]);
            cs.Write(this.m_lstEndTime[i]);
            cs.Write(this.m_lstHurtValue[i]);
        }
        cs.Write(this.m_iAreaId);
        cs.Write(this.m_iFaetureId);
        cs.Write(this.m_iInitalId);
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        this.m_iAnimation = cs.ReadInt32();

        this.m_iReadyEffectId = cs.ReadInt32();

        this.m_iEffectId = cs.ReadInt32();

        m_fEffBreakTime = cs.ReadFloat();

        m_strEffectPart = cs.ReadStr();

        m_fContiueTime = cs.ReadFloat();

        m_fSpaceTime = cs.ReadFloat();

        m_iHitCount = cs.ReadInt32();
        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();
        // A zero or negative count leaves all three lists empty.
        for(int i=0;i<m_iHitCount;i++)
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
    /// After the base's entries this consumes 7 fields, the count, 3 per window and 3 ids; for
    /// example, 2 windows use 7 + 1 + 6 + 3 = 17 entries.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        this.m_iAnimation = System.Convert.ToInt32(infoList[index++]);

        this.m_iReadyEffectId    = System.Convert.ToInt32(infoList[index++]);

        this.m_iEffectId         = System.Convert.ToInt32(infoList[index++]);

        this.m_fEffBreakTime     = System.Convert.ToSingle(infoList[index++]);

        this.m_strEffectPart     = infoList[index++];

        this.m_fContiueTime      = System.Convert.ToSingle(infoList[index++]);

        this.m_fSpaceTime        = System.Convert.ToSingle(infoList[index++]);

        m_iHitCount = System.Convert.ToInt32(infoList[index++]);
        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();
        for(int i = 0;i < m_iHitCount;i++)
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
    /// Stops the caster's collider and then the collider of each spawned effect that EffectManager
    /// still returns, before the base cleanup runs. Ids whose effect is no longer found are
    /// skipped.
    /// </summary>
    public override void Destory()
    {
        ModColliderProperty collider = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (collider != null)
        {
            collider.Stop();
        }
        for (int i = 0; i < m_lisNowEffectId.Count; i++)
        {
            EffectBase effect = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_lisNowEffectId[i]);
            if (effect != null)
            {
                effect.ColliderProperty.Stop();
            }
        }
        base.Destory();
    }

    public override bool Update()
    {
        if (false == base.Update())
        {
            return false;
        }
        ModAnimation ma = m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;

        switch (m_sUpdateStatus)
        { 
            case SKILL_STATUS_BEGIN:
                {
                    // Looked up once per cast. When the area is missing, a warning is logged here
                    // and SHOOT_END logs another.
                    fca = BroadcastManager.Instance.GetArea(m_iAreaId);
                    if (fca != null)
                    {
                        fca.ApplyFeature(m_iFaetureId, null);
                    }
                    else
                    {
                        Debug.LogWarning("*****can't find  Camera  AreaId");
                    }

                    // Skill ID 8002 also runs the script broadcast command with a fixed argument.
                    if (ID == 8002)
                    {
                        GameData.Instance.ScrMan.Exec((int)UtilityScript.Script_Const.SCM_iCommandID.SCI_BROADCAST, 1000087);
                    }

                    // Using the caster's own y keeps the turn horizontal, so only the heading
                    // changes.
                    m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                    // Zero means no ready effect.
                    if (m_iReadyEffectId != 0)
                    {
                        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iReadyEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                    }
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    // Loop mode keeps the animation running for the whole channel, which
                    // SHOOT_MIDDLE does not end by waiting on it.
                    ma.PlayAnimation((ACTION_INDEX)m_iAnimation, WrapMode.Loop);
                    // Restarts the duration clock at the start of the channel, and sets the spawn
                    // timer to the same moment.
                    m_fCreateTime = GameTime.time;
                    m_fEffectTime = GameTime.time;
                    m_sUpdateStatus ++;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));

                    // Spawns when more than one interval has passed and fewer than m_fContiueTime
                    // / m_fSpaceTime spawns have happened. For example, 3 s and 0.5 s allow at
                    // most 6 spawns, roughly every half second. With m_fSpaceTime of 0, float
                    // division gives infinity and removes the cap.
                    if (GameTime.time - m_fEffectTime > m_fSpaceTime && m_iCount < m_fContiueTime / m_fSpaceTime)
                    {
                        m_fEffectTime = GameTime.time;
                        if (m_cTargetRole != null)
                        {
                            m_lisNowEffectId.Add(SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, m_cTargetRole.GetPos(), Quaternion.identity));
                        }
                        // Hit windows are measured from the newest spawn, so a new spawn restarts
                        // them and only the latest effect is armed.
                        m_fHitStartTime = GameTime.time;
                        m_iCount++;
                        m_bIsHit = true;
                    }

                    if (m_bIsHit)
                    {
                        // For each window, inside the window the latest effect's collider is
                        // started and the loop breaks, so later windows are not checked that
                        // frame; past the end the collider is stopped; before the start nothing
                        // happens.
                        for (int iHitNum = 0; iHitNum < m_iHitCount; iHitNum++)
                        {
                            // The caster's collider serves only as a presence check; the damage is
                            // applied through the effect's collider.
                            ModColliderProperty collider = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                            float fTimeDis = GameTime.time - m_fHitStartTime;
                            if (fTimeDis>=m_lstHitTime[iHitNum]&&fTimeDis<m_lstEndTime[iHitNum])
                            {
                                if (collider != null)
                                {
                                    FightInfo fightInfo = new FightInfo();
                                    fightInfo._role = m_cSourceRole;
                                    // Damage is stored as a negative amount, so a hurt value of
                                    // 120 becomes -120.
                                    fightInfo._damage = m_lstHurtValue[iHitNum]*-1;
                                    fightInfo._fightType = (FightInfo.FightType)m_sDamageType;
                                    fightInfo.hurtBev = 2;
                                    
                                    
                                    EffectBase effect = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_lisNowEffectId[m_iCount - 1]);
                                    if (effect != null)
                                    {
                                        // Windows 0 and 1 start the collider with fixed id 380,
                                        // and later windows with 386.
                                        if (iHitNum > 1)
                                        {
                                            effect.ColliderProperty.Start(fightInfo, 386);
                                        }
                                        else
                                        {
                                            effect.ColliderProperty.Start(fightInfo, 380);
                                        }
                                    }
                                    break;
                                }

                            }
                            else if(fTimeDis>m_lstEndTime[iHitNum])
                            {
                                EffectBase effect = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_lisNowEffectId[m_iCount - 1]);
                                if(effect != null)
                                {
                                    effect.ColliderProperty.Stop();
                                }
                            }
                        }
                    }

                    // Either the elapsed duration or the external stop flag moves on to SHOOT_END;
                    // if both are true on one frame the state still advances only once.
                    if (GameTime.time - m_fCreateTime > m_fContiueTime)
                    {
                        m_sUpdateStatus++;
                    }

                    else if(SkillUpdateKLDJC.BossStopLoop)
                    {
                        m_sUpdateStatus++;
                    }
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                {
                    // Puts the camera area found in BEGIN back to feature m_iInitalId.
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
            case SKILL_STATUS_END:
                {
                    return false;
                }
        }

        return true;
    }
}
