/*
 * Runs an area skill as a timed state machine that Update advances one step per call. It opens
 * with a camera feature and a looping animation, waits 3 s, and places warning effects at
 * m_vecPos. It then spawns m_iEffectId three times, and each blast gets one camera shake and a
 * damage pass that starts or stops the blast's collider against the per-hit time windows. Buff 202
 * is removed from the roles GetNearestParty returns within 20 of m_vecPos at the start, and it is
 * restored, together with the camera via m_iInitalId, at the end or in Destory. Write, Read and
 * TextRead share one field order, and Init clears the per-cast state.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using UnityEngine;

using UnityUtility;


public class SkillUpdateKLBWFT : CSkillBase
{
    /// <summary>
    /// Stage values stored in the inherited m_sUpdateStatus. Update walks 1 through 9 in order and
    /// then 16, and Destory treats 2 through 9 as the span in which buff 202 and the camera still
    /// need restoring.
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
    const short SKILL_STATUS_END = 16;


    int m_iAnimation;//播放的动作
    int m_iReadyEffectId;//预警特效
    int m_iEffectId;//攻击特效
    int m_iWarningEffectId;
    
    float m_fBreakTime;//中断时间
    string m_strEffectPart;//特效打在模型上的哪个骨骼上
    /// <summary>
    /// Number of times each damage pass calls Start or Stop on the current blast's collider; at 0
    /// the windows never touch the collider.
    /// </summary>
    int m_iCount;//每次特效攻击的次数
    Vector3 m_vecPos;
    float m_fAngle;
    float m_fRadius;

    /// <summary>
    /// Sizes the three parallel lists below. Entry i opens a damage window m_lstHitTime[i] seconds
    /// after a blast spawns, closes it at m_lstEndTime[i], and deals m_lstHurtValue[i]. Each list
    /// must hold at least this many entries, or the indexing in the copy constructor, Write and
    /// Update throws.
    /// </summary>
    int m_iHitCount;//伤害次数 
    List<float> m_lstHitTime = new List<float>();
    List<float> m_lstEndTime = new List<float>();
    List<float> m_lstHurtValue = new List<float>();

    /// <summary>
    /// m_iAreaId selects the FightCameraArea looked up in the first stage, m_iFaetureId is applied
    /// to it then, and m_iInitalId is applied when the skill ends or is destroyed.
    /// </summary>
    int m_iAreaId;//视角区域Id
    int m_iFaetureId;//视角Id
    int m_iInitalId;//视角还原Id

    /// <summary>
    /// One-shot guards so each blast shakes the camera once; Init clears them for the next cast.
    /// </summary>
    bool m_bIsShakeCamera;
    bool m_bIsShakeCameraTwo;
    bool m_bIsShakeCameraThree;

    /// <summary>
    /// Id EffectManager returned for the blast now on the field; each of the three blasts
    /// overwrites it, so the damage pass and Destory only reach the newest one.
    /// </summary>
    int m_iNowEffectId;
    List<int> m_lisNowEffectId = new List<int>();
    List<Vector3> m_lisLQPos = new List<Vector3>();
    
    /// <summary>
    /// Camera area found in the first stage and kept so the end stage and Destory apply m_iInitalId
    /// to the same area; it stays null when the lookup fails, and both then skip the restore.
    /// </summary>
    FightCameraArea fca;
    /// <summary>
    /// Marks the skill as aimed at a position with a fan range.
    /// </summary>
    public SkillUpdateKLBWFT()
    {
        this.m_sTargetType = TARGET_TYPE.TARGET_POS;
        this.m_sRangeType = RANGE_TYPE.RT_FAN;
        m_sStopAnimateState = 4;
    }
    /// <summary>
    /// Copies the configured data but none of the per-cast state (fca, m_iNowEffectId, shake
    /// flags), which Init resets; the hit lists are refilled element by element so the clone has
    /// its own lists.
    /// </summary>
    public SkillUpdateKLBWFT(SkillUpdateKLBWFT subw) : base(subw)
    {
        m_iAnimation = subw.m_iAnimation;//播放动作
        m_iReadyEffectId = subw.m_iReadyEffectId;//预警特效
        m_iEffectId = subw.m_iEffectId;//攻击特效
        m_iWarningEffectId = subw.m_iWarningEffectId;
        m_fBreakTime = subw.m_fBreakTime;//中断时间
        m_strEffectPart = subw.m_strEffectPart;//特效随身上哪个骨骼节点
        m_iCount = subw.m_iCount;//每次特效攻击的次数
        m_vecPos = subw.m_vecPos;
        m_fAngle = subw.m_fAngle;
        m_fRadius = subw.m_fRadius;
        m_iHitCount = subw.m_iHitCount;

        m_lstEndTime.Clear();
        m_lstHitTime.Clear();
        m_lstHurtValue.Clear();
        // Copies exactly m_iHitCount entries, so any extra entries in the source lists are
        // dropped.
        for (int i = 0; i < m_iHitCount; i++)
        {
            this.m_lstHitTime.Add(subw.m_lstHitTime[i]);
             this.m_lstEndTime.Add(subw.m_lstEndTime[i]);//碰撞体消失时间
            this.m_lstHurtValue.Add(subw.m_lstHurtValue[i]);//伤害
        }
        
        this.m_iAreaId = subw.m_iAreaId;//视角区域Id
        m_iFaetureId = subw.m_iFaetureId;//视角Id
        m_iInitalId = subw.m_iInitalId;
    }
    /// <summary>
    /// Gathers resource paths for the base skill, the configured blast and ready effects, and the
    /// fixed ids 147, 285, 286 and 594 that Update spawns directly; an id with a null result is
    /// skipped.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> l_pairList = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            l_pairList.AddRange(base.GetRes());
        }
        KeyValuePair<string, Type>[] l_resStr = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        KeyValuePair<string, Type>[] l_resStr2 = UtilityRoleResource.GetEffectResPath(m_iReadyEffectId);
        KeyValuePair<string, Type>[] l_resStr3 = UtilityRoleResource.GetEffectResPath(147);
        KeyValuePair<string, Type>[] l_resStr4 = UtilityRoleResource.GetEffectResPath(285);
        KeyValuePair<string, Type>[] l_resStr5 = UtilityRoleResource.GetEffectResPath(286);
        KeyValuePair<string, Type>[] l_resStr6 = UtilityRoleResource.GetEffectResPath(594);
        if (l_resStr != null)
        {
            l_pairList.AddRange(l_resStr);
        }
        if (l_resStr2 != null)
        {
            l_pairList.AddRange(l_resStr2);
        }
        if (l_resStr3 != null)
        {
            l_pairList.AddRange(l_resStr3);
        }
        if (l_resStr4 != null)
        {
            l_pairList.AddRange(l_resStr4);
        }
        if (l_resStr5 != null)
        {
            l_pairList.AddRange(l_resStr5);
        }
        if (l_resStr6 != null)
        {
            l_pairList.AddRange(l_resStr6);
        }
        return l_pairList.ToArray();

    }
    public override CSkillBase Clone()
    {
        SkillUpdateKLBWFT skill = new SkillUpdateKLBWFT(this);
        return skill;
    }
    /// <summary>
    /// Resets per-cast state after the base setup so a reused instance starts with no current
    /// effect, empty effect lists and every camera shake armed.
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
    #region 序列化
    /// <summary>
    /// Field order must match Read exactly. The hit lists are written as m_iHitCount interleaved
    /// triples, e.g. 2 hits give six floats h0, e0, v0, h1, e1, v1, followed by the three camera
    /// ids.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs)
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
    /// Clears the lists before filling them so a second Read on the same instance does not append
    /// to old entries; the loop count is the m_iHitCount just read.
    /// </summary>
    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        this.m_iAnimation = cs.ReadInt32();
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
    #endregion
    /// <summary>
    /// Consumes infoList in the same order as Read, advancing index. The position takes three
    /// entries, so after the base fields it uses 16 + 3 × m_iHitCount entries, e.g. 25 for three
    /// hits. Convert throws on text that is not a number.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_iReadyEffectId = Convert.ToInt32(infoList[index++]);
        m_iEffectId = Convert.ToInt32(infoList[index++]);
        m_iWarningEffectId = Convert.ToInt32(infoList[index++]);
     
        
        m_fBreakTime = Convert.ToSingle(infoList[index++]);
        m_strEffectPart = infoList[index++];
        m_iCount = Convert.ToInt32(infoList[index++]);
        float pos_x = Convert.ToSingle(infoList[index++]);
        float pos_y = Convert.ToSingle(infoList[index++]);
        float pos_z = Convert.ToSingle(infoList[index++]);
        m_vecPos = new Vector3(pos_x, pos_y, pos_z);
        m_fAngle = Convert.ToSingle(infoList[index++]);
        m_fRadius = Convert.ToSingle(infoList[index++]);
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

    /// <summary>
    /// Stops the source role's collider module and the newest blast's collider so a damage window
    /// still open on it ends when the skill is torn down early.
    /// </summary>
    public override void Destory()
    {
        ModColliderProperty colliderModule = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (colliderModule != null)
        {
            colliderModule.Stop();
        }
        // Stages 2 through 9 follow the first stage, which removed buff 202 and applied the camera
        // feature. Teardown in that span gives buff 202 back to roles near m_vecPos, restores
        // m_iInitalId and marks the skill ended; at END the final stage has already done this.
        if (m_sUpdateStatus >= SKILL_STATUS_SHOOT_BEGIN && m_sUpdateStatus <= SKILL_STATUS_SHOOT_END)
        {
            List<Role> l_lisParty = SceneManager.RoleMan.GetNearestParty(m_cSourceRole, m_vecPos, 20);
            foreach (Role role in l_lisParty)
            {
                ModBuffProperty roleBuff = (ModBuffProperty)role.GetModule(MODULE_TYPE.MT_BUFF);
                if (!roleBuff.ContainBuff(202))
                {
                    roleBuff.AddBuff(202);
                }
            }
            if (fca != null)
            {
                fca.ApplyFeature(m_iInitalId);
            }
            m_sUpdateStatus = SKILL_STATUS_END;
        }
        // Looks the blast up by id and skips the stop when no effect is returned.
        EffectBase effBase = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
        if (effBase != null)
        {
            effBase.ColliderProperty.Stop();
        }
        base.Destory();
    }
    /// <summary>
    /// Returns true while the skill runs and false once the status is END or base.Update fails.
    /// Timed stages measure from m_fCreateTime, which transitions reset, so a full run lasts a
    /// little over 3 + 2 + 1 + 1 + 0.6 + 1 + 2 = 10.6 seconds.
    /// </summary>
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        // Fetched every call but used only in the first two stages.
        ModAnimation m_cModMotion = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);

        switch (m_sUpdateStatus)
        {
            // Runs once: applies the camera feature, loops ACT_YWJN through the charge, strips
            // buff 202 from roles near m_vecPos, turns toward the target and binds effect 147 to
            // the source mesh.
            case SKILL_STATUS_BEGIN:
                fca = BroadcastManager.Instance.GetArea(m_iAreaId);
                if (fca != null)
                {
                    fca.ApplyFeature(m_iFaetureId);
                }
                else 
                {
                    Debug.LogWarning("*****can't find  Camera  AreaId");
                }
                m_cModMotion.PlayAnimation(ACTION_INDEX.ACT_YWJN, WrapMode.Loop);
                List<Role> m_lisParty = SceneManager.RoleMan.GetNearestParty(m_cSourceRole, m_vecPos, 20);//获取技能作用范围内的红色区域的所有玩家角色   
                foreach (Role role in m_lisParty)
                {
                    ModBuffProperty roleBuff2 = (ModBuffProperty)role.GetModule(MODULE_TYPE.MT_BUFF);
                    if (roleBuff2.ContainBuff(202))
                    {
                        roleBuff2.DelBuff(202);
                    }
                }
                if (m_cTargetRole != null)
                {
                    // Uses the target's x and z at the source's own height so the turn stays level
                    // and the model does not tilt.
                    m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                }
                GameObject zhuanyunEffob = GetMeshObjByBone(m_cSourceRole, "MobMesh/Bip001").gameObject;
                SingletonMono<EffectManager>.GetInstance().AddEffectBind(147, zhuanyunEffob);
                m_fCreateTime = GameTime.time;
                m_sUpdateStatus = SKILL_STATUS_SHOOT_BEGIN;
                break;
            // After more than 3 s, switches to the configured animation and places warnings. With
            // a ready effect id, that effect goes at the source plus 285 and 286 at m_vecPos; with
            // id 0, only 594 at m_vecPos.
            case SKILL_STATUS_SHOOT_BEGIN:
                if (GameTime.time - m_fCreateTime > 3)
                {
                    m_cModMotion.PlayAnimation((ACTION_INDEX)m_iAnimation);
                    if (this.m_iReadyEffectId != 0)
                    {
                        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iReadyEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(285, m_vecPos, Quaternion.identity);
                        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(286, m_vecPos, Quaternion.identity);
                    }
                    else
                    {
                        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(594, m_vecPos, Quaternion.identity);
                    }
                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus = SKILL_STATUS_SHOOT_BEGIN_WARNING;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN_WARNING:
                // Waits more than 2 s after the warnings, then spawns the first blast and keeps
                // its id for the damage pass.
                if (GameTime.time - m_fCreateTime > 2)
                {
                    m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, m_vecPos, Quaternion.identity);
                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus = SKILL_STATUS_SHOOT_MIDDLE;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                // Shakes once, 0.3 s into the blast; the flag keeps later frames from repeating
                // it.
                if (GameTime.time - m_fCreateTime > 0.3f && !m_bIsShakeCamera)
                {
                    m_bIsShakeCamera = true;
                    Player.Instance.m_cModCamera.ShakeCameraPosition(new Vector3(0,1f,0),0.8f);
                }
                // The first window containing the time since spawn starts the collider and ends
                // the loop, and a window already past stops it. With hits 0.2, 0.5 and ends 0.4,
                // 0.8: at 0.6 window 0 stops and window 1 restarts it; at 0.45 window 0 stops it
                // and window 1 is not yet open.
                for (int i = 0; i < m_iHitCount; i++)
                {
                    // Used only as a null check; the collider that is started belongs to the blast
                    // effect.
                    ModColliderProperty colliderModule = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;

                    float time = GameTime.time - m_fCreateTime;
                    if (time >= m_lstHitTime[i] && time < m_lstEndTime[i])
                    {
                        if (colliderModule != null)
                        {
                            FightInfo info = new FightInfo();
                            info._role = m_cSourceRole;
                            // Hurt values are stored positive and passed negated, e.g. 120 becomes
                            // -120.
                            info._damage = m_lstHurtValue[i] * -1;
                            info._fightType = (FightInfo.FightType)m_sDamageType;
                            // Only the first blast sets hurtBev to 5; the second and third leave
                            // it unset.
                            info.hurtBev = 5;
                          
                            for (int j = 0; j < m_iCount; j++)
                            {
                                EffectBase effBase = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                                if (effBase != null)
                                {
                                    // Windows 0 and 1 start the collider with 380, and window 2
                                    // onward with 386.
                                    if (i > 1)
                                    {
                                        effBase.ColliderProperty.Start(info, 386);
                                    }
                                    else
                                    {
                                        effBase.ColliderProperty.Start(info, 380);
                                    }
                                }
                            }
                            // Leaving at the first open window means later windows go unchecked
                            // that frame, so one blast applies at most one window per frame.
                            break;
                        }
                    }
                    else if (time > m_lstEndTime[i])
                    {
                        for (int j = 0; j < m_iCount; j++)
                        {
                            EffectBase effBase = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                            if (effBase != null)
                            {
                                effBase.ColliderProperty.Stop();
                            }
                        }
                    }
                }
                // Moves on after more than 1 s without resetting m_fCreateTime; the next stage
                // resets it as it spawns the second blast.
                if (GameTime.time - m_fCreateTime > 1)
                {
                    m_sUpdateStatus = SKILL_STATUS_SHOOT_BEGIN_WARNING_TWO;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN_WARNING_TWO:
                // Spawns the second blast on the first call, with no wait, replacing
                // m_iNowEffectId.
                m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, m_vecPos, Quaternion.identity);
                m_fCreateTime = GameTime.time;
                m_sUpdateStatus = SKILL_STATUS_SHOOT_MIDDLE_TWO;
                break;
            // Same damage pass as the first blast, with its own shake flag.
            case SKILL_STATUS_SHOOT_MIDDLE_TWO:
                if (GameTime.time - m_fCreateTime > 0.3f && !m_bIsShakeCameraTwo)
                {
                    m_bIsShakeCameraTwo = true;
                    Player.Instance.m_cModCamera.ShakeCameraPosition(new Vector3(0, 1f, 0), 0.8f);
                }
                for (int i = 0; i < m_iHitCount; i++)
                {
                    ModColliderProperty colliderModule = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;

                    float time = GameTime.time - m_fCreateTime;
                    if (time >= m_lstHitTime[i] && time < m_lstEndTime[i])
                    {
                        if (colliderModule != null)
                        {
                            FightInfo info = new FightInfo();
                            info._role = m_cSourceRole;
                            info._damage = m_lstHurtValue[i] * -1;
                            info._fightType = (FightInfo.FightType)m_sDamageType;
                            for (int j = 0; j < m_iCount; j++)
                            {
                                EffectBase effBase = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                                if (effBase != null)
                                {
                                    if (i > 1)
                                    {
                                        effBase.ColliderProperty.Start(info, 386);
                                    }
                                    else
                                    {
                                        effBase.ColliderProperty.Start(info, 380);
                                    }
                                }
                            }

                            break;
                        }
                    }
                    else if (time > m_lstEndTime[i])
                    {
                        for (int j = 0; j < m_iCount; j++)
                        {
                            EffectBase effBase = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                            if (effBase != null)
                            {
                                effBase.ColliderProperty.Stop();
                            }
                        }
                    }
                }
                // Resets the clock here so the 0.6 s wait in the next stage counts from now.
                if (GameTime.time - m_fCreateTime > 1)
                {
                    m_sUpdateStatus = SKILL_STATUS_SHOOT_BEGIN_WARNING_THREE;
                    m_fCreateTime = GameTime.time;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN_WARNING_THREE:
                if (GameTime.time - m_fCreateTime > 0.6f)
                {
                    m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, m_vecPos, Quaternion.identity);
                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus = SKILL_STATUS_SHOOT_MIDDLE_THREE;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE_THREE:
                if (GameTime.time - m_fCreateTime > 0.3f && !m_bIsShakeCameraThree)
                {
                    m_bIsShakeCameraThree = true;
                    // The third shake lifts by 1.2 instead of 1.
                    Player.Instance.m_cModCamera.ShakeCameraPosition(new Vector3(0, 1.2f, 0), 0.8f);
                }
                for (int i = 0; i < m_iHitCount; i++)
                {
                    ModColliderProperty colliderModule = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;

                    float time = GameTime.time - m_fCreateTime;
                    if (time >= m_lstHitTime[i] && time < m_lstEndTime[i])
                    {
                        if (colliderModule != null)
                        {
                            FightInfo info = new FightInfo();
                            info._role = m_cSourceRole;
                            info._damage = m_lstHurtValue[i] * -1;
                            info._fightType = (FightInfo.FightType)m_sDamageType;
                            for (int j = 0; j < m_iCount; j++)
                            {
                                EffectBase effBase = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                                if (effBase != null)
                                {
                                    if (i > 1)
                                    {
                                        effBase.ColliderProperty.Start(info, 386);
                                    }
                                    else
                                    {
                                        effBase.ColliderProperty.Start(info, 380);
                                    }
                                }
                            }

                            break;
                        }
                    }
                    else if (time > m_lstEndTime[i])
                    {
                        for (int j = 0; j < m_iCount; j++)
                        {
                            EffectBase effBase = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                            if (effBase != null)
                            {
                                effBase.ColliderProperty.Stop();
                            }
                        }
                    }
                }
                // Moves to the final stage after more than 1 s, resetting the clock for its 2 s
                // delay.
                if (GameTime.time - m_fCreateTime > 1)
                {
                    m_sUpdateStatus = SKILL_STATUS_SHOOT_END;
                    m_fCreateTime = GameTime.time;
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                // After 2 s, gives buff 202 back to roles near m_vecPos and restores the camera
                // with m_iInitalId, matching what Destory does if teardown comes earlier.
                if (GameTime.time - m_fCreateTime > 2)
                {
                    List<Role> m_lisParty2 = SceneManager.RoleMan.GetNearestParty(m_cSourceRole, m_vecPos, 20);//获取技能作用范围内的红色区域的所有玩家角色   
                    foreach (Role role2 in m_lisParty2)
                    {
                        ModBuffProperty roleBuff2 = (ModBuffProperty)role2.GetModule(MODULE_TYPE.MT_BUFF);
                        if (!roleBuff2.ContainBuff(202))
                        {
                            roleBuff2.AddBuff(202);
                        }
                    }
                    if (fca != null)
                    {
                        fca.ApplyFeature(m_iInitalId);
                    }
                    else
                    {
                        Debug.LogWarning("** FightCameraArea  is  Null**");
                    }

                    m_sUpdateStatus = SKILL_STATUS_END;
                }
                break;
            // Status stays END, so every later call also returns false.
            case SKILL_STATUS_END:
                return false;
            default:
                break;
        }
        return true;
    }
}
