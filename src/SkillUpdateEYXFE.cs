/*
 * Runs a multi-phase skill as a per-frame state machine: each Update call advances m_sUpdateStatus
 * by one step. The steps go from a camera change and fixed pose, through a looping animation whose
 * effects switch their colliders on in short repeating windows, to a camera restore and finish.
 * Configuration (timing, damage, camera ids and a count-prefixed list of effect positions) is
 * loaded by Read or TextRead, saved by Write, and copied into each new instance by Clone through
 * the copy constructor. Init clears the per-run effect handles before a run, and Destory stops any
 * colliders still active.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class SkillUpdateEYXFE : CSkillBase
{
    /// <summary>
    /// The status constants are the values of m_sUpdateStatus, and Update moves from one case to
    /// the next with ++, so their numeric order is the phase order.
    /// </summary>
    private const short SKILL_VALUE_COUNT = 1;
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_BEGIN1 = 2;
    private const short SKILL_STATUS_SHOOT_BEGIN = 3;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 4;
    private const short SKILL_STATUS_SHOOT_END = 5;
    private const short SKILL_STATUS_END = 6;
    private int         m_iAnimation;
    private int         m_iEffectId;
    private float       m_fHitTime;
    private float       m_fSpeed;
    private int         m_iHitAnimation;
    private float       m_fHurtValue;
    private float m_fStartTime;
    private float m_fEndTime;
    private bool m_bIsOutSide;
    /// <summary>
    /// Number of entries of m_lstPos that are serialized and used; every loop over positions or
    /// fixed effects runs to m_iCount, so the list must hold at least that many entries.
    /// </summary>
    private int m_iCount;
    private List<Vector3> m_lstPos = new List<Vector3>();
    /// <summary>
    /// Handles of the fixed effects spawned for this run, one per position in m_lstPos order, so
    /// index i in both lists refers to the same spot.
    /// </summary>
    private List<int> m_lstEffId = new List<int>();
    /// <summary>
    /// m_iFaetureId is applied to the camera area at the start and m_iInitalId is applied to the
    /// same area at the end.
    /// </summary>
    private int m_iAreaId;
    private int m_iFaetureId;
    private int m_iInitalId;
    private Vector3 m_vecStartPos;
    /// <summary>
    /// Handle of the effect bound to the role during the looping phase; Init resets it to 0 before
    /// each run.
    /// </summary>
    private int m_iNowEffectId;
    private bool m_bIsHit;
    /// <summary>
    /// Start of the current collider pulse; it is reset at the end of each pulse, while
    /// m_fCreateTime keeps the start of the whole phase.
    /// </summary>
    private float m_fCreateTimehit;
    /// <summary>
    /// Camera area looked up at the first step and kept so the restore step reuses the same object
    /// without a second lookup.
    /// </summary>
    private FightCameraArea fca;

    public SkillUpdateEYXFE()
    {
        m_sTargetType = 0;
        m_sRangeType = 3;
        m_sStopAnimateState = 4;
    }

    /// <summary>
    /// Copies only configuration. Per-run state such as the spawned effect handles and the camera
    /// area is not copied, because Init sets it up fresh for each run.
    /// </summary>
    public SkillUpdateEYXFE(SkillUpdateEYXFE suhr) : base(suhr)
    {
        m_iAnimation = suhr.m_iAnimation;
        m_iEffectId = suhr.m_iEffectId;
        m_fHitTime = suhr.m_fHitTime;
        m_fSpeed = suhr.m_fSpeed;
        m_iHitAnimation = suhr.m_iHitAnimation;
        m_fHurtValue = suhr.m_fHurtValue;
        m_fStartTime = suhr.m_fStartTime;
        m_fEndTime = suhr.m_fEndTime;
        m_bIsOutSide = suhr.m_bIsOutSide;
        m_iCount = suhr.m_iCount;
        m_lstPos.Clear();
        // Reads suhr.m_lstPos by index up to m_iCount, so the source must already hold that many
        // positions.
        for (int i = 0; i < m_iCount; i++)
        {
            m_lstPos.Add(suhr.m_lstPos[i]);
        }
        m_iAreaId = suhr.m_iAreaId;
        m_iFaetureId = suhr.m_iFaetureId;
        m_iInitalId = suhr.m_iInitalId;
    }


    /// <summary>
    /// Collects the effect resources this skill spawns (559, 560, 561, 562) on top of the base
    /// resources, so they can be loaded before use.
    /// </summary>
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> listRes = new List<KeyValuePair<string, System.Type>>();
        if (base.GetRes() != null)
        {
            listRes.AddRange(base.GetRes());
        }
        KeyValuePair<string, System.Type>[] kvpBegin = UtilityRoleResource.GetEffectResPath(559);
        if (kvpBegin != null)
        {
            listRes.AddRange(kvpBegin);
        }
        //技能特效少女吞完雨伞给伞为
        KeyValuePair<string, System.Type>[] kvpEnd = UtilityRoleResource.GetEffectResPath(560);
        if (kvpEnd != null)
        {
            listRes.AddRange(kvpEnd);
        }
        //技能特效雨点开始-中间-结束
        KeyValuePair<string, System.Type>[] kvpEnd1 = UtilityRoleResource.GetEffectResPath(561);
        if (kvpEnd1 != null)
        {
            listRes.AddRange(kvpEnd1);
        }
        //技能特效攻击判断特效
        KeyValuePair<string, System.Type>[] kvpEnd2 = UtilityRoleResource.GetEffectResPath(562);
        if (kvpEnd2 != null)
        {
            listRes.AddRange(kvpEnd2);
        }
        return listRes.ToArray();
    }

    // 克隆接口.
    public override CSkillBase Clone()
    {
        SkillUpdateEYXFE suhr = new SkillUpdateEYXFE(this);
        return suhr;
    }

    /// <summary>
    /// Clearing m_lstEffId here keeps handles from an earlier run from being started, stopped or
    /// deleted again in this run.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_iNowEffectId = 0;
        m_bIsHit = false;
        m_lstEffId.Clear();
    }

    /// <summary>
    /// The field order here must match Read exactly, because the stream carries no field names.
    /// Each position follows m_iCount as one Vector3.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_iEffectId);
        cs.Write(m_fHitTime);
        cs.Write(m_fSpeed);
        cs.Write(m_iHitAnimation);
        cs.Write(m_fHurtValue);
        cs.Write(m_fStartTime);
        cs.Write(m_fEndTime);
        cs.Write(m_bIsOutSide);
        cs.Write(m_iCount);
        for (int i = 0; i < m_iCount; i++)
        {
            cs.Write(m_lstPos[i]);
        }
        cs.Write(m_iAreaId);
        cs.Write(m_iFaetureId);
        cs.Write(m_iInitalId);
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_iEffectId = cs.ReadInt32();
        m_fHitTime = cs.ReadFloat();
        m_fSpeed = cs.ReadFloat();
        m_iHitAnimation = cs.ReadInt32();
        m_fHurtValue = cs.ReadFloat();
        m_fStartTime = cs.ReadFloat();
        m_fEndTime = cs.ReadFloat();
        m_bIsOutSide = cs.ReadBool();
        // A zero or negative count leaves m_lstPos empty, and every later position loop then does
        // nothing.
        m_iCount = cs.ReadInt32();
        m_lstPos.Clear();
        for (int i = 0; i < m_iCount; i++)
        {
            m_lstPos.Add(cs.ReadVector3());
        }
        m_iAreaId = cs.ReadInt32();
        m_iFaetureId = cs.ReadInt32();
        m_iInitalId = cs.ReadInt32();
    }

    /// <summary>
    /// Same field order as Read. In this text form each position takes three entries, x, y and z,
    /// so two positions use six entries after the count.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_iEffectId = System.Convert.ToInt32(infoList[index++]);
        m_fHitTime = System.Convert.ToSingle(infoList[index++]);
        m_fSpeed = System.Convert.ToSingle(infoList[index++]);
        m_iHitAnimation = System.Convert.ToInt32(infoList[index++]);
        m_fHurtValue = System.Convert.ToSingle(infoList[index++]);
        m_fStartTime = System.Convert.ToSingle(infoList[index++]);
        m_fEndTime = System.Convert.ToSingle(infoList[index++]);
        m_bIsOutSide = System.Convert.ToBoolean(infoList[index++]);
        m_iCount = System.Convert.ToInt32(infoList[index++]);
        m_lstPos.Clear();
        for (int i = 0; i < m_iCount; i++)
        {
            float x = System.Convert.ToSingle(infoList[index++]);
            float y = System.Convert.ToSingle(infoList[index++]);
            float z = System.Convert.ToSingle(infoList[index++]);
            m_lstPos.Add(new Vector3(x, y, z));
        }
        m_iAreaId = System.Convert.ToInt32(infoList[index++]);
        m_iFaetureId = System.Convert.ToInt32(infoList[index++]);
        m_iInitalId = System.Convert.ToInt32(infoList[index++]);
    }

    /// <summary>
    /// Returns false when the base refuses the frame or when the final status is reached. Any
    /// status not matched by a case returns true and does not advance.
    /// </summary>
    public override bool Update()
    {
        if (base.Update() == false)
        {
            return false;
        }
        ModAnimation pkMotion = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                fca = BroadcastManager.Instance.GetArea(m_iAreaId);
                if (null != fca)
                {
                    fca.ApplyFeature(m_iFaetureId, null);
                }
                else
                {
                    Debug.LogWarning("*****can't find  Camera  AreaId");
                }
                // The role is placed at a fixed world point near (0.22, -3.1, -0.1), the point the
                // fixed effects are aimed at in the next step.
                m_cSourceRole.GetTrans().position = new Vector3(0, -2.8f, -0.1f);
                pkMotion.PlayAnimation(ACTION_INDEX.AN_SKILL_TREAD);

                SingletonMono<EffectManager>.GetInstance().AddEffectFixure(559, m_cSourceRole.GetPos(), Quaternion.identity);
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_BEGIN1:
                // This step waits until the tread animation has finished, then starts the loop and
                // spawns the effects, all in one frame.
                if (!pkMotion.IsPlaying(ACTION_INDEX.AN_SKILL_TREAD))
                {
                    pkMotion.PlayAnimation(ACTION_INDEX.AN_SKILL_SWALLOW, WrapMode.Loop);
                    m_iNowEffectId=SingletonMono<EffectManager>.GetInstance().AddEffectBind(560,m_cSourceRole.GetTrans().gameObject);

                    for (int i = 0; i < m_iCount; i++)
                    {
                        // With m_bIsOutSide set, each effect faces away from the point (0.22,
                        // -3.1, -0.1). Otherwise it faces toward that point.
                        if (m_bIsOutSide)
                        {
                            m_lstEffId.Add(SingletonMono<EffectManager>.GetInstance().AddEffectFixure(562, m_lstPos[i], Quaternion.LookRotation(m_lstPos[i] - new Vector3(0.22f, -3.1f, -0.1f))));
                        }
                        else
                        {
                            m_lstEffId.Add(SingletonMono<EffectManager>.GetInstance().AddEffectFixure(562, m_lstPos[i], Quaternion.LookRotation(new Vector3(0.22f, -3.1f, -0.1f) - m_lstPos[i])));
                        }
                    }
                    // Both timers start here: m_fCreateTime bounds the whole phase and
                    // m_fCreateTimehit times the first pulse.
                    m_fCreateTime = GameTime.time;
                    m_fCreateTimehit = GameTime.time;
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                
                ModColliderProperty pkMotion1 = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                // Colliders are started on every frame that falls in [0.5, 0.7) seconds after the
                // pulse start. The first frame past 0.7 stops them and resets the pulse start. For
                // example, with a start at 10.0, frames from 10.5 to 10.69 start the colliders; a
                // frame at 10.72 stops them, and the next window opens around 11.22. A frame at
                // exactly 0.7 does neither.
                float dt = GameTime.time - m_fCreateTimehit;
                if (dt>=0.5f && dt< 0.7f)
                {
                    if (null != pkMotion1)
                    {
                        FightInfo kFightInfo = new FightInfo();
                        kFightInfo._role = m_cSourceRole;
                        // The configured hurt value is negated, so a value of 30 is sent as a
                        // damage of -30.
                        kFightInfo._damage = m_fHurtValue*(-1);
                        kFightInfo._fightType = (FightInfo.FightType)m_sDamageType;
                        kFightInfo.hurtBev = 5;
                        kFightInfo.attackPoint = m_cSourceRole.GetPos();
                        kFightInfo.screenShakeID = 1;
                        kFightInfo.timeScaleID = 1;
                        kFightInfo.skillID=ID;
                        // The bound effect and every fixed effect get the same FightInfo, so a hit
                        // from any of them carries the same damage and skill id.
                        EffectBase p = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                        if (p != null)
                        {
                            p.ColliderProperty.Start(kFightInfo, 386);
                        }
                        for (int i = 0; i < m_iCount; i++)
                        {
                            EffectBase q = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_lstEffId[i]);
                            if (q != null)
                            {
                                q.ColliderProperty.Start(kFightInfo, 386);
                            }
                        }
                        m_bIsHit = true;
                    }
                }
                else if (dt > 0.7f)
                {
                    EffectBase p = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                    if (p != null)
                    {
                        p.ColliderProperty.Stop();
                    }
                    for (int i = 0; i < m_iCount; i++)
                    {
                        EffectBase q = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_lstEffId[i]);
                        if (q != null)
                        {
                            q.ColliderProperty.Stop();
                        }
                    }
                    m_bIsHit = false;
                    m_fCreateTimehit = GameTime.time;
                }
                
                // Total duration counts from the moment swallowing started, not from the last hit
                // cycle. When it expires, the colliders are stopped and the fixed effects removed
                // before the skill leaves this state.
                if (GameTime.time - m_fCreateTime > m_fHitTime)
                {
                    // The bound effect is deleted by handle without stopping its collider first,
                    // while each fixed effect has its collider stopped before it is deleted.
                    SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);
                    for (int i = 0; i < m_iCount; i++)
                    {
                        EffectBase q = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_lstEffId[i]);
                        if (q != null)
                        {
                            q.ColliderProperty.Stop();
                        }
                        SingletonMono<EffectManager>.GetInstance().Delete(m_lstEffId[i]);
                    }
                    m_bIsHit = false;
                    SingletonMono<EffectManager>.GetInstance().AddEffectFixure(561, m_cSourceRole.GetPos(),Quaternion.identity);
                    
                    // m_fCreateTime is stamped again here, but the remaining steps advance without
                    // waiting for a timer.
                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus++;
                }
                break;
            // This step does no work and only passes control to the restore step on the next
            // frame.
            case SKILL_STATUS_SHOOT_MIDDLE:
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_END:
                // If the area lookup failed at the start, the camera is left as it is and only a
                // warning is logged.
                if (null!=fca)
                {
                    fca.ApplyFeature(m_iInitalId, null);
                }
                else
                {
                    Debug.LogWarning("** FightCameraArea  is  Null**");
                }
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_END:
                return false;
        }
        return true;
    }

    /// <summary>
    /// Loops over m_lstEffId.Count rather than m_iCount, so it also works when the skill is
    /// destroyed before the fixed effects were spawned and the list is still empty. Effects already
    /// deleted return null from GetEffectById and are skipped.
    /// </summary>
    public override void Destory ()
    {
        EffectBase p = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
        if (p != null)
        {
            p.ColliderProperty.Stop();
        }
        for (int i = 0; i < m_lstEffId.Count; i++)
        {
            EffectBase q = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_lstEffId[i]);
            if (q != null)
            {
                q.ColliderProperty.Stop();
            }
        }
        base.Destory();
	}
}
