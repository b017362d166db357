/*
 * Plays a caster animation and, while it runs, fires up to five projectile effects in a fan in
 * front of the caster. Each projectile explodes on contact, damages the role it hits, and adds a
 * buff to targets that are not bosses or elites. Table data comes in through Read or TextRead and
 * goes out through Write in one fixed field order, and Clone copies that configuration into a
 * separate instance. Init resets the per-cast counters. Update is then called repeatedly and steps
 * m_sUpdateStatus from begin to end, returning false once the skill is over, while each projectile
 * calls back into EffCollisionEnter when it hits something.
 */
using UnityEngine;
using UnityUtility;
using NS_RoleBaseFun;
using System;
using System.Collections.Generic;

/*
 * @brief 霍雷尔把你提起来-连续弹射
 */
public class SkillUpdateHLAD : SkillPlayer
{
    //配置表中的参数
    private int m_iAnimation;
    private float m_fAnimationSpeed;
    private string m_strReadyEffectPart;
    private int m_iReadyEffect;
    private float m_fBreakTime;                //技能打断时间
    private string m_strShootEffectPart;
    private int m_iShootEffect;                //子弹特效
    private int m_iBoomEffect;                 //爆炸特效
    private float m_fSpeed;                    //速度
    private string m_strLeftEffectPart;
    private int m_iLeftEffectId;
    private string m_strRightEffectPart;
    private int m_iRightEffectId;

    //创建的特效id
    private List<int> m_lstNowEffectId = new List<int>();

    //第一个
    private int m_iCount;                    //是否已经创建了子弹
    /// <summary>
    /// Game time of the last shot, or of the animation start before the first shot. A new shot
    /// needs more than 0.05 seconds since this value.
    /// </summary>
    private float m_fShootTime;              //发射子弹的时间点
    private bool m_bIsFirstShoot;

    //第二个
    private bool m_bIsSecondShoot;

    /// <summary>
    /// Read, TextRead and Write all loop this many times over scope/value pairs, so changing it
    /// changes the serialized layout.
    /// </summary>
    const short SKILL_VALUE_COUNT = 1;        // 技能使用个各种数值的数量
    const short SKILL_STATUS_NONE = 0;        // 技能使用过程当中的不同状态 -- 无
    const short SKILL_STATUS_BEGIN = 1;        // 技能使用过程当中的不同状态 -- 开始
    const short SKILL_STATUS_SHOOT_BEGIN = 2;        // 技能使用过程当中的不同状态 -- 开始发箭
    const short SKILL_STATUS_SHOOT_MIDDLE = 3;        // 技能使用过程当中的不同状态 -- 发箭中
    const short SKILL_STATUS_SHOOT_END = 4;        // 技能使用过程当中的不同状态 -- 结束发箭
    const short SKILL_STATUS_END = 5;        // 技能使用过程当中的不同状态 -- 结束

    public SkillUpdateHLAD()
    {
        m_sTargetType = 2;
        m_sRangeType = 3;
        m_sStopAnimateState = 4;
    }

    /// <summary>
    /// Copies only the table configuration; per-cast fields such as m_iCount and m_fShootTime are
    /// left for Init to reset.
    /// </summary>
    public SkillUpdateHLAD(SkillUpdateHLAD surd) : base(surd)
    {
        this.m_iAnimation = surd.m_iAnimation;
        this.m_fAnimationSpeed = surd.m_fAnimationSpeed;
        this.m_strReadyEffectPart = surd.m_strReadyEffectPart;
        this.m_iReadyEffect = surd.m_iReadyEffect;
        this.m_fBreakTime = surd.m_fBreakTime;
        this.m_strShootEffectPart = surd.m_strShootEffectPart;
        this.m_iShootEffect = surd.m_iShootEffect;
        this.m_iBoomEffect = surd.m_iBoomEffect;
        this.m_fSpeed = surd.m_fSpeed;
        this.m_strLeftEffectPart = surd.m_strLeftEffectPart;
        this.m_iLeftEffectId = surd.m_iLeftEffectId;
        this.m_strRightEffectPart = surd.m_strRightEffectPart;
        this.m_iRightEffectId = surd.m_iRightEffectId;
    }

    #region 读表数据处理
    /// <summary>
    /// Collects the resources to preload: the base skill's list plus the projectile and explosion
    /// effect assets, skipping any lookup that returns null.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> lstTemp = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            lstTemp.AddRange(base.GetRes());
        }
        KeyValuePair<string, Type>[] shootRes = UtilityRoleResource.GetEffectResPath(m_iShootEffect);
        if (shootRes != null)
        {
            lstTemp.AddRange(shootRes);
        }
        KeyValuePair<string, Type>[] boomRes = UtilityRoleResource.GetEffectResPath(m_iBoomEffect);
        if (boomRes != null)
        {
            lstTemp.AddRange(boomRes);
        }
        return lstTemp.ToArray();
    }

    /// <summary>
    /// The field order here must match Read and TextRead exactly, because the readers take values
    /// by position. Each scope is written as a float followed by its value list turned into a
    /// string.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);

        for (int i = 0; i < SKILL_VALUE_COUNT; ++i)
        {
            cs.Write(m_lstValueScope[i]);
            string str = UtilityFunction.AnalyticalIntValue(m_lstValue[i]);
            cs.Write(str);
        }

        cs.Write(m_iAnimation);
        cs.Write(m_fAnimationSpeed);
        cs.Write(m_strReadyEffectPart);
        cs.Write(m_iReadyEffect);
        cs.Write(m_fBreakTime);
        cs.Write(m_strShootEffectPart);
        cs.Write(m_iShootEffect);
        cs.Write(m_iBoomEffect);
        cs.Write(m_fSpeed);
        cs.Write(m_strLeftEffectPart);
        cs.Write(m_iLeftEffectId);
        cs.Write(m_strRightEffectPart);
        cs.Write(m_iRightEffectId);
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        // Both lists are cleared so a re-read replaces the old values instead of appending to
        // them. A value string that parses to no entries adds nothing to m_lstValue.
        m_lstValue.Clear();
        m_lstValueScope.Clear();

        for (int i = 0; i < SKILL_VALUE_COUNT; ++i)
        {
            m_lstValueScope.Add(cs.ReadFloat());
            string str = cs.ReadStr();
            List<List<int>> temp = UtilityFunction.AnalyticalStringValue(str);
            if (temp.Count > 0)
            {
                m_lstValue.Add(temp);
            }
        }

        m_iAnimation = cs.ReadInt32();
        m_fAnimationSpeed = cs.ReadFloat();
        m_strReadyEffectPart = cs.ReadStr();
        m_iReadyEffect = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_strShootEffectPart = cs.ReadStr();
        m_iShootEffect = cs.ReadInt32();
        m_iBoomEffect = cs.ReadInt32();
        m_fSpeed = cs.ReadFloat();
        m_strLeftEffectPart = cs.ReadStr();
        m_iLeftEffectId = cs.ReadInt32();
        m_strRightEffectPart = cs.ReadStr();
        m_iRightEffectId = cs.ReadInt32();

    }

    /// <summary>
    /// Reads fields from infoList starting at index and moves index past them, in the same order as
    /// Read, so the caller can continue from the returned position.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; ++i)
        {
            m_lstValueScope.Add(Convert.ToSingle(infoList[index++]));
            string str = infoList[index++];
            List<List<int>> temp = UtilityFunction.AnalyticalStringValue(str);
            if (temp.Count > 0)
            {
                m_lstValue.Add(temp);
            }
        }

        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_fAnimationSpeed = Convert.ToSingle(infoList[index++]);
        m_strReadyEffectPart = infoList[index++];
        m_iReadyEffect = Convert.ToInt32(infoList[index++]);
        m_fBreakTime = Convert.ToSingle(infoList[index++]);
        m_strShootEffectPart = infoList[index++];
        m_iShootEffect = Convert.ToInt32(infoList[index++]);
        m_iBoomEffect = Convert.ToInt32(infoList[index++]);
        m_fSpeed = Convert.ToSingle(infoList[index++]);
        m_strLeftEffectPart = infoList[index++];
        m_iLeftEffectId = Convert.ToInt32(infoList[index++]);
        m_strRightEffectPart = infoList[index++];
        m_iRightEffectId = Convert.ToInt32(infoList[index++]);
    }

    /// <summary>
    /// Each cast works on its own copy built by the copy constructor, so per-cast state lives in
    /// the copy and not in the table entry.
    /// </summary>
    public override CSkillBase Clone()
    {
        SkillUpdateHLAD pSkillBase = new SkillUpdateHLAD(this);
        return pSkillBase;
    }
    #endregion

    #region 技能状态处理

    /// <summary>
    /// Calls base.Init first, then clears the shot counter, shot time, effect list and flags so a
    /// reused instance starts firing from zero.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_iCount = 0;
        m_fShootTime = 0;
        m_lstNowEffectId.Clear();
        m_bIsFirstShoot = false;
        m_bIsSecondShoot = false;
    }

    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        //获得人物的动作组件接口
        ModAnimation pAnimation = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);

        float fTime = GameTime.time;
        // Delay in seconds after the animation starts before the first shot may fire.
        float MAGICTIME = 0.2f;                                 //接近敌人的值设置为这个值
        switch (m_sUpdateStatus)
        {
            // Turns the caster toward the target position when one is available. A zero vector
            // counts as no target and leaves the facing unchanged.
            case SKILL_STATUS_BEGIN:
                {
                    //设置施放者的方向。
                    //设置人物的转身方向
                    Vector3 jiaRolePos = GetTargetPos();
                    if (jiaRolePos != Vector3.zero)
                    {
                        m_cSourceRole.GetTrans().LookAt(jiaRolePos);
                    }
                    m_sUpdateStatus++;
                }
                break;
            // Starts the cast animation and sets both m_fCreateTime and m_fShootTime to the
            // current time, which the middle state measures from.
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    //播放人物动画
                    pAnimation.PlayAnimation((ACTION_INDEX)m_iAnimation, m_fAnimationSpeed);
                    m_fCreateTime = fTime;
                    m_fShootTime = fTime;
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                {

                    //在无限动画中出现子弹特效，循环发子弹
                    if (fTime - m_fCreateTime > MAGICTIME && fTime - m_fShootTime > 0.05 && m_iCount < 5)
                    {
                        Vector3 shootPos = GetMeshPosByBone(m_cSourceRole, "Bip01");
                        // The same angle, -30 + 15 * m_iCount, is passed as both bounds, so the
                        // five shots use -30, -15, 0, 15 and 30 degrees at radius 5, raised 0.9
                        // units. The projectile flies from the Bip01 bone toward that point.
                        Vector3 targetPos = RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), 5f, m_cSourceRole, -30 + 15 * m_iCount, -30 + 15 * m_iCount) + new Vector3(0, 0.9f, 0);
                        Vector3 dir = targetPos - shootPos;
                        m_lstNowEffectId.Clear();
                        m_fShootTime = fTime;
                        //增加特效。
                        int effectId = EffectManager.GetInstance().AddEffectRay(m_iShootEffect, shootPos, Quaternion.LookRotation(dir), Vector3.forward * m_fSpeed);
                        ActorManager.GetInstance().GetObject(effectId).AddComponent<KeepFloatOnGround>();
                        m_iCount++;
                        // Registers EffCollisionEnter so that a hit triggers the explosion, the
                        // damage and the buff.
                        ActorManager.GetInstance().GetObject(effectId).GetComponent<EffectRadial>().SetCallBackFun(EffCollisionEnter);
                        Collider tempCollider = ActorManager.GetInstance().GetObject(effectId).GetComponent<Collider>();
                        // Keeps the projectile from colliding with its own caster.
                        Physics.IgnoreCollision(tempCollider, m_cSourceRole.GetTrans().GetComponent<Collider>());
                        //和群体单位特效不产生碰撞
                        List<Role> allyRole = SceneManager.RoleMan.GetAllyRole(m_cSourceRole);
                        //单位碰撞体是否有效
                        if (m_cSourceRole.GetTrans().GetComponent<Collider>() != null && m_cSourceRole.GetTrans().GetComponent<Collider>().enabled && m_cSourceRole.GetTrans().gameObject.activeSelf)
                        {
                            foreach (Role temp in allyRole)
                            {
                                Collider allyTempCollider = temp.GetTrans().GetComponent<Collider>();
                                if (allyTempCollider != null && allyTempCollider.enabled && temp.GetTrans().gameObject.activeSelf)
                                {
                                    Physics.IgnoreCollision(tempCollider, allyTempCollider);
                                }
                            }
                        }
                    }

                    // Leaving this state depends only on the animation ending, so a short
                    // animation yields fewer than five shots. A shot and the state change can
                    // happen in the same call.
                    if (pAnimation.IsPlaying((ACTION_INDEX)m_iAnimation) == false)
                    {
                        m_sUpdateStatus++;
                    }
                }
                break;
            // Shoot end only passes through; the end state then returns false, which reports the
            // skill as finished.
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

    //特效的碰撞检测
    private void EffCollisionEnter(int id, GameObject go, ContactPoint[] contactPoints)
    {
        SingletonMono<EffectManager>.GetInstance().Delete(id);
        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iBoomEffect, contactPoints[0].point, Quaternion.identity);
        Role other = RoleBaseFun.GetRoleScriptFromGo(go);
        if (other != null)
        {
            CalculationValue(0, m_cSourceRole, other, contactPoints[0].point);
            // The cast result is null when the hit Role is not a Monster; such roles have no
            // identity rank and are treated like ordinary units.
            Monster otherMonster = other as Monster;
            // Bosses and elites still take the damage computed above but get no buff. Any other
            // role gets buff 286 if it has a buff module.
            if (otherMonster == null || (otherMonster.Identity() != IdentityType.Boss && otherMonster.Identity() != IdentityType.Elite))
            {
                ModBuffProperty modBuff = other.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty;
                if (modBuff != null)
                {
                    //第一个是眩晕 禁止移动
                    modBuff.AddBuff(286);
                }
            }
        }
    }

    /// <summary>
    /// Adds no cleanup of its own beyond the base class.
    /// </summary>
    public override void Destory()
    {
        base.Destory();
    }
    #endregion
}
