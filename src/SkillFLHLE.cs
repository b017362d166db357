/*
 * Drives a chained lightning attack as a per-frame state machine: Update steps m_sUpdateStatus
 * through the SKILL_STATUS values and uses the inherited m_fCreateTime as a timer that is reset at
 * each step. It strikes the chosen target 0.4 s after the animation starts. Then, every
 * m_fTimeSpeed seconds, it picks a random enemy near the caster, draws effect 655 from the
 * previous victim to the new one, marks the new victim with effect 661 and hurts it. FirstRole
 * carries the last victim between ticks, so each arc starts where the previous one ended. GetRes
 * preloads both effect ids, and Write, Read and TextRead must keep one field order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NS_RoleBaseFun;
using UnityUtility;


public class SkillFLHLE : CSkillBase
{
    const short SKILL_STATUS_NONE = 0;		//技能处于没释放状态
    const short SKILL_STATUS_BEGIN = 1;  	//技能释放开始状态
    const short SKILL_STATUS_SHOOT_BEGIN = 2; //技能释放开始
    const short SKILL_STATUS_SHOOT_BEGIN_END = 3; //技能释放开始
    const short SKILL_STATUS_SHOOT_MIDDLE = 4;  //技能释放中间
    const short SKILL_STATUS_SHOOT_END = 5;     //技能释放结束
    const short SKILL_STATUS_END = 6;         //技能释放完毕状态

    private int m_iAnimation; // 释放的动作
    private int m_iEffectId; // 释放的特效
    private float m_fBreakTime; // 动作打断时间
    private float m_fHurtValue; // 伤害值
    private int m_iHitId;
    /// <summary>
    /// Number of bounces allowed after the first strike; the chain stops once count exceeds it, so
    /// m_iCount + 1 bounces run.
    /// </summary>
    private int m_iCount;
    /// <summary>
    /// Seconds between bounces in SHOOT_MIDDLE, measured from m_fCreateTime.
    /// </summary>
    private float m_fTimeSpeed;
    /// <summary>
    /// Keeps the first strike to once per cast; cleared in Init.
    /// </summary>
    private bool m_bIsHit;
    /// <summary>
    /// Bounces done so far in this cast; cleared in Init.
    /// </summary>
    private int count;

    /// <summary>
    /// Last role hit; each bounce arc starts from it, and it is then replaced by the new victim.
    /// </summary>
    private Role FirstRole;
    private Role SecondRole;
    /// <summary>
    /// Candidates for the next bounce, fetched again on every bounce.
    /// </summary>
    private List<Role> RoleMonster  = new List<Role>();
    //-------------------------------------------------------------
    public SkillFLHLE()
    {
        m_sTargetType   = (short)SKILL_TARGET.ST_ENEMIES_ONLY;
        m_sRangeType    = (short)SKILL_RANGE.SR_DOT;
        m_sStopAnimateState = (int)ACTION_INDEX.AN_READY;
    }

    /// <summary>
    /// Copies only the configured values; per-cast state such as victims and counters is set later
    /// by Init and Update.
    /// </summary>
    public SkillFLHLE(SkillFLHLE suhl) : base(suhl)
    {
        m_iAnimation = suhl.m_iAnimation;
        m_iEffectId = suhl.m_iEffectId;
        m_fBreakTime = suhl.m_fBreakTime;
        m_fHurtValue = suhl.m_fHurtValue;
        m_iHitId = suhl.m_iHitId;
        m_iCount = suhl.m_iCount;
        m_fTimeSpeed = suhl.m_fTimeSpeed;
    }

    /// <summary>
    /// Collects the base resources plus effects 655 (the arc) and 661 (the mark bound on each
    /// victim) so Update can spawn them; null lists are skipped.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> otherResList = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            otherResList.AddRange(base.GetRes());
        }

        KeyValuePair<string, Type>[] effectResList = UtilityRoleResource.GetEffectResPath(655);
        if (effectResList != null)
        {
            otherResList.AddRange(effectResList);
        }

        KeyValuePair<string, Type>[] effectResList1 = UtilityRoleResource.GetEffectResPath(661);
        if (effectResList1 != null)
        {
            otherResList.AddRange(effectResList1);
        }

        return otherResList.ToArray();
        
    }

    public override CSkillBase Clone()
    {
        SkillFLHLE skill    = new SkillFLHLE(this);

        return skill;
    }

    /// <summary>
    /// 从源到目地创建
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        // Clears the hit flag and the bounce counter so a reused instance starts a fresh chain.
        base.Init(sourceRole,targetRole,targetPos);
        m_bIsHit = false;
        count = 0;
    }

    #region 序列化

    /// <summary>
    /// Field order must match Read and TextRead exactly, since the values are read back by
    /// position.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);

        cs.Write(m_iAnimation);
        cs.Write(m_iEffectId);
        cs.Write(m_fBreakTime);
        cs.Write(m_fHurtValue);
        cs.Write(m_iHitId);
        cs.Write(m_iCount);
        cs.Write(m_fTimeSpeed);
    }
    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        this.m_iAnimation = cs.ReadInt32();
        this.m_iEffectId  = cs.ReadInt32();
        this.m_fBreakTime = cs.ReadFloat();
        this.m_fHurtValue = cs.ReadFloat();
        this.m_iHitId     = cs.ReadInt32();
        this.m_iCount     = cs.ReadInt32();
        this.m_fTimeSpeed = cs.ReadFloat();
    }

    /// <summary>
    /// Reads the seven values in Write's order, advancing index past each; a non-numeric entry
    /// makes Convert throw.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        this.m_iAnimation = Convert.ToInt32(infoList[index++]);
        this.m_iEffectId  = Convert.ToInt32(infoList[index++]);
        this.m_fBreakTime = Convert.ToSingle(infoList[index++]);
        this.m_fHurtValue = Convert.ToSingle(infoList[index++]);
        this.m_iHitId     = Convert.ToInt32(infoList[index++]);
        this.m_iCount     = Convert.ToInt32(infoList[index++]);
        this.m_fTimeSpeed = Convert.ToSingle(infoList[index++]);
    }

    #endregion
    /// <summary>
    /// 释放技能时被中断
    /// </summary>
    public override void Destory()
    {
        // On an interrupted cast, stops the caster's collider module if it has one, before the
        // base cleanup.
        ModColliderProperty mod_collider = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (null != mod_collider)
            mod_collider.Stop();
        base.Destory();
    }

    public override bool Update()
    {
        // When the base reports the skill should stop, none of the states below run.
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
                else
                {
                    // No target: this +3 plus the increment below moves the status from 2 to 6
                    // (SKILL_STATUS_END), so the next Update returns false; the animation is still
                    // started.
                    m_sUpdateStatus += 3;
                }
                mod_animate.PlayAnimation((ACTION_INDEX)m_iAnimation);
                // 记录起始时间
                m_fCreateTime = GameTime.time;
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN_END:
                // The first strike waits 0.4 s after the animation starts; m_bIsHit keeps it to a
                // single strike.
                if (GameTime.time - m_fCreateTime > 0.4f)
                {

                    //主动技能第一下
                    if (!m_bIsHit)
                    {
                        m_bIsHit = true;
                        #region 移动特效
                        int index = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(655,m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                        // AddEffectFixure returns an index into ActorManager. The spawned object's
                        // LightingCombine gets start and end transforms so the arc spans caster to
                        // target.
                        LightingCombine lightCombine = Singleton<ActorManager>.GetInstance().GetObject(index).GetComponent<LightingCombine>();// 获取脚本
                        lightCombine.StartTrans = m_cSourceRole.GetTrans();
                        lightCombine.EndTrans   = m_cTargetRole.GetTrans();
                        FirstRole = m_cTargetRole;  
                        SingletonMono<EffectManager>.GetInstance().AddEffectBind(661, FirstRole.GetTrans().gameObject);

                        #endregion

                        #region 攻击
                        
                        ModFight mod_fight      = m_cTargetRole.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;
                        FightInfo shoot_hurt    = new FightInfo();
                        shoot_hurt._role        = m_cSourceRole;                                    // 发出技能者
                        // The stored hurt value is positive and is passed to Hurt with its sign
                        // flipped.
                        shoot_hurt._damage      = m_fHurtValue * (-1.0f);                           // 施加技能者的伤害值
                        shoot_hurt._fightType = (FightInfo.FightType)m_sDamageType;              // 技能伤害类型 
                        shoot_hurt.hurtBev      = m_iHitId;                                   
                        mod_fight.Hurt(shoot_hurt, ACTION_INDEX.AN_NONE);
                        
                        #endregion

                       
                        // Restarting the timer makes the first bounce come m_fTimeSpeed seconds
                        // after this strike.
                        m_fCreateTime = GameTime.time;
                        m_sUpdateStatus++;
                    }
                }
                //当动作播放完毕
                if (!mod_animate.IsPlaying((ACTION_INDEX)m_iAnimation)) { }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                if (GameTime.time - m_fCreateTime > m_fTimeSpeed)
                {
                    RoleMonster.Clear();
                    //确定敌人范围内
                    if (FirstRole != null)
                    {
                        // Candidates are searched around the caster's position, not the last
                        // victim's; 6 is passed to GetNearestEnmitys as given.
                        RoleMonster = SceneManager.RoleMan.GetNearestEnmitys(m_cSourceRole, m_cSourceRole.GetPos(), 6);
                    }
                    else
                    {
                        // With no previous victim, the status moves on past SHOOT_MIDDLE.
                        m_sUpdateStatus++;
                    }

                    if (RoleMonster.Count != 0)
                    {
                        // The int overload of Random.Range excludes its upper bound, so the index
                        // stays inside the list; the same enemy can be picked on consecutive
                        // bounces.
                        int randomIndex = UnityEngine.Random.Range(0, RoleMonster.Count);
                        SecondRole = RoleMonster[randomIndex];
                        if (SecondRole != null) { SingletonMono<EffectManager>.GetInstance().AddEffectBind(661, SecondRole.GetTrans().gameObject); }
                    }
                    else
                    {
                        // With no candidates, the previous victim is hit again.
                        SecondRole = FirstRole;
                        if (SecondRole != null) { SingletonMono<EffectManager>.GetInstance().AddEffectBind(661, SecondRole.GetTrans().gameObject); }
                    }
                    m_fCreateTime = GameTime.time;
                    count++;

                    #region 随机怪物之后移动
                
                    // The object is spawned at the caster, but the arc's ends are set to the
                    // previous and the new victim.
                    int index = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(655, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                    LightingCombine lightCombine = Singleton<ActorManager>.GetInstance().GetObject(index).GetComponent<LightingCombine>();// 获取脚本
                    lightCombine.StartTrans = FirstRole.GetTrans();
                    lightCombine.EndTrans = SecondRole.GetTrans();
                    #endregion
                       
                    #region 攻击
                    ModFight mod_fight = SecondRole.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;
                    FightInfo shoot_hurt = new FightInfo();
                    shoot_hurt._role = m_cSourceRole;                                    // 发出技能者
                    shoot_hurt._damage = m_fHurtValue * (-1.0f);                           // 施加技能者的伤害值
                    shoot_hurt._fightType = (FightInfo.FightType)m_sDamageType;              // 技能伤害类型 
                    shoot_hurt.hurtBev = m_iHitId;                                   
                    shoot_hurt.attackPoint = m_cSourceRole.GetPos();
                    shoot_hurt.attackForce = new Vector3(0,m_fVForce, m_fHForce);
                    mod_fight.Hurt(shoot_hurt, ACTION_INDEX.AN_NONE);
                    #endregion
                    // The new victim becomes the start point of the next arc.
                    FirstRole = SecondRole;
                }
                // Checked every frame. With m_iCount 3, bounces run at count 1 to 4; after the
                // fourth, 4 > 3 advances the status, giving five hits counting the first strike.
                if (count > m_iCount) {m_sUpdateStatus++; }
                break;
            case SKILL_STATUS_SHOOT_END:
                // SHOOT_END only passes control on, so the skill ends on the following Update.
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_END:
                //技能结束
                return false;
        }

        return true;
    }

}
