/*
 * Makes a role dash forward as a per-frame state machine. It turns toward the nearest enemy in the
 * first quadrant, plays a ready animation and then the main animation, and after a hit delay
 * pushes the role forward through its CharacterController on every frame. On each frame of the
 * dash, a capsule matching the controller is cast forward by value scope 0; an enemy hit applies
 * value 0 and spawns effect 1 at the hit bone. The dash stops on an enemy hit, on a collider with
 * no role, or once the distance from the recorded start reaches the maximum.
 */
using NS_RoleBaseFun;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

/// <summary>
/// 技能：向前冲.
/// </summary>
public class SkillUpdateRush : CSkillBase
{
    /// <summary>
    /// Number of scope/value pairs that are serialized ahead of this skill's own fields.
    /// </summary>
    const Int16 SKILL_VALUE_COUNT = 1;                                          // 数值个数
    const Int16 SKILL_STATUS_NONE = 0;                                          // 状态：空
    const Int16 SKILL_STATUS_BEGIN = 1;                                         // 状态：开始
    /// <summary>
    /// Update steps through 1, 2, 3 and 4 in numeric order, so BEGIN1 runs before SHOOT_BEGIN even
    /// though its case is written after.
    /// </summary>
    const Int16 SKILL_STATUS_BEGIN1 = 2;                                       // 状态：1
    const Int16 SKILL_STATUS_SHOOT_BEGIN = 3;                                   // 状态：攻击开始
    const Int16 SKILL_STATUS_SHOOT_MIDDLE = 4;                                  // 状态：攻击中间
    const Int16 SKILL_STATUS_SHOOT_END = 5;                                     // 状态：攻击结束
    const Int16 SKILL_STATUS_END = 6;                                           // 状态：结束

    int m_iReadyAnimation;                                                      // 准备动画
    int m_iAnimation;                                                           // 动画
    int m_iEffectId;                                                            // 前置特效
    string m_strEffectPart;                                                     // 前置特效挂接点
    /// <summary>
    /// Seconds after the main animation starts before any forward movement happens; the check uses
    /// a strict greater-than.
    /// </summary>
    float m_fHitTime;                                                           // 受击时间
    /// <summary>
    /// Forward speed in units per second, applied twice per frame in the middle state.
    /// </summary>
    float m_fSpeed;                                                             // 速度
    /// <summary>
    /// Compared with the full distance from m_vecStartPos, so vertical movement also counts toward
    /// it.
    /// </summary>
    float m_fMaxDis;                                                                // 向前冲的最大距离
    string m_strHitPart;                                                            // 受击点

    /// <summary>
    /// Caster position recorded when the dash state begins, used for the maximum-distance check.
    /// </summary>
    Vector3 m_vecStartPos;
    /// <summary>
    /// Per-cast flag that makes the bound effect attach only once; Init clears it.
    /// </summary>
    bool m_bIsEffect;

    /// <summary>
    /// 构造函数.
    /// </summary>
    public SkillUpdateRush()
    {
        m_sTargetType = 0;                                      // 默认目标类型为敌方（近战类型）
        m_sRangeType = 3;                                       // 默认范围类型为圆形（半径）
        m_sStopAnimateState = 4;
    }

    /// <summary>
    /// 拷贝构造函数.
    /// </summary>
    public SkillUpdateRush(SkillUpdateRush sur) : base(sur)
    {
        // Copies only the configured fields; the per-cast fields are reset by Init.
        m_iReadyAnimation = sur.m_iReadyAnimation;
        m_iAnimation = sur.m_iAnimation;
        m_iEffectId = sur.m_iEffectId;
        m_strEffectPart = sur.m_strEffectPart;
        m_fHitTime = sur.m_fHitTime;
        m_fSpeed = sur.m_fSpeed;
        m_fMaxDis = sur.m_fMaxDis;
        m_strHitPart = sur.m_strHitPart;
    }

    /// <summary>
    /// 得到资源路径.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> lstRes = new List<KeyValuePair<string, Type>>();

        if (base.GetRes() != null)
        {
            lstRes.AddRange(base.GetRes());
        }

        KeyValuePair <string, Type>[] kvEffect = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (kvEffect != null)
        {
            lstRes.AddRange(kvEffect);
        }

        // Preloads effect 1, the same id that Update spawns at the hit bone when an enemy is
        // struck.
        KeyValuePair<string, Type>[] kvBloodEffect = UtilityRoleResource.GetEffectResPath(1);
        if (kvBloodEffect != null)
        {
            lstRes.AddRange(kvBloodEffect);
        }

        return lstRes.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateRush cloneBase = new SkillUpdateRush(this);
        return cloneBase;
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole,targetRole,targetPos);
        // The clone carries no runtime state, so the once-only effect flag is cleared for each
        // cast.
        m_bIsEffect = false;
    }

    /// <summary>
    /// 将自身写入数据流.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);

        for (int iIndex = 0; iIndex < SKILL_VALUE_COUNT; iIndex++)
        {
            cs.Write(m_lstValueScope[iIndex]);

            string strValue = UtilityFunction.AnalyticalIntValue(m_lstValue[iIndex]);
            cs.Write(strValue);
        }

        // These writes must stay in exactly the order that Read and TextRead consume them.
        cs.Write(m_iReadyAnimation);
        cs.Write(m_iAnimation);
        cs.Write(m_iEffectId);
        cs.Write(m_strEffectPart);
        cs.Write(m_fHitTime);
        cs.Write(m_fSpeed);
        cs.Write(m_fMaxDis);
        cs.Write(m_strHitPart);
    }

    /// <summary>
    /// 从数据流中读取.
    /// </summary>
    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        // Both lists are cleared first, so reading again replaces the earlier values; an empty
        // parse result is not stored.
        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int iIndex = 0; iIndex < SKILL_VALUE_COUNT; iIndex++)
        {
            m_lstValueScope.Add(cs.ReadFloat());

            string strValue = cs.ReadStr();
            List<List<int>> lstValue = UtilityFunction.AnalyticalStringValue(strValue);
            if (lstValue.Count > 0)
            {
                m_lstValue.Add(lstValue);
            }
        }

        m_iReadyAnimation = cs.ReadInt32();
        m_iAnimation = cs.ReadInt32();
        m_iEffectId = cs.ReadInt32();
        m_strEffectPart = cs.ReadStr();
        m_fHitTime = cs.ReadFloat();
        m_fSpeed = cs.ReadFloat();
        m_fMaxDis = cs.ReadFloat();
        m_strHitPart = cs.ReadStr();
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

        m_iReadyAnimation = Convert.ToInt32(infoList[index++]);
        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_iEffectId = Convert.ToInt32(infoList[index++]);
        m_strEffectPart = infoList[index++];
        m_fHitTime = Convert.ToSingle(infoList[index++]);
        m_fSpeed = Convert.ToSingle(infoList[index++]);
        m_fMaxDis = Convert.ToSingle(infoList[index++]);
        m_strHitPart = infoList[index++];
    }

    /// <summary>
    /// 更新.
    /// </summary>
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        // The motion module is fetched once per frame and is shared by every state below.
        ModAnimation modMotion = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);

        switch (m_sUpdateStatus)
        {
            // 1、播放准备动作
            case SKILL_STATUS_BEGIN:
                {
                    // If no enemy is found, the caster keeps its current facing, but the ready
                    // animation still plays.
                    Role MainRole = SceneManager.RoleMan.GetNearestDirEnemy(m_cSourceRole, TargetQuadrant.FIRST);
                    if (MainRole != null)
                    {
                        Vector3 vecRolePos = MainRole.GetPos();
                        // The enemy's height is replaced with the caster's, so LookAt turns the
                        // caster only around its vertical axis.
                        vecRolePos.y = m_cSourceRole.GetPos().y;
                        m_cSourceRole.GetTrans().LookAt(vecRolePos);
                    }

                    modMotion.PlayAnimation((ACTION_INDEX)m_iReadyAnimation);
                    ++m_sUpdateStatus;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN: 
                {
                    // This runs after BEGIN1 has already seen the ready animation stop, so it
                    // normally records the start position on its first frame and moves on.
                    if (!modMotion.IsPlaying((ACTION_INDEX)m_iReadyAnimation))
                    {
                        m_vecStartPos = m_cSourceRole.GetPos();
                        ++m_sUpdateStatus;
                    }
                }
                break;
            case SKILL_STATUS_BEGIN1:             
                {
                    // Waits for the ready animation to finish, then starts the main animation and
                    // the timer that the hit delay is measured from.
                    if (!modMotion.IsPlaying((ACTION_INDEX)m_iReadyAnimation))
                    {                       
                        modMotion.PlayAnimation((ACTION_INDEX)m_iAnimation);
                        m_fCreateTime = GameTime.time;
                        ++m_sUpdateStatus;
                    }
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE: 
                {
                    CharacterController characterController = m_cSourceRole.GetTrans().GetComponent<CharacterController>();

                    // The effect attaches on the first frame after the timer where time has
                    // advanced; an effect id of 0 turns it off.
                    if(GameTime.time - m_fCreateTime > 0.0f && !m_bIsEffect && m_iEffectId != 0)
                    {
                        m_bIsEffect = true;
                        GameObject gameObject = GetMeshObjByBone(m_cSourceRole, m_strEffectPart).gameObject;
                        SingletonMono<EffectManager>.GetInstance().AddEffectBind(m_iEffectId,gameObject);
                    }

                    if (GameTime.time - m_fCreateTime > m_fHitTime)
                    {                                              
                        // Moves the controller down by up to one unit each frame, and colliders
                        // below stop that move.
                        characterController.Move(Vector3.up * -1.0f);
                        // Two moves per frame: with speed 6 and a 0.02 s frame, the role advances
                        // 0.24 units per frame, or about 12 units per second.
                        characterController.Move(m_cSourceRole.GetTrans().forward * m_fSpeed * GameTime.deltaTime);
                        characterController.Move(m_cSourceRole.GetTrans().forward * m_fSpeed * GameTime.deltaTime);
                    }

                    // The capsule matches the controller, with its end sphere centres half the height
                    // less the radius above and below center, and is swept forward by value scope 0.
                    Vector3 p1 = characterController.transform.position + characterController.center;
                    Vector3 p2 = p1 + characterController.transform.up * (characterController.height * 0.5f - characterController.radius);
                    Vector3 p3 = p1 + characterController.transform.up * -(characterController.height * 0.5f - characterController.radius); 

                    // The sweep distance is value scope 0, so the hit check looks that far ahead
                    // of the caster on every frame of the middle state, including frames before
                    // the hit delay.
                    RaycastHit[] hits = Physics.CapsuleCastAll(p2, p3, characterController.radius, characterController.transform.forward, GetScope(0));

                    // Set when any enemy is struck this frame, so the loop below can apply value 0
                    // to every enemy found before the state advances.
                    bool f = false;
                    foreach (RaycastHit i in hits)
                    {
                        GameObject gameObject = i.collider.gameObject;
                        Role RoleScriptFromGo = RoleBaseFun.GetRoleScriptFromGo(gameObject);
                        if (RoleScriptFromGo != null)
                        {
                            ModOrganization modOrg = (ModOrganization)RoleScriptFromGo.GetModule(MODULE_TYPE.MT_ORGANIZATION);
                            ModOrganization ModOrg = (ModOrganization)m_cSourceRole.GetModule(MODULE_TYPE.MT_ORGANIZATION);
                            // Only roles whose organization is hostile to the caster count; other
                            // roles are skipped without ending the dash.
                            if (modOrg.IsEnmity(ModOrg))
                            {                                
                                Vector3 bonePos = GetMeshPosByBone(m_cSourceRole, m_strHitPart);
                                SingletonMono<EffectManager>.GetInstance().AddEffectFixure(1, bonePos, Quaternion.identity);
                                // Applies value slot 0 from the caster at the hit bone position,
                                // with no explicit target role.
                                CalculationValue(0, m_cSourceRole, null, bonePos);
                                f = true;
                            }
                        }
                        else
                        {
                            // A collider without a role ends the dash: the status advances and the
                            // scan stops, so hits later in this frame are not applied.
                            ++m_sUpdateStatus;
                            break;
                        }
                    }

                    // For example, with a maximum of 5 and a start at (0,0,0), reaching (3,0,4)
                    // gives a distance of 5 and ends the dash.
                    if (f)
                    {
                        ++m_sUpdateStatus;
                    }
                    else
                    {
                        if ((m_cSourceRole.GetPos() - m_vecStartPos).magnitude >= m_fMaxDis)
                        {
                            ++m_sUpdateStatus;
                        }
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
    /// 销毁技能.
    /// </summary>
    public override void Destory()
    {
        base.Destory();
    }
}
