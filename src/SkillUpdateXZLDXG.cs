/*
 * Drives a charged-shot skill as a state machine that Update steps once per frame. It picks a shot
 * point near m_vecPos, plays the cast animation, shows a ready effect after m_fOffsetTime, and
 * after m_fBreakTime replaces it with a bullet effect aimed at that point. The bullet's collision
 * callback, EffCollisionEnter, moves the skill on by incrementing m_sUpdateStatus and restarts the
 * timers. Damage is then dealt at the impact point every m_fJTime seconds until m_fCTime has
 * passed. m_iNowEffectId is shared across these steps and holds the most recent tracked effect;
 * Init must run before Update to clear the per-cast flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NS_RoleBaseFun;

//召唤小诸莉target为Pos
public class SkillUpdateXZLDXG : CSkillBase
{
    /// <summary>
    /// Number of per-level value entries handled by Write, Read and TextRead; each entry is a scope
    /// float followed by a value string.
    /// </summary>
    private const short SKILL_VALUE_COUNT = 1;
    //状态
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_MIDDLE_END = 4;
    private const short SKILL_STATUS_SHOOT_END = 5;
    private const short SKILL_STATUS_END = 6;
    int m_iAnimation;
    float m_fAnimationSpeed;
    string m_strReadyEffectPart;
    int m_iReadyEffect;
    float m_fBreakTime;
    string m_strShootEffectPart;
    float m_fOffsetTime;
    Vector3 m_vecOffsetPos;
    int m_iShootEffect;
    int m_iBoomEffect;
    float m_fSpeed;
    int m_iBuffId;
    float m_fCTime;//伤害判定结束时间
    float m_fJTime;//伤害判定间隔
    Vector3 m_vecPos;
    /// <summary>
    /// Once-per-cast guards for spawning the ready effect and for firing the bullet; Init clears
    /// them.
    /// </summary>
    bool m_bIsOffsetTime;
    bool m_bIsBreak;
    /// <summary>
    /// Id of the effect being tracked: first the ready effect, then the bullet, then the effect 340
    /// spawned in EffCollisionEnter, which SHOOT_END deletes.
    /// </summary>
    int m_iNowEffectId = 0;

    //子弹系统需要
    float m_fHitStartTime;
    /// <summary>
    /// Aim point chosen in the BEGIN state and kept for the whole cast; it is used only when a
    /// target role exists.
    /// </summary>
    Vector3 m_vecShootTarget;


    public SkillUpdateXZLDXG()
    {
        // Targets a position with a range-type area, and passes CASTSPELLPREP to the base as the
        // stop animation state.
        m_sTargetType = (short)ETargetType.SKT_POS;
        m_sRangeType = (short)ERangeType.SKR_RANGE;
        m_sStopAnimateState = (short)ACTION_INDEX.CASTSPELLPREP;
    }
    //克隆，拷贝构造函数
    public SkillUpdateXZLDXG( SkillUpdateXZLDXG sudxg)
        : base(sudxg)
    {
        // Copies configuration only; per-cast state such as the flags, m_vecShootTarget and
        // m_fHitStartTime comes from Init, Update and the hit callback.
        m_iAnimation = sudxg.m_iAnimation;
        m_fAnimationSpeed = sudxg.m_fAnimationSpeed;
        m_strReadyEffectPart = sudxg.m_strReadyEffectPart;
        m_fOffsetTime = sudxg.m_fOffsetTime;
        m_iReadyEffect = sudxg.m_iReadyEffect;
        m_fBreakTime = sudxg.m_fBreakTime;
        m_strShootEffectPart = sudxg.m_strShootEffectPart;
        m_vecOffsetPos = sudxg.m_vecOffsetPos;
        m_iShootEffect = sudxg.m_iShootEffect;
        m_iBoomEffect = sudxg.m_iBoomEffect;
        m_fSpeed = sudxg.m_fSpeed;
        m_iBuffId = sudxg.m_iBuffId;
        m_fCTime = sudxg.m_fCTime;
        m_fJTime = sudxg.m_fJTime;
        m_vecPos = sudxg.m_vecPos;

    }
    //获取资源列表
    public override KeyValuePair<string, Type>[] GetRes()
    {
        // Collects the base resources plus those of the ready, shoot and boom effects and of
        // effect 340, which EffCollisionEnter spawns, so all of them can be loaded before the
        // skill runs; a null lookup adds nothing.
        List<KeyValuePair<string, Type>> reslist = new List<KeyValuePair<string,Type>>();
        if (base.GetRes() != null)
        {
            reslist.AddRange(base.GetRes());
        }

        ///加载实体
        KeyValuePair<string, Type>[] reslist1 = UtilityRoleResource.GetEffectResPath(m_iReadyEffect);
        if (reslist1 != null)
        {
            reslist.AddRange(reslist1);
        }

        ///加载实体
        KeyValuePair<string, Type>[] reslist2 = UtilityRoleResource.GetEffectResPath(m_iShootEffect);
        if (reslist2 != null)
        {
            reslist.AddRange(reslist2);
        }

        ///加载实体
        KeyValuePair<string, Type>[] reslist3 = UtilityRoleResource.GetEffectResPath(m_iBoomEffect);
        if (reslist3 != null)
        {
            reslist.AddRange(reslist3);
        }

        KeyValuePair<string, Type>[] reslist4 = UtilityRoleResource.GetEffectResPath(340);
        if (reslist4 != null)
        {
            reslist.AddRange(reslist4);
        }
        return reslist.ToArray();
    }

    public override void Write(UnityUtility.CSerializer cs)
    {
        // Fields are written in the same order that Read and TextRead consume them, because both
        // readers work by position.
        base.Write(cs);

        //写入等级参数
        for (int i = 0; i < SKILL_VALUE_COUNT; ++i)
        {
            //作用范围
            cs.Write(m_lstValueScope[i]);

            //写入参数
            string str = UnityUtility.UtilityFunction.AnalyticalIntValue(m_lstValue[i]);
            // m_lstValue[i] is indexed directly, so the list needs SKILL_VALUE_COUNT entries
            // before Write runs.
            cs.Write(str);
        }

        //写入动作名
        cs.Write(m_iAnimation);

        //写入动作速度
        cs.Write(m_fAnimationSpeed);

        //引导特效发出部位
        cs.Write(m_strReadyEffectPart);

        //引导特效偏移时间
        cs.Write(m_fOffsetTime);

        //引导特效偏移坐标
        cs.Write(m_vecOffsetPos);

        //引导特效
        cs.Write(m_iReadyEffect);

        //引导特效打断时间
        cs.Write(m_fBreakTime);

        //伤害特效发出部位
        cs.Write(m_strShootEffectPart);

        //伤害特效
        cs.Write(m_iShootEffect);

        //爆炸特效
        cs.Write(m_iBoomEffect);

        //子弹速度
        cs.Write(m_fSpeed);

        //buff id
        cs.Write(m_iBuffId);

        //伤害判定结束时间
        cs.Write(m_fCTime);

        //伤害判定间隔
        cs.Write(m_fJTime);

        //召唤小诸莉pos
        cs.Write(m_vecPos);

    }

    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);

        //读取等级参数
        m_lstValue.Clear();
        // Both lists are cleared first so that reading again replaces the values instead of
        // appending to them.
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; ++i)
        {
            //作用范围
            m_lstValueScope.Add(cs.ReadFloat());

            //读取字符串
            string str = cs.ReadStr();

            //解析
            List<List<int>> lst = UnityUtility.UtilityFunction.AnalyticalStringValue(str);
            // An empty parse adds nothing, which leaves m_lstValue one entry shorter than
            // m_lstValueScope.
            if (lst.Count > 0)
            {
                m_lstValue.Add(lst);
            }
        }

        //读取动作名
        m_iAnimation = cs.ReadInt32();

        //读取动作速度
        m_fAnimationSpeed = cs.ReadFloat();

        //引导特效发出部位
        m_strReadyEffectPart = cs.ReadStr();

        //引导特效偏移时间
        m_fOffsetTime = cs.ReadFloat();

        //引导特效偏移坐标
        m_vecOffsetPos = cs.ReadVector3();

        //引导特效
        m_iReadyEffect = cs.ReadInt32();

        //引导特效打断时间
        m_fBreakTime = cs.ReadFloat();

        //伤害特效发出部位
        m_strShootEffectPart = cs.ReadStr();

        //伤害特效
        m_iShootEffect = cs.ReadInt32();

        //爆炸特效
        m_iBoomEffect =  cs.ReadInt32();

        //子弹速度
        m_fSpeed = cs.ReadFloat();

        //buff id
        m_iBuffId = cs.ReadInt32();

        //伤害判定结束时间
        m_fCTime = cs.ReadFloat();

        //伤害判定间隔
        m_fJTime = cs.ReadFloat();

        //召唤小诸莉pos
        m_vecPos = cs.ReadVector3();
    }

    //文本数据信息读取
    public override void TextRead(List<string> infoList, ref int index)
    {
        // Consumes infoList entries in the same order as Read and advances the shared index, so
        // the caller continues after this skill's data; each vector takes three consecutive
        // entries for x, y and z.
        base.TextRead(infoList, ref index);

        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; ++i)
        {
            //数值
            m_lstValueScope.Add(Convert.ToSingle(infoList[index++]));

            //读取字符串
            string str = infoList[index++];

            //解析
            List<List<int>> lst = UnityUtility.UtilityFunction.AnalyticalStringValue(str);
            if (lst.Count > 0)
            {
                m_lstValue.Add(lst);
            }

        }

        //读取动作名
        m_iAnimation = Convert.ToInt32(infoList[index++]);

        //读取动作速度
        m_fAnimationSpeed = Convert.ToSingle(infoList[index++]);

        //引导特效发出部位
        m_strReadyEffectPart = infoList[index++];

        //引导特效偏移时间
        m_fOffsetTime = Convert.ToSingle(infoList[index++]);

        //引导特效偏移坐标
        float fX = Convert.ToSingle(infoList[index++]);
        float fY = Convert.ToSingle(infoList[index++]);
        float fZ = Convert.ToSingle(infoList[index++]);
        m_vecOffsetPos = new Vector3(fX, fY, fZ);

        //引导特效
        m_iReadyEffect = Convert.ToInt32(infoList[index++]);

        //引导特效打断时间
        m_fBreakTime = Convert.ToSingle(infoList[index++]);

        //伤害特效发出部位
        m_strShootEffectPart = infoList[index++];

        //伤害特效
        m_iShootEffect = Convert.ToInt32(infoList[index++]);

        //爆炸特效
        m_iBoomEffect = Convert.ToInt32(infoList[index++]);

        //子弹速度
        m_fSpeed = Convert.ToSingle(infoList[index++]);

        //buff id
        m_iBuffId = Convert.ToInt32(infoList[index++]);

        //伤害判定结束时间
        m_fCTime = Convert.ToSingle(infoList[index++]);

        //伤害判定间隔
        m_fJTime = Convert.ToSingle(infoList[index++]);

        //召唤小诸莉pos
        fX = Convert.ToSingle(infoList[index++]);
        fY = Convert.ToSingle(infoList[index++]);
        fZ = Convert.ToSingle(infoList[index++]);
        m_vecPos = new Vector3(fX, fY, fZ);
    }
    public override CSkillBase Clone()
    {
        // Clone goes through the copy constructor, so any new configuration field must also be
        // copied there.
        SkillUpdateXZLDXG suxz = new SkillUpdateXZLDXG(this);
        return suxz;
    }
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);

        // Reset so that each cast spawns the ready effect and fires the bullet again.
        m_bIsBreak = false;
        m_bIsOffsetTime = false;
        m_iNowEffectId = 0;
    }


    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        switch (m_sUpdateStatus)
        {

            case SKILL_STATUS_BEGIN:
                //目标坐标
                m_vecShootTarget = NS_RoleBaseFun.RoleBaseFun.GetRandomPosInRadius(m_vecPos, 7);
                m_sUpdateStatus = SKILL_STATUS_SHOOT_BEGIN;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                //角色动作
                if (m_cSourceRole != null)
                {
                    ModAnimation madm = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
                    // Plays the configured animation at the configured speed once; the state moves
                    // on in the same call.
                    madm.PlayAnimation((ACTION_INDEX)m_iAnimation, m_fAnimationSpeed);
                }

                m_sUpdateStatus = SKILL_STATUS_SHOOT_MIDDLE;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                // Both timers below count from m_fCreateTime, and each flag lets its action fire
                // only on the first frame past its time; e.g. with offset 0.2 and break 1.0, the
                // ready effect appears at 0.2 s and the bullet fires just after 1.0 s.
                float fTime = (GameTime.time - m_fCreateTime);
                if (fTime >= m_fOffsetTime && !m_bIsOffsetTime)
                {
                    //引导特效是circle还是fixed
                    m_bIsOffsetTime = true;
                    CEffectData cEffect = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iReadyEffect);
                    // Circle effects are bound to the named bone and shifted by m_vecOffsetPos;
                    // any other type is placed once at the role's position and rotation.
                    if (cEffect.Type == (int)CEffectData.EFFECT_TYPE.EFFECT_TYPE_BIND)
                    {
                        GameObject ReadyEffectFrom = GetMeshObjByBone(m_cSourceRole, m_strReadyEffectPart).gameObject;
                        m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectBind(m_iReadyEffect, ReadyEffectFrom);
                        Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).transform.Translate(m_vecOffsetPos);
                    }
                    else
                    {
                        m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iReadyEffect, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                    }
                }
                
                if (GameTime.time - m_fCreateTime > m_fBreakTime && !m_bIsBreak)
                {
                    m_bIsBreak = true;
                    // 删除引导特效
                    SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);

                    CEffectData cEffect = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iShootEffect);
                    // Only Bullet-type effects can be fired; otherwise an error is logged, the
                    // state stays SHOOT_MIDDLE, and m_bIsBreak keeps this block from running
                    // again.
                    if (cEffect != null && cEffect.Type == (int)CEffectData.EFFECT_TYPE.EFFECT_TYPE_RAY)
                    {
                        Vector3 vecBulletPos = GetMeshPosByBone(m_cSourceRole, m_strShootEffectPart);
                        if (m_cTargetRole != null)
                        {
                            // With a target role, the bullet is rotated toward the random aim
                            // point; without one, it uses the caster's facing. In both cases
                            // Vector3.forward * m_fSpeed is passed as the motion.
                            Vector3 vecForward = m_vecShootTarget - vecBulletPos;
                            m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectRay(m_iShootEffect, vecBulletPos, Quaternion.LookRotation(vecForward), Vector3.forward * m_fSpeed);
                        }
                        else
                        {
                            m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectRay(m_iShootEffect, vecBulletPos, m_cSourceRole.GetTrans().rotation, Vector3.forward * m_fSpeed);
                        }
                      
                        // The hit callback is the only step that moves the skill past
                        // SHOOT_MIDDLE.
                        Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).
                            GetComponent<EffectRadial>().SetCallBackFun(EffCollisionEnter);

                        //子弹和发射者不碰撞
                        Collider cd = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponent<Collider>();
                        List<Role> m_lstAllyRoles = SceneManager.RoleMan.GetAllyRole(m_cSourceRole);

                        // Collisions with the caster and its allies are ignored only when the
                        // caster's collider exists and is enabled and its object is active;
                        // otherwise the allies are not excluded either.
                        if (m_cSourceRole.GetTrans().GetComponent<Collider>() != null &&
                            m_cSourceRole.GetTrans().GetComponent<Collider>().enabled && m_cSourceRole.GetTrans().gameObject.activeSelf == true)
                        {
                            Physics.IgnoreCollision(cd, m_cSourceRole.GetTrans().GetComponent<Collider>());
                            foreach (Role item_Android in m_lstAllyRoles)
                            {
                                Collider c = item_Android.GetTrans().GetComponent<Collider>();
                                if (c != null && c.enabled && item_Android.GetTrans().gameObject.activeSelf == true)
                                {
                                    Physics.IgnoreCollision(cd, c);
                                }
                            }
                        }


                    }
                    else
                    {
                        Debug.LogError("The Effect type is Error or there is no Effect.");
                    }
                }

                break;
            case SKILL_STATUS_SHOOT_MIDDLE_END:
                // m_fHitStartTime starts at impact, so the first damage comes m_fJTime after it;
                // e.g. with m_fJTime 0.5 and m_fCTime 2, ticks fall near 0.5, 1.0, 1.5 and 2.0 s,
                // each measured from the frame of the previous tick.
                if (GameTime.time - m_fHitStartTime >= m_fJTime)
                {
                    m_fHitStartTime = GameTime.time;
                    // Index 0 selects the single value entry, and damage is centred on the impact
                    // point stored in m_vecTargetPos.
                    CalculationValue(0, m_cSourceRole, m_cTargetRole, m_vecTargetPos);
                }
                // m_fCreateTime was reset at impact, so m_fCTime counts from the hit, not from the
                // cast.
                if (GameTime.time - m_fCreateTime > m_fCTime)
                {
                    m_sUpdateStatus = SKILL_STATUS_SHOOT_END;
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                // Deletes the effect 340 tracked in m_iNowEffectId; the boom effect is not tracked
                // here.
                SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);
                m_sUpdateStatus = SKILL_STATUS_END;
                break;
            case SKILL_STATUS_END:
                return false;

        }



        return true;
    }
    
    /// <summary>
    /// Runs when the bullet collides. It removes the bullet, spawns the boom effect and effect 340
    /// at the first contact point, and restarts both timers so the damage phase counts from the
    /// impact. It reads contactPoints[0], so the array must not be empty.
    /// </summary>
    private void EffCollisionEnter(int id, GameObject go, ContactPoint[] contactPoints)
    {
        SingletonMono<EffectManager>.GetInstance().Delete(id);
        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iBoomEffect, contactPoints[0].point, Quaternion.identity);
        m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(340, contactPoints[0].point, Quaternion.identity);
        m_vecTargetPos = contactPoints[0].point;
        m_fCreateTime = GameTime.time;
        m_fHitStartTime = GameTime.time;
        // Moves SHOOT_MIDDLE on to SHOOT_MIDDLE_END, which relies on those two state values being
        // consecutive.
        m_sUpdateStatus++;


    }

    public override void Destory()
    {
        base.Destory();
    }
}
