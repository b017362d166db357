/*
 * Fires a projectile skill at a target. Update walks m_sUpdateStatus through facing the target,
 * playing the cast animation, showing a wind-up effect on a bone, and launching a ray effect
 * toward an aim point locked at the start. The launch state never advances in Update. Instead, the
 * projectile's collision callback EffCollisionEnter deals the hit, spawns an explosion effect and
 * a monster at the contact point, and bumps the state, after which Update applies repeated damage
 * at a fixed interval for a fixed total time. Configuration comes from Read or TextRead in Write's
 * order and is copied by Clone, and Init resets the per-cast flags.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityUtility;


public class SkillUpdateMJJDD : CSkillBase
{
    /// <summary>
    /// Number of value and scope pairs serialized before the other fields; slot 0 is the one
    /// CalculationValue is called with.
    /// </summary>
    const Int16 SKILL_VALUE_COUNT = 1;
    private const Int16 SKILL_STATUS_NONE = 0;
    private const Int16 SKILL_STATUS_BEGIN = 1;
    private const Int16 SKILL_STATUS_SHOOT_BEGIN = 2;                       //施展前摇
    private const Int16 SKILL_STATUS_SHOOT_MIDDLE = 3;                      //施展
    private const Int16 SKILL_STATUS_SHOOT_MIDDLE_MIDDLE = 4;               //飞行
    private const Int16 SKILL_STATUS_SHOOT_MIDDLE_MIDDLE_END = 5;           //飞行结束
    private const Int16 SKILL_STATUS_SHOOT_END = 6;                         //施展后摇
    private const Int16 SKILL_STATUS_END = 7;

    private int m_iAnimation = 0;                   //动作
    private float m_fAnimationSpeed = 0;            //动作速度
    private string m_strReadyEffectPart;            // 前摇挂载部位
    private int m_iReadyEffect = 0;                 // 前摇特效编号
    private float m_fBreakTime = 0;                 // 前摇时间
    private string m_strShootEffectPart;            //施展挂载部位
    private float m_fOffsetTime = 0;                  //施展偏移时间
    private Vector3 m_vecOffsetPos;               //施展偏移位置
    private int m_iShootEffect = 0;                 //施展特效编号
    private int m_iBoomEffect = 0;                  //爆炸特效
    private float m_fSpeed = 0;                     //飞行速度
    private float m_fIntervalHitTime = 0;           //间隔伤害时间
    private float m_fTotalHitTime = 0;              //持续伤害时间
    private int m_iContinuousEffect = 0;            //连续爆炸特效
    private int m_iMonsterId = 0;                         // 召唤怪ID
    /// <summary>
    /// Set once the wind-up step has run, so that step runs only once per cast.
    /// </summary>
    private bool m_bIsOffsetTime = false;
    /// <summary>
    /// Set once the wind-up effect is removed and the projectile launched, which prevents a second
    /// launch.
    /// </summary>
    private bool m_bIsBreak = false;
    /// <summary>
    /// Handle of the current effect: first the wind-up effect, then the projectile. It stays 0
    /// until one is created.
    /// </summary>
    private int m_iNowEffectId = 0;
    private Vector3 m_vecShootTarget;             // 发射特效锁定点
    /// <summary>
    /// Time of the last damage tick in the repeated-damage state.
    /// </summary>
    private float m_fHitStartTime = 0;


    /// <summary>
    /// Defaults for a fresh instance; Read or TextRead fill the configuration afterward.
    /// </summary>
    public SkillUpdateMJJDD()
    {
        // 技能默认设置
        m_sTargetType = (Int16)ENUM_SKILL_TARGET.SKILL_TARGET_TARGET;
        m_sRangeType = (Int16)ENUM_SKILL_RANGE.SKILL_RANGE_LINE;
        m_sStopAnimateState = (Int16)ANIMATE_STATUS.ANIMATE_STATUS_USESKILL;
    }
    // 构造函数
    public SkillUpdateMJJDD(SkillUpdateMJJDD sujdd)
        : base(sujdd)
    {
        // Copies configuration only; the flags, handles and timers used during a cast are reset by
        // Init instead.
        m_iAnimation = sujdd.m_iAnimation;
        m_fAnimationSpeed = sujdd.m_fAnimationSpeed;
        m_strReadyEffectPart = sujdd.m_strReadyEffectPart;
        m_fOffsetTime = sujdd.m_fOffsetTime;
        m_iReadyEffect = sujdd.m_iReadyEffect;
        m_fBreakTime = sujdd.m_fBreakTime;
        m_strShootEffectPart = sujdd.m_strShootEffectPart;
        m_vecOffsetPos = sujdd.m_vecOffsetPos;
        m_iShootEffect = sujdd.m_iShootEffect;
        m_iBoomEffect = sujdd.m_iBoomEffect;
        m_fSpeed = sujdd.m_fSpeed;
        m_fIntervalHitTime = sujdd.m_fIntervalHitTime;
        m_fTotalHitTime = sujdd.m_fTotalHitTime;
        m_iContinuousEffect = sujdd.m_iContinuousEffect;
        m_iMonsterId = sujdd.m_iMonsterId;
    }
    /// <summary>
    /// Collects resource paths for preloading: base resources, then the wind-up, shoot and
    /// explosion effects, skipping null lookups.
    /// </summary>
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> lstPath = new List<KeyValuePair<string, System.Type>>();

        if (base.GetRes() != null)
        {
            lstPath.AddRange(base.GetRes());
        }

        KeyValuePair<string, System.Type>[] data2 = UtilityRoleResource.GetEffectResPath(m_iReadyEffect);
        if (data2 != null)
        {
            lstPath.AddRange(data2);
        }

        KeyValuePair<string, System.Type>[] data4 = UtilityRoleResource.GetEffectResPath(m_iShootEffect);
        if (data4 != null)
        {
            lstPath.AddRange(data4);
        }

        KeyValuePair<string, System.Type>[] data5 = UtilityRoleResource.GetEffectResPath(m_iBoomEffect);
        if (data5 != null)
        {
            lstPath.AddRange(data5);
        }
        return lstPath.ToArray();
    }

    public override void Write(CSerializer cs)
    {
        base.Write(cs);

        // Each slot writes its scope first and its value string second, the same order Read and
        // TextRead consume them.
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            cs.Write(m_lstValueScope[i]);
            // A slot without a parsed value is written as an empty string, so the stream stays
            // aligned for Read.
            string strValue = i < m_lstValue.Count ? UtilityFunction.AnalyticalIntValue(m_lstValue[i]) : "";
            cs.Write(strValue);
        }
        cs.Write(m_iAnimation);
        cs.Write(m_fAnimationSpeed);
        cs.Write(m_strReadyEffectPart);
        cs.Write(m_fOffsetTime);
        cs.Write(m_vecOffsetPos);
        cs.Write(m_iReadyEffect);
        cs.Write(m_fBreakTime);
        cs.Write(m_strShootEffectPart);
        cs.Write(m_iShootEffect);
        cs.Write(m_iBoomEffect);
        cs.Write(m_fSpeed);
        cs.Write(m_fIntervalHitTime);
        cs.Write(m_fTotalHitTime);
        cs.Write(m_iContinuousEffect);
        cs.Write(m_iMonsterId);
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        // Clearing first keeps a reused instance from appending to values parsed earlier.
        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            m_lstValueScope.Add(cs.ReadFloat());
            string strValue = cs.ReadStr();
            List<List<int>> data = UtilityFunction.AnalyticalStringValue(strValue);
            // Empty parse results are not added, so m_lstValue can be shorter than
            // m_lstValueScope; the index check in Write allows for that.
            if (data.Count > 0)
            {
                m_lstValue.Add(data);
            }
        }
        m_iAnimation = cs.ReadInt32();
        m_fAnimationSpeed = cs.ReadFloat();
        m_strReadyEffectPart = cs.ReadStr();
        m_fOffsetTime = cs.ReadFloat();
        // Follows Write's order, which differs from the declaration order: offset time and offset
        // position come before the wind-up effect id.
        m_vecOffsetPos = cs.ReadVector3();
        m_iReadyEffect = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_strShootEffectPart = cs.ReadStr();
        m_iShootEffect = cs.ReadInt32();
        m_iBoomEffect = cs.ReadInt32();
        m_fSpeed = cs.ReadFloat();
        m_fIntervalHitTime = cs.ReadFloat();
        m_fTotalHitTime = cs.ReadFloat();
        m_iContinuousEffect = cs.ReadInt32();
        m_iMonsterId = cs.ReadInt32();
    }
    /// <summary>
    /// Same layout as Read, one column per value. The offset position takes three separate columns,
    /// and index ends past the last column consumed.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_lstValue.Clear();
        m_lstValueScope.Clear();

        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            m_lstValueScope.Add(System.Convert.ToSingle(infoList[index++]));
            string strValue = infoList[index++];
            //字符串解析
            List<List<int>> data = UtilityFunction.AnalyticalStringValue(strValue);
            if (data.Count > 0)
            {
                m_lstValue.Add(data);
            }
        }
        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_fAnimationSpeed = System.Convert.ToSingle(infoList[index++]);
        m_strReadyEffectPart = infoList[index++];
        m_fOffsetTime = System.Convert.ToSingle(infoList[index++]);
        // The offset vector is stored as three consecutive columns in x, y, z order.
        float x = System.Convert.ToSingle(infoList[index++]);
        float y = System.Convert.ToSingle(infoList[index++]);
        float z = System.Convert.ToSingle(infoList[index++]);
        m_vecOffsetPos = new Vector3(x, y, z);
        m_iReadyEffect = System.Convert.ToInt32(infoList[index++]);
        m_fBreakTime = System.Convert.ToSingle(infoList[index++]);
        m_strShootEffectPart = infoList[index++];
        m_iShootEffect = System.Convert.ToInt32(infoList[index++]);
        m_iBoomEffect = System.Convert.ToInt32(infoList[index++]);
        m_fSpeed = System.Convert.ToSingle(infoList[index++]);
        m_fIntervalHitTime = System.Convert.ToSingle(infoList[index++]);
        m_fTotalHitTime = System.Convert.ToSingle(infoList[index++]);
        m_iContinuousEffect = System.Convert.ToInt32(infoList[index++]);
        m_iMonsterId = System.Convert.ToInt32(infoList[index++]);

    }
    public override CSkillBase Clone()
    {
        SkillUpdateMJJDD data = new SkillUpdateMJJDD(this);
        return data;
    }

    /// <summary>
    /// Clears the per-cast flags and timers, because the copy constructor does not reset them and a
    /// reused instance would otherwise skip the wind-up or the launch.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_bIsBreak = false;
        m_bIsOffsetTime = false;
        m_iNowEffectId = 0;
        m_fHitStartTime = 0f;
    }

    /// <summary>
    /// Handles one state per call and returns true to keep running; it returns false when the base
    /// update refuses or the state reaches SKILL_STATUS_END.
    /// </summary>
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {
                    //面向目标朝向
                    Role _trole = m_cTargetRole;
                    if (_trole != null)
                    {
                        Vector3 v = _trole.GetPos();
                        // Flattening y keeps the turn horizontal.
                        v.y = m_cSourceRole.GetPos().y;
                        m_cSourceRole.GetTrans().LookAt(v);
                        // Locks the aim point half a unit above the target's position at cast
                        // start, so the projectile flies to where the target stood. Without a
                        // target it is the origin, but the launch then uses the caster's facing
                        // instead.
                        m_vecShootTarget = _trole.GetPos() + Vector3.up * 0.5f;
                    }
                    else
                    {
                        m_vecShootTarget = Vector3.zero;
                    }

                }
                ++m_sUpdateStatus;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    //播放动作
                    if (m_cSourceRole != null)
                    {
                        ModAnimation _modAnimation = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
                        // Plays the cast animation at the configured speed.
                        _modAnimation.PlayAnimation((ACTION_INDEX)m_iAnimation, m_fAnimationSpeed);
                    }
                    // Starts the clock that both m_fOffsetTime and m_fBreakTime are measured
                    // against.
                    m_fCreateTime = GameTime.time;

                }
                ++m_sUpdateStatus;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    // Elapsed time since the animation began; it only drives the wind-up check.
                    float currentTime = GameTime.time - m_fCreateTime;

                    //创建前摇特效
                    if (currentTime >= m_fOffsetTime && !m_bIsOffsetTime)
                    {
                        m_bIsOffsetTime = true;
                        CEffectData effectData = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iReadyEffect);
                        // The wind-up is created only for bind-type effects; for other types the
                        // flag is still set, so the check is not repeated.
                        if (effectData != null && effectData.Type == (int)CEffectData.EFFECT_TYPE.EFFECT_TYPE_BIND)
                        {
                            GameObject skillObj = GetMeshObjByBone(m_cSourceRole, m_strReadyEffectPart).gameObject;
                            m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectBind(m_iReadyEffect, skillObj);
                            // Translate with no space argument moves in local space, so
                            // m_vecOffsetPos is relative to the attached effect's orientation.
                            Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).transform.Translate(m_vecOffsetPos);
                        }
                    }

                    //删除前摇特效 创建基础特效
                    if (GameTime.time - m_fCreateTime > m_fBreakTime && !m_bIsBreak)
                    {
                        // Runs once, on the first frame after m_fBreakTime has passed.
                        m_bIsBreak = true;
                        // Removes the wind-up effect by its handle; when none was created the
                        // handle is still 0.
                        SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);
                        CEffectData effectData = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iShootEffect);
                        // A projectile is launched only for a ray-type shoot effect; any other
                        // type only logs an error.
                        if (effectData != null && effectData.Type == (int)CEffectData.EFFECT_TYPE.EFFECT_TYPE_RAY)
                        {
                            //施展特效创建
                            Vector3 skillPos = GetMeshPosByBone(m_cSourceRole, m_strShootEffectPart);
                            Role _trole = m_cTargetRole;
                            if (_trole != null)
                            {
                                Vector3 offset = m_vecShootTarget - skillPos;
                                // Rotation looks from the bone toward the locked aim point.
                                // Example: bone at (0,1,0) and aim point (0,1.5,5) give a
                                // direction of (0,0.5,5), aimed slightly upward.
                                m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectRay(m_iShootEffect, skillPos, Quaternion.LookRotation(offset), Vector3.forward * (m_fSpeed));
                            }
                            else
                            {
                                // With no target, the projectile follows the caster's current
                                // rotation.
                                m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectRay(m_iShootEffect, skillPos, m_cSourceRole.GetTrans().rotation, Vector3.forward * (m_fSpeed));
                            }

                            //设置碰撞回调
                            Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponent<EffectRadial>().SetCallBackFun(EffCollisionEnter);

                            //设置忽略碰撞
                            Collider effCollider = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponent<Collider>();
                            // Allies fetched here are excluded from collision below.
                            List<Role> allyRoleList = SceneManager.RoleMan.GetAllyRole(m_cSourceRole);
                            // Exclusion happens only when the caster's own collider exists, is
                            // enabled and its object is active; otherwise allies are not excluded
                            // either.
                            if (m_cSourceRole.GetTrans().GetComponent<Collider>() != null && m_cSourceRole.GetTrans().GetComponent<Collider>().enabled && m_cSourceRole.GetTrans().gameObject.activeSelf)
                            {
                                Physics.IgnoreCollision(effCollider, m_cSourceRole.GetTrans().GetComponent<Collider>());
                                foreach (Role item in allyRoleList)
                                {
                                    Collider itemCollider = item.GetTrans().GetComponent<Collider>();
                                    // Disabled colliders and inactive allies are skipped.
                                    if (itemCollider != null && itemCollider.enabled && item.GetTrans().gameObject.activeSelf)
                                    {
                                        Physics.IgnoreCollision(effCollider, itemCollider);
                                    }
                                }
                            }

                        }
                        else
                        {
                            Debug.LogError("The Effect type is Error or there is no Effect.");
                        }
                    }
                }
                break;
            //技能结算
            case SKILL_STATUS_SHOOT_MIDDLE_MIDDLE:
                {
                    // Both timers restart at collision: m_fCreateTime bounds the total damage
                    // window and m_fHitStartTime spaces the ticks.
                    m_fCreateTime = GameTime.time;
                    m_fHitStartTime = GameTime.time;
                }
                ++m_sUpdateStatus;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE_MIDDLE_END:
                {
                    // The first tick waits a full interval. Example: interval 0.5 and total 2 give
                    // ticks near 0.5, 1.0, 1.5 and 2.0 s, and the state ends on the first frame
                    // past 2.0; an interval of 0 ticks every frame.
                    if ((GameTime.time - m_fHitStartTime) >= m_fIntervalHitTime)
                    {
                        m_fHitStartTime = GameTime.time;
                        // Ticks use the original target and target position, not the collision
                        // point.
                        CalculationValue(0, m_cSourceRole, m_cTargetRole, m_vecTargetPos);
                    }

                    if (GameTime.time - m_fCreateTime > m_fTotalHitTime)
                    {
                        ++m_sUpdateStatus;
                    }
                }
                break;
            //技能结束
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
    /// Collision callback registered on the projectile at launch. It relies on at least one contact
    /// point, uses contactPoints[0] for every placement, and runs the hit, explosion and monster
    /// spawn in that order before advancing Update.
    /// </summary>
    void EffCollisionEnter(int id, GameObject go, ContactPoint[] contactPoints)
    {
        // Deletes the projectile so that it delivers this single hit.
        SingletonMono<EffectManager>.GetInstance().Delete(id);
        // The explosion takes the contact's x and z but the target's height, or the caster's when
        // there is no target, so it sits at role level rather than at the contact height.
        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(
            m_iBoomEffect,
            new Vector3
            (contactPoints[0].point.x, (m_cTargetRole != null ? m_cTargetRole : m_cSourceRole).GetPos().y, contactPoints[0].point.z),
            Quaternion.identity);
        // The struck role is resolved from the collided object and receives the damage at the
        // contact point.
        Role role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(go);
        CalculationValue(0, m_cSourceRole, role, contactPoints[0].point);
        // Spawns monster m_iMonsterId at the contact point with the caster's rotation, in the
        // caster's spawn area, with the caster passed as the source.
        SDM_SpawnMonster.SD_SpawnMonster spw = SDM_SpawnMonster.CreateSpawnData(m_iMonsterId, contactPoints[0].point, m_cSourceRole.GetTrans().rotation, GameObjSpawn.SpawnType.MONSTER, ORG_TYPE.OT_MONSTER, m_cSourceRole.SpawnInfo.areaName, m_cSourceRole);
        GameData.Instance.ScrMan.Exec((int)SD_MODULE_TYPE.SDMT_SPAWN_MONSTER, spw);
        // Moves from SHOOT_MIDDLE to SHOOT_MIDDLE_MIDDLE, which starts the repeated-damage phase
        // in Update.
        m_sUpdateStatus++;
    }
    public override void Destory()
    {
        base.Destory();
    }

}
