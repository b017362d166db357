/*
 * A skill that plays an animation once on the caster and binds an effect to it. While the effect
 * runs, the effect's collider is switched on and off for each configured hit window, and any role
 * of another type it touches is hurt. Configuration comes in through Read or TextRead and goes out
 * through Write, all in the same field order. Clone copies that configuration into a new instance,
 * and Init resets the per-cast state, so Init must run before Update. Each Update call advances
 * the state machine at most one stage. The middle stage waits until three seconds after the effect
 * was spawned.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityUtility;

public class SkillFLXL : SkillPlayer
{
    /// <summary>
    /// Update moves through these stages in ascending order, with at most one step per call.
    /// </summary>
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_END = 4;
    private const short SKILL_STATUS_END = 5;

    private int m_iAnimation;
    private float m_fAnimationSpeed;

    private int m_iReadyEffectId;
    private int m_iEffectId;
    private float m_fEffBreakTime;
    private string m_strEffectPart;

    private bool m_bIsShakeCamera;
    private Vector3 m_vecSCPosition;
    private float m_fSCTime;
    private float m_fBreakTime;

    /// <summary>
    /// Start of each hit window in seconds after the effect spawns. Index i pairs with
    /// m_lstEndTime[i] and m_lstHurtValue[i], and each of the three lists holds m_iHitCount
    /// entries.
    /// </summary>
    private List<float> m_lstHitTime = new List<float>();
    
    private List<float> m_lstEndTime = new List<float>();

    private int m_iHitAnimation;     

    private int m_iHitCount;

    private List<float> m_lstHurtValue = new List<float>();

    /// <summary>
    /// Id returned by AddEffectBind for the current cast. It stays 0 until the shoot-begin stage,
    /// and both Update and Destory look the effect up by it.
    /// </summary>
    private int m_iNowEffectId = 0;
    private float m_fSCCreateTime = 0;

    /// <summary>
    /// One flag per hit window, true while that window has started the effect's collider and not
    /// yet stopped it.
    /// </summary>
    private List<bool> m_lstIsHit = new List<bool>();

    /// <summary>
    /// Drives the caster's animation for this cast and is created fresh in Init.
    /// </summary>
    private PlayRoleAnimationOnce play;
    public SkillFLXL()
    {
        m_sTargetType = 0;
        m_sRangeType = 3;
        m_sStopAnimateState = 4;
    }

    /// <summary>
    /// The lists are copied element by element for m_iHitCount entries, so the clone never shares a
    /// list with its source. The source lists must hold at least that many entries. Per-cast state
    /// (m_lstIsHit, play, m_iNowEffectId) is left for Init.
    /// </summary>
    public SkillFLXL(SkillFLXL suec) : base(suec)
    {
        m_iAnimation = suec.m_iAnimation;
        m_fAnimationSpeed = suec.m_fAnimationSpeed;
        m_iReadyEffectId = suec.m_iReadyEffectId;
        m_iEffectId = suec.m_iEffectId;
        m_fEffBreakTime = suec.m_fEffBreakTime;
        m_strEffectPart = suec.m_strEffectPart;
        m_bIsShakeCamera = suec.m_bIsShakeCamera;
        m_vecSCPosition = suec.m_vecSCPosition;
        m_fSCTime = suec.m_fSCTime;
        m_fBreakTime = suec.m_fBreakTime;
        m_iHitAnimation = suec.m_iHitAnimation;
        m_iHitCount = suec.m_iHitCount;

        m_lstEndTime.Clear();
        m_lstHitTime.Clear();
        m_lstHurtValue.Clear();

        for(int i = 0;i < m_iHitCount;++i)
        {
            m_lstHitTime.Add(suec.m_lstHitTime[i]);
            m_lstEndTime.Add(suec.m_lstEndTime[i]);
            m_lstHurtValue.Add(suec.m_lstHurtValue[i]);
        }
    }

    /// <summary>
    /// Returns the base resources plus those of m_iEffectId, skipping any lookup that returns null.
    /// </summary>
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> tempResList = new List<KeyValuePair<string, System.Type>>();

        if (base.GetRes() != null)
        {
            tempResList.AddRange(base.GetRes());
        }

        KeyValuePair<string, System.Type>[] temp = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (temp != null)
        {
            tempResList.AddRange(temp);
        }

        return tempResList.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillFLXL sueTemp = new SkillFLXL(this);
        return sueTemp;
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);

        // 设置技能效果需要的属性
        m_iNowEffectId = 0;

        m_fSCCreateTime = 0;

        // Gives every window a false flag, so Update and EffectCallBack can index m_lstIsHit for
        // each i below m_iHitCount.
        m_lstIsHit.Clear();

        for(int i = 0;i < m_iHitCount;++i)
        {
            m_lstIsHit.Add(false);
        }

        play = new PlayRoleAnimationOnce();
        play.SetActor(m_cSourceRole);
        play.AniINdex = m_iAnimation;
    }

    /// <summary>
    /// The order here must match Read. The per-window values are interleaved, so two windows are
    /// written as hit0, end0, hurt0, hit1, end1, hurt1.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);

        cs.Write(m_iAnimation);
        cs.Write(m_fAnimationSpeed);
        cs.Write(m_iReadyEffectId);
        cs.Write(m_iEffectId);
        cs.Write(m_fEffBreakTime);
        cs.Write(m_strEffectPart);
        cs.Write(m_bIsShakeCamera);
        cs.Write(m_vecSCPosition);
        cs.Write(m_fSCTime);
        cs.Write(m_fBreakTime);
        cs.Write(m_iHitAnimation);
        cs.Write(m_iHitCount);

        for (int i = 0; i < m_iHitCount; ++i)
        {
            cs.Write(m_lstHitTime[i]);
            cs.Write(m_lstEndTime[i]);
            cs.Write(m_lstHurtValue[i]);
        }
    }

    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);

        m_iAnimation = cs.ReadInt32();
        m_fAnimationSpeed = cs.ReadFloat();
        m_iReadyEffectId = cs.ReadInt32();
        m_iEffectId = cs.ReadInt32();
        m_fEffBreakTime = cs.ReadFloat();
        m_strEffectPart = cs.ReadStr();
        m_bIsShakeCamera = cs.ReadBool();
        m_vecSCPosition = cs.ReadVector3();
        m_fSCTime = cs.ReadFloat();
        m_fBreakTime = cs.ReadFloat();
        m_iHitAnimation = cs.ReadInt32();
        m_iHitCount = cs.ReadInt32();

        // The lists are cleared first, so reading again replaces the windows instead of appending
        // to them.
        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();

        for (int i = 0; i < m_iHitCount; ++i)
        {
            m_lstHitTime.Add(cs.ReadFloat());
            
            m_lstEndTime.Add(cs.ReadFloat());

            m_lstHurtValue.Add(cs.ReadFloat());
        }
    }

    /// <summary>
    /// Consumes consecutive strings from infoList starting at index and leaves index just past them
    /// for the next reader. That is 14 entries, with the vector taking three, plus three per
    /// window; two windows use 20 entries. Non-numeric text makes Convert throw a FormatException.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_fAnimationSpeed = System.Convert.ToSingle(infoList[index++]);

        m_iReadyEffectId = System.Convert.ToInt32(infoList[index++]);
        m_iEffectId = System.Convert.ToInt32(infoList[index++]);
        m_fEffBreakTime = System.Convert.ToSingle(infoList[index++]);
        m_strEffectPart = infoList[index++];

        m_bIsShakeCamera = System.Convert.ToBoolean(infoList[index++]);


        float x = System.Convert.ToSingle(infoList[index++]);
        float y = System.Convert.ToSingle(infoList[index++]);
        float z = System.Convert.ToSingle(infoList[index++]);
        m_vecSCPosition = new Vector3(x,y,z);

        m_fSCTime = System.Convert.ToSingle(infoList[index++]);
        m_fBreakTime = System.Convert.ToSingle(infoList[index++]);

        m_iHitAnimation = System.Convert.ToInt32(infoList[index++]);

        m_iHitCount = System.Convert.ToInt32(infoList[index++]);

        m_lstHitTime.Clear();

        m_lstEndTime.Clear();

        m_lstHurtValue.Clear();

        for(int i = 0; i < m_iHitCount; ++i)
        {
            m_lstHitTime.Add(System.Convert.ToSingle(infoList[index++]));
            
            m_lstEndTime.Add(System.Convert.ToSingle(infoList[index++]));

            m_lstHurtValue.Add(System.Convert.ToSingle(infoList[index++]));
        }
    }

    /// <summary>
    /// Stops both the caster's collider module and the bound effect's collider, when found, before
    /// base cleanup, in case the skill ends while a hit window is open.
    /// </summary>
    public override void Destory()
    {
        ModColliderProperty modCollider = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;

        if(modCollider != null)
        {
            modCollider.Stop();
        }
        EffectBase eb = EffectManager.GetInstance().GetEffectById(m_iNowEffectId);
        if(eb != null)
        {
            eb.ColliderProperty.Stop();
        }

        base.Destory();
    }

    public override bool Update()
    {
        if( !base.Update() )
        {
            return false;
        }

        // Once the animation has finished, the base flag m_bCanChangeState is set.
        if (!play.Update())
        {
            m_bCanChangeState = true;
        }

        // Fires when the remaining animation time is at most backTime. For example, length 2.0,
        // current 1.7 and backTime 0.3 gives 0.3 <= 0.3, so IsOutControl is set.
        if (play.GetLength() - play.GetCurrentTime() <= backTime)
        {
            IsOutControl = true;
        }

        switch( m_sUpdateStatus )
        {
            case SKILL_STATUS_BEGIN:
            {
                m_sUpdateStatus ++;
                break;
            }
            case SKILL_STATUS_SHOOT_BEGIN:
            {
                if(null != m_cTargetRole)
                {
                    // The target point uses the caster's own height, so the caster turns only
                    // horizontally.
                    m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x,m_cSourceRole.GetPos().y,m_cTargetRole.GetPos().z));
                }


                Transform sourceTransform = m_cSourceRole.GetTrans();


                m_iNowEffectId = EffectManager.GetInstance().AddEffectBind(m_iEffectId,sourceTransform.gameObject);

                // Both timers start when the effect spawns, so the hit windows and the camera
                // shake are measured from that moment.
                m_fCreateTime = GameTime.time;

                m_fSCCreateTime = GameTime.time;

                m_sUpdateStatus ++;
                break;
            }
            case SKILL_STATUS_SHOOT_MIDDLE:
            {
                // A window whose span covers the elapsed time restarts the collider every frame
                // and marks its flag. After the end, a marked window stops the collider once and
                // clears the flag. For a window of 0.5 to 1.0, it starts at 0.7 and stops at 1.2.
                // At exactly 1.0 neither branch acts, because the stop test is strictly greater.
                for (int i = 0; i < m_iHitCount; ++i )
                {
                    // The caster's collider module is only checked for presence; the collider
                    // actually started belongs to the effect.
                    ModColliderProperty modCollider = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
            
                    float currentTime = GameTime.time - m_fCreateTime;

                    if( currentTime >= m_lstHitTime[i] && currentTime < m_lstEndTime[i] )
                    {
                        if(null != modCollider)
                        {
                            EffectBase eb = EffectManager.GetInstance().GetEffectById(m_iNowEffectId);

                            if(eb != null)
                            {
                                eb.ColliderProperty.SetCallBack(EffectCallBack);

                                eb.ColliderProperty.Start(null,0);
                                m_lstIsHit[i] = true;
                            }
                        }
                    }
                    else 
                    {
                        if(GameTime.time - m_fCreateTime > m_lstEndTime[i] && m_lstIsHit[i])
                        {
                            EffectBase eb = EffectManager.GetInstance().GetEffectById(m_iNowEffectId);
                            if(eb != null)
                            {
                                eb.ColliderProperty.Stop();
                            }
                        
                            m_lstIsHit[i] = false;
                        }
                    }
                }

                // The shake fires at most once per cast because the flag is cleared. Each cast
                // runs on its own copy of the skill, so later casts still shake.
                if(GameTime.time - m_fSCCreateTime > m_fBreakTime && m_bIsShakeCamera)
                {
                    m_bIsShakeCamera = false;
                    
                    Player.Instance.m_cModCamera.ShakeCameraPosition(m_vecSCPosition,m_fSCTime);
                }

                // The middle stage lasts a fixed three seconds from the effect's spawn, whatever
                // the windows say.
                if (GameTime.time - m_fCreateTime > 3)
                {
                    m_sUpdateStatus++;
                }
                break;
            }
            case SKILL_STATUS_SHOOT_END:
            {
                m_sUpdateStatus ++;
                break;
            }
            case SKILL_STATUS_END:
            {
                // Returning false reports that the skill has finished.
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Called by the effect's collider, with the touched Collider as the second argument. Only a
    /// role whose _roleType differs from the caster's is hurt. The target gets the fixed effect 312
    /// and a FightInfo carrying the caster, the damage type and the caster's position as attack
    /// point, and is hurt with the faint action.
    /// </summary>
    private void EffectCallBack(System.Object arg,System.Object arg1)
    {
        Collider collider = arg1 as Collider;

        Role target = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(collider.gameObject);

        if (target != null && target._roleType != m_cSourceRole._roleType)
        {
            // The effect is placed 1.2 units above the target's position, with no rotation.
            EffectManager.GetInstance().AddEffectFixure(312, target.GetPos() + new Vector3(0, 1.2f, 0), Quaternion.identity);

            ModFight cTargetFight = (ModFight)target.GetModule(MODULE_TYPE.MT_FIGHT);
            FightInfo fi = new FightInfo();
            fi._role = m_cSourceRole;
            // The latest window with its collider started deals its hurt value, negated into a
            // damage amount. For example, a hurt value of 50 becomes -50.
            int hitIndex = 0;
            // When no flag is set, hitIndex stays 0 and the first window's hurt value is used.
            for (int i = 0; i < m_lstIsHit.Count; ++i)
            {
                if (m_lstIsHit[i])
                {
                    hitIndex = i;
                }
            }
            fi._damage = m_lstHurtValue[hitIndex] * -1.0f;
            fi._fightType = (FightInfo.FightType)m_sDamageType;
                
            fi.attackPoint = m_cSourceRole.GetPos();
            fi.hurtBev = 3;
            fi.hurtEffectInfo = new FightInfo.HurtEffectInfo(FightInfo.HURT_EFFECT_TYPE.POSITION, 312);
            cTargetFight.Hurt(fi, ACTION_INDEX.ROLEAC_FAINT);
        }
    }
}
