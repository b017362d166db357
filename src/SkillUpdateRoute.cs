/*
 * Runs a channelled ray attack for a source role as a per-frame state machine driven by Update. It
 * faces the target, plays an attack animation, binds a charge effect after an offset delay, then
 * swaps it for a ray effect after the break delay. The ray's collision callback,
 * EffCollisionEnter, applies the damage, but only to player roles, and spawns an impact effect at
 * the first contact point. Write, Read and TextRead share one field order, so the binary and text
 * layouts must change together. Clone goes through the copy constructor, and Init must run before
 * Update to reset the per-cast flags.
 */
using NS_RoleBaseFun;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

/// <summary>
/// 技能：引导技.
/// </summary>
public class SkillUpdateRoute : CSkillBase
{
    /// <summary>
    /// Number of scope/value pairs that are serialized ahead of this skill's own fields.
    /// </summary>
    const Int16 SKILL_VALUE_COUNT = 1;                                          // 数值个数
    /// <summary>
    /// Update moves m_sUpdateStatus up by one through these values in order; NONE has no case in
    /// Update, so nothing happens while the status holds it.
    /// </summary>
    const Int16 SKILL_STATUS_NONE = 0;                                          // 状态：空
    const Int16 SKILL_STATUS_BEGIN = 1;                                         // 状态：准备
    const Int16 SKILL_STATUS_SHOOT_BEGIN = 2;                                   // 状态：攻击开始
    const Int16 SKILL_STATUS_SHOOT_MIDDLE = 3;                                  // 状态：攻击中间
    const Int16 SKILL_STATUS_SHOOT_END = 4;                                     // 状态：攻击结束
    const Int16 SKILL_STATUS_END = 5;                                           // 状态：结束

    int m_iAnimation;                                                           // 攻击动画
    string m_strReadyEffectPart;                                                // 攻击开始特效挂载点
    int m_iReadyEffect;                                                         // 攻击开始特效
    /// <summary>
    /// Seconds after the attack animation starts at which the charge effect is removed and the ray
    /// is fired; the check uses a strict greater-than.
    /// </summary>
    float m_fBreakTime;                                                         // 释放技能的时间
    string m_strShootEffectPart;                                                // 攻击中间特效挂载点
    /// <summary>
    /// Seconds after the attack animation starts at which the charge effect is bound to its bone;
    /// the check uses greater-or-equal.
    /// </summary>
    float m_fOffsetTime;                                                        // 特效偏移开始的时间
    /// <summary>
    /// Applied with Transform.Translate, which by default moves the charge effect in its own local
    /// space.
    /// </summary>
    Vector3 m_vecOffsetPos;                                                     // 特效偏移的位置
    int m_iShootEffect;                                                         // 攻击中间特效
    int m_iBoomEffect;                                                          // 攻击结束特效
    /// <summary>
    /// With a target, only this vector's length is used, as the ray extent along the aimed forward
    /// axis; without a target, the whole vector is added to Vector3.forward.
    /// </summary>
    Vector3 m_vecDir;                                                           // 射线的距离方向向量
    Vector3 m_vBackPostion;                                                     // 角色的位置返回坐标
    Vector3 m_vBackRotation;                                                    // 角色的旋转返回坐标
    /// <summary>
    /// A value of zero skips the script event in the begin state.
    /// </summary>
    int m_iStageID;                                                             // 剧场ID

    /// <summary>
    /// Per-cast flag that makes the charge effect be created at most once; Init clears it.
    /// </summary>
    bool m_bIsOffsetTime;                                                       // 判断是否偏移
    /// <summary>
    /// Set once the ray has fired, so the break step runs once per cast and the state machine may
    /// then leave the middle state.
    /// </summary>
    bool m_bIsBreak;
    /// <summary>
    /// Holds the charge effect id first and the ray effect id later; the break step deletes
    /// whatever id is stored before it reuses the field.
    /// </summary>
    int m_iNowEffectId;                                                         // 当前特效的Id
    /// <summary>
    /// Aim point set in the begin state: the target's position raised by 0.5 on y, or the world
    /// origin when there is no target.
    /// </summary>
    Vector3 m_vecShootTarget;

    public SkillUpdateRoute()
    {
        m_sTargetType = 2;
        m_sRangeType = 3;                                                       // 默认范围类型为圆形（半径）
        m_sStopAnimateState = 4;
    }

    /// <summary>
    /// Copies only the configured fields; the per-cast runtime fields are left for Init to reset.
    /// </summary>
    public SkillUpdateRoute(SkillUpdateRoute sur) : base(sur)
    {
        m_iAnimation = sur.m_iAnimation;
        m_strReadyEffectPart = sur.m_strReadyEffectPart;
        m_fOffsetTime = sur.m_fOffsetTime;
        m_iReadyEffect = sur.m_iReadyEffect;
        m_fBreakTime = sur.m_fBreakTime;
        m_strShootEffectPart = sur.m_strShootEffectPart;
        m_vecOffsetPos = sur.m_vecOffsetPos;
        m_iShootEffect = sur.m_iShootEffect;
        m_iBoomEffect = sur.m_iBoomEffect;
        m_vecDir = sur.m_vecDir;
        m_vBackPostion = sur.m_vBackPostion;
        m_vBackRotation = sur.m_vBackRotation;
        m_iStageID = sur.m_iStageID;
    }

    /// <summary>
    /// 得到资源路径.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        // Gathers the base resources plus the shoot and boom effect resources, so they can be
        // loaded before the skill spawns them.
        List<KeyValuePair<string, Type>> lstRes = new List<KeyValuePair<string, Type>>();

        if (base.GetRes() != null)
        {
            lstRes.AddRange(base.GetRes());
        }

        KeyValuePair<string, Type>[] kvStartEffect = UtilityRoleResource.GetEffectResPath(m_iShootEffect);
        if (kvStartEffect != null)
        {
            lstRes.AddRange(kvStartEffect);
        }

        KeyValuePair<string, Type>[] kvBoomEffect = UtilityRoleResource.GetEffectResPath(m_iBoomEffect);
        if (kvBoomEffect != null)
        {
            lstRes.AddRange(kvBoomEffect);
        }

        return lstRes.ToArray();
    }

    /// <summary>
    /// 将自身写入数据流.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);

        // Each slot is written as a scope float followed by a value string, mirroring the loop in
        // Read.
        for (int iIndex = 0; iIndex < SKILL_VALUE_COUNT; iIndex++)
        {
            cs.Write(m_lstValueScope[iIndex]);

            // Read drops empty parsed values, so m_lstValue can be shorter than the slot count; an
            // empty list is written instead, which keeps one value string in the stream for every
            // slot.
            string strValue = UtilityFunction.AnalyticalIntValue(iIndex < m_lstValue.Count ? m_lstValue[iIndex] : new List<List<int>>());
            cs.Write(strValue);
        }

        // These writes must stay in exactly the order Read consumes them; the offset time and
        // vector come before the ready effect id.
        cs.Write(m_iAnimation);
        cs.Write(m_strReadyEffectPart);
        cs.Write(m_fOffsetTime);
        cs.Write(m_vecOffsetPos);
        cs.Write(m_iReadyEffect);
        cs.Write(m_fBreakTime);
        cs.Write(m_strShootEffectPart);
        cs.Write(m_iShootEffect);
        cs.Write(m_iBoomEffect);
        cs.Write(m_vecDir);
        cs.Write(m_vBackPostion);
        cs.Write(m_vBackRotation);
        cs.Write(m_iStageID);
    }

    /// <summary>
    /// 从数据流中读取.
    /// </summary>
    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        // Both lists are cleared first, so reading the same object again replaces the earlier
        // values instead of appending to them.
        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int iIndex = 0; iIndex < SKILL_VALUE_COUNT; iIndex++)
        {
            m_lstValueScope.Add(cs.ReadFloat());

            string strValue = cs.ReadStr();
            List<List<int>> lstValue = UtilityFunction.AnalyticalStringValue(strValue);
            // Empty parse results are not stored, so m_lstValue may end up with fewer entries than
            // m_lstValueScope.
            if (lstValue.Count > 0)
            {
                m_lstValue.Add(lstValue);
            }
        }
     
        m_iAnimation = cs.ReadInt32();
        m_strReadyEffectPart = cs.ReadStr();
        m_fOffsetTime = cs.ReadFloat();
        m_vecOffsetPos = cs.ReadVector3();
        m_iReadyEffect = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();     
        m_strShootEffectPart = cs.ReadStr();
        m_iShootEffect = cs.ReadInt32();
        m_iBoomEffect = cs.ReadInt32();
        m_vecDir = cs.ReadVector3();       
        m_vBackPostion = cs.ReadVector3();
        m_vBackRotation = cs.ReadVector3();
        m_iStageID = cs.ReadInt32();
    }

    /// <summary>
    /// 文本方式读取.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int iIndex = 0; iIndex < SKILL_VALUE_COUNT; iIndex++)
        {
            // Each token is consumed by advancing the shared index, so the caller's index ends up
            // just past this skill's entries.
            m_lstValueScope.Add(Convert.ToSingle(infoList[index++]));

            string strValue = infoList[index++];
            List<List<int>> lstValue = UtilityFunction.AnalyticalStringValue(strValue);
            if (lstValue.Count > 0)
            {
                m_lstValue.Add(lstValue);
            }
        }

        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_strReadyEffectPart = infoList[index++];
        m_fOffsetTime = Convert.ToSingle(infoList[index++]);

        // Vectors are stored as three consecutive x, y, z tokens, in the same field order as the
        // binary Read.
        float fPosX = Convert.ToSingle(infoList[index++]);
        float fPosY = Convert.ToSingle(infoList[index++]);
        float fPosZ = Convert.ToSingle(infoList[index++]);
        m_vecOffsetPos = new Vector3(fPosX, fPosY, fPosZ);

        m_iReadyEffect = Convert.ToInt32(infoList[index++]);
        m_fBreakTime = Convert.ToSingle(infoList[index++]);
        m_strShootEffectPart = infoList[index++];
        m_iShootEffect = Convert.ToInt32(infoList[index++]);
        m_iBoomEffect = Convert.ToInt32(infoList[index++]);

        fPosX = Convert.ToSingle(infoList[index++]);
        fPosY = Convert.ToSingle(infoList[index++]);
        fPosZ = Convert.ToSingle(infoList[index++]);
        m_vecDir = new Vector3(fPosX, fPosY, fPosZ);

        fPosX = Convert.ToSingle(infoList[index++]);
        fPosY = Convert.ToSingle(infoList[index++]);
        fPosZ = Convert.ToSingle(infoList[index++]);
        m_vBackPostion = new Vector3(fPosX, fPosY, fPosZ);

        fPosX = Convert.ToSingle(infoList[index++]);
        fPosY = Convert.ToSingle(infoList[index++]);
        fPosZ = Convert.ToSingle(infoList[index++]);
        m_vBackRotation = new Vector3(fPosX, fPosY, fPosZ);
        m_iStageID = Convert.ToInt32(infoList[index++]);
    }

    /// <summary>
    /// 克隆自身.
    /// </summary>
    public override CSkillBase Clone()
    {
        SkillUpdateRoute cloneBase = new SkillUpdateRoute(this);
        return cloneBase;
    }

    /// <summary>
    /// 初始化技能.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        // The cloned instance carries no runtime state, so the once-only flags and the current
        // effect id are cleared here for each cast.
        base.Init(sourceRole, targetRole, targetPos);

        m_bIsBreak = false;
        m_bIsOffsetTime = false;
        m_iNowEffectId = 0;
    }

    /// <summary>
    /// 更新.
    /// </summary>
    public override bool Update()
    {
        // When the base update fails, the skill ends without running any state.
        if (!base.Update())
        {
            return false;
        }

        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {
                    Role MainRole = m_cTargetRole;
                    if (MainRole != null)
                    {
                        Vector3 vecRolePos = MainRole.GetPos();
                        // The target's height is replaced with the caster's, so LookAt turns the
                        // caster only around its vertical axis.
                        vecRolePos.y = m_cSourceRole.GetPos().y;
                        m_cSourceRole.GetTrans().LookAt(vecRolePos);
                        // This aim point is fixed here; if the target moves later, the ray still
                        // aims at this stored point.
                        m_vecShootTarget = MainRole.GetPos() + Vector3.up * 0.5f;
                    }
                    else
                    {
                        m_vecShootTarget = Vector3.zero;
                    }

                    if (m_iStageID != 0)
                    {
                        GameData.Instance.ScrMan.Exec((short)ENUM_EVENT_TYPE.ENUM_EVENT_SPECIAL_ID_PLAY_ID, m_iStageID, 0);
                    }
                    // The status advances at once, so the animation starts on the next frame.
                    ++m_sUpdateStatus;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    if (m_cSourceRole != null)
                    {
                        ModAnimation modMotion = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
                        // The animation plays once; the middle state waits for it to stop playing
                        // before it finishes.
                        modMotion.PlayAnimation((ACTION_INDEX)m_iAnimation, 4.0f, WrapMode.Once, false, false, AnimationCullingType.BasedOnUserBounds);
             
                    }

                    // Both the offset delay and the break delay are measured from this time.
                    m_fCreateTime = GameTime.time;
                    ++m_sUpdateStatus;
                }             
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    ModAnimation modMotion = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
                    float fTempTime = GameTime.time - m_fCreateTime;
                    // For example, with offset 0.3 and break 1.0, the charge effect appears on the
                    // first frame at or after 0.3 s and is replaced by the ray on the first frame
                    // after 1.0 s.
                    if (fTempTime >= m_fOffsetTime && !m_bIsOffsetTime)
                    {
                        m_bIsOffsetTime = true;
                        CEffectData effectData = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iReadyEffect);

                        // Only a bind-type effect is created; for any other type the flag is still
                        // set and m_iNowEffectId stays unchanged.
                        if (effectData != null && effectData.Type == (int)CEffectData.EFFECT_TYPE.EFFECT_TYPE_BIND)
                        {
                            GameObject gameObject = GetMeshObjByBone(m_cSourceRole, m_strReadyEffectPart).gameObject;
                            m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectBind(m_iReadyEffect, gameObject);
                            Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).transform.Translate(m_vecOffsetPos);
                        }
                    }
                    // If both thresholds are reached on the same frame, the offset step runs
                    // first, so the charge effect is created and deleted within that frame.
                    if (GameTime.time - m_fCreateTime > m_fBreakTime && !m_bIsBreak)
                    {
                        m_bIsBreak = true;
                        SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);
                        CEffectData effectData = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iShootEffect);

                        // For a non-ray or missing effect, only an error is logged; m_bIsBreak is
                        // already true, so the state still advances once the animation ends.
                        if (effectData != null && effectData.Type == (int)CEffectData.EFFECT_TYPE.EFFECT_TYPE_RAY)
                        {
                            Vector3 BonePos = GetMeshPosByBone(m_cSourceRole, m_strShootEffectPart);         
                            Role AttackRole = m_cTargetRole;
                            if (AttackRole != null)
                            {
                                // The ray is oriented from the shoot bone toward the aim point
                                // stored in the begin state.
                                Vector3 D = m_vecShootTarget - BonePos;
                                m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectRay(m_iShootEffect, BonePos, Quaternion.LookRotation(D), Vector3.forward * m_vecDir.magnitude);                           
                            }
                            else
                            {
                                m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectRay(m_iShootEffect, BonePos, m_cSourceRole.GetTrans().rotation, Vector3.forward + m_vecDir);
                            }

                            // This registers the damage callback, which is how hits from this ray
                            // reach EffCollisionEnter.
                            Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponent<EffectRadial>().SetCallBackFun(EffCollisionEnter);
                            Collider collider = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponent<Collider>();

                            // Ally colliders are excluded only inside the caster check below, so
                            // if the caster has no enabled, active collider, allies are not
                            // excluded either.
                            List<Role> allyRoleList = SceneManager.RoleMan.GetAllyRole(m_cSourceRole);
                            if (m_cSourceRole.GetTrans().GetComponent<Collider>() != null && m_cSourceRole.GetTrans().GetComponent<Collider>().enabled && m_cSourceRole.GetTrans().gameObject.activeSelf)
                            {
                                Physics.IgnoreCollision(collider, m_cSourceRole.GetTrans().GetComponent<Collider>());

                                foreach (Role ally in allyRoleList)
                                {
                                    Collider allyCollider = ally.GetTrans().GetComponent<Collider>();
                                    if (allyCollider != null && allyCollider.enabled && ally.GetTrans().gameObject.activeSelf)
                                    {
                                        Physics.IgnoreCollision(collider, allyCollider);
                                    }
                                }
                            }

                            // Terrain is always excluded from the ray's collisions; this needs an
                            // active terrain that has a collider.
                            Physics.IgnoreCollision(collider, Terrain.activeTerrain.GetComponent<Collider>());                            
                        }
                        else
                        {
                            Debug.LogError("The Effect type is Error or there is no Effect.");
                        }
                    }
                     
                    // The middle state ends only after the ray has fired and the attack animation
                    // has stopped.
                    if (!modMotion.IsPlaying((ACTION_INDEX)m_iAnimation) && m_bIsBreak) 
                    {                      
                        ++m_sUpdateStatus;
                    }
                }
                break;
            // The shoot-end state passes straight through; the end state then returns false on the
            // following frame, which ends the skill.
            case SKILL_STATUS_SHOOT_END:
                {
                    ++m_sUpdateStatus;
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
    /// Callback registered on the ray effect; id is the effect that reported the contact.
    /// </summary>
    void EffCollisionEnter(int id, GameObject go, ContactPoint[] contactPoints)
    {
        Role RoleScriptFromGo = RoleBaseFun.GetRoleScriptFromGo(go);
        // Only player roles react; contacts with any other object are ignored and leave the ray in
        // place.
        if (RoleScriptFromGo != null && RoleScriptFromGo._roleType == ROLE_TYPE.RT_PLAYER)
        {
            {
                // Removes the ray effect that reported the contact before the impact effect is
                // spawned.
                SingletonMono<EffectManager>.GetInstance().Delete(id);
                // Reads contactPoints[0], so the callback expects at least one contact point.
                SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iBoomEffect, contactPoints[0].point, Quaternion.identity);

                ModFight modFight = (ModFight)RoleScriptFromGo.GetModule(MODULE_TYPE.MT_FIGHT);
                FightInfo fightInfo = new FightInfo();
                fightInfo._role = m_cSourceRole;
                // The damage is a fixed value set here; it is not taken from m_lstValue.
                fightInfo._damage = -100.0f;
                fightInfo._fightType = (FightInfo.FightType)m_sDamageType;
                fightInfo.hurtBev = 4;
                fightInfo.attackPoint = m_cSourceRole.GetPos();
                fightInfo.screenShakeID = 1;
                fightInfo.timeScaleID = 1;
                fightInfo.skillID = ID;
                fightInfo.hurtLevel = FightInfo.HURT_LEVEL.BREAK_ALL;
                modFight.Hurt(fightInfo, ACTION_INDEX.AN_NONE);

            }
        }
    }
    

    /// <summary>
    /// 销毁技能.
    /// </summary>
    public override void Destory()
    {
        base.Destory();
    }
}
