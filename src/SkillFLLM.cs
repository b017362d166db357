/*
 * Runs a channelled player skill: it plays a cast animation, and when that finishes it spawns a
 * persistent effect and loops the next animation id. While channelling it pulses the effect's
 * collider in cycles: each cycle starts the collider once elapsed time passes m_fHitTime and stops
 * it at m_fHitTime plus 0.2 seconds, then restarts the cycle timer. Energy drains every frame in
 * proportion to frame time. When StopLoop is set or energy had reached zero, it spawns effect 662,
 * deletes the channel effect, plays animation 819 and ends once that finishes. EffectCallBack
 * damages any role whose role type differs from the caster's.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class SkillFLLM : SkillPlayer
{

    private const short SKILL_VALUE_COUNT = 1;

    //技能状态
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_END = 4;
    private const short SKILL_STATUS_END = 5;
    //技能数据
    private int m_iAnimation;       //释放动作
    private int m_iStartEffect;         //起手特效
    private int m_iEffectId;            //持续特效
    private float m_fBreakTime;         //间隔时间（每隔x秒消耗x点MP）
    private float m_fHitTime;           //施放持续后第几秒后爆炸产生伤害
    private float m_fHurtValue;         //伤害

    /// <summary>
    /// Id of the channel effect, or 0 when none is alive; Destory relies on the 0 to skip the
    /// delete.
    /// </summary>
    private int m_iNowEffectId;

    /// <summary>
    /// Set once the collider is started in the current pulse cycle, so Start is issued only once
    /// per cycle.
    /// </summary>
    private bool m_bIsHit = false;

    public SkillFLLM()
    {
        this.m_sTargetType = 4;
        this.m_sRangeType = 4;
        this.m_sStopAnimateState = 4;
    }

    public SkillFLLM(SkillFLLM sulm)
        : base(sulm)
    {
        this.m_iAnimation = sulm.m_iAnimation;
        this.m_iStartEffect = sulm.m_iStartEffect;
        this.m_iEffectId = sulm.m_iEffectId;
        this.m_fBreakTime = sulm.m_fBreakTime;
        this.m_fHitTime = sulm.m_fHitTime;
        this.m_fHurtValue = sulm.m_fHurtValue;
    }

    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> retList = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            retList.AddRange(base.GetRes());
        }

        KeyValuePair<string, Type>[] kvp = UtilityRoleResource.GetEffectResPath(this.m_iEffectId);
        if (kvp != null)
        {
            retList.AddRange(kvp);
        }
        KeyValuePair<string, Type>[] kvpHit = UtilityRoleResource.GetEffectResPath(662);
        if (kvpHit != null)
        {
            retList.AddRange(kvpHit);
        }
        return retList.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillFLLM temp = new SkillFLLM(this);
        return temp;
    }

    /// <summary>
    /// StopLoop is cleared here; if it stayed true from an earlier cast, the new channel would end
    /// on its first middle-state update.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);

        // 初始化 值
        StopLoop = false;
        m_iNowEffectId = 0;

        m_bIsHit = false;
    }

    /// <summary>
    /// Writes the base data first, then these six fields in the same order that Read and TextRead
    /// use.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(this.m_iAnimation);
        cs.Write(this.m_iStartEffect);
        cs.Write(this.m_iEffectId);
        cs.Write(this.m_fBreakTime);
        cs.Write(this.m_fHitTime);
        cs.Write(this.m_fHurtValue);
    }
    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        this.m_iAnimation = cs.ReadInt32();
        this.m_iStartEffect = cs.ReadInt32();
        this.m_iEffectId = cs.ReadInt32();
        this.m_fBreakTime = cs.ReadFloat();
        this.m_fHitTime = cs.ReadFloat();
        this.m_fHurtValue = cs.ReadFloat();
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        this.m_iAnimation = Convert.ToInt32(infoList[index++]);
        this.m_iStartEffect = Convert.ToInt32(infoList[index++]);
        this.m_iEffectId = Convert.ToInt32(infoList[index++]);
        this.m_fBreakTime = Convert.ToSingle(infoList[index++]);
        this.m_fHitTime = Convert.ToSingle(infoList[index++]);
        this.m_fHurtValue = Convert.ToSingle(infoList[index++]);
    }

    public override bool Update()
    {
        if (!base.Update())
            return false;

        ModAnimation animation = m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                animation.PlayAnimation((ACTION_INDEX)(m_iAnimation));

                ++m_sUpdateStatus;
               
                break;
            // Waits for the cast animation to finish. The loop animation is the id right after it,
            // m_iAnimation + 1.
            case SKILL_STATUS_SHOOT_BEGIN:
                if (!animation.IsPlaying((ACTION_INDEX)(m_iAnimation)))
                {
                    m_iNowEffectId = EffectManager.GetInstance().AddEffectFixure(this.m_iEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                    animation.PlayAnimation((ACTION_INDEX)(m_iAnimation + 1), WrapMode.Loop);
                    m_fCreateTime = GameTime.time;
                    ++m_sUpdateStatus;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                ModColliderProperty modCollider = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                float fNow = GameTime.time - m_fCreateTime;
                // The collider starts only if the effect still exists. If the effect is gone,
                // m_bIsHit stays false and the check repeats every frame.
                if (fNow > m_fHitTime && !m_bIsHit && modCollider != null)
                {
                    EffectBase pEff = EffectManager.GetInstance().GetEffectById(m_iNowEffectId);
                    if (pEff != null)
                    {
                        pEff.ColliderProperty.SetCallBack(EffectCallBack);
                        pEff.ColliderProperty.Start();
                        m_bIsHit = true;
                    }                   
                }
                // Example: with m_fHitTime 0.8, the collider runs from just after 0.8s to 1.0s of
                // each cycle and then a new cycle begins, so pulses repeat about every second.
                if (fNow >= (m_fHitTime + 0.2f))
                {
                    EffectBase pEff = EffectManager.GetInstance().GetEffectById(m_iNowEffectId);
                    if (pEff != null)
                    {
                        pEff.ColliderProperty.Stop();
                    }
                    m_bIsHit = false;
                    m_fCreateTime = GameTime.time;
                }

                // Energy is read before this frame's reduction. The update after the one that
                // brings energy to zero still deducts once more before the channel ends;
                // m_fMpValue is scaled by deltaTime as a per-second rate.
                float temp = Player.Instance.SystemFigure.Energy;
                Player.Instance.SystemFigure.ReduceEnergyPerFram(m_fMpValue * GameTime.deltaTime);

                // Ending spawns effect 662 at the caster and deletes the channel effect. Zeroing
                // its id stops Destory from deleting it again.
                if (StopLoop || temp <= 0)
                {
                    EffectManager.GetInstance().AddEffectFixure(662, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                    EffectManager.GetInstance().Delete(m_iNowEffectId);
                    m_iNowEffectId = 0;
                    animation.PlayAnimation((ACTION_INDEX)(819));
                    ++m_sUpdateStatus;
                }

                break;
            case SKILL_STATUS_SHOOT_END:
                // The state advances on the first update after animation 819 stops playing, and
                // the following update returns false.
                if (!animation.IsPlaying((ACTION_INDEX)819))
                {
                    ++m_sUpdateStatus;
                }
               break;
            case SKILL_STATUS_END:
                return false;
        }

        return true;
    }

    /// <summary>
    /// Deletes the channel effect only while it is still alive, as when the skill is torn down
    /// mid-channel.
    /// </summary>
    public override void Destory()
    {
        if (m_iNowEffectId != 0)
        {
            EffectManager.GetInstance().Delete(m_iNowEffectId);
            m_iNowEffectId = 0;
        }
        base.Destory();
    }

    /// <summary>
    /// Damage is the negated m_fHurtValue, so 50 becomes -50, and both the hurt point and the
    /// attack point are the caster's position.
    /// </summary>
    void EffectCallBack(object arg, object arg1)
    {
        Collider collider = arg1 as Collider;
        Role role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(collider.gameObject);
        if (role != null)
        {
            if (role._roleType != m_cSourceRole._roleType) 
            {
                // Effect 313 spawns 1.2 above the hit role.
                EffectManager.GetInstance().AddEffectFixure(313, role.GetPos() + new Vector3(0.0f, 1.2f, 0.0f), Quaternion.identity);
                ModFight fight = (ModFight)role.GetModule(MODULE_TYPE.MT_FIGHT);
                FightInfo fightInfo = new FightInfo();
                fightInfo._role = m_cSourceRole;
                fightInfo._damage = m_fHurtValue * (-1.0f);
                fightInfo._fightType = (FightInfo.FightType)m_sDamageType;
                fightInfo.hurtBev = 3;
                fightInfo.hurtPoint = m_cSourceRole.GetPos();
                fightInfo.attackPoint = m_cSourceRole.GetPos();
                fightInfo.attackForce = new Vector3(0, m_fVForce, m_fHForce);
                fight.Hurt(fightInfo, ACTION_INDEX.ACTION_STRUCK);
            }
            
        }
    }
}
