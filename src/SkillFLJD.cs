/*
 * Places a fixed effect at the caster's position and pulses its collider for 18 s. In each cycle
 * the collider is armed between 0.7 and 0.9 s, then stopped, and the cycle timer restarts.
 * EffectCallBack reacts to monsters touching the effect and uses m_fCTime, the seconds since the
 * effect was placed, to choose what to do. For the first 8 s it moves the monster to a random
 * point 5 units from the effect's centre and marks it with effect 147. After that it adds
 * m_iBuffId instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NS_RoleBaseFun;
using UnityUtility;

public class SkillFLJD : CSkillBase
{
    const short SKILL_STATUS_NONE = 0;		//技能处于没释放状态
    const short SKILL_STATUS_BEGIN = 1;  	//技能释放开始状态
    const short SKILL_STATUS_SHOOT_BEGIN = 2; //技能释放开始
    const short SKILL_STATUS_SHOOT_MIDDLE = 3;  //技能释放中间
    const short SKILL_STATUS_SHOOT_END = 4;     //技能释放结束
    const short SKILL_STATUS_END = 5;         //技能释放完毕状态

    private int m_iAnimation; // 释放的动作
    private int m_iEffectId; // 释放的特效
    private int m_iBuffId;
    /// <summary>
    /// Id of the placed effect, used to arm and stop its collider.
    /// </summary>
    private int m_iNowEffectId;
    
    /// <summary>
    /// Start of the current pulse cycle; reset whenever a pulse ends.
    /// </summary>
    private float m_fCreateTimehit;
    /// <summary>
    /// Seconds since the effect was placed; updated each frame in SHOOT_MIDDLE and read by
    /// EffectCallBack.
    /// </summary>
    private float m_fCTime;
    /// <summary>
    /// Caster position at cast time; the effect sits here, and moved monsters are placed around it.
    /// </summary>
    private Vector3 m_vecEffPos;
    private bool m_bIsHit;

    //-------------------------------------------------------------
    public SkillFLJD()
    {
        m_sTargetType = (short)SKILL_TARGET.ST_ENEMIES_ONLY;
        m_sRangeType = (short)SKILL_RANGE.SR_DOT;
        m_sStopAnimateState = (int)ACTION_INDEX.AN_READY;
    }

    /// <summary>
    /// Copies only configured values; Init resets the per-cast state.
    /// </summary>
    public SkillFLJD(SkillFLJD suec)
        : base(suec)
    {
        m_iAnimation = suec.m_iAnimation;
        m_iEffectId = suec.m_iEffectId;
        m_iBuffId = suec.m_iBuffId;
    }

    /// <summary>
    /// Preloads the placed effect and effect 147, which EffectCallBack binds on moved monsters.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> otherResList = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            otherResList.AddRange(base.GetRes());
        }

        KeyValuePair<string, Type>[] effectResList = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (effectResList != null)
        {
            otherResList.AddRange(effectResList);
        }

        KeyValuePair<string, Type>[] effectResList1 = UtilityRoleResource.GetEffectResPath(147);
        if (effectResList1 != null)
        {
            otherResList.AddRange(effectResList1);
        }

        return otherResList.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillFLJD skill = new SkillFLJD(this);

        return skill;
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_iNowEffectId = 0;
        m_fCTime = 0f;
        m_bIsHit = false;
    }

    #region 序列化

    /// <summary>
    /// Field order must match Read and TextRead, since values are read back by position.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);

        cs.Write(m_iAnimation);
        cs.Write(m_iEffectId);
        cs.Write(m_iBuffId);
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        this.m_iAnimation = cs.ReadInt32();
        this.m_iEffectId = cs.ReadInt32();
        this.m_iBuffId = cs.ReadInt32();
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        this.m_iAnimation = Convert.ToInt32(infoList[index++]);
        this.m_iEffectId = Convert.ToInt32(infoList[index++]);
        this.m_iBuffId = Convert.ToInt32(infoList[index++]);
    }

    #endregion

    /// <summary>
    /// 释放技能时被中断
    /// </summary>
    public override void Destory()
    {
        // On an interrupted cast, stops the caster's collider module and the placed effect's
        // collider, each only if found.
        ModColliderProperty mod_collider = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (null != mod_collider)
            mod_collider.Stop();
        EffectBase mCurEfc = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
        if (null != mCurEfc)
            mCurEfc.ColliderProperty.Stop();
        base.Destory();
    }

    public override bool Update()
    {
        if (!base.Update()) { return false; }

        ModAnimation mod_animate = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:

                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:

                if (m_cTargetRole != null)
                {
                    m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                }
                mod_animate.PlayAnimation((ACTION_INDEX)m_iAnimation);
                m_vecEffPos = m_cSourceRole.GetPos();
                // The id is kept so later states and Destory can reach the effect's collider.
                m_iNowEffectId = (int)SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, m_vecEffPos, m_cSourceRole.GetTrans().rotation);
                // 记录起始时间
                m_fCreateTime = GameTime.time;
                m_fCreateTimehit = GameTime.time;
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                m_fCTime = GameTime.time - m_fCreateTime;

                //完成碰撞创建得效果

                ModColliderProperty mod_collider = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                // Example: with a cycle started at 10.0, the collider is armed on frames between
                // 10.7 and 10.9. The first frame after 10.9 stops it and restarts the cycle, so
                // pulses repeat about every 0.9 s, roughly 20 over the phase. A frame at exactly
                // 0.9 s matches neither branch.
                float nHurtTime = GameTime.time - m_fCreateTimehit;
                if (nHurtTime >= 0.7f && nHurtTime < 0.9f)
                {
                    // Arming requires the caster to have a collider module, even though the
                    // effect's own collider is the one started.
                    if (null != mod_collider)
                    {
                        EffectBase mCurEfc = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                        if (mCurEfc != null)
                        {
                            mCurEfc.ColliderProperty.SetCallBack(EffectCallBack);
                            // Set and started again on every frame inside the window.
                            mCurEfc.ColliderProperty.Start(null, 0);
                        }
                        m_bIsHit = true;
                    }
                }
                else if (nHurtTime > 0.9f)
                {
                    EffectBase mCurEfc = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);

                    if (null != mCurEfc)
                    {
                        mCurEfc.ColliderProperty.Stop();
                    }
                    m_bIsHit = false;
                    m_fCreateTimehit = GameTime.time;
                }



                //当动作播放完毕，修改本步骤释放完毕。 可以试用技能释放
                if (!mod_animate.IsPlaying((ACTION_INDEX)m_iAnimation))
                {
                    // The end of the animation only changes the stop animation state to idle; the
                    // phase keeps running.
                    m_sStopAnimateState = (int)ACTION_INDEX.AN_IDLE;
                }

                // The phase lasts 18 s from placement, independent of the animation.
                if (m_fCTime > 18)
                {
                    m_sUpdateStatus++;
                }

                break;
            case SKILL_STATUS_SHOOT_END:

                m_sUpdateStatus++;

                break;
            case SKILL_STATUS_END:
                //技能结束
                return false;
        }
        return true;
    }


    void EffectCallBack(object arg, object arg1)
    {


        Collider hitotherCollider = arg1 as Collider;
        Role role = RoleBaseFun.GetRoleScriptFromGo(hitotherCollider.gameObject);

        if (role != null)
        {
            ModOrganization cOrg = role.GetModule(MODULE_TYPE.MT_ORGANIZATION) as ModOrganization;   // 怪物组织
            if (cOrg.OrgType == ORG_TYPE.OT_MONSTER)
            {
                // m_fCTime holds the value from the most recent Update.
                if (m_fCTime <= 8)
                {
                    Vector3 pos = RoleBaseFun.GetRandomPosOnRadius(m_vecEffPos, 5.0f);
                    // The monster is put 0.3 units above the chosen point.
                    role.GetTrans().position = pos + new Vector3(0f, 0.3f, 0f);

                    GameObject hurtobj = GetMeshObjByBone(role, "MobMesh/Bip001").gameObject;
                    SingletonMono<EffectManager>.GetInstance().AddEffectBind(147, hurtobj);
                }
                if (m_fCTime > 8)
                {
                    ModBuffProperty mod_BuffProperty = (ModBuffProperty)role.GetModule(MODULE_TYPE.MT_BUFF);
                    if (mod_BuffProperty != null)
                    {
                        mod_BuffProperty.AddBuff(m_iBuffId);
                    }
                }
            }
        }

    }
}
