/*
 * Runs a timed poison-mist skill as a per-frame state machine. Init resets the per-cast flags and
 * loads the damage info into a HarmOnce. Each Update call then advances m_sUpdateStatus through
 * the begin, shoot, timeline and end states. The begin state picks one of two configured release
 * points at random, and the shoot state plays the cast animation and effect. The timeline state
 * spawns a marker, then the mist, and opens and closes the mist's collider check against times
 * measured from the shot, with HitEnter as the check's callback that feeds hit objects to the
 * harm. Read, Write and TextRead share one fixed field order, and Clone duplicates the
 * configuration through the copy constructor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;
using NS_RoleBaseFun;

/// <summary>
/// The fields from m_bIsBreak on are per-cast state: they are not copied or serialized, and Init
/// resets the flags and lists among them.
/// </summary>
public class SkillUpdateMJDLC : CSkillBase
{
    private const short SKILL_VALUE_COUNT = 1;

    /// <summary>
    /// Update moves between these states by incrementing m_sUpdateStatus, so the values from BEGIN
    /// to END must stay consecutive.
    /// </summary>
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_MIDDLE_MIDDLE = 4;
    private const short SKILL_STATUS_SHOOT_END = 5;
    private const short SKILL_STATUS_END = 6;

    private int m_iAnimation = 0;                                           // 施法动作
    private string m_strMouseEffectPart;
    private int m_iEffectID = 0;                                            // 特效ID
    private int m_iVenomWaveID = 0;                                         // 毒雾ID
    private int m_iSkillMovieID = 0;                                        // 施法视频ID
    /// <summary>
    /// Seconds after the shot begins at which the mist spawns; m_fStartTime and m_fEndTime are
    /// measured from that same moment.
    /// </summary>
    private float m_fBreakTime = 0;                                         // 中断时间
    private float m_fStartTime = 0;                                         // 毒雾开启时间
    private float m_fEndTime = 0;                                           // 毒雾关闭时间
    private float m_fHurtValue = 0;                                         // 伤害
    /// <summary>
    /// This is the number of Vector3 entries in m_lstPos that serialization reads and writes.
    /// Update uses entry 0 for the left side and entry 1 for the right, so a right-side cast needs
    /// at least two.
    /// </summary>
    private int m_iPosCount = 0;                                            // 释放点数量
    /// <summary>
    /// Set when the mist spawns. It limits the spawn to once per cast and gates every collider
    /// call, since m_collider is only assigned at that spawn.
    /// </summary>
    private bool m_bIsBreak = false;
    private float m_fShootTime = 0;
    /// <summary>
    /// The begin state sets exactly one of these two flags, choosing which entry of m_lstPos the
    /// marker and mist use.
    /// </summary>
    private bool m_bIsLeft = false;
    private bool m_bIsRight = false;
    private bool m_bIsEffect = false;
    private List<Vector3> m_lstPos = new List<Vector3>();                   // 释放点位置
    private List<int> m_lstNowEffectId = new List<int>();                // 当前操作物体
    /// <summary>
    /// Collider check taken from the children of the spawned mist object; HitEnter is attached to
    /// it while the damage window is open.
    /// </summary>
    private ColliderCheckObject m_collider;

    private List<Vector3> m_lstHitPos = new List<Vector3>();
    /// <summary>
    /// Holds the FightInfo built in Init and collects the targets passed in by HitEnter.
    /// </summary>
    private HarmOnce m_harm = new HarmOnce();

    /// <summary>
    /// Sets fixed-position targeting and a self-centred sphere range; the rest of the configuration
    /// comes from Read or TextRead.
    /// </summary>
    public SkillUpdateMJDLC()
    {
        m_sTargetType = (short)ETargetType.TargetTypeFixedPos;
        m_sRangeType = (short)ERangeType.RangeTypeSelfSphere;
        m_sStopAnimateState = 4;
    }
    /// <summary>
    /// Copies configuration only, and per-cast state waits for Init. Vector3 is a struct, so the
    /// loop copies exactly m_iPosCount independent point values.
    /// </summary>
    public SkillUpdateMJDLC(SkillUpdateMJDLC sudlc)
        : base(sudlc)
    {
        m_iAnimation = sudlc.m_iAnimation;
        m_strMouseEffectPart = sudlc.m_strMouseEffectPart;
        m_iEffectID = sudlc.m_iEffectID;
        m_iVenomWaveID = sudlc.m_iVenomWaveID;
        m_iSkillMovieID = sudlc.m_iSkillMovieID;
        m_fBreakTime = sudlc.m_fBreakTime;
        m_fStartTime = sudlc.m_fStartTime;
        m_fEndTime = sudlc.m_fEndTime;
        m_fHurtValue = sudlc.m_fHurtValue;
        m_iPosCount = sudlc.m_iPosCount;
        m_lstPos.Clear();

        for (int iBFor = 0; iBFor < m_iPosCount; ++iBFor)
        {
            m_lstPos.Add(sudlc.m_lstPos[iBFor]);
        }
    }

    /// <summary>
    /// Builds the preload list from the base list, the cast effect, marker effect 150 and the mist
    /// effect m_iVenomWaveID, skipping any lookup that returns null.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> lstResPath = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            lstResPath.AddRange(base.GetRes());
        }

        KeyValuePair<string, Type>[] resPath = UtilityRoleResource.GetEffectResPath(m_iEffectID);
        if (resPath != null)
        {
            lstResPath.AddRange(resPath);
        }
        KeyValuePair<string, Type>[] resPath1 = UtilityRoleResource.GetEffectResPath(150);
        if (resPath1 != null)
        {
            lstResPath.AddRange(resPath1);
        }
        KeyValuePair<string, Type>[] resPath2 = UtilityRoleResource.GetEffectResPath(m_iVenomWaveID);
        if (resPath2 != null)
        {
            lstResPath.AddRange(resPath2);
        }

        return lstResPath.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateMJDLC cSkillUpdateEffectMJDLC1 = new SkillUpdateMJDLC(this);

        return cSkillUpdateEffectMJDLC1;
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        // Clears the per-cast state so a reused instance starts with no side chosen, no marker and
        // no mist spawned.
        m_lstNowEffectId.Clear();
        m_lstHitPos.Clear();
        m_bIsBreak = false;
        m_fShootTime = 0;
        m_bIsLeft = false;
        m_bIsRight = false;
        m_bIsEffect = false;

        FightInfo fight = new FightInfo();
        fight._role = sourceRole;
        // The harm info takes the negated configured m_fHurtValue as its damage.
        fight._damage = m_fHurtValue * (-1);
        fight.hurtBev = (int)RoleHurtBevType.NORMAL;
        fight._fightType = (FightInfo.FightType)m_sDamageType;
        m_harm.SetHarmInfo(fight);
        // base.Init runs last, so the FightInfo above takes the sourceRole passed to this call.
        base.Init(sourceRole, targetRole, targetPos);
    }

    /// <summary>
    /// Writes the base fields, then this class's configuration, then m_iPosCount points. Read and
    /// TextRead must consume them in exactly this order.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);

        cs.Write(m_iAnimation);
        cs.Write(m_strMouseEffectPart);
        cs.Write(m_iEffectID);
        cs.Write(m_iVenomWaveID);
        cs.Write(m_iSkillMovieID);
        cs.Write(m_fBreakTime);
        cs.Write(m_fStartTime);
        cs.Write(m_fEndTime);
        cs.Write(m_fHurtValue);
        cs.Write(m_iPosCount);
        for (int iBFor = 0; iBFor < m_iPosCount; ++iBFor)
        {
            cs.Write(m_lstPos[iBFor]);
        }
    }

    /// <summary>
    /// Reads in Write's order, and the count read into m_iPosCount decides how many Vector3 values
    /// follow. m_lstPos is cleared first so a second read does not append to old points.
    /// </summary>
    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        m_iAnimation = cs.ReadInt32();
        m_strMouseEffectPart = cs.ReadStr();
        m_iEffectID = cs.ReadInt32();
        m_iVenomWaveID = cs.ReadInt32();
        m_iSkillMovieID = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_fStartTime = cs.ReadFloat();
        m_fEndTime = cs.ReadFloat();
        m_fHurtValue = cs.ReadFloat();
        m_iPosCount = cs.ReadInt32();
        m_lstPos.Clear();
        for (int iBFor = 0; iBFor < m_iPosCount; ++iBFor)
        {
            m_lstPos.Add(cs.ReadVector3());
        }
    }

    /// <summary>
    /// Consumes one string per field and advances index past them so the caller can continue from
    /// there. Each point takes three entries, so with m_iPosCount 2 this reads 10 + 6 = 16 entries
    /// after the base fields. Convert throws on text that is not a number.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_strMouseEffectPart = infoList[index++];
        m_iEffectID = Convert.ToInt32(infoList[index++]);
        m_iVenomWaveID = Convert.ToInt32(infoList[index++]);
        m_iSkillMovieID = Convert.ToInt32(infoList[index++]);
        m_fBreakTime = Convert.ToSingle(infoList[index++]);
        m_fStartTime = Convert.ToSingle(infoList[index++]);
        m_fEndTime = Convert.ToSingle(infoList[index++]);
        m_fHurtValue = Convert.ToSingle(infoList[index++]);
        m_iPosCount = Convert.ToInt32(infoList[index++]);

        m_lstPos.Clear();
        for (int iBFor = 0; iBFor < m_iPosCount; ++iBFor)
        {
            float x = Convert.ToSingle(infoList[index++]);
            float y = Convert.ToSingle(infoList[index++]);
            float z = Convert.ToSingle(infoList[index++]);
            m_lstPos.Add(new Vector3(x, y, z));
        }
    }

    /// <summary>
    /// Called once per frame. Returning true keeps the skill running, and it returns false when
    /// base.Update fails or once the END state is reached. Each state increments m_sUpdateStatus,
    /// so a cast spends at least one frame per state.
    /// </summary>
    public override bool Update()
    {
        if (base.Update() == false)
        {
            return false;
        }
        

        ModAnimation modAnimation = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {
                    Role cTarget = m_cTargetRole;
                    if (cTarget != null)
                    {
                        Vector3 targetPosition = cTarget.GetPos();
                        targetPosition.y = m_cSourceRole.GetPos().y;
                    }
                    // Random.Range with int arguments excludes the upper bound and returns 0 to 9.
                    // Values 6 to 9 pick the right side (4 in 10) and 0 to 5 pick the left (6 in
                    // 10).
                    if (UnityEngine.Random.Range(0, 10) > 5)
                    {
                        m_bIsRight = true;
                    }
                    else
                    {
                        m_bIsLeft = true;
                    }
                    m_sUpdateStatus++;
                }
                break;
            // 读条解除
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    // Starts the cast animation that the timeline state waits on before moving on.
                    modAnimation.PlayAnimation((ACTION_INDEX)m_iAnimation);
                    CEffectData info = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iEffectID);
                    // The cast effect spawns at the caster's position and rotation only when the
                    // effect table has an entry for m_iEffectID.
                    if (info != null)
                    {
                        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectID,
                                                                                    m_cSourceRole.GetPos(),
                                                                                    m_cSourceRole.GetTrans().rotation);
                    }

                    // Both clocks start in the same frame, so the marker and break times and the
                    // damage window share one origin.
                    m_fCreateTime = GameTime.time;
                    m_fShootTime = GameTime.time;
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    // The marker appears at a fixed four seconds after the shot begins. The
                    // m_bIsEffect flag makes it spawn only once.
                    if (GameTime.time - m_fCreateTime > 4)
                    {
                        if (m_bIsEffect == false)
                        {
                            m_bIsEffect = true;
                            //播放命令效果
                            if (m_bIsLeft)
                            {
                                int nEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(150,new Vector3(m_lstPos[0].x,m_lstPos[0].y,m_lstPos[0].z),
                                                                                                        Quaternion.identity);
                            }
                            if (m_bIsRight)
                            {
                                int nEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(150, new Vector3(m_lstPos[1].x, m_lstPos[1].y, m_lstPos[1].z),
                                                                                                        Quaternion.identity);
                            }
                        }
                    }

                    // Spawns the mist once at the chosen point and takes its collider check,
                    // closed at first so nothing is hit before the window. For example, with break
                    // 2, start 2.5 and end 4, the mist appears after 2 s, can hit from 2.5 s to 4
                    // s, and is closed after that.
                    if ((GameTime.time - m_fCreateTime > m_fBreakTime) && (m_bIsBreak == false))
                    {
                        m_bIsBreak = true;
                        if (m_bIsLeft)
                        {
                            int nEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iVenomWaveID, new Vector3(m_lstPos[0].x, m_lstPos[0].y, m_lstPos[0].z),
                                                                                                    Quaternion.identity);
                            m_collider = Singleton<ActorManager>.GetInstance().GetObject(nEffectId).GetComponentInChildren<ColliderCheckObject>();
                            m_collider.CloseCheck();
                        }
                        if (m_bIsRight)
                        {
                            int nEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iVenomWaveID,new Vector3(m_lstPos[1].x, m_lstPos[1].y, m_lstPos[1].z),
                                                                                                        Quaternion.identity);
                            m_collider = Singleton<ActorManager>.GetInstance().GetObject(nEffectId).GetComponentInChildren<ColliderCheckObject>();
                            m_collider.CloseCheck();
                        }
                    }
                    // This condition is guarded by m_bIsBreak, so the check opens only once the mist
                    // has spawned. The handler is reassigned on every frame of the window.
                    if (m_bIsBreak && (GameTime.time - m_fShootTime > m_fStartTime) && (GameTime.time - m_fShootTime < m_fEndTime))
                    {
                        m_collider.OnHitEnter = HitEnter;
                        m_collider.OpenCheck();
                    }
                    
                    // This runs on every frame past m_fEndTime until the animation ends. If
                    // m_fStartTime is below m_fBreakTime, the window effectively opens at the
                    // break instead.
                    if (m_bIsBreak && (GameTime.time - m_fShootTime > m_fEndTime))
                    {
                        m_collider.CloseCheck();
                    }
                   
                    // The state leaves the timeline as soon as the animation stops, so stages
                    // whose times come later do not run in this state.
                    if(modAnimation.IsPlaying((ACTION_INDEX)m_iAnimation) == false)
                    {
                        m_sUpdateStatus++;
                    }
                }
                break;
            // These two states only advance, each adding one frame before END returns false and
            // ends the skill.
            case SKILL_STATUS_SHOOT_MIDDLE_MIDDLE:
                {
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                {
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
    /// <summary>
    /// Collider callback: it ignores objects named Terrain and those without a HurtGameObject, and
    /// adds every other hit object to m_harm as a target.
    /// </summary>
    private void HitEnter(object sender,HitEventArgs hea)
    {
        Collider other = hea.collider;
        if (other.name != "Terrain")
        {
            HurtGameObject hgo = other.GetComponent<HurtGameObject>();
            if (hgo != null)
            {
                m_harm.AddTarget(hgo);
            }
        }
    }

    /// <summary>
    /// Adds no cleanup beyond the base class.
    /// </summary>
    public override void Destory()
    {
        base.Destory();
    }
}
