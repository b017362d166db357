/*
 * Casts a timed strike at the target role: it spawns one effect at the target's position and
 * switches that effect's collider on between m_fStartTime and m_fStopTime after the spawn. Players
 * touched in that window are hurt through EffectCallBack. Update walks the status constants one
 * frame at a time. SHOOT_MIDDLE lasts a fixed 2.1 s, and m_bIsEffect tracks whether the collider
 * was started so it is stopped only once. Destory stops both the caster's collider module and the
 * effect's collider. Write, Read and TextRead share a six-field order after the base fields.
 */
using UnityUtility;
using UnityEngine;
using System;
using System.Collections.Generic;
using NS_RoleBaseFun;
public class SkillJYJT: CSkillBase
{
    #region 字段
    private const short SKILL_STATUS_NONE       = 0;
    private const short SKILL_STATUS_BEGIN       = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_END = 4;
    private const short SKILL_STATUS_END        = 5;
    private int m_iAnimation;
    private int m_iEffectId;
    private float m_fStartTime;
    private float m_fStopTime;
    private int m_iHitAni;
    private float m_fHurtValue;
    /// <summary>
    /// Id of the effect spawned in SHOOT_BEGIN, used to look up its collider in Update and Destory.
    /// It is 0 before the spawn.
    /// </summary>
    private int m_iNowEffectId;
    /// <summary>
    /// The target's position captured at spawn, so the effect stays put if the target moves.
    /// </summary>
    private Vector3 m_vecPos;
    /// <summary>
    /// True once the collider window has opened. It lets the stop branch run only after a start has
    /// happened, and only once.
    /// </summary>
    private bool m_bIsEffect;
    #endregion
    #region 方法
    public SkillJYJT()
    {
        m_sTargetType = SWITCH_TARGET_TYPE.ST_POS;
        m_sRangeType = SWITCH_RANGE_TYPE.SR_RADIUS;
        m_sStopAnimateState = (short)ACTION_INDEX.AN_SKILL;
    }

    public SkillJYJT(SkillJYJT sujt)
        : base(sujt)
    {
        m_iAnimation = sujt.m_iAnimation;
        m_iEffectId = sujt.m_iEffectId;
        m_fStartTime = sujt.m_fStartTime;
        m_fStopTime = sujt.m_fStopTime;
        m_iHitAni = sujt.m_iHitAni;
        m_fHurtValue = sujt.m_fHurtValue;
    }

    //获取技能资源路径
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> info = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            info.AddRange(base.GetRes());
        }

        KeyValuePair<string, Type>[] kvList = UtilityRoleResource.GetEffectResPath(m_iEffectId);

        if (kvList != null)
        {
            info.AddRange(kvList);
        }
        

        return info.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillJYJT skill = new SkillJYJT(this);
        return skill;
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_iNowEffectId = 0;
        m_bIsEffect = false;
    }

    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iAnimation);
       
        cs.Write(m_iEffectId);
        cs.Write(m_fStartTime);
        cs.Write(m_fStopTime);
        cs.Write(m_iHitAni);
        cs.Write(m_fHurtValue);
    }

    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_iEffectId = cs.ReadInt32();
        m_fStartTime = cs.ReadFloat();
        m_fStopTime = cs.ReadFloat();
        m_iHitAni = cs.ReadInt32();
        m_fHurtValue = cs.ReadFloat();
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_iAnimation = System.Convert.ToInt32(infoList[index++]);

        m_iEffectId = System.Convert.ToInt32(infoList[index++]);
        m_fStartTime = System.Convert.ToSingle(infoList[index++]);
        m_fStopTime = System.Convert.ToSingle(infoList[index++]); 
        m_iHitAni = System.Convert.ToInt32(infoList[index++]);
        m_fHurtValue= System.Convert.ToSingle(infoList[index++]);
    }

    //技能销毁接口
    public override void Destory()
    {
        // Stops the caster's collider and the effect's collider, so a cast cut short mid-window
        // leaves no live hit area.
        ModColliderProperty mcp = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (mcp != null)
        {
            mcp.Stop();
        }
        EffectBase effect = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
        if (effect != null)
        {
            effect.ColliderProperty.Stop();
        }

        base.Destory();
    }

    //技能更新接口
    //返回值表示：是否继续执行该技能
    public override bool Update()
    {
        if (base.Update() == false)
            return false;
        ModAnimation ma = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:


                m_sUpdateStatus++;

                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                ma.PlayAnimation((ACTION_INDEX)m_iAnimation);
                // Position and rotation are taken from the target role on this frame, and the
                // effect is fixed there.
                m_vecPos = m_cTargetRole.GetPos();
                
                m_iNowEffectId=SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId,m_vecPos,m_cTargetRole.GetTrans().rotation);
                
               
                // The collider window and the 2.1 s limit are both measured from this frame.
                m_fCreateTime = GameTime.time;
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                ModColliderProperty mcp = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                {
                    float time = GameTime.time - m_fCreateTime;
                    // With a start of 0.5 and a stop of 1.2, each frame in [0.5, 1.2) re-registers
                    // the callback and starts the collider. The first frame past 1.2 stops it, and
                    // exactly 1.2 matches neither branch. This needs the caster to have a collider
                    // module.
                    if (time >= m_fStartTime && time < m_fStopTime)
                    {
                        if (mcp != null)
                        {
                            EffectBase effect = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                            if (effect != null)
                            {
                                effect.ColliderProperty.SetCallBack(new EffectColliderProperty.ColliderCallBack(this.EffectCallBack));
                                effect.ColliderProperty.Start();
                            }
                            m_bIsEffect = true;
                        }
                    }
                    else if (time > m_fStopTime && m_bIsEffect)
                    {
                        EffectBase effect = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                        if (effect != null)
                        {
                            effect.ColliderProperty.Stop();
                        }
                        m_bIsEffect = false;
                    }


                }
                // The state ends 2.1 s after spawn whatever the window settings are. If
                // m_fStopTime is beyond 2.1, the stop branch never runs and Destory shuts the
                // collider.
                if (GameTime.time - m_fCreateTime > 2.1f)
                {

                    m_sUpdateStatus++;
                }
                // When the cast animation finishes before the 2.1 s are up, the recorded stop
                // state switches to AN_WAIT.
                if (!ma.IsPlaying((ACTION_INDEX)m_iAnimation))
                {
                    m_sStopAnimateState = (short)ACTION_INDEX.AN_WAIT;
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

    #endregion

    /// <summary>
    /// arg1 is the collider that was hit. Only RT_PLAYER roles are hurt, with the damage negated
    /// (m_fHurtValue 30 sends -30) and m_iHitAni as the hit behaviour. The attack point comes from
    /// GetRandomPosOnAngleRadius at radius 1.5 around the target role's current position, and it is
    /// computed before the role-type check.
    /// </summary>
    void EffectCallBack(System.Object arg, System.Object arg1)
    {
        Collider ithit = arg1 as Collider;
        Role temp = RoleBaseFun.GetRoleScriptFromGo(ithit.gameObject);
        Vector3 vec =RoleBaseFun.GetRandomPosOnAngleRadius(m_cTargetRole.GetPos(),1.5f,m_cTargetRole,0,0);
            if (temp != null && temp._roleType == ROLE_TYPE.RT_PLAYER)
            {
                ModFight mf = (ModFight)temp.GetModule(MODULE_TYPE.MT_FIGHT);
                FightInfo _fightInfo = new FightInfo();
                _fightInfo._role = m_cSourceRole;
                _fightInfo._damage = m_fHurtValue * -1;
                _fightInfo._fightType = (FightInfo.FightType)m_sDamageType;
                _fightInfo.hurtBev = m_iHitAni;
                _fightInfo.attackPoint = vec;
                mf.Hurt(_fightInfo, ACTION_INDEX.AN_NONE);
            }
        
    }
}
