/*
 * Runs a boss skill as a state machine that advances one step per Update call. It switches a
 * camera area feature and plays an opening animation. It then turns off the caster's hurt collider
 * and places a hole effect at the caster's start position. Next it repeatedly drops three damaging
 * effects around the target while spawning pairs of monsters. Finally it returns the caster, plays
 * an end animation and restores the camera feature. TextRead or Read fill the configuration, Write
 * stores it in the same field order, Clone copies it, and Init resets the per-cast state before
 * each use.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityUtility;


/// <summary>
/// 真身出巢
/// </summary>
public class SkillUpdateZZCC : CSkillBase
{
    //////////////////////////////////成员变量////////////////////////////////////////
    private const short SKILL_VALUE_COUNT = 1;

    /// <summary>
    /// Values taken by m_sUpdateStatus; each case moves on by incrementing it, so the numeric order
    /// is the run order, and no case handles NONE, so Update just returns true while the status is
    /// 0.
    /// </summary>
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_MIDDLE_MIDDLE = 4;
    private const short SKILL_STATUS_SHOOT_END = 5;
    private const short SKILL_STATUS_END = 6;

    /// <summary>
    /// Damage magnitude from configuration; it is negated when put into FightInfo._damage.
    /// </summary>
    private float m_fHurtValue;

    //起手动作
    private int m_iAnimation;
    /// <summary>
    /// Played at the caster's stored start position twice: once 2.6 s into SHOOT_BEGIN and again in
    /// SHOOT_MIDDLE_MIDDLE.
    /// </summary>
    private int m_iHoleEffect;
    /// <summary>
    /// Placed at each strike point; the damage is delivered through its collider.
    /// </summary>
    private int m_iEffectID;
    /// <summary>
    /// Seconds between strike waves in SHOOT_MIDDLE.
    /// </summary>
    private float m_fTimeInterval;
    /// <summary>
    /// Length of SHOOT_MIDDLE in seconds, counted from m_fCreateTime.
    /// </summary>
    private float m_fTime;
    /// <summary>
    /// Action index played on return; SHOOT_END waits until it stops playing.
    /// </summary>
    private int m_iAnimationEnd;

    /// <summary>
    /// The far monster spawns at a configured spawn point, the near one at a random point within 6
    /// units of the target.
    /// </summary>
    private int m_iFarMonster;
    private int m_iNearMonster;

    /// <summary>
    /// Number of monster waves, and also the number of spawn points read, since each wave takes
    /// m_lstSpawnPoint[m_iCallCount].
    /// </summary>
    private int m_iCall;
    private float m_fCallTimeInterval; 

    /// <summary>
    /// Configured spawn points, one per wave, kept through serialization and cloning.
    /// </summary>
    private List<Vector3> m_lstSpawnPoint = new List<Vector3>();
    /// <summary>
    /// Rebuilt every strike wave with exactly three entries; index i in this list and in m_lstPoint
    /// refers to the same strike.
    /// </summary>
    private List<int> m_lstNowEffectId = new List<int>();
    private List<Vector3> m_lstPoint = new List<Vector3>();

    /// <summary>
    /// Camera area to look up, the feature applied at the start, and the feature applied at the
    /// end.
    /// </summary>
    private int m_iAreaId;
    private int m_iFaetureId;
    private int m_iInitalId;
    /// <summary>
    /// Cached in BEGIN so SHOOT_END resets the same area without looking it up again.
    /// </summary>
    FightCameraArea fca;


   

    /// <summary>
    /// Monster waves spawned in the current cast; spawning stops once it reaches m_iCall.
    /// </summary>
    int m_iCallCount;

    /// <summary>
    /// m_fHitStartTime marks the last strike wave, and m_fHurtTime marks when that wave's effects
    /// were placed. m_fCallTime times the 2.6 s hole delay first, then the gap between monster
    /// waves.
    /// </summary>
    float m_fHitStartTime;
    float m_fHurtTime;
    float m_fCallTime;

    /// <summary>
    /// Caster position captured in BEGIN and restored at the end of SHOOT_MIDDLE.
    /// </summary>
    Vector3 m_vecBossPostion;
    /// <summary>
    /// Target position captured in BEGIN; only its y is used, as the height of every strike effect.
    /// </summary>
    Vector3 m_vecHPosY;

    Vector3 effpos;
 
    /// <summary>
    /// Created anew in BEGIN; its Update returning false ends SHOOT_BEGIN.
    /// </summary>
    PlayRoleAnimationOnce m_AnimationOnce;


    /// <summary>
    /// m_bIsHit makes sure the started colliders are stopped once after the window; m_bIsEff keeps
    /// the first hole effect and collider switch to a single time.
    /// </summary>
    bool m_bIsHit;
    bool m_bIsEff;



    ///////////////////////////////////  操作函数//////////////////////////////////////
    public SkillUpdateZZCC()
    {
        // Target, range and hurt-stop flags are fixed here, not read from configuration.
        this.m_sTargetType = (short)(SCHEME_TARGET_TYPE.STT_USER | SCHEME_TARGET_TYPE.STT_ENEMY);
        this.m_sRangeType = (short)(SKILL_RANGE_PARAM.SRT_NONE);
        this.m_sStopAnimateState = (short)(SKILL_HURT_STOP_STATE.SHSS_BACK | SKILL_HURT_STOP_STATE.SHSS_HORI);
    }

    /// <summary>
    /// Used by Clone; copies configuration only, and needs the source list to hold at least m_iCall
    /// spawn points.
    /// </summary>
    public SkillUpdateZZCC(SkillUpdateZZCC succ)
        : base(succ)
    {
        this.m_fHurtValue = succ.m_fHurtValue;
        this.m_iAnimation = succ.m_iAnimation;
        this.m_iHoleEffect = succ.m_iHoleEffect;
        this.m_iEffectID = succ.m_iEffectID;
        this.m_fTimeInterval = succ.m_fTimeInterval;
        this.m_fTime = succ.m_fTime;
        this.m_iAnimationEnd = succ.m_iAnimationEnd;
        this.m_iFarMonster = succ.m_iFarMonster;
        this.m_iNearMonster = succ.m_iNearMonster;
        this.m_iCall = succ.m_iCall;
        this.m_fCallTimeInterval = succ.m_fCallTimeInterval;
        for (int i = 0; i < m_iCall; i++)
        {
            m_lstSpawnPoint.Add(succ.m_lstSpawnPoint[i]);
        }
        m_iAreaId = succ.m_iAreaId;
        m_iFaetureId = succ.m_iFaetureId;
        m_iInitalId = succ.m_iInitalId;
    }

    /// <summary>
    /// Combines the base resources with those of the strike and hole effects; any null array is
    /// skipped.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> lstKey = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            lstKey.AddRange(base.GetRes());
        }
        KeyValuePair<string, Type>[] keyPair = UtilityRoleResource.GetEffectResPath(m_iEffectID);
        if (keyPair != null)
        {
            lstKey.AddRange(keyPair);
        }
        KeyValuePair<string, Type>[] keyPair1 = UtilityRoleResource.GetEffectResPath(m_iHoleEffect);
        if (keyPair1 != null)
        {
            lstKey.AddRange(keyPair1);
        }
        return lstKey.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateZZCC skill = new SkillUpdateZZCC(this);
        return skill;
    }

    /// <summary>
    /// Per-cast state is cleared before base.Init; m_fHitStartTime isn't reset here because
    /// SHOOT_BEGIN sets it before use.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        m_lstNowEffectId.Clear();
        m_lstPoint.Clear();
        m_fHurtTime = 0f;
        m_fCallTime = 0f;
        m_iCallCount = 0;
        m_bIsHit = false;
        m_bIsEff = false;
        base.Init(sourceRole, targetRole, targetPos);
    }

    /// <summary>
    /// Field order must match Read and TextRead; the spawn points follow m_iCall so a reader knows
    /// how many there are.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_fHurtValue);
        cs.Write(m_iAnimation);
        cs.Write(m_iHoleEffect);
        cs.Write(m_iEffectID);
        cs.Write(m_fTimeInterval);
        cs.Write(m_fTime);
        cs.Write(m_iAnimationEnd);
        cs.Write(m_iFarMonster);
        cs.Write(m_iNearMonster);
        cs.Write(m_iCall);
        cs.Write(m_fCallTimeInterval);
        for (int i = 0; i < m_iCall; i++)
        {
            cs.Write(m_lstSpawnPoint[i]);
        }
        cs.Write(m_iAreaId);
        cs.Write(m_iFaetureId);
        cs.Write(m_iInitalId);
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        m_fHurtValue = cs.ReadFloat();
        m_iAnimation = cs.ReadInt32();
        m_iHoleEffect = cs.ReadInt32();
        m_iEffectID = cs.ReadInt32();
        m_fTimeInterval = cs.ReadFloat();
        m_fTime = cs.ReadFloat();
        m_iAnimationEnd = cs.ReadInt32();
        m_iFarMonster = cs.ReadInt32();
        m_iNearMonster = cs.ReadInt32();
        m_iCall = cs.ReadInt32();
        m_fCallTimeInterval = cs.ReadFloat();
        // Clearing first stops a repeated Read from appending to points already held.
        m_lstSpawnPoint.Clear();
        for (int i = 0; i < m_iCall; i++)
        {
            m_lstSpawnPoint.Add(cs.ReadVector3());
        }
        m_iAreaId = cs.ReadInt32();
        m_iFaetureId = cs.ReadInt32();
        m_iInitalId = cs.ReadInt32();
    }

    /// <summary>
    /// Reads from the shared index in Read's order, with each spawn point taken as three entries x,
    /// y, z. For example, m_iCall = 2 consumes 11 + 6 + 3 = 20 entries after the base fields.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        this.m_fHurtValue = System.Convert.ToSingle(infoList[index++]);
        this.m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        this.m_iHoleEffect = System.Convert.ToInt32(infoList[index++]);
        this.m_iEffectID = System.Convert.ToInt32(infoList[index++]);
        this.m_fTimeInterval = System.Convert.ToSingle(infoList[index++]);
        this.m_fTime = System.Convert.ToSingle(infoList[index++]);
        this.m_iAnimationEnd = System.Convert.ToInt32(infoList[index++]);
        this.m_iFarMonster = System.Convert.ToInt32(infoList[index++]);
        this.m_iNearMonster = System.Convert.ToInt32(infoList[index++]);
        this.m_iCall = System.Convert.ToInt32(infoList[index++]);
        this.m_fCallTimeInterval = System.Convert.ToSingle(infoList[index++]);
        m_lstSpawnPoint.Clear();
        for (int i = 0; i < m_iCall; i++)
        {
            float pX = System.Convert.ToSingle(infoList[index++]);
            float pY = System.Convert.ToSingle(infoList[index++]);
            float pZ = System.Convert.ToSingle(infoList[index++]);
            m_lstSpawnPoint.Add(new Vector3(pX, pY, pZ));
        }
        m_iAreaId = System.Convert.ToInt32(infoList[index++]);
        m_iFaetureId = System.Convert.ToInt32(infoList[index++]);
        m_iInitalId = System.Convert.ToInt32(infoList[index++]);
    }



    /// <summary>
    /// Returns false once the skill is over, either because base.Update fails or because the status
    /// has reached END.
    /// </summary>
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        // Only SHOOT_MIDDLE_MIDDLE and SHOOT_END use this.
        ModAnimation modAnimation = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:

                // A missing area only logs a warning; the skill carries on without the camera
                // feature.
                fca = BroadcastManager.Instance.GetArea(m_iAreaId);
                if (fca != null)
                {
                    fca.ApplyFeature(m_iFaetureId, null);
                }
                else
                {
                    Debug.LogWarning("** FightCameraArea  is  Null**");
                }

                this.m_vecBossPostion = m_cSourceRole.GetPos();
                this.m_vecHPosY = m_cTargetRole.GetPos();

                m_AnimationOnce = new PlayRoleAnimationOnce();
                m_AnimationOnce.SetActor(m_cSourceRole);
                m_AnimationOnce.ResetPlay = true;
                m_AnimationOnce.FadeLength = 0.2f;

                m_AnimationOnce.AniINdex = m_iAnimation;
                m_AnimationOnce.Update();
                // Starts the 2.6 s delay for the hole effect.
                m_fCallTime = GameTime.time;
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:

                // If the opening animation ends before 2.6 s, the state moves on first and this
                // block never runs in that cast.
                if (GameTime.time - m_fCallTime > 2.6f)
                {
                    if (!m_bIsEff)
                    {
                        m_cSourceRole.roleGameObject.EnableHurtCollider(false);
                        m_bIsEff = true;
                        EffectManager.GetInstance().AddEffectFixure(m_iHoleEffect, m_vecBossPostion, Quaternion.identity, false);
                    }
                }

                if (!m_AnimationOnce.Update())
                {
                    // All three timers restart together, so the first strike wave waits a full
                    // m_fTimeInterval.
                    m_fCreateTime = GameTime.time;
                    m_fHitStartTime = GameTime.time;
                    m_fCallTime = GameTime.time;
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:

                // Each wave replaces the previous wave's points and effect IDs; the effects are
                // placed at the target start height rather than the ground height of the random
                // point.
                if (GameTime.time - m_fHitStartTime > m_fTimeInterval)
                {
                    m_lstPoint.Clear();
                    m_lstNowEffectId.Clear();

                    Role role = m_cTargetRole;
                    if (role != null)
                    {
                        Vector3 posInSky = role.GetPos();
                        posInSky.y = m_cSourceRole.GetPos().y;
                        m_vecTargetPos = role.GetPos();
                    }
                    m_fHitStartTime = GameTime.time;
                    // The damage and stop loops index 0 to 2, which relies on exactly three
                    // entries here.
                    for (int count = 0; count < 3; count++)
                    {
                        Vector3 targetPos = NS_RoleBaseFun.RoleBaseFun.GetRandomPosInRadius(m_cTargetRole.GetPos(), 5.0f);
                        m_lstPoint.Add(targetPos);
                        m_lstNowEffectId.Add(EffectManager.GetInstance().AddEffectFixure(m_iEffectID, new Vector3(targetPos.x, m_vecHPosY.y, targetPos.z), Quaternion.identity, false));
                    }
                    m_fHurtTime = GameTime.time;
                }


                // At most one monster wave per frame, and only after m_fCallTimeInterval seconds
                // have passed.
                if (GameTime.time - m_fCallTime >= m_fCallTimeInterval && m_iCallCount < m_iCall)
                {
                    m_fCallTime = GameTime.time;
                    SDM_SpawnMonster.SD_SpawnMonster farData = SDM_SpawnMonster.CreateSpawnData(m_iFarMonster, m_lstSpawnPoint[m_iCallCount], m_cSourceRole.GetTrans().rotation, GameObjSpawn.SpawnType.MONSTER, ORG_TYPE.OT_MONSTER, m_cSourceRole.SpawnInfo.areaName, m_cSourceRole);
                    GameData.Instance.ScrMan.Exec((int)SD_MODULE_TYPE.SDMT_SPAWN_MONSTER, farData);
                    Vector3 targetPos = NS_RoleBaseFun.RoleBaseFun.GetRandomPosInRadius(m_cTargetRole.GetPos(), 6.0f);
                    SDM_SpawnMonster.SD_SpawnMonster nearData = SDM_SpawnMonster.CreateSpawnData(m_iNearMonster, targetPos, m_cSourceRole.GetTrans().rotation, GameObjSpawn.SpawnType.MONSTER, ORG_TYPE.OT_MONSTER, m_cSourceRole.SpawnInfo.areaName, m_cSourceRole);
                    GameData.Instance.ScrMan.Exec((int)SD_MODULE_TYPE.SDMT_SPAWN_MONSTER, nearData);
                    m_iCallCount++;
                }


                ModColliderProperty sKillHit = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                // Colliders are started on every frame inside the window. For example, with
                // effects placed at t = 10, frames with t between 12.4 and 12.7 start them, and
                // the first frame at or after 12.7 stops them.
                if ((GameTime.time - m_fHurtTime) > 2.4 && (GameTime.time - m_fHurtTime) < 2.7)
                {
                    if (sKillHit != null)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            FightInfo hurtInfo = new FightInfo();
                            hurtInfo._role = m_cSourceRole;
                            // m_fHurtValue is stored positive, so the damage sent out is negative.
                            hurtInfo._damage = m_fHurtValue * -1.0f;
                            hurtInfo._fightType = (FightInfo.FightType)m_sDamageType;
                            hurtInfo.hurtBev = 2;
                            hurtInfo.attackPoint = m_lstPoint[i];
                            hurtInfo.screenShakeID = 1;
                            hurtInfo.timeScaleID = 1;
                            hurtInfo.skillID = ID;
                            EffectBase tmp = EffectManager.GetInstance().GetEffectById(m_lstNowEffectId[i]);
                            if (tmp != null)
                            {
                                tmp.ColliderProperty.Start(hurtInfo, 380);
                            }
                            m_bIsHit = true;
                        }
                    }
                }
                else if ((GameTime.time - m_fHurtTime) >= 2.7 && m_bIsHit)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        EffectBase tmp = EffectManager.GetInstance().GetEffectById(m_lstNowEffectId[i]);
                        if (tmp != null)
                        {
                            tmp.ColliderProperty.Stop();
                        }
                    }
                    m_bIsHit = false;
                }

                // Ends the phase after m_fTime seconds, then turns the caster toward the target on
                // the horizontal plane only.
                if (GameTime.time - m_fCreateTime > m_fTime)
                {
                    m_cSourceRole.GetTrans().position = m_vecBossPostion;
                    if (m_cTargetRole != null)
                    { m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z)); }
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE_MIDDLE:
                // m_fCreateTime has not changed since SHOOT_BEGIN, so with m_fTime = 10 this
                // condition already holds on the next frame.
                if (GameTime.time - m_fCreateTime > 2)
                {
                    m_cSourceRole.roleGameObject.EnableHurtCollider(true);
                    EffectManager.GetInstance().AddEffectFixure(m_iHoleEffect, m_vecBossPostion, Quaternion.identity, false);
                    modAnimation.PlayAnimation((ACTION_INDEX)m_iAnimationEnd);
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                // Waits for the end animation before restoring the initial camera feature.
                if (!modAnimation.IsPlaying((ACTION_INDEX)m_iAnimationEnd))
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
            case SKILL_STATUS_END:
                return false;
        }
        return true;
    }


    /// <summary>
    /// Stops the colliders of the last wave's effects, so none stay active if the skill ends during
    /// a damage window.
    /// </summary>
    public override void Destory()
    {
        for (int i = 0; i < m_lstNowEffectId.Count; i++)
        {
            EffectBase tmp = EffectManager.GetInstance().GetEffectById(m_lstNowEffectId[i]);
            if (tmp != null)
            {
                tmp.ColliderProperty.Stop();
            }
        }
        base.Destory();
    }
}
