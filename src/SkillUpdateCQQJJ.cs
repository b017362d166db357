/*
 * Runs an ice-armor attack. The caster first swaps buff 116 for 156 and faces the target, then
 * plays m_iAnimation and places effect m_iEffect at its own position. It then plays
 * AN_SKILL_TREAD_START and AN_SKILL_TREAD_END, each once the previous action stops. While
 * tread-end plays, the effect's collider property runs between m_fHitTime and m_fEndTime after
 * that action begins, and EffectCallBack damages each player it touches and adds buff m_iBuffId.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;
using NS_RoleBaseFun;

//禁神冰甲轮盘技-极绘熊1.2.2
public class SkillUpdateCQQJJ : CSkillBase
{
    const short SKILL_VALUE_COUNT = 1;

    /// <summary>
    /// Stage values for m_sUpdateStatus; Update moves through them by incrementing, so they must
    /// stay consecutive in this order.
    /// </summary>
    const short SKILL_STATUS_NONE = 0;
    const short SKILL_STATUS_BEGIN = 1;
    const short SKILL_STATUS_SHOOT_BEGIN = 2;
    const short SKILL_STATUS_SHOOT_ONE = 3;
    const short SKILL_STATUS_SHOOT_TWO = 4;
    const short SKILL_STATUS_SHOOT_MIDDLE = 5;
    const short SKILL_STATUS_SHOOT_END = 6;
    const short SKILL_STATUS_END = 7;

    //for config
    int m_iAnimation = 0;
	int m_iEffect;//原地冰甲
	/// <summary>
	/// The hit window is measured from the start of the tread-end action; the damage is negated
	/// before Hurt.
	/// </summary>
	float m_fHitTime;//打击时间
	float m_fEndTime;//打击结束时间
	float m_fHitValue;//打击伤害
	int m_iBuffId;//命中后附加debuff
    /// <summary>
    /// Id of the effect placed in the shoot-begin stage; Init resets it and the copy constructor
    /// leaves it out.
    /// </summary>
    int m_iNowEffectId = 0;
    
    public SkillUpdateCQQJJ()
    {
        m_sTargetType = (short)SKILL_TARGET_TYPE.STT_ENEMY;
        m_sRangeType = (short)SKILL_RANGE_TYPE.SRT_ROLE_3;
        m_sStopAnimateState = (short)SKILL_STOP_ANIMATE_STATE.SSAS_014;
    }

    public SkillUpdateCQQJJ(SkillUpdateCQQJJ sucjj) : base(sucjj)
    {
        m_iAnimation = sucjj.m_iAnimation;
        m_iEffect = sucjj.m_iEffect;
        m_fHitTime = sucjj.m_fHitTime;
        m_fEndTime = sucjj.m_fEndTime;
        m_fHitValue = sucjj.m_fHitValue;
        m_iBuffId = sucjj.m_iBuffId;
    }

    /// <summary>
    /// Preloads base resources and effect m_iEffect; a null lookup adds nothing.
    /// </summary>
    override public KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> reslist = new List<KeyValuePair<string, System.Type>>();
        if (base.GetRes() != null)
        {
            reslist.AddRange(base.GetRes());
        }

        KeyValuePair<string, System.Type>[] destoryList = UtilityRoleResource.GetEffectResPath(m_iEffect);
        if (destoryList != null)
        {
            reslist.AddRange(destoryList);
        }
        return reslist.ToArray();
    }

    /// <summary>
    /// Field order must match Read and TextRead.
    /// </summary>
    override public void Write(CSerializer cs)
    {
        base.Write(cs);

        cs.Write(m_iAnimation);
        cs.Write(m_iEffect);
        cs.Write(m_fHitTime);
        cs.Write(m_fEndTime);
        cs.Write(m_fHitValue);
        cs.Write(m_iBuffId);
    }

    override public void Read(CSerializer cs)
    {
        base.Read(cs);

        m_iAnimation = cs.ReadInt32();
        m_iEffect = cs.ReadInt32();
        m_fHitTime = cs.ReadFloat();
        m_fEndTime = cs.ReadFloat();
        m_fHitValue = cs.ReadFloat();
        m_iBuffId = cs.ReadInt32();
    }

    /// <summary>
    /// Reads six strings in Write's order and leaves index just past them.
    /// </summary>
    override public void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_iEffect = Convert.ToInt32(infoList[index++]);
        m_fHitTime = Convert.ToSingle(infoList[index++]);
        m_fEndTime = Convert.ToSingle(infoList[index++]);
        m_fHitValue = Convert.ToSingle(infoList[index++]);
        m_iBuffId = Convert.ToInt32(infoList[index++]);
    }

    override public CSkillBase Clone()
    {
        SkillUpdateCQQJJ sujw = new SkillUpdateCQQJJ(this);
        return sujw;
    }

    override public void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_iNowEffectId = 0;
    }

    override public bool Update()
    {
        bool bResult = base.Update();
        if (!bResult)                   return false;

        ModAnimation mod = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);

        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                //切换技能产生的buff+被动触发
                ModBuffProperty mbpa = m_cSourceRole.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty;
                // The caster must have a buff module; if it holds buff 116, that buff is replaced
                // by 156.
                if (mbpa.ContainBuff(116))
                {
                    mbpa.DelBuff(116);
                    mbpa.AddBuff(156);
                }

                Role target = m_cTargetRole;
                if (target != null)
                {
                    Vector3 vec3 = target.GetPos();
                    // The target position is flattened to the caster's height, so the turn is
                    // horizontal only.
                    vec3.y = m_cSourceRole.GetPos().y;
                    m_cSourceRole.GetTrans().LookAt(vec3);
                }
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:

                if (m_cTargetRole != null)
                {
                    m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                }

                //播放角色的animation
                if (m_cSourceRole != null)
                {
                    // The stage advances only when the source role is set; the effect is placed at
                    // the caster's position and facing.
                    mod.PlayAnimation((ACTION_INDEX)m_iAnimation);

                    m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffect, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);

                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_ONE:

                if (m_cTargetRole != null)
                {
                    m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                }

                // Waits for AN_SKILL_ICE_CIRCLE to stop before starting the tread-start action.
                if (!mod.IsPlaying(ACTION_INDEX.AN_SKILL_ICE_CIRCLE))
                {
                    mod.PlayAnimation(ACTION_INDEX.AN_SKILL_TREAD_START);
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_TWO:

                if (m_cTargetRole != null)
                {
                    m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                }

                if (!mod.IsPlaying(ACTION_INDEX.AN_SKILL_TREAD_START))
                {
                    mod.PlayAnimation(ACTION_INDEX.AN_SKILL_TREAD_END);
                    // The hit-window clock starts when tread-end begins.
                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:


                ModColliderProperty mod1 = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;

                float ntime = GameTime.time - m_fCreateTime;

                // Example: with hit time 0.2 and end time 0.6, ntime 0.4 starts the collider
                // property and the break leaves the switch, so the stage cannot end during the
                // window; ntime 0.8 stops it, after which the animation check may advance.
                if (ntime >= m_fHitTime && ntime < m_fEndTime)
                {
                    // Without a collider module the window starts nothing and falls through to the
                    // animation check.
                    if (mod1 != null)
                    {
                        EffectBase effBase = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                        if (effBase != null)
                        {
                            // The callback is set and Start is called again on every frame inside
                            // the window.
                            effBase.ColliderProperty.SetCallBack(EffectCallBack);
                            effBase.ColliderProperty.Start(null, 0);
                        }
                        break;
                    }
                }
                else if (ntime > m_fEndTime)
                {
                    EffectBase effBase1 = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                    if (effBase1 != null)
                    {
                        effBase1.ColliderProperty.Stop();
                    }
                }
                
                // Leaves this stage once tread-end stops playing.
                if (!mod.IsPlaying(ACTION_INDEX.AN_SKILL_TREAD_END))
                {
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_END:
                return false;
        }

        return true;
    }

    void EffectCallBack(object arg, object arg1)
    {
        // arg1 is the touched collider. Only roles of type RT_PLAYER are hurt, using the skill's
        // damage type, SkillHitID and hit reaction AN_GET_HIT_1, and they then get buff m_iBuffId.
        Collider col = arg1 as Collider;
        Role role = RoleBaseFun.GetRoleScriptFromGo(col.gameObject);
        if (role == null) return;

        if (role._roleType == ROLE_TYPE.RT_PLAYER)
        {
            ModFight mf = role.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;
            FightInfo fi = new FightInfo();
            fi._role = m_cSourceRole;
            fi._damage = m_fHitValue*-1;
            fi._fightType = (FightInfo.FightType)this.m_sDamageType;
            fi.hurtBev = SkillHitID;
            mf.Hurt(fi, ACTION_INDEX.AN_GET_HIT_1);

            ModBuffProperty mbp = role.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty;
            mbp.AddBuff(m_iBuffId);
        }
    }

    override public void Destory()
    {
        // Stops the effect's collider property if the effect still exists, then runs the base
        // cleanup.
        EffectBase effBase = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
        if (effBase != null)
        {
            effBase.ColliderProperty.Stop();
        }
        base.Destory();
    }
}
