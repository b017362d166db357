/*
 * Runs a timed multi-strike skill. On cast it picks m_iCount random points around a configured
 * centre, plays the cast animation, waits a delay, then spawns one damaging effect per point at
 * short intervals. Meanwhile it switches a camera area to one feature and back to another at the
 * end. Configuration is loaded by Read (binary) or TextRead (string list), written by Write in the
 * same order, and copied into clones by the copy constructor. Init resets the per-cast state,
 * after which Update is called once per tick and moves m_sUpdateStatus forward until it returns
 * false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillUpdateKLLQ : CSkillBase
{
    /// <summary>
    /// These are the values of m_sUpdateStatus; Update only ever increments it, so the numeric
    /// order of these constants is the order the states play in.
    /// </summary>
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_BEGIN_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 4;
    private const short SKILL_STATUS_SHOOT_END = 5;
    private const short SKILL_STATUS_END = 6;
    private int m_iAnimation = 0;
    private int m_iReadyEffectId = 0;
    private int m_iEffectId = 0;
    /// <summary>
    /// Seconds waited in SKILL_STATUS_BEGIN_MIDDLE, counted from the start of the cast animation,
    /// before strikes may begin.
    /// </summary>
    private float m_fEffBreakTime = 0;
    private string m_strEffectPart;
    /// <summary>
    /// Number of strike points picked and strikes spawned per cast.
    /// </summary>
    private int m_iCount = 0;
    /// <summary>
    /// Centre around which strike points are picked, within radius 21.
    /// </summary>
    private Vector3 m_vecPos;
    /// <summary>
    /// Number of entries in each of the three lists below; serialization writes and reads exactly
    /// this many time/end/hurt triples.
    /// </summary>
    private int m_iHitCount;

    private List<float> m_lstHitTime = new List<float>();
    private List<float> m_lstEndTime = new List<float>();
    /// <summary>
    /// Update passes only m_lstHurtValue[0] to every strike, so at least one hit entry must be
    /// loaded.
    /// </summary>
    private List<float> m_lstHurtValue = new List<float>();
    /// <summary>
    /// Camera area looked up at cast start; m_iFaetureId is applied to it for the cast and
    /// m_iInitalId at the end.
    /// </summary>
    private int m_iAreaId;
    private int m_iFaetureId;
    private int m_iInitalId;
    /// <summary>
    /// Kept from SKILL_STATUS_BEGIN so SKILL_STATUS_SHOOT_END restores the same area without a
    /// second lookup.
    /// </summary>
    private FightCameraArea fca;

    public SkillUpdateKLLQ()
    {
        m_sTargetType = SKILL_TYPE_TARGET.SIMPLE_TARGET_TYPE;
        m_sRangeType = SKILL_RANGE_AREA.CIRCLE;
        m_sStopAnimateState = (short)ACTION_INDEX.RUN;
    }

    /// <summary>
    /// Copies configuration only, leaving per-cast state for Init. The loop reads m_iHitCount
    /// entries from each source list, so those lists must be at least that long; Read and TextRead
    /// fill exactly that many.
    /// </summary>
    public SkillUpdateKLLQ(SkillUpdateKLLQ sulq)
        : base(sulq)
    {
        m_iAnimation = sulq.m_iAnimation;
        m_iReadyEffectId = sulq.m_iReadyEffectId;
        m_iEffectId = sulq.m_iEffectId;
        m_fEffBreakTime = sulq.m_fEffBreakTime;
        m_strEffectPart = sulq.m_strEffectPart;
        m_iCount = sulq.m_iCount;
        m_vecPos = sulq.m_vecPos;
        m_iHitCount = sulq.m_iHitCount;
        m_lstEndTime.Clear();
        m_lstHitTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(sulq.m_lstHitTime[i]);
            m_lstEndTime.Add(sulq.m_lstEndTime[i]);
            m_lstHurtValue.Add(sulq.m_lstHurtValue[i]);
        }
        m_iAreaId = sulq.m_iAreaId;
        m_iFaetureId = sulq.m_iFaetureId;
        m_iInitalId = sulq.m_iInitalId;
    }

    /// <summary>
    /// Gathers every resource the skill may load: the base skill's, both configured effects, and
    /// effect 281, which Update spawns at each strike point for ID 8005.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> lstRes = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            lstRes.AddRange(base.GetRes());
        }
        KeyValuePair<string, Type>[] readyEffRes = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (readyEffRes != null)
        {
            lstRes.AddRange(readyEffRes);
        }
        KeyValuePair<string, Type>[] EffRes = UtilityRoleResource.GetEffectResPath(m_iReadyEffectId);
        if (EffRes != null)
        {
            lstRes.AddRange(EffRes);
        }
        KeyValuePair<string, Type>[] EffRes1 = UtilityRoleResource.GetEffectResPath(281);
        if (EffRes1 != null)
        {
            lstRes.AddRange(EffRes1);
        }
        return lstRes.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateKLLQ sulq = new SkillUpdateKLLQ(this);
        return sulq;
    }

    private List<Vector3> m_lisLQPos = new List<Vector3>();
    /// <summary>
    /// Clears the picked points, the strike counter and the ready-effect flag so a reused instance
    /// starts each cast from zero.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_lisNowEffectId.Clear();
        m_lisLQPos.Clear();
        Sum = 0;
        IsEffect = false;
    }

    /// <summary>
    /// Field order here must match Read and TextRead exactly, with the hit lists interleaved as one
    /// time/end/hurt triple per hit after m_iHitCount.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_iReadyEffectId);
        cs.Write(m_iEffectId);
        cs.Write(m_fEffBreakTime);
        cs.Write(m_strEffectPart);
        cs.Write(m_iCount);
        cs.Write(m_vecPos);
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

    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_iReadyEffectId = cs.ReadInt32();
        m_iEffectId = cs.ReadInt32();
        m_fEffBreakTime = cs.ReadFloat();
        m_strEffectPart = cs.ReadStr();
        m_iCount = cs.ReadInt32();
        m_vecPos = cs.ReadVector3();
        m_iHitCount = cs.ReadInt32();
        // Lists are cleared first so reading into an existing instance replaces its entries rather
        // than appending to them.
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

    /// <summary>
    /// Consumes consecutive infoList entries after those taken by the base class and leaves index
    /// past the last one. The vector takes three entries, and a hit count of 2 is followed by 6
    /// entries.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_iReadyEffectId = System.Convert.ToInt32(infoList[index++]);
        m_iEffectId = System.Convert.ToInt32(infoList[index++]);
        m_fEffBreakTime = System.Convert.ToSingle(infoList[index++]);
        m_strEffectPart = infoList[index++];
        m_iCount = System.Convert.ToInt32(infoList[index++]);
        float x, y, z;
        x = System.Convert.ToSingle(infoList[index++]);
        y = System.Convert.ToSingle(infoList[index++]);
        z = System.Convert.ToSingle(infoList[index++]);
        m_vecPos = new Vector3(x, y, z);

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
        m_iAreaId = System.Convert.ToInt32(infoList[index++]);
        m_iFaetureId = System.Convert.ToInt32(infoList[index++]);
        m_iInitalId = System.Convert.ToInt32(infoList[index++]);
    }

    /// <summary>
    /// Stops the source role's collider module, if it has one, before the base cleanup.
    /// </summary>
    public override void Destory()
    {
        ModColliderProperty col = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (col != null)
        {
            col.Stop();
        }
        base.Destory();
    }

    /// <summary>
    /// Sum counts strikes spawned this cast and indexes m_lisLQPos; IsEffect limits the ready
    /// effect for ID 8005 to one spawn.
    /// </summary>
    private int Sum = 0;
    private bool IsEffect = false;
    /// <summary>
    /// Advances the cast by at most one state per call; returns false when the base update fails or
    /// the end state is reached.
    /// </summary>
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        ModAnimation mod = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:

                // This runs on every tick spent in this state, so the camera feature and the
                // facing are re-applied while points are being picked.
                fca = BroadcastManager.Instance.GetArea(m_iAreaId);
                if (fca != null)
                {
                    fca.ApplyFeature(m_iFaetureId, null);
                }
                else
                {
                    Debug.LogWarning("*****can't find  Camera  AreaId");
                }
                if (m_cTargetRole != null)
                {
                    // Faces the target horizontally by using the source's own height in the look
                    // point.
                    m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                }
                // Picks one point per tick; with m_iCount = 3 this state lasts four ticks, three
                // to pick and a fourth to advance.
                if (m_lisLQPos.Count < m_iCount)
                {
                    m_lisLQPos.Add(NS_RoleBaseFun.RoleBaseFun.GetRandomPosInRadius(m_vecPos, 21));
                }
                else
                {
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                mod.PlayAnimation((ACTION_INDEX)m_iAnimation);
                // The timer starts with the animation so the break delay is measured from it.
                m_fCreateTime = GameTime.time;
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_BEGIN_MIDDLE:
                if (GameTime.time - m_fCreateTime >= m_fEffBreakTime)
                {
                    // Resetting the timer here makes the first strike wait a further 0.05 s in the
                    // next state.
                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                // Only IDs 8005 and 8001 spawn strikes. 8005 also places the ready effect once at
                // the caster and effect 281 at each point, and passes 3.5 instead of 5 as the
                // second SkillAutoOpenCheck argument.
                if (ID == 8005)
                {
                    if (!IsEffect)
                    {
                        EffectManager.GetInstance().AddEffectFixure(m_iReadyEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                        IsEffect = true;
                    }
                    // At most one strike per tick and at least 0.05 s apart; with m_iCount = 4 the
                    // last strike comes no earlier than 0.2 s after entering this state.
                    if (GameTime.time - m_fCreateTime >= 0.05f && Sum < m_iCount)
                    {
                        EffectManager.GetInstance().AddEffectFixure(281, m_lisLQPos[Sum], m_cSourceRole.GetTrans().rotation);
                        int index = EffectManager.GetInstance().AddEffectFixure(m_iEffectId, m_lisLQPos[Sum], m_cSourceRole.GetTrans().rotation);
                        // The returned effect id looks up the spawned object, which gets a
                        // SkillAutoOpenCheck set up with the current time, the caster, the first
                        // hurt value and SkillHitID.
                        SkillAutoOpenCheck SAOC = ActorManager.GetInstance().GetObject(index).AddComponent<SkillAutoOpenCheck>();
                        SAOC.Init(GameTime.time, 3.5f, m_cSourceRole, m_lstHurtValue[0], SkillHitID);
                        m_fCreateTime = GameTime.time;
                        Sum++;
                    }
                }
                if (ID == 8001)
                {
                    if (GameTime.time - m_fCreateTime >= 0.05f && Sum < m_iCount)
                    {
                        int index = EffectManager.GetInstance().AddEffectFixure(m_iEffectId, m_lisLQPos[Sum], m_cSourceRole.GetTrans().rotation);
                        SkillAutoOpenCheck SAOC = ActorManager.GetInstance().GetObject(index).AddComponent<SkillAutoOpenCheck>();
                        SAOC.Init(GameTime.time, 5f, m_cSourceRole, m_lstHurtValue[0], SkillHitID);
                        m_fCreateTime = GameTime.time;
                        Sum++;
                    }
                }

                // For an ID other than 8005 or 8001 Sum stays 0, so the state advances here only
                // when m_iCount is zero or less.
                if (Sum >= m_iCount)
                {
                    m_sUpdateStatus++;
                }

                break;
            case SKILL_STATUS_SHOOT_END:
                if (fca != null)
                {
                    // Restores the camera with m_iInitalId on the area found at cast start.
                    fca.ApplyFeature(m_iInitalId, null);
                }
                else
                {
                    Debug.LogWarning("** FightCameraArea  is  Null**");
                }
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_END:

                // Same result as a failed base update: the skill reports it is finished.
                return false;
        }
        return true;
    }
    private List<int> m_lisNowEffectId = new List<int>();
}
