/*
 * Runs a three-wave area skill as a per-frame state machine driven by a short status counter. Read
 * or TextRead load the settings: effect ids, ring centre, radius, angle step, count, hit windows
 * and camera feature ids. Write saves them, and the copy constructor used by Clone copies them.
 * Init then resets the per-cast state. Each Update call advances at most one step: it turns the
 * caster, shows a warning effect, then spawns a ring of m_iCount effects three times and starts
 * damage colliders on them inside each configured hit window. Destory stops the caster's collider
 * and the tracked effects' colliders before the base cleanup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityUtility;
using NS_RoleBaseFun;

public class SkillUpdateKLSWFT : CSkillBase
{
    /// <summary>
    /// Update moves between steps with m_sUpdateStatus++, so these values must stay consecutive and
    /// in this order. Inserting a step means renumbering everything after it.
    /// </summary>
    const short SKILL_STATUS_NONE = 0;
    const short SKILL_STATUS_BEGIN = 1;
    const short SKILL_STATUS_SHOOT_BEGIN = 2;
    const short SKILL_STATUS_SHOOT_BEGIN_WARNING = 3;
    const short SKILL_STATUS_SHOOT_MIDDLE = 4;
    const short SKILL_STATUS_SHOOT_BEGIN_WARNING_TWO = 5;
    const short SKILL_STATUS_SHOOT_MIDDLE_TWO = 6;
    const short SKILL_STATUS_SHOOT_BEGIN_WARNING_THREE = 7;
    const short SKILL_STATUS_SHOOT_MIDDLE_THREE = 8;
    const short SKILL_STATUS_SHOOT_END = 9;
    const short SKILL_STATUS_END = 10;

    /// <summary>
    /// Animation played once the opening down animation has finished; it is cast straight to
    /// ACTION_INDEX.
    /// </summary>
    int m_iAnimation = 0;

    /// <summary>
    /// Effect placed once at the caster's position and rotation when shooting begins; skipped when
    /// zero.
    /// </summary>
    int m_iReadyEffectId = 0;

    /// <summary>
    /// Effect spawned at every ring position in each wave; its collider carries the damage.
    /// </summary>
    int m_iEffectId = 0;
    /// <summary>
    /// Marker effect placed at m_vecPos during the four-second wait before the first wave.
    /// </summary>
    int m_iWarningEffectId = 0;

    float m_fBreakTime = 0.0f;

    string m_strEffectPart = null;

    /// <summary>
    /// Number of ring positions, and so the number of effects per wave. Both m_lisLQPos and
    /// m_lisNowEffectId are indexed from 0 to m_iCount - 1.
    /// </summary>
    int m_iCount = 0;
    /// <summary>
    /// Centre of the ring and the spot where the warning effect appears.
    /// </summary>
    Vector3 m_vecPos;
    /// <summary>
    /// Angle step between neighbouring ring positions; position i is given m_fAngle * i.
    /// </summary>
    float m_fAngle = 0.0f;
    float m_fRadius = 0.0f;

    /// <summary>
    /// Length of the three parallel hit lists below. Read, TextRead and the copy constructor fill
    /// them to exactly this many entries.
    /// </summary>
    int m_iHitCount = 0;
    /// <summary>
    /// Start of each hit window, in seconds since the current wave spawned.
    /// </summary>
    List<float> m_lstHitTime = new List<float>();

    /// <summary>
    /// Exclusive end of each hit window, on the same clock as m_lstHitTime.
    /// </summary>
    List<float> m_lstEndTime = new List<float>();
    /// <summary>
    /// Positive damage per window; it is negated when placed into FightInfo._damage.
    /// </summary>
    List<float> m_lstHurtValue = new List<float>();

    /// <summary>
    /// Camera area looked up at the start of the cast.
    /// </summary>
    int m_iAreaId = 0;
    /// <summary>
    /// Camera feature applied to that area when the cast begins.
    /// </summary>
    int m_iFaetureId = 0;
    /// <summary>
    /// Camera feature applied to the same area in SKILL_STATUS_SHOOT_END.
    /// </summary>
    int m_iInitalId = 0;

    /// <summary>
    /// One flag per wave so that each wave shakes the camera only once. Init clears them for every
    /// cast.
    /// </summary>
    bool m_bIsShakeCamera;
    bool m_bIsShakeCameraTwo;
    bool m_bIsShakeCameraThree;
    /// <summary>
    /// Id of the warning effect returned by AddEffectFixure, used later to delete it.
    /// </summary>
    int m_iNowEffectId = 0;
    /// <summary>
    /// Camera area cached in SKILL_STATUS_BEGIN so the end step can apply m_iInitalId to the same
    /// object.
    /// </summary>
    FightCameraArea fca = null;
    /// <summary>
    /// Ids of the current wave's ring effects. Each new wave replaces the list, so Destory only
    /// reaches the latest wave.
    /// </summary>
    List<int> m_lisNowEffectId = new List<int>();
    /// <summary>
    /// Ring positions computed once per cast in SKILL_STATUS_BEGIN and reused by all three waves.
    /// </summary>
    List<Vector3> m_lisLQPos = new List<Vector3>();
    /// <summary>
    /// Default settings: aims at enemies, with no range restriction.
    /// </summary>
    public SkillUpdateKLSWFT()
    {
        m_sTargetType = (short)TARGET_TYPE.TT_ENEMY;
        m_sRangeType = (short)CHECK_RANGE_TYPE.CRT_ANYWHERE;
        m_sStopAnimateState = (short)STOP_ANIMATE_STATE.SAS_ATTACK_2;
    }		

    /// <summary>
    /// Copies only the configured settings. Per-cast state such as the position list, effect ids,
    /// shake flags and camera area stays at its defaults, since Init resets it anyway.
    /// </summary>
    public SkillUpdateKLSWFT(SkillUpdateKLSWFT susw)
        : base(susw)
    {
        m_iAnimation = susw.m_iAnimation;
        m_iReadyEffectId = susw.m_iReadyEffectId;
        m_iEffectId = susw.m_iEffectId;
        m_iWarningEffectId = susw.m_iWarningEffectId;
        m_fBreakTime = susw.m_fBreakTime;
        m_strEffectPart = susw.m_strEffectPart;
        m_iCount = susw.m_iCount;
        m_vecPos = susw.m_vecPos;
        m_fAngle = susw.m_fAngle;
        m_fRadius = susw.m_fRadius;
        m_iHitCount = susw.m_iHitCount;
        m_lstEndTime.Clear();
        m_lstHitTime.Clear();
        m_lstHurtValue.Clear();
        // Assumes the source lists hold at least m_iHitCount entries, which Read and TextRead
        // guarantee.
        for (int i = 0; i < m_iHitCount;i++ )
        {
            m_lstHitTime.Add(susw.m_lstHitTime[i]);
            m_lstEndTime.Add(susw.m_lstEndTime[i]);
            m_lstHurtValue.Add(susw.m_lstHurtValue[i]);
        }

        m_iAreaId = susw.m_iAreaId;
        m_iFaetureId = susw.m_iFaetureId;
        m_iInitalId = susw.m_iInitalId;
    }

    /// <summary>
    /// Gathers the resources the skill needs: whatever the base reports, followed by the paths for
    /// the main effect and the ready effect. Null results are skipped.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> listRes = new List< KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            listRes.AddRange(base.GetRes());
        }

        KeyValuePair<string, Type>[] kvEffect = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (kvEffect != null)
        {
            listRes.AddRange(kvEffect);
        }

        KeyValuePair<string, Type>[] kvReadyEffect = UtilityRoleResource.GetEffectResPath(m_iReadyEffectId);
        if (kvReadyEffect != null)
        {
            listRes.AddRange(kvReadyEffect);
        }

        return listRes.ToArray();
    }

    /// <summary>
    /// Returns a fresh instance holding the same settings, so each cast keeps its own runtime
    /// lists.
    /// </summary>
    public override CSkillBase Clone()
    {
        SkillUpdateKLSWFT sos = new SkillUpdateKLSWFT(this);

        return sos;
    }

    /// <summary>
    /// Runs the base setup, then clears per-cast state. This matters because SKILL_STATUS_BEGIN
    /// uses m_lisLQPos.Count to decide when to move on; stale positions would skip the ring
    /// calculation.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_iNowEffectId = 0;
        m_lisNowEffectId.Clear();
        m_lisLQPos.Clear();
        m_bIsShakeCamera = false;
        m_bIsShakeCameraTwo = false;
        m_bIsShakeCameraThree = false;
    }

    /// <summary>
    /// The field order here must match Read exactly. The hit lists are written as interleaved
    /// triples (hit, end, hurt) after their count.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);

        cs.Write(m_iAnimation);

        cs.Write(m_iReadyEffectId);
        cs.Write(m_iEffectId);
        cs.Write(m_iWarningEffectId);
        cs.Write(m_fBreakTime);
        cs.Write(m_strEffectPart);
        cs.Write(m_iCount);
        cs.Write(m_vecPos);
        cs.Write(m_fAngle);
        cs.Write(m_fRadius);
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
    /// Mirrors Write field for field. The lists are cleared before refilling, so reading into a
    /// reused object does not append to old data.
    /// </summary>
    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        m_iAnimation = cs.ReadInt32();
        m_iReadyEffectId = cs.ReadInt32();
        m_iEffectId = cs.ReadInt32();
        m_iWarningEffectId = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_strEffectPart = cs.ReadStr();
        m_iCount = cs.ReadInt32();
        m_vecPos = cs.ReadVector3();
        m_fAngle = cs.ReadFloat();
        m_fRadius = cs.ReadFloat();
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

    /// <summary>
    /// Parses the same fields from a flat string list, starting at index and advancing it past each
    /// entry consumed. The vector takes three consecutive entries, and each hit window takes three
    /// more.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_iReadyEffectId = System.Convert.ToInt32(infoList[index++]);
        m_iEffectId = System.Convert.ToInt32(infoList[index++]);
        m_iWarningEffectId = System.Convert.ToInt32(infoList[index++]);
        m_fBreakTime = System.Convert.ToSingle(infoList[index++]);
        m_strEffectPart = infoList[index++];
        m_iCount = System.Convert.ToInt32(infoList[index++]);

        // The three entries are the x, y and z of m_vecPos, in that order.
        float a = System.Convert.ToSingle(infoList[index++]);
        float b = System.Convert.ToSingle(infoList[index++]);
        float c = System.Convert.ToSingle(infoList[index++]);
        m_vecPos = new Vector3(a, b, c);
        m_fAngle = System.Convert.ToSingle(infoList[index++]);
        m_fRadius = System.Convert.ToSingle(infoList[index++]);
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
    /// Stops the caster's collider module, if it has one, and the collider of each tracked effect
    /// that still exists. This ends any hit window that was open when the skill was torn down
    /// early.
    /// </summary>
    public override void Destory()
    {
        ModColliderProperty mc = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (mc != null)
        {
            mc.Stop();
        }
        for (int a = 0; a < m_lisNowEffectId.Count; a++)
        {
            EffectBase roleEb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_lisNowEffectId[a]);
            if (roleEb != null)
            {
                roleEb.ColliderProperty.Stop();
            }
        }

        base.Destory();
    }

    /// <summary>
    /// Returns false when the base stops the skill or the END status is reached; otherwise returns
    /// true to keep running. The timed steps compare GameTime.time against m_fCreateTime, which is
    /// restamped at each hand-off.
    /// </summary>
    public override bool Update()
    {
        if (base.Update() == false)
        {
            return false;
        }
        ModAnimation ma = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);

        switch (m_sUpdateStatus)
        {
            // This step takes two frames. The first frame fills m_lisLQPos and the second sees the
            // full list and advances. Because of that, the camera feature and the down animation
            // are each started on both frames.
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
                    if (m_cTargetRole != null)
                    {
                        // Turns the caster toward the target but keeps its own height, so it does
                        // not tilt up or down.
                        m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                    }
                    ma.PlayAnimation(ACTION_INDEX.FIGHT_EX_SKILL_02_DOWN);
                    // For example, with m_iCount 3 and m_fAngle 120, the ring uses angle arguments
                    // 0, 120 and 240 around m_vecPos at m_fRadius. With m_iCount 0 nothing is
                    // added and the step advances on its first frame.
                    if (m_lisLQPos.Count < m_iCount)
                    {
                        for (int i = 0; i < m_iCount; i++)
                        {
                            m_lisLQPos.Add(RoleBaseFun.GetPosOnAngleRadius(this.m_vecPos, m_fRadius, m_fAngle * i));
                        }	
                    }
                    else
                    {
                        m_sUpdateStatus++;
                    }
                }
                break;
            // Waits for the down animation to finish, then plays the main animation, shows the
            // ready and warning effects, and starts the timer.
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    if (!ma.IsPlaying(ACTION_INDEX.FIGHT_EX_SKILL_02_DOWN))
                    {
                        ma.PlayAnimation((ACTION_INDEX)m_iAnimation);
                        if (m_iReadyEffectId != 0)
                        {
                            SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iReadyEffectId, m_cSourceRole.GetPos(),m_cSourceRole.GetTrans().rotation);
                        }
                        m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iWarningEffectId, m_vecPos, Quaternion.identity);
                        m_fCreateTime = GameTime.time;
                        m_sUpdateStatus++;
                    }
                }
                break;
            // After four seconds the warning effect is removed and the first wave appears, one
            // effect per ring position. The ids are kept in order so they can be indexed by
            // position.
            case SKILL_STATUS_SHOOT_BEGIN_WARNING:
                {
                    if (GameTime.time - m_fCreateTime > 4.0f)
                    {
                        SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);
                        for (int a = 0; a < m_iCount; a++)
                        {
                            m_lisNowEffectId.Add(SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, m_lisLQPos[a], Quaternion.identity));
                        }
                        m_fCreateTime = GameTime.time;
                        m_sUpdateStatus++;
                    }
                }
                break;
            // First wave. The camera shakes once after 0.3 seconds. Each frame, the hit windows
            // are checked in order. The first window that contains the elapsed time starts damage
            // on every ring effect and then breaks out, so later windows are not examined that
            // frame. At exactly a window's end time, neither branch runs.
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    if (GameTime.time - m_fCreateTime > 0.3f && m_bIsShakeCamera == false)
                    {
                        m_bIsShakeCamera = true;
                        Player.Instance.m_cModCamera.ShakeCameraPosition(new Vector3(0f, 1f, 0f), 0.8f);
                    }

                    for (int i = 0; i < m_iHitCount; i++)
                    {
                        // When the caster has no collider module, no damage starts and the loop
                        // goes on to the next window.
                        ModColliderProperty mc = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;

                        float fTmpTime = GameTime.time - m_fCreateTime;
                        if (fTmpTime >= m_lstHitTime[i] && fTmpTime < m_lstEndTime[i])
                        {
                            if (mc != null)
                            {
                                FightInfo fi = new FightInfo();
                                fi._role = m_cSourceRole;
                                fi._damage = m_lstHurtValue[i] * -1;
                                fi._fightType = (FightInfo.FightType)m_sDamageType;
                                fi.hurtBev = (int)RoleHurtBevType.ShaRuHuanBev1;

                                for (int b = 0; b < m_iCount; b++)
                                {
                                    EffectBase roleEb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_lisNowEffectId[b]);
                                    if (roleEb != null)
                                    {
                                        // Windows 0 and 1 start the colliders with ShaRuHuan1, and
                                        // every later window uses ShaRuHuanBev1.
                                        if (i > 1)
                                        {
                                            roleEb.ColliderProperty.Start(fi, (int)(RoleHurtBevType.ShaRuHuanBev1));
                                        }
                                        else
                                        {
                                            roleEb.ColliderProperty.Start(fi, (int)(RoleHurtBevType.ShaRuHuan1));
                                        }
                                    }
                                }
                                break;
                            }
                        }
                        else if (fTmpTime > m_lstEndTime[i])
                        {
                            for (int a = 0; a < m_iCount; a++)
                            {
                                EffectBase roleEb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_lisNowEffectId[a]);
                                if (roleEb != null)
                                {
                                    roleEb.ColliderProperty.Stop();
                                }
                            }
                        }
                    }
                    // The wave lasts one second from its spawn, whatever the hit windows say.
                    if (GameTime.time - m_fCreateTime > 1.0f)
                    {
                        m_sUpdateStatus++;
                    }
                }
                break;
            // The second wave spawns on the very next frame with no wait. The id list is replaced
            // and the timer restarted, so the hit windows apply again from zero.
            case SKILL_STATUS_SHOOT_BEGIN_WARNING_TWO:
                {

                    SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);
                    m_lisNowEffectId.Clear();
                    for (int a = 0; a < m_iCount; a++)
                    {
                        m_lisNowEffectId.Add(SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, m_lisLQPos[a], Quaternion.identity));
                    }
                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus++;
                }
                break;
            // Same logic as the first wave, except that FightInfo.hurtBev is ShaRuHuanBev2. The
            // Start argument still depends only on the window index.
            case SKILL_STATUS_SHOOT_MIDDLE_TWO:
                {
                    if (GameTime.time - m_fCreateTime > 0.3f && m_bIsShakeCameraTwo == false)
                    {
                        m_bIsShakeCameraTwo = true;
                        Player.Instance.m_cModCamera.ShakeCameraPosition(new Vector3(0f, 1f, 0f), 0.8f);
                    }

                    for (int i = 0; i < m_iHitCount; i++)
                    {
                        ModColliderProperty mc = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;

                        float fTmpTime = GameTime.time - m_fCreateTime;
                        if (fTmpTime >= m_lstHitTime[i] && fTmpTime < m_lstEndTime[i])
                        {
                            if (mc != null)
                            {
                                FightInfo fi = new FightInfo();
                                fi._role = m_cSourceRole;
                                fi._damage = m_lstHurtValue[i] * -1;
                                fi._fightType = (FightInfo.FightType)m_sDamageType;
                                fi.hurtBev = (int)RoleHurtBevType.ShaRuHuanBev2;

                                for (int b = 0; b < m_iCount; b++)
                                {
                                    EffectBase roleEb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_lisNowEffectId[b]);
                                    if (roleEb != null)
                                    {
                                        if (i > 1)
                                        {
                                            roleEb.ColliderProperty.Start(fi, (int)(RoleHurtBevType.ShaRuHuanBev1));
                                        }
                                        else
                                        {
                                            roleEb.ColliderProperty.Start(fi, (int)(RoleHurtBevType.ShaRuHuan1));
                                        }
                                    }
                                }
                                break;
                            }
                        }
                        else if (fTmpTime > m_lstEndTime[i])
                        {
                            for (int a = 0; a < m_iCount; a++)
                            {
                                EffectBase roleEb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_lisNowEffectId[a]);
                                if (roleEb != null)
                                {
                                    roleEb.ColliderProperty.Stop();
                                }
                            }
                        }
                    }
                    // Restamps the timer on the way out, because the next step waits 0.6 seconds
                    // from this moment.
                    if (GameTime.time - m_fCreateTime > 1.0f)
                    {
                        m_sUpdateStatus++;
                        m_fCreateTime = GameTime.time;
                    }
                }
                break;
            // Pauses 0.6 seconds, then spawns the third wave the same way as the second.
            case SKILL_STATUS_SHOOT_BEGIN_WARNING_THREE:
                {
                    if (GameTime.time - m_fCreateTime > 0.6f)
                    {
                        SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);
                        m_lisNowEffectId.Clear();
                        for (int a = 0; a < m_iCount; a++)
                        {
                            m_lisNowEffectId.Add(SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, m_lisLQPos[a], Quaternion.identity));
                        }
                        m_fCreateTime = GameTime.time;
                        m_sUpdateStatus++;
                    }
                }
                break;
            // Third wave. It matches the second except for a stronger camera shake, 1.2 upward
            // instead of 1.
            case SKILL_STATUS_SHOOT_MIDDLE_THREE:
                {
                    if (GameTime.time - m_fCreateTime > 0.3f && m_bIsShakeCameraThree == false)
                    {
                        m_bIsShakeCameraThree = true;
                        Player.Instance.m_cModCamera.ShakeCameraPosition(new Vector3(0f, 1.2f, 0f), 0.8f);
                    }

                    for (int i = 0; i < m_iHitCount; i++)
                    {
                        ModColliderProperty mc = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;

                        float fTmpTime = GameTime.time - m_fCreateTime;
                        if (fTmpTime >= m_lstHitTime[i] && fTmpTime < m_lstEndTime[i])
                        {
                            if (mc != null)
                            {
                                FightInfo fi = new FightInfo();
                                fi._role = m_cSourceRole;
                                fi._damage = m_lstHurtValue[i] * -1;
                                fi._fightType = (FightInfo.FightType)m_sDamageType;
                                fi.hurtBev = (int)RoleHurtBevType.ShaRuHuanBev2;

                                for (int b = 0; b < m_iCount; b++)
                                {
                                    EffectBase roleEb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_lisNowEffectId[b]);
                                    if (roleEb != null)
                                    {
                                        if (i > 1)
                                        {
                                            roleEb.ColliderProperty.Start(fi, (int)(RoleHurtBevType.ShaRuHuanBev1));
                                        }
                                        else
                                        {
                                            roleEb.ColliderProperty.Start(fi, (int)(RoleHurtBevType.ShaRuHuan1));
                                        }
                                    }
                                }
                                break;
                            }
                        }
                        else if (fTmpTime > m_lstEndTime[i])
                        {
                            for (int a = 0; a < m_iCount; a++)
                            {
                                EffectBase roleEb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_lisNowEffectId[a]);
                                if (roleEb != null)
                                {
                                    roleEb.ColliderProperty.Stop();
                                }
                            }
                        }
                    }
                    if (GameTime.time - m_fCreateTime > 1.0f)
                    {
                        m_sUpdateStatus++;
                    }
                }
                break;
            // Restores the camera by applying m_iInitalId to the area cached at the start. When
            // the area was not found, it only logs a warning before moving on.
            case SKILL_STATUS_SHOOT_END:
                {
                    if (this.fca!= null)
                    {
                        this.fca.ApplyFeature(m_iInitalId, null);
                    }
                    else
                    {
                        Debug.LogWarning("** FightCameraArea  is  Null**");
                    }

                    m_sUpdateStatus++;
                }
                break;

            // Returning false here signals that the skill has finished.
            case SKILL_STATUS_END:
                return false;

        }
        return true;
    }
}
