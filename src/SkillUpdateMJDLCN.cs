/*
 * Runs a poison-mist skill whose mist deals damage in repeated short pulses, driven by a per-frame
 * state machine. Init resets the per-cast flags and loads the negated damage into a HarmOnce, and
 * each Update call then advances m_sUpdateStatus from begin through shoot, timeline and end. The
 * begin state picks one of two configured release points at random. The timeline spawns marker
 * effect 150 after three seconds and mist effect 752 after m_fBreakTime, then opens the mist's
 * collider check for a short slice of each roughly 0.6-second cycle. HitEnter is that check's
 * callback and passes hit objects to the harm, while Read, Write and TextRead share one field
 * order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;
using NS_RoleBaseFun;

/// <summary>
/// The fields from m_bIsBreak on are per-cast state: they are not copied or serialized, and Init
/// resets the flags among them.
/// </summary>
public class SkillUpdateMJDLCN : CSkillBase
{
    private const short SKILL_VALUE_COUNT = 1;

    /// <summary>
    /// Update steps through these values by incrementing m_sUpdateStatus, so BEGIN to END must stay
    /// consecutive.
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
    /// Seconds after the shot begins at which the mist spawns, measured from m_fCreateTime.
    /// </summary>
    private float m_fBreakTime = 0;                                         // 中断时间
    private float m_fStartTime = 0;                                         // 毒雾开启时间
    private float m_fEndTime = 0;                                           // 毒雾关闭时间
    private float m_fHurtValue = 0;                                         // 伤害
    /// <summary>
    /// This is the number of points serialization reads and writes. The left side uses m_lstPos[0]
    /// and the right uses m_lstPos[1], so a right-side cast needs at least two.
    /// </summary>
    private int m_iPosCount = 0;                                            // 释放点数量
    /// <summary>
    /// Set when the mist spawns. It keeps the spawn to once per cast and gates every collider call,
    /// because m_collider only exists after that spawn.
    /// </summary>
    private bool m_bIsBreak = false;
    /// <summary>
    /// Start of the current pulse cycle, first set when the shot begins and restarted each time a
    /// pulse closes.
    /// </summary>
    private float m_fShootTime = 0;
    /// <summary>
    /// The begin state sets exactly one of these two flags, choosing which release point is used.
    /// </summary>
    private bool m_bIsLeft = false;
    private bool m_bIsRight = false;
    private bool m_bIsEffect = false;
    private List<Vector3> m_lstPos = new List<Vector3>();                   // 释放点位置
    /// <summary>
    /// Collider check in the children of the spawned mist object; it is opened and closed once per
    /// pulse.
    /// </summary>
    private ColliderCheckObject m_collider;
    /// <summary>
    /// Handle of the spawned mist effect, used to find its object and collider; Init resets it to
    /// 0.
    /// </summary>
    private int m_iNowEffectId = 0;

    private List<Vector3> m_lstHitPos = new List<Vector3>();
    /// <summary>
    /// Holds the FightInfo built in Init and collects targets from HitEnter.
    /// </summary>
    private HarmOnce m_harm = new HarmOnce();

    /// <summary>
    /// Sets fixed-position targeting and a self-centred sphere range; the rest of the configuration
    /// comes from Read or TextRead.
    /// </summary>
    public SkillUpdateMJDLCN()
    {
        m_sTargetType = (short)ETargetType.TargetTypeFixedPos;
        m_sRangeType = (short)ERangeType.RangeTypeSelfSphere;
        m_sStopAnimateState = 4;
    }
    /// <summary>
    /// Copies configuration only. The loop copies exactly m_iPosCount points, and since Vector3 is
    /// a struct the copies are independent values.
    /// </summary>
    public SkillUpdateMJDLCN(SkillUpdateMJDLCN sudlc)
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
    /// Collects the resources to preload: the base list, cast effect m_iEffectID, marker effect 150
    /// and mist effect 752, skipping any lookup that returns null.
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
        KeyValuePair<string, Type>[] resPath2 = UtilityRoleResource.GetEffectResPath(752);
        if (resPath2 != null)
        {
            lstResPath.AddRange(resPath2);
        }

        return lstResPath.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateMJDLCN cSkillUpdateEffectMJDLC1 = new SkillUpdateMJDLCN(this);

        return cSkillUpdateEffectMJDLC1;
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        // Resets per-cast state so the same instance can be cast again from a clean start.
        m_iNowEffectId = 0;
        m_lstHitPos.Clear();
        m_bIsBreak = false;
        m_fShootTime = 0;
        m_bIsLeft = false;
        m_bIsRight = false;
        m_bIsEffect = false;

        FightInfo fight = new FightInfo();
        fight._role = sourceRole;
        // Damage comes from the negated configured m_fHurtValue.
        fight._damage = m_fHurtValue * (-1);
        fight.hurtBev = (int)RoleHurtBevType.NORMAL;
        fight._fightType = (FightInfo.FightType)m_sDamageType;
        m_harm.SetHarmInfo(fight);
        base.Init(sourceRole, targetRole, targetPos);
    }

    /// <summary>
    /// Writes the base fields, then this class's configuration, then m_iPosCount points; Read and
    /// TextRead must follow the same order.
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
    /// Reads in Write's order, and the count read into m_iPosCount sets how many Vector3 values
    /// follow. Clearing m_lstPos first stops a second read from appending.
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
    /// Takes one string per field and moves index past them. Each point uses three entries, so with
    /// m_iPosCount 2 it reads 16 entries after the base fields. Convert throws on non-numeric text.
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
    /// Called once per frame. It returns true to keep the skill running, and false when base.Update
    /// fails or the END state is reached. Each state increments m_sUpdateStatus, so each state
    /// takes at least one frame.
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
                    // Integer Random.Range excludes the upper bound, giving 0 to 9: 6 to 9 choose
                    // right (4 in 10) and 0 to 5 choose left (6 in 10).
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
                    // Only starts the animation and both clocks, without spawning a cast effect.
                    modAnimation.PlayAnimation((ACTION_INDEX)m_iAnimation);
                    m_fCreateTime = GameTime.time;
                    m_fShootTime = GameTime.time;
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    // After three seconds the marker spawns once at the chosen point; m_bIsEffect
                    // stops it repeating on later frames.
                    if (GameTime.time - m_fCreateTime > 3)
                    {
                        if (m_bIsEffect == false)
                        {
                            m_bIsEffect = true;
                            //播放命令效果
                            if (m_bIsLeft)
                            {
                                int nEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(150, new Vector3(m_lstPos[0].x, m_lstPos[0].y, m_lstPos[0].z),
                                                                                                        Quaternion.identity);
                            }
                            if (m_bIsRight)
                            {
                                int nEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(150, new Vector3(m_lstPos[1].x, m_lstPos[1].y, m_lstPos[1].z),
                                                                                                        Quaternion.identity);
                            }
                        }
                    }

                    // Spawns the mist once at the chosen point, stores its handle and takes its
                    // collider check, closed until the first pulse.
                    if ((GameTime.time - m_fCreateTime > m_fBreakTime) && (m_bIsBreak == false))
                    {
                        m_bIsBreak = true;
                        if (m_bIsLeft)
                        {
                            m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(752, new Vector3(m_lstPos[0].x, m_lstPos[0].y, m_lstPos[0].z),
                                                                                                    Quaternion.identity);
                            m_collider = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponentInChildren<ColliderCheckObject>();
                            m_collider.CloseCheck();
                        }
                        if (m_bIsRight)
                        {
                            m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(752, new Vector3(m_lstPos[1].x, m_lstPos[1].y, m_lstPos[1].z),
                                                                                                        Quaternion.identity);
                            m_collider = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponentInChildren<ColliderCheckObject>();
                            m_collider.CloseCheck();
                        }
                    }
                    // The pulse is open while 0.4 to 0.6 s have passed on m_fShootTime, and the
                    // handler is reassigned on each open frame. Example: with the shot at t = 10
                    // and the mist spawning at t = 12, the next branch restarts the clock at 12 in
                    // that same frame. The check then opens from about 12.4 to 12.6, and closes
                    // and restarts just after 12.6, giving about 0.2 s of hits per 0.6 s cycle.
                    if ((GameTime.time - m_fShootTime > 0.4) && (GameTime.time - m_fShootTime < 0.6)&& (m_bIsBreak == true))
                    {
                        m_collider.OnHitEnter = HitEnter;
                        m_collider.OpenCheck();
                    }
                    
                    // Without the m_bIsBreak guard this would call into a collider that does not
                    // exist yet and restart the clock before the mist spawns.
                    if (GameTime.time - m_fShootTime > 0.6 && m_bIsBreak == true)
                    {
                        m_collider.CloseCheck();
                        m_fShootTime = GameTime.time;
                    }

                    // The pulses run only while the cast animation plays, and the state moves on
                    // once it stops.
                    if (modAnimation.IsPlaying((ACTION_INDEX)m_iAnimation) == false)
                    {
                        m_sUpdateStatus++;
                    }
                }
                break;
            // These two states only advance, each adding one frame before END returns false.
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
    /// Collider callback: it skips objects named Terrain and those without a HurtGameObject, and
    /// adds every other hit object to m_harm as a target.
    /// </summary>
    private void HitEnter(object sender, HitEventArgs hea)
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
