/*
 * Runs one ranged skill as a state machine: Update moves m_sUpdateStatus from begin to end, one
 * step per call or once a timing condition is met. The skill applies an area feature, turns the
 * caster toward the target and plays an animation. It then shows a ready effect, fires one or
 * three ray projectiles, and restores the area at the end. Projectile hits come back through
 * EffCollisionEnter, which spawns the explosion, attaches a hit check, and applies damage and a
 * buff to a role of another type. Write, Read and TextRead share one field order. Clone copies
 * only configuration, and Init resets the per-cast state that Update and the hit callback share.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityUtility;
using NS_RoleBaseFun;
/// <summary>
/// 技能：越影
/// </summary>
public class SkillUpdateZMFL : CSkillBase
{
    /// <summary>
    /// Number of value-scope and value-formula pairs that Write, Read and TextRead each handle, in
    /// that order, before the named fields.
    /// </summary>
    private const short SKILL_VALUE_COUNT = 1;

    private const short SKILL_STATUS_NONE = 0;

    /// <summary>
    /// Update steps through these statuses in order, and each case ends with m_sUpdateStatus++ once
    /// its work is done; SKILL_STATUS_NONE has no case in Update.
    /// </summary>
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_END = 4;
    private const short SKILL_STATUS_END = 5;
    
    private int m_iAnimation;//技能动作
    private float m_fAnimationSpeed;//动作的速度

    private string m_strReadyEffectPart;//特效附加部位
    private int m_iReadyEffect;//准备特效ID
    private float m_fBreakTime;//特效打出时间

    private string m_strShootEffectPart;//发射点
    private float m_fOffsetTime;  //偏移时间
    private Vector3 m_vecOffsetPos;  //偏移位置
    private int m_iShootEffect;//打出特效
    private int m_iBoomEffect;//爆炸特效
    private float m_fSpeed;//飞行速度

    private int m_iBuffId;//附加BuffId
    
    private float m_fHitValue;//爆炸时检查动作的力度值

    private int m_iHitAni;//爆炸时检查动作行为号

    private int m_iAreaId;//区域ID
    private int m_iFaetureId;//区域特效ID
    private int m_iInitalId;//区域恢复ID

    /// <summary>
    /// Set when the ready effect is spawned, so it plays once per cast even though the SHOOT_MIDDLE
    /// case runs every frame.
    /// </summary>
    private bool m_bIsOffsetTime;//是否偏移特效播放时间
    /// <summary>
    /// Set when the shot is fired, so rays spawn once per cast; SHOOT_MIDDLE also needs it before
    /// moving on.
    /// </summary>
    private bool m_bIsBreak;//动作是否已经打断，
    private int m_iNowEffectId;//打出特效

    /// <summary>
    /// Aim point fixed in the BEGIN status, 0.5 above the target's position; every single ray, and
    /// the first of three, heads here even if the target moves later.
    /// </summary>
    private Vector3 m_vecShootTarget;
    private GameObject Go;
    /// <summary>
    /// Area found in BEGIN and kept so SHOOT_END can restore it with m_iInitalId; it stays null
    /// when no area matches m_iAreaId.
    /// </summary>
    private FightCameraArea fca;
    private Vector3 m_vecDirection;
    /// <summary>
    /// Id of the latest explosion effect, set in EffCollisionEnter and used at once to attach the
    /// hit check.
    /// </summary>
    private int effid;

    /// <summary>
    /// Ids of the three rays in three-ray mode; Init clears it, so indices 0 to 2 always hold the
    /// current cast's rays.
    /// </summary>
    private List<int> m_lstNowEffectId = new List<int>();
    /// <summary>
    /// 构造函数
    /// </summary>
    public SkillUpdateZMFL()
        : base()
    {
        m_sTargetType = 2;
        m_sRangeType = 3;
        m_sStopAnimateState = 4; //动作属于施法动作，受到的硬直值为4
    }
    /// <summary>
    /// 拷贝构造函数
    /// </summary>
    /// <param name="sur"></param>
    public SkillUpdateZMFL(SkillUpdateZMFL sur)
        : base(sur)
    {
        // Only configuration is copied; runtime fields such as m_bIsBreak, fca and effect ids are
        // left at defaults until Init sets them.
        m_iAnimation = sur.m_iAnimation;
        m_fAnimationSpeed = sur.m_fAnimationSpeed;

        m_strReadyEffectPart = sur.m_strReadyEffectPart;
        m_fOffsetTime = sur.m_fOffsetTime;
        m_iReadyEffect = sur.m_iReadyEffect;
        m_fBreakTime = sur.m_fBreakTime;

        m_strShootEffectPart = sur.m_strShootEffectPart;
        m_vecOffsetPos = sur.m_vecOffsetPos;
        m_iShootEffect = sur.m_iShootEffect;
        m_iBoomEffect = sur.m_iBoomEffect;
        m_fSpeed = sur.m_fSpeed;

        m_iBuffId = sur.m_iBuffId;
        m_fHitValue = sur.m_fHitValue;

        m_iHitAni = sur.m_iHitAni;

        m_iAreaId = sur.m_iAreaId;
        m_iFaetureId = sur.m_iFaetureId;
        m_iInitalId = sur.m_iInitalId;
    }

    /// <summary>
    /// 获取资源
    /// </summary>
    /// <returns></returns>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        // Collects the base skill's resources plus those of the ready, shoot and explosion
        // effects; any effect whose lookup returns null adds nothing.
        List<KeyValuePair<string, Type>> resList = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            resList.AddRange(base.GetRes());
        }
        KeyValuePair<string, Type>[] arrPair = UtilityRoleResource.GetEffectResPath(m_iReadyEffect);
        if (arrPair != null)
        {
            resList.AddRange(arrPair);
        }

        arrPair = UtilityRoleResource.GetEffectResPath(m_iShootEffect);
        if (arrPair != null)
        {
            resList.AddRange(arrPair);
        }

        arrPair = UtilityRoleResource.GetEffectResPath(m_iBoomEffect);
        if (arrPair != null)
        {
            resList.AddRange(arrPair);
        }


        return resList.ToArray();
    }

    ///序列化
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            // Each scope is written as a float and its formula lists as a string, which Read turns
            // back into lists with AnalyticalStringValue.
            cs.Write(m_lstValueScope[i]);
            string tempStr = UtilityFunction.AnalyticalIntValue(m_lstValue[i]);
            cs.Write(tempStr);
        }
        // The order here, with offset time and offset position between the ready part and the
        // ready effect, must match Read and TextRead field for field, or every later value is read
        // into the wrong field.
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

        cs.Write(m_iBuffId);
        cs.Write(m_fHitValue);

        cs.Write(m_iHitAni);

        cs.Write(m_iAreaId);
        cs.Write(m_iFaetureId);
        cs.Write(m_iInitalId);
    }

    /// 反序列化
    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            m_lstValueScope.Add(cs.ReadFloat());
            string tempStr = cs.ReadStr();
            List<List<int>> tList = UtilityFunction.AnalyticalStringValue(tempStr);

            // A formula string that parses to no lists adds nothing, so m_lstValue can end up
            // shorter than m_lstValueScope.
            if (tList.Count > 0)
            {
                m_lstValue.Add(tList);
            }
        }
        m_iAnimation = cs.ReadInt32();
        m_fAnimationSpeed = cs.ReadFloat();
        m_strReadyEffectPart = cs.ReadStr();
        m_fOffsetTime = cs.ReadFloat();
        m_vecOffsetPos = cs.ReadVector3();
        m_iReadyEffect = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();

        m_strShootEffectPart = cs.ReadStr();
        m_iShootEffect = cs.ReadInt32();
        m_iBoomEffect = cs.ReadInt32();
        m_fSpeed = cs.ReadFloat();

        m_iBuffId = cs.ReadInt32();
        m_fHitValue = cs.ReadFloat();

        m_iHitAni = cs.ReadInt32();

        m_iAreaId = cs.ReadInt32();
        m_iFaetureId = cs.ReadInt32();
        m_iInitalId = cs.ReadInt32();
    }

    /// <summary>
    /// DES:加载文本
    /// </summary>
    /// <param name="infoList"></param>
    /// <param name="index"></param>
    public override void TextRead(List<string> infoList, ref int index)
    {
        // Reads from the shared list at index and moves it past every field read, 21 entries in
        // all, so the caller's index points at whatever comes next.
        base.TextRead(infoList, ref index);

        m_lstValue.Clear();
        m_lstValueScope.Clear();
        string tempStr;
        List<List<int>> tList;

        #region 属性值赋值
        //伤害计算公式
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            // Convert.ToSingle and Convert.ToInt32 throw a FormatException on text that is not a
            // number, which stops the load at that field.
            m_lstValueScope.Add(Convert.ToSingle(infoList[index++]));
            tempStr = infoList[index++];
            tList = UtilityFunction.AnalyticalStringValue(tempStr);

            if (tList.Count > 0)
            {
                m_lstValue.Add(tList);
            }
        }
        #endregion

        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_fAnimationSpeed = Convert.ToSingle(infoList[index++]);
        m_strReadyEffectPart = infoList[index++];
        m_fOffsetTime = Convert.ToSingle(infoList[index++]);
        // The offset position takes three entries, x then y then z.
        float x = Convert.ToSingle(infoList[index++]);
        float y = Convert.ToSingle(infoList[index++]);
        float z = Convert.ToSingle(infoList[index++]);
        m_vecOffsetPos = new Vector3(x, y, z);
        m_iReadyEffect = Convert.ToInt32(infoList[index++]);
        m_fBreakTime = Convert.ToSingle(infoList[index++]);

        m_strShootEffectPart = infoList[index++];
        m_iShootEffect = Convert.ToInt32(infoList[index++]);
        m_iBoomEffect = Convert.ToInt32(infoList[index++]);
        m_fSpeed = Convert.ToSingle(infoList[index++]);

        m_iBuffId = Convert.ToInt32(infoList[index++]);
        m_fHitValue = Convert.ToSingle(infoList[index++]);

        m_iHitAni = Convert.ToInt32(infoList[index++]);

        m_iAreaId = Convert.ToInt32(infoList[index++]);
        m_iFaetureId = Convert.ToInt32(infoList[index++]);
        m_iInitalId = Convert.ToInt32(infoList[index++]);
    }

    /// 克隆
    public override CSkillBase Clone()
    {
        // Goes through the copy constructor, so the clone has this skill's settings but must be
        // given Init before Update.
        SkillUpdateZMFL sur = new SkillUpdateZMFL(this);

        return sur;
    }

    /// <summary>
    /// 初始化技能
    /// </summary>
    /// <param name="sourceRole">施放者</param>
    /// <param name="targetRole">承受者</param>
    /// <param name="targetPos">目标位置（NULL表示不存在）</param>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        // Clears the state left over from a previous cast, so a reused instance shows its ready
        // effect, fires and fills m_lstNowEffectId again.
        m_bIsBreak = false;
        m_bIsOffsetTime = false;
        m_iNowEffectId = 0;
        m_lstNowEffectId.Clear();
        effid = 0;
       
    }

    /// <summary>
    /// 更新技能
    /// </summary>
    /// <returns>true表示技能继续存在；false则不存在</returns>
    public override bool Update()
    {

        if (base.Update() == false)
        {
            return false;
        }

        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:    //表示技能开始
                // The area feature starts with the skill, and SHOOT_END undoes it; with no area
                // found, only a log line is written and the skill goes on.
                fca = BroadcastManager.Instance.GetArea(m_iAreaId);
                if (fca != null)
                {
                    fca.ApplyFeature(m_iFaetureId, null);
                }
                else
                {
                    Debug.Log("*****can't find  Area Id ::" + m_iAreaId);
                }

                Role targetRole = m_cTargetRole;
                if (targetRole != null)
                {
                    Vector3 tempDis = targetRole.GetPos();
                    // Setting the look point to the caster's own height keeps LookAt a turn around
                    // the vertical axis, so the caster does not tilt toward a higher or lower
                    // target.
                    tempDis.y = m_cSourceRole.GetPos().y;
                    m_cSourceRole.GetTrans().LookAt(tempDis);
                    m_vecShootTarget = targetRole.GetPos() + Vector3.up * 0.5f;
                }
                else
                {
                    // With no target the aim point is the world origin, but the SHOOT_MIDDLE case
                    // fires no rays without a target, so this value is not used for aiming.
                    m_vecShootTarget = Vector3.zero;
                }

                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN: //继续播放动作等待时间点计时
                if (m_cSourceRole != null)
                {
                    ModAnimation sourceRoleMotion = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
                    sourceRoleMotion.PlayAnimation((ACTION_INDEX)m_iAnimation);
                }
                // Restarts the clock when the animation starts, so m_fOffsetTime and m_fBreakTime
                // are measured from here and not from the skill's creation.
                m_fCreateTime = GameTime.time;
                m_sUpdateStatus++;
                break;

            case SKILL_STATUS_SHOOT_MIDDLE:

                ModAnimation motion = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);

                float tempTime = GameTime.time - m_fCreateTime;

                // Uses >= for the ready effect, so an offset of 0 shows it on the first
                // SHOOT_MIDDLE frame.
                if (tempTime >= m_fOffsetTime && !m_bIsOffsetTime)
                {
                    m_bIsOffsetTime = true;
                    CEffectData sourceData = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iReadyEffect);
                    if (m_iReadyEffect != 0)
                    {
                        // A bind effect is attached to the named bone and then moved by
                        // m_vecOffsetPos in its own local axes, since Transform.Translate defaults
                        // to Space.Self; any other type is placed at the caster's position and
                        // rotation.
                        if (sourceData.Type == (int)CEffectData.EFFECT_TYPE.EFFECT_TYPE_BIND)
                        {
                            GameObject parentGo = GetMeshObjByBone(m_cSourceRole, m_strReadyEffectPart).gameObject;
                            m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectBind(m_iReadyEffect, parentGo);
                            Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).transform.Translate(m_vecOffsetPos);
                        }
                        else
                        {
                            m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iReadyEffect, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                        }

                    }

                }

                // Uses a strict >, so with a break time of 0.5 the shot fires on the first frame
                // more than 0.5 seconds after the animation started.
                if (GameTime.time - m_fCreateTime > m_fBreakTime && !m_bIsBreak)
                {
                    m_bIsBreak = true;
                    CEffectData tempData = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iShootEffect);
                    if (tempData != null && tempData.Type == (int)CEffectData.EFFECT_TYPE.EFFECT_TYPE_RAY)
                    {
                        Vector3 tempVec3 = GetMeshPosByBone(m_cSourceRole, m_strShootEffectPart);
                        Role tempRole = m_cTargetRole;
                        if (tempRole != null)
                        {
                            // m_fAnimationSpeed picks the firing mode: exactly 1 gives one ray at
                            // the aim point, exactly 3.0 gives three rays. Any other value fires
                            // nothing but still sets m_bIsBreak, so the skill goes on to SHOOT_END
                            // once the animation stops.
                            if (m_fAnimationSpeed == 1)
                            {
                                Vector3 result = m_vecShootTarget - tempVec3;
                                // The ray starts at the shoot bone, is turned to face the aim
                                // point, and is given a velocity of m_fSpeed along its forward
                                // axis.
                                m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectRay(m_iShootEffect, tempVec3, Quaternion.LookRotation(result), Vector3.forward * m_fSpeed);
                            }

                            if (m_fAnimationSpeed == 3.0f)
                            {
                                Vector3 result = m_vecShootTarget - tempVec3;
                                m_lstNowEffectId.Add(SingletonMono<EffectManager>.GetInstance().AddEffectRay(m_iShootEffect, tempVec3, Quaternion.LookRotation(result), Vector3.forward * m_fSpeed));
                                // The two side rays use the caster-to-target distance and angle
                                // arguments of +25 and -25, and are raised 0.3 so they do not
                                // start at ground level.
                                float distance = Vector3.Distance(m_cSourceRole.GetPos (), m_cTargetRole.GetPos ());
                                Vector3 v = RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), distance, m_cSourceRole, 25.0f, 25.0f) + new Vector3(0, 0.3f, 0);
                               Vector3 result1 = v - tempVec3;
                               m_lstNowEffectId.Add(SingletonMono<EffectManager>.GetInstance().AddEffectRay(m_iShootEffect, tempVec3, Quaternion.LookRotation(result1), Vector3.forward * m_fSpeed));
                               Vector3 k = RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), distance, m_cSourceRole, -25.0f, -25.0f) + new Vector3(0, 0.3f, 0);
                               Vector3 result2 = k - tempVec3;
                               m_lstNowEffectId.Add(SingletonMono<EffectManager>.GetInstance().AddEffectRay(m_iShootEffect, tempVec3, Quaternion.LookRotation(result2), Vector3.forward * m_fSpeed));


                            }

                        }
                        // This set-up is kept apart from the spawning above, and needs the same
                        // speed and target checks so it only touches rays that were actually
                        // spawned.
                        if (m_fAnimationSpeed == 1 && tempRole != null)
                        {
                            Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponent<EffectRadial>().SetCallBackFun(EffCollisionEnter);

                            Collider tempballCollider = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponent<Collider>();

                            List<Role> result = SceneManager.RoleMan.GetAllyRole(m_cSourceRole);
                            // The ray ignores the caster and its allies only when the caster's own
                            // collider exists, is enabled and is active; otherwise no collisions
                            // are ignored, not even with allies.
                            if (m_cSourceRole.GetTrans().GetComponent<Collider>() != null &&
                                            m_cSourceRole.GetTrans().GetComponent<Collider>().enabled &&
                                            m_cSourceRole.GetTrans().gameObject.activeSelf)
                            {
                                Physics.IgnoreCollision(tempballCollider, m_cSourceRole.GetTrans().GetComponent<Collider>());
                                foreach (Role item in result)
                                {
                                    Collider roleCollider = item.GetTrans().GetComponent<Collider>();

                                    if (roleCollider != null &&
                                        roleCollider.enabled &&
                                        item.GetTrans().gameObject.activeSelf)
                                    {
                                        Physics.IgnoreCollision(tempballCollider, roleCollider);
                                    }
                                }
                            }
                        }


                        if (m_fAnimationSpeed == 3.0f && tempRole != null)
                        {
                            // Reads m_lstNowEffectId by index, which relies on Init clearing it so
                            // the three rays added above are at 0, 1 and 2.
                            for (int i = 0; i < 3; i++)
                            {
                                Singleton<ActorManager>.GetInstance().GetObject(m_lstNowEffectId[i]).GetComponent<EffectRadial>().SetCallBackFun(EffCollisionEnter);

                                Collider tempballCollider = Singleton<ActorManager>.GetInstance().GetObject(m_lstNowEffectId[i]).GetComponent<Collider>();

                                List<Role> result = SceneManager.RoleMan.GetAllyRole(m_cSourceRole);
                                if (m_cSourceRole.GetTrans().GetComponent<Collider>() != null &&
                                                m_cSourceRole.GetTrans().GetComponent<Collider>().enabled &&
                                                m_cSourceRole.GetTrans().gameObject.activeSelf)
                                {
                                    Physics.IgnoreCollision(tempballCollider, m_cSourceRole.GetTrans().GetComponent<Collider>());
                                    foreach (Role item in result)
                                    {
                                        Transform tranT = item.GetTrans();
                                        if (tranT != null)
                                        {
                                            Collider roleCollider = tranT.GetComponent<Collider>();

                                            if (roleCollider != null &&
                                                roleCollider.enabled &&
                                                item.GetTrans().gameObject.activeSelf)
                                            {
                                                Physics.IgnoreCollision(tempballCollider, roleCollider);
                                            }
                                        }
                                    }
                                }

                            }

                        }





                    }
                    else
                    {
                        Debug.LogError("The Effect type is Error or there is no Effect.");
                    }

                }


                // Both conditions are needed: the shot must have fired and the animation must have
                // stopped. If the animation ends before the break time, this status waits, fires,
                // and moves on in the same frame.
                if (!motion.IsPlaying((ACTION_INDEX)m_iAnimation) && m_bIsBreak)
                {
                    m_sUpdateStatus++;
                }

                break;
            case SKILL_STATUS_SHOOT_END:
                if (fca != null)
                {
                    // Restores the area changed in BEGIN by applying m_iInitalId to the same area
                    // object.
                    fca.ApplyFeature(m_iInitalId, null);
                }
                else
                {
                    Debug.LogWarning("** FightCameraArea  is  Null**");

                }

                m_sUpdateStatus++;

                break;

            case SKILL_STATUS_END:
               
                // Returning false tells the caller the skill no longer exists.
                return false;

        }
        return true;
    }

    /// <summary>
    /// Called by the ray's EffectRadial on contact with the ray's id; every ray of a cast shares
    /// this handler and the state it writes.
    /// </summary>
    void EffCollisionEnter(int id, GameObject go, ContactPoint[] contactPoints)
    {
        // Removes the ray first, so a projectile stops at its first contact.
        SingletonMono<EffectManager>.GetInstance().Delete(id);

        // A contact above the target's origin places the explosion at the target's position, and
        // one at or below places it at the contact point.
        if (contactPoints[0].point.y > m_cTargetRole.GetPos().y)
        {
            effid = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iBoomEffect, m_cTargetRole.GetPos(), m_cSourceRole.GetTrans().rotation);
        }
        if (contactPoints[0].point.y <= m_cTargetRole.GetPos().y)
        {
            effid = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iBoomEffect, contactPoints[0].point, m_cSourceRole.GetTrans().rotation);
        }

        // Attaches a hit check to the explosion, passing the current time, 0.1, the caster, the
        // hit strength and the action number, so nearby roles can react to the blast.
        SkillAutoOpenCheck tempCheck = Singleton<ActorManager>.GetInstance().GetObject(effid).AddComponent<SkillAutoOpenCheck>();
        tempCheck.Init(GameTime.time,0.1f,m_cSourceRole, m_fHitValue, m_iHitAni);

        // Contacts with objects that have no role, such as scenery, end here with only the
        // explosion shown.
        Role tempRole = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(go);

        if (tempRole == null)
        {
            return;
        }

        // Only roles whose _roleType differs from the caster's take damage and the buff; damage
        // uses the first value formula, at the contact point.
        if (tempRole._roleType != m_cSourceRole._roleType)
        {
            CalculationValue(0, m_cSourceRole, tempRole, contactPoints[0].point);
            // A buff id of 0 means no buff, and a role with no buff module is skipped without
            // error.
            if (m_iBuffId != 0)
            {
                ModBuffProperty tempMBP = (ModBuffProperty)tempRole.GetModule(MODULE_TYPE.MT_BUFF);

                if (tempMBP != null)
                {
                    tempMBP.AddBuff(m_iBuffId);
                }
            }
        }
    }

    public override void Destory()
    {

        // Adds no cleanup of its own; spawned effects and the area change are handled in the
        // update states.
        base.Destory();

    }
}
