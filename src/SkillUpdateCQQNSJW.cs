/*
 * Runs a skill that binds an effect to the caster and drives a sphere hit check on it through a
 * list of timed windows, enlarging the sphere window by window. The HitEnter callback damages
 * roles of another type using the hurt value of the latest opened window. After 4.3 seconds, while
 * the shake flag is still set, the skill launches ray effect 689 from the caster's left-hand bone
 * toward the target, excluding the caster and allies from its collisions. When the ray hits
 * something, EffCollisionEnter deletes it, spawns effect 1 at the contact point and applies a flat
 * hit to roles of another type. Loading, cloning, Init and the state order match the single-effect
 * version, with three extra values stored after the hit list.
 */
using System.Collections.Generic;
using System;
using NS_RoleBaseFun;
using UnityUtility;
using UnityEngine;

/// <summary>
/// 粗钱暮色剑无
/// </summary>
public class SkillUpdateCQQNSJW : CSkillBase
{
    /// <summary>
    /// 0.无 1.开始 2.攻击begin 3.攻击middle 4.攻击end 5.结束
    /// </summary>
    private const short SKILL_STATUS_NONE = 0, SKILL_STATUS_BEGIN = 1, SKILL_STATUS_SHOOT_BEGIN = 2,
        SKILL_STATUS_SHOOT_MIDDLE = 3, SKILL_STATUS_SHOOT_END = 4, SKILL_STATUS_END = 5;

    /// <summary>
    /// 动作ID
    /// </summary>
    private int m_iAnimation;

    /// <summary>
    /// 动作速度
    /// </summary>
    private float m_fAnimationSpeed;

    /// <summary>
    /// 特效ID
    /// </summary>
    private int m_iEffectId;

    /// <summary>
    /// 特效绑点
    /// </summary>
    private string m_strEffectPart;

    /// <summary>
    /// 是否震动摄像机
    /// </summary>
    private bool m_bIsShakeCamera;

    /// <summary>
    /// 摄像机震动位置
    /// </summary>
    private Vector3 m_vecSCPosition;

    /// <summary>
    /// 摄像机震动时间
    /// </summary>
    private float m_fSCTime;

    /// <summary>
    /// 摄像机震动时间间隔
    /// </summary>
    private float m_fBreakTime;

    /// <summary>
    /// 攻击次数
    /// </summary>
    private int m_iHitCount;

    /// <summary>
    /// 攻击开始时间列表
    /// </summary>
    private List<float> m_lstHitTime = new List<float>();

    /// <summary>
    /// 攻击结束时间列表
    /// </summary>
    private List<float> m_lstEndTime = new List<float>();

    /// <summary>
    /// 攻击伤害列表
    /// </summary>
    private List<float> m_lstHurtValue = new List<float>();

    /// <summary>
    /// 是否已经攻击过列表
    /// </summary>
    private List<bool> m_lstIsHit = new List<bool>();

    /// <summary>
    /// 飞剑速度
    /// </summary>
    private float m_fFJSpeed;

    /// <summary>
    /// 飞剑hit伤害
    /// </summary>
    private float m_fFJHitVaule;

    /// <summary>
    /// 反弹剑hitid
    /// </summary>
    private int m_iHitId;

    /// <summary>
    /// 当前创建的特效ID
    /// </summary>
    private int m_iNowEffectId = 0;

    /// <summary>
    /// 摄像机开始震动时间
    /// </summary>
    private float m_fSCCreateTime = 0;

    /// <summary>
    /// The hit checker found on the bound effect in SHOOT_BEGIN; it is opened and closed for each
    /// window, and HitEnter is attached to it.
    /// </summary>
    private ColliderCheckObject m_collider;

    /// <summary>
    /// The sphere area on the same effect object; its Radius is set for each window before the
    /// check opens.
    /// </summary>
    private ColliderCheckSphereArea ccsa;

    #region Public


    /// <summary>
    /// 构造函数
    /// </summary>
    public SkillUpdateCQQNSJW()
    {
        // The same defaults as the sibling skill: a single target, mid range and the stand pose as
        // the stop state.
        m_sTargetType = (short)TARGET_TYPE.TT_SINGLE;
        m_sRangeType = (short)RANGE_TYPE.RT_MID;
        m_sStopAnimateState = (short)ACTION_INDEX.NM_STAND1;
    }

    /// <summary>
    /// 复制构造
    /// </summary>
    public SkillUpdateCQQNSJW(SkillUpdateCQQNSJW sujw)
        : base(sujw)
    {
        // Configuration is copied, including the three ray values below; m_collider and ccsa are
        // not copied and are looked up again in each cast's SHOOT_BEGIN.
        m_iAnimation = sujw.m_iAnimation;
        m_fAnimationSpeed = sujw.m_fAnimationSpeed;
        m_iEffectId = sujw.m_iEffectId;
        m_strEffectPart = sujw.m_strEffectPart;

        m_bIsShakeCamera = sujw.m_bIsShakeCamera;
        m_vecSCPosition = sujw.m_vecSCPosition;
        m_fSCTime = sujw.m_fSCTime;
        m_fBreakTime = sujw.m_fBreakTime;

        m_iHitCount = sujw.m_iHitCount;
        m_lstEndTime.Clear();
        m_lstHitTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(sujw.m_lstHitTime[i]);
            m_lstEndTime.Add(sujw.m_lstEndTime[i]);
            m_lstHurtValue.Add(sujw.m_lstHurtValue[i]);
        }

        // The ray speed, ray damage and ray hurt id come after the hit lists, matching their
        // position in Read and TextRead.
        m_fFJSpeed = sujw.m_fFJSpeed;
        m_fFJHitVaule = sujw.m_fFJHitVaule;
        m_iHitId = sujw.m_iHitId;
    }

    /// <summary>
    /// 获取所有资源
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        // Besides the bound effect, effects 689 and 1 are added because Update and
        // EffCollisionEnter spawn them during the cast.
        List<KeyValuePair<string, Type>> lstRes = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            lstRes.AddRange(base.GetRes());
        }

        KeyValuePair<string, Type>[] tempRes = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (tempRes != null)
        {
            lstRes.AddRange(tempRes);   //需要预加载资源的不需要单独load
        }
        KeyValuePair<string, Type>[] tempRes1 = UtilityRoleResource.GetEffectResPath(689);
        if (tempRes1 != null)
        {
            lstRes.AddRange(tempRes1);   //需要预加载资源的不需要单独load
        }
        KeyValuePair<string, Type>[] tempRes2 = UtilityRoleResource.GetEffectResPath(1);
        if (tempRes2 != null)
        {
            lstRes.AddRange(tempRes2);   //需要预加载资源的不需要单独load
        }
        return lstRes.ToArray();
    }

    /// <summary>
    /// 克隆
    /// </summary>
    /// <returns></returns>
    public override CSkillBase Clone()
    {
        // The copy carries configuration only, so Init must run on it before Update.
        SkillUpdateCQQNSJW sujw = new SkillUpdateCQQNSJW(this);
        return sujw;
    }

    /// <summary>
    /// 技能初始化，覆盖父类方法
    /// </summary>
    /// <param name="sourceRole">释放技能的源角色,</param>
    /// <param name="targetRole">释放技能的目标角色,</param>
    /// <param name="targetPos">技能释放的目标位置,默认为源角色位置</param>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        // Resets the effect id and timer and gives m_lstIsHit one false per hit; m_collider and
        // ccsa keep their old values until the next SHOOT_BEGIN replaces them.
        base.Init(sourceRole, targetRole, targetPos);
        m_iNowEffectId = 0;
        m_fSCCreateTime = 0;
        m_lstIsHit.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstIsHit.Add(false);
        }
    }

    /// <summary>
    /// 序列化写入
    /// </summary>
    public override void Write(CSerializer cs)
    {
        // The binary order is the fixed fields, the count, the per-hit triplets, then ray speed,
        // ray damage and ray hurt id, and Read must follow it exactly.
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_fAnimationSpeed);
        cs.Write(m_iEffectId);
        cs.Write(m_strEffectPart);
        cs.Write(m_bIsShakeCamera);
        cs.Write(m_vecSCPosition);
        cs.Write(m_fSCTime);
        cs.Write(m_fBreakTime);
        cs.Write(m_iHitCount);
        for (int i = 0; i < m_iHitCount; i++)
        {
            cs.Write(m_lstHitTime[i]);
            cs.Write(m_lstEndTime[i]);
            cs.Write(m_lstHurtValue[i]);
        }
        cs.Write(m_fFJSpeed);
        cs.Write(m_fFJHitVaule);
        cs.Write(m_iHitId);
    }

    /// <summary>
    /// 序列化读出
    /// </summary>
    public override void Read(CSerializer cs)
    {
        // The lists are cleared before refilling, then the three ray values are read after the
        // last triplet.
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_fAnimationSpeed = cs.ReadFloat();
        m_iEffectId = cs.ReadInt32();
        m_strEffectPart = cs.ReadStr();
        m_bIsShakeCamera = cs.ReadBool();
        m_vecSCPosition = cs.ReadVector3();
        m_fSCTime = cs.ReadFloat();
        m_fBreakTime = cs.ReadFloat();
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
        m_fFJSpeed = cs.ReadFloat();
        m_fFJHitVaule = cs.ReadFloat();
        m_iHitId = cs.ReadInt32();
    }

    /// <summary>
    /// 从文件读取
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        // The text layout matches the sibling skill with three entries added at the end, so 3 hits
        // consume 11 + 9 + 3 = 23 entries, and the index is left just past them.
        base.TextRead(infoList, ref index);
        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_fAnimationSpeed = Convert.ToSingle(infoList[index++]);
        m_iEffectId = Convert.ToInt32(infoList[index++]);
        m_strEffectPart = infoList[index++];
        m_bIsShakeCamera = Convert.ToBoolean(infoList[index++]);
        float px = Convert.ToSingle(infoList[index++]);
        float py = Convert.ToSingle(infoList[index++]);
        float pz = Convert.ToSingle(infoList[index++]);
        m_vecSCPosition = new Vector3(px, py, pz);
        m_fSCTime = Convert.ToSingle(infoList[index++]);
        m_fBreakTime = Convert.ToSingle(infoList[index++]);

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
        m_fFJSpeed = Convert.ToSingle(infoList[index++]);
        m_fFJHitVaule = Convert.ToSingle(infoList[index++]);
        m_iHitId = Convert.ToInt32(infoList[index++]);
    }

    /// <summary>
    /// 摧毁时
    /// </summary>
    public override void Destory()
    {
        // Stops the caster's collider module, and closes the effect's hit check only if some
        // window is still flagged open.
        ModColliderProperty mc = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (mc != null)
        {
            mc.Stop();
        }
        // When no window is flagged, m_collider is not touched.
        if (m_lstIsHit.Contains(true))
        {
            m_collider.CloseCheck();
        }
        base.Destory();
    }

    /// <summary>
    /// 更新，覆盖父类方法
    /// </summary>
    public override bool Update()
    {
        // When the base update fails, the skill stops without running the states below.
        if (!base.Update())
        {
            return false;
        }
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {
                    if (m_cTargetRole != null)
                    {
                        // The look point keeps the caster's own height, so the caster turns only
                        // horizontally toward the target.
                        m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                    }
                    m_sUpdateStatus = SKILL_STATUS_SHOOT_BEGIN;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    ModAnimation ani = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
                    ani.PlayAnimation((ACTION_INDEX)m_iAnimation, m_fAnimationSpeed);
                    // The effect is bound to the caster's game object rather than placed at a
                    // point, and the returned id is also the key for ActorManager.GetObject.
                    m_iNowEffectId = EffectManager.GetInstance().AddEffectBind(m_iEffectId,
                        m_cSourceRole.GetTrans().gameObject);
                    // GetComponentInChildren searches the effect object and its children for the
                    // checker and the sphere area.
                    m_collider = ActorManager.GetInstance().GetObject(m_iNowEffectId).GetComponentInChildren<ColliderCheckObject>();
                    ccsa = ActorManager.GetInstance().GetObject(m_iNowEffectId).GetComponentInChildren<ColliderCheckSphereArea>();
                    // The check is closed at once, so nothing is hit before the first window
                    // opens.
                    m_collider.CloseCheck();
                    m_fCreateTime = GameTime.time;
                    m_fSCCreateTime = GameTime.time;
                    m_sUpdateStatus = SKILL_STATUS_SHOOT_MIDDLE;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    // Unlike the sibling skill, the caster keeps turning toward the target on
                    // every attack frame, not only at BEGIN.
                    if (m_cTargetRole != null)
                    {
                        m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                    }
                    for (int i = 0; i < m_iHitCount; i++)
                    {
                        ModColliderProperty mc = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                        float now = GameTime.time - m_fCreateTime;
                        // Window i is open while hitTime[i] <= now < endTime[i], with now measured
                        // from m_fCreateTime.
                        if (now >= m_lstHitTime[i] && now < m_lstEndTime[i])
                        {
                            if (mc != null)
                            {
                                // The radius is 1.3, 2 and 3 for windows 0, 1 and 2; a window with
                                // a higher index keeps whichever radius was set last.
                                if (i == 0)
                                {
                                    ccsa.Radius = 1.3f;
                                }
                                if (i == 1)
                                {
                                    ccsa.Radius = 2f;
                                }
                                if (i == 2)
                                {
                                    ccsa.Radius = 3;
                                }
                                // The handler is set and the check opened on every frame a window
                                // is open, and the flag is set only if the caster has a collider
                                // module.
                                m_collider.OnHitEnter = new ColliderCheckHandle(HitEnter);
                                m_collider.OpenCheck();
                                m_lstIsHit[i] = true;
                            }
                        }
                        else if (now > m_lstEndTime[i] && m_lstIsHit[i])
                        {
                            // Past the window end, the shared checker is closed once and the flag
                            // cleared, so Destory no longer sees the window as open.
                            m_collider.CloseCheck();
                            m_lstIsHit[i] = false;
                        }
                    }
                    // The delay is a fixed 4.3 seconds from SHOOT_BEGIN; clearing the flag on this
                    // instance keeps the launch from repeating on later frames.
                    if (GameTime.time - m_fSCCreateTime > 4.3f && m_bIsShakeCamera)
                    {
                        m_bIsShakeCamera = false;
                        // The launch point is the world position of the caster's left-hand bone,
                        // found by its path under the mesh.
                        Vector3 startpos = GetMeshPosByBone(m_cSourceRole, "MobMesh/Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand");
                        // Aims from the left hand to a point 0.8 above the target's position, or
                        // along the caster's facing when there is no target.
                        Vector3 targetRay = m_cTargetRole != null
                            ? m_cTargetRole.GetPos() + new Vector3(0f, 0.8f, 0f) - startpos
                            : m_cSourceRole.GetTrans().forward;
                        // Ray effect 689 is rotated along targetRay and given m_fFJSpeed along its
                        // forward axis; m_iNowEffectId now refers to the ray, while m_collider
                        // still holds the earlier checker.
                        m_iNowEffectId = EffectManager.GetInstance().AddEffectRay(689,
                        startpos, Quaternion.LookRotation(targetRay), Vector3.forward * m_fFJSpeed);
                        //给飞剑添加回调处理
                        ActorManager.GetInstance().GetObject(m_iNowEffectId).GetComponent<EffectRadial>().SetCallBackFun(this.EffCollisionEnter);
                        // The ray's own collider is kept so that the caster's and allies'
                        // colliders can be excluded from its collisions.
                        Collider myCollider = ActorManager.GetInstance().GetObject(m_iNowEffectId).GetComponent<Collider>();
                        //获取所有的友方role
                        List<Role> lstallyRole = SceneManager.RoleMan.GetAllyRole(m_cSourceRole);
                        // Exclusion happens only when the caster's collider exists, is enabled and
                        // is on an active object, and each ally passes the same three checks;
                        // otherwise no ally is excluded either.
                        if (m_cSourceRole.GetTrans().GetComponent<Collider>() != null
                                    && m_cSourceRole.GetTrans().GetComponent<Collider>().enabled
                                    && m_cSourceRole.GetTrans().gameObject.activeSelf)
                        {
                            Physics.IgnoreCollision(myCollider, m_cSourceRole.GetTrans().GetComponent<Collider>());
                            foreach (var item in lstallyRole)
                            {
                                Collider tempCollider = item.GetTrans().GetComponent<Collider>();
                                if (tempCollider != null
                                    && tempCollider.enabled
                                    && item.GetTrans().gameObject.activeSelf)
                                {
                                    Physics.IgnoreCollision(myCollider, tempCollider);
                                }

                            }
                        }
                    }
                    // SHOOT_MIDDLE ends once the cast animation stops; if that happens before 4.3
                    // seconds, no ray is launched.
                    ModAnimation ani = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
                    if (!ani.IsPlaying((ACTION_INDEX)m_iAnimation))
                    {
                        m_sUpdateStatus = SKILL_STATUS_SHOOT_END;
                    }
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                {
                    // The next Update returns false from END, which finishes the skill.
                    m_sUpdateStatus = SKILL_STATUS_END;
                }
                break;
            case SKILL_STATUS_END:
                {
                    return false;
                }
            default:
                break;
        }
        return true;
    }

    //击中回调处理
    private void HitEnter(System.Object sender, HitEventArgs hea)
    {

        // Applies to any role whose type differs from the caster's. Every such strike uses the
        // damage of the latest window that has opened, as magic damage with hurtBev 2.
        Collider col = hea.collider;
        // The role is resolved from the collided object; objects with no role are ignored.
        Role role = RoleBaseFun.GetRoleScriptFromGo(col.gameObject);
        if (role != null && role._roleType != m_cSourceRole._roleType)
        {
            // A fixed effect is spawned 1.2 units above the struck role's position.
            EffectManager.GetInstance().AddEffectFixure(159, role.GetPos() + new Vector3(0f, 1.2f, 0f), Quaternion.identity);
            ModFight fight = role.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;
            FightInfo fightInfo1 = new FightInfo();
            fightInfo1._role = m_cSourceRole;
            // With start times 0, 0.5 and 1.0 and now 0.7, the loop ends with hurtIndex 1, and
            // before any start is reached it stays 0.
            int hurtIndex = 0;
            float now = GameTime.time - m_fCreateTime;
            for (int i = 0; i < m_iHitCount; i++)
            {
                if (now >= m_lstHitTime[i])
                {
                    hurtIndex = i;
                }
            }
            // The stored positive hurt value is negated into damage, as in the window logic.
            fightInfo1._damage = m_lstHurtValue[hurtIndex] * -1;
            fightInfo1._fightType = FightInfo.FightType.FT_MAG;
            fightInfo1.hurtBev = 2;
            fightInfo1.attackPoint = m_cSourceRole.GetPos();
            fight.Hurt(fightInfo1, ACTION_INDEX.AN_NONE);
        }
    }


    /// <summary>
    /// Called by the ray effect on collision: the ray is deleted by id, and effect 1 is spawned at
    /// the first contact point with the caster's rotation.
    /// </summary>
    private void EffCollisionEnter(int id, GameObject go, ContactPoint[] contactPoints)
    {
        EffectManager.GetInstance().Delete(id);
        EffectManager.GetInstance().AddEffectFixure(1, contactPoints[0].point, m_cSourceRole.GetTrans().rotation);
        Role role;
        role = RoleBaseFun.GetRoleScriptFromGo(go);
        // Hits on objects with no role still remove the ray and spawn the effect, but deal no
        // damage.
        if (role == null)
        {
            return;
        }
        // The same-type test leaves roles sharing the caster's type undamaged.
        if (role._roleType != m_cSourceRole._roleType)
        {
            ModFight fight = role.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;
            FightInfo fightInfo = new FightInfo();
            fightInfo._role = m_cSourceRole;
            // The ray deals the flat m_fFJHitVaule, negated, and uses m_iHitId as its hurt
            // behaviour instead of a per-window value.
            fightInfo._damage = m_fFJHitVaule * -1;
            fightInfo._fightType = FightInfo.FightType.FT_MAG;
            fightInfo.hurtBev = m_iHitId;
            fightInfo.attackPoint = m_cSourceRole.GetPos();
            fight.Hurt(fightInfo, ACTION_INDEX.AN_NONE);
        }
    }
    #endregion
}
