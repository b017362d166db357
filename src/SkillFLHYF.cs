/*
 * Runs a self-cast dash. The caster plays an animation, gets one effect on a named bone and a
 * moving effect on its root, and turns toward any target while its collision with that target is
 * switched off. Between 0.3 and 0.6 s after the start, the caster's CharacterController is driven
 * forward and the moving effect's collider is armed with EffectCallBack. For each monster
 * reported, EffectCallBack deals damage, heals the caster by a percentage of its HP attribute,
 * marks the monster with effect 291 and adds a buff. When the animation stops, the status steps
 * through to SKILL_STATUS_END, and RestoreCollision undoes the ignored collision there and in
 * Destory.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NS_RoleBaseFun;
using UnityUtility;

public class SkillFLHYF : SkillPlayer
{
    const short SKILL_VALUE_COUNT       = 1;

    const short SKILL_STATUS_NONE		= 0;		//技能处于没释放状态
    const short SKILL_STATUS_BEGIN		= 1;  	//技能释放开始状态
    const short SKILL_STATUS_SHOOT_BEGIN = 2; //技能释放开始
    const short SKILL_STATUS_SHOOT_MIDDLE = 3;  //技能释放中间
    const short SKILL_STATUS_SHOOT_END = 4;     //技能释放结束
    const short SKILL_STATUS_END = 5;         //技能释放完毕状态

    private int m_iAnimation; // 释放的动作
    private int m_iEffectId; // 释放的特效
    /// <summary>
    /// Bone path passed to GetMeshObjByBone to place m_iEffectId on the caster.
    /// </summary>
    private string m_strEffectPart;
    /// <summary>
    /// Effect bound to the caster's root; its collider is what reports hits during the dash.
    /// </summary>
    private int m_iMoveEffID;
    private float m_fHurtValue; // 伤害值
    /// <summary>
    /// Percent of the caster's HP attribute restored for each monster hit.
    /// </summary>
    private float m_fBloodpercent;
    private int m_iBuffId;
    /// <summary>
    /// Id returned by AddEffectBind for the moving effect, used to find it again in Update and
    /// Destory; Init resets it to 0.
    /// </summary>
    private int m_iNowEffectId;
    /// <summary>
    /// The collider pair passed to Physics.IgnoreCollision, kept so RestoreCollision undoes exactly
    /// that pair.
    /// </summary>
    private Collider m_cIgnoredTarget;
    private Collider m_cIgnoredSource;
    //-------------------------------------------------------------
    public SkillFLHYF()
    {
        m_sTargetType = (short)SKILL_TARGET.ST_SELF;
        m_sRangeType = (short)SKILL_RANGE.SR_SPACE;
        m_sStopAnimateState = (int)ACTION_INDEX.AN_READY;
    }

    /// <summary>
    /// Copies only configured values; m_iNowEffectId and the ignored colliders are runtime state.
    /// </summary>
    public SkillFLHYF(SkillFLHYF subz)
        : base(subz)
    {
        m_iAnimation = subz.m_iAnimation;
        m_iEffectId = subz.m_iEffectId;
        m_strEffectPart = subz.m_strEffectPart;
        m_iMoveEffID = subz.m_iMoveEffID;
        m_fHurtValue = subz.m_fHurtValue;
        m_fBloodpercent = subz.m_fBloodpercent;
        m_iBuffId = subz.m_iBuffId;
    }

    /// <summary>
    /// Preloads the bone effect, the moving effect and effect 291, which EffectCallBack binds on
    /// each monster hit.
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
        KeyValuePair<string, Type>[] effectResList1 = UtilityRoleResource.GetEffectResPath(m_iMoveEffID);
        if (effectResList1 != null)
        {
            otherResList.AddRange(effectResList1);
        }

        KeyValuePair<string, Type>[] effectResList2 = UtilityRoleResource.GetEffectResPath(291);
        if (effectResList2 != null)
        {
            otherResList.AddRange(effectResList2);
        }

        return otherResList.ToArray();
        
    }

    public override CSkillBase Clone()
    {
        SkillFLHYF skill = new SkillFLHYF(this);

        return skill;
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole,targetRole,targetPos);
        m_iNowEffectId = 0;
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
        cs.Write(m_strEffectPart);
        cs.Write(m_iMoveEffID);
        cs.Write(m_fHurtValue);
        cs.Write(m_fBloodpercent);
        cs.Write(m_iBuffId);
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        this.m_iAnimation = cs.ReadInt32();
        this.m_iEffectId = cs.ReadInt32();
        this.m_strEffectPart = cs.ReadStr();
        this.m_iMoveEffID = cs.ReadInt32();
        this.m_fHurtValue = cs.ReadFloat();
        this.m_fBloodpercent = cs.ReadFloat();
        this.m_iBuffId = cs.ReadInt32();
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        this.m_iAnimation = Convert.ToInt32(infoList[index++]);
        this.m_iEffectId = Convert.ToInt32(infoList[index++]);
        // The bone path is taken as raw text; the other entries go through Convert and throw on
        // bad input.
        this.m_strEffectPart = infoList[index++];
        this.m_iMoveEffID = Convert.ToInt32(infoList[index++]);
        this.m_fHurtValue = Convert.ToSingle(infoList[index++]);
        this.m_fBloodpercent = Convert.ToSingle(infoList[index++]);
        this.m_iBuffId = Convert.ToInt32(infoList[index++]);
    }

    #endregion

    public override bool Update()
    {
        if(!base.Update()) {
            return false;
        }

        ModAnimation mod_animate = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                mod_animate.PlayAnimation((ACTION_INDEX)m_iAnimation);

                GameObject eeBone = GetMeshObjByBone(m_cSourceRole, m_strEffectPart).gameObject;
                SingletonMono<EffectManager>.GetInstance().AddEffectBind(m_iEffectId, eeBone);


                Transform ee = m_cSourceRole.GetTrans();
                // The id is kept so the effect's collider can be armed during the dash and stopped
                // if the cast is interrupted.
                m_iNowEffectId = (int)SingletonMono<EffectManager>.GetInstance().AddEffectBind(m_iMoveEffID, ee.gameObject);
                if (m_cTargetRole != null)
                {
                    Vector3 targetPos = m_cTargetRole.GetPos();
                    m_cSourceRole.GetTrans().LookAt(new Vector3(targetPos.x, m_cSourceRole.GetPos().y, targetPos.z));

                    //关闭碰撞..
                    Collider targetCollider = m_cTargetRole.GetTrans().GetComponent<Collider>();
                    // Collision is ignored only when the caster's collider exists and is enabled
                    // and the caster is active; otherwise nothing is recorded, and
                    // RestoreCollision has nothing to undo.
                    if (m_cSourceRole.GetTrans().GetComponent<Collider>() != null && m_cSourceRole.GetTrans().GetComponent<Collider>().enabled && m_cSourceRole.GetTrans().gameObject.activeSelf == true)
                    {
                        Physics.IgnoreCollision(targetCollider, m_cSourceRole.GetTrans().GetComponent<Collider>());
                        m_cIgnoredTarget = targetCollider;
                        m_cIgnoredSource = m_cSourceRole.GetTrans().GetComponent<Collider>();
                    }
                }

                // 记录起始时间
                m_fCreateTime = GameTime.time;

                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:

                CharacterController cc = m_cSourceRole.GetTrans().GetComponent<CharacterController>();
                // Strict window of about 0.3 s; at 30 units per second, the caster moves about 9
                // units forward in total.
                if (GameTime.time - m_fCreateTime > 0.3f && GameTime.time - m_fCreateTime < 0.6f)
                {
                    // A fixed 1-unit downward move comes before the forward step each frame;
                    // CharacterController.Move stops at colliders, so the ground limits it.
                    cc.Move(Vector3.up * -1);
                    cc.Move(m_cSourceRole.GetTrans().forward * 30 * GameTime.deltaTime);

                    EffectBase mCurEfc = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                    // The callback is set and the collider started on every frame inside the
                    // window, not once.
                    mCurEfc.ColliderProperty.SetCallBack(EffectCallBack);
                    
                    mCurEfc.ColliderProperty.Start(null, 0);

                }
                //当动作播放完毕
                if (!mod_animate.IsPlaying((ACTION_INDEX)m_iAnimation))
                {
                    // 记录起始时间
                    m_fCreateTime = GameTime.time;

                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_END:
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_END:
                //技能结束
                RestoreCollision();
                return false;
        }
        return true;
    }

    /// <summary>
    /// 释放技能时被中断
    /// </summary>
    public override void Destory()
    {
        // On an interrupted cast, collision is restored first; the moving effect's collider is
        // stopped only if the effect can still be found.
        RestoreCollision();
        EffectBase mCurEfc = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
        if (mCurEfc != null)
        {
            mCurEfc.ColliderProperty.Stop();
        }
        base.Destory();
    }

    private void RestoreCollision()
    {
        // If either collider is null, re-enabling is skipped; clearing both afterwards makes
        // repeated calls do nothing.
        if (m_cIgnoredTarget != null && m_cIgnoredSource != null)
        {
            Physics.IgnoreCollision(m_cIgnoredTarget, m_cIgnoredSource, false);
        }
        m_cIgnoredTarget = null;
        m_cIgnoredSource = null;
    }
    
    /// <summary>
    /// Called by the moving effect's collider, with arg1 taken as the collider touched; objects
    /// without a role, and roles whose organization is not monster, are ignored.
    /// </summary>
    void EffectCallBack(object arg, object arg1)
    {


        Collider hitotherCollider = arg1 as Collider;
        Role role = RoleBaseFun.GetRoleScriptFromGo(hitotherCollider.gameObject);

        if (role != null)
        {
            ModOrganization cOrg = role.GetModule(MODULE_TYPE.MT_ORGANIZATION) as ModOrganization;   // 怪物组织
            if (cOrg.OrgType == ORG_TYPE.OT_MONSTER)
            {
                ModFight mod_fight = role.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;
                FightInfo info = new FightInfo();
                info._role = m_cSourceRole;                                    // 发出技能者
                info._damage = m_fHurtValue * (-1.0f);                           // 施加技能者的伤害值
                // Uses the inherited SkillHitID rather than a field of this class.
                info.hurtBev = SkillHitID;
                info._fightType = (FightInfo.FightType)m_sDamageType;              // 技能伤害类型 
                info.attackPoint = m_cSourceRole.GetPos();
                info.attackForce = new Vector3(0, m_fVForce, m_fHForce);
                mod_fight.Hurt(info, ACTION_INDEX.AN_HURT);
                

                ModAttribute modAttr = m_cSourceRole.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
                float nHpAllValue = modAttr.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HP);         //当前生命值总数
                // Percent to amount: an HP value of 1000 with m_fBloodpercent 5 gives 1000 * 5 /
                // 100 = 50.
                float nHpValue = nHpAllValue * m_fBloodpercent/ 100;            //回复百分比生命值
                // The heal runs once per callback call, so it repeats for every hit reported.
                modAttr.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_HP, nHpValue, true);              //恢复

                // Effect 291 is bound to the monster's "MobMesh/Bip001" bone.
                GameObject hurtobj = GetMeshObjByBone(role, "MobMesh/Bip001").gameObject;
                SingletonMono<EffectManager>.GetInstance().AddEffectBind(291, hurtobj);



                // The buff is added only when the monster has a buff module.
                ModBuffProperty mod_BuffProperty = (ModBuffProperty)role.GetModule(MODULE_TYPE.MT_BUFF);
                if (mod_BuffProperty != null)
                {
                    mod_BuffProperty.AddBuff(m_iBuffId);
                }

            }
        }

    }
}
