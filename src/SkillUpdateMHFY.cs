/*
 * Runs a ground-targeted skill that plays a looping animation, marks a spot picked around the
 * caster, then after fixed delays spawns a second effect and then a moving effect at that spot.
 * The moving effect heads toward the target role when one is set. It applies slot 0's value
 * roughly once per second until m_fCTime runs out or the caster dies, and is then deleted.
 * m_fCreateTime is reset at each staged step, so each delay counts from the step before it. Two
 * collision handlers can swap the moving effect for one that follows the target and affects only
 * players.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityUtility;
using System;

public class SkillUpdateMHFY : CSkillBase
{
    private const short SKILL_VALUE_COUNT = 1;

    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    /// <summary>
    /// These extra steps sit between SHOOT_MIDDLE and SHOOT_END; Update and EffCollisionEnter both
    /// advance by incrementing, so the values must stay consecutive.
    /// </summary>
    private const short SKILL_STATUS_SHOOT_MIDDLE_MIDDLE = 4;
    private const short SKILL_STATUS_SHOOT_MIDDLE_END = 5;
    private const short SKILL_STATUS_SHOOT_END = 6;
    private const short SKILL_STATUS_END = 7;


    private int m_iAnimation;
    private int m_iReadyEffect;
    private float m_fBreakTime;//单位：秒..
    private int m_iCSEffectId;
    private int m_iFengEffectId;
    private float m_fHitValue;
    private float m_fSpeed;
    private float m_fCTime;


	/// <summary>
	/// Id of the current moving effect; it is used to find the effect's object in ActorManager,
	/// move it, and delete it in SHOOT_END.
	/// </summary>
	int m_iNowEffectId;
    /// <summary>
    /// Time of the last damage tick, kept separate from m_fCreateTime, which bounds the whole
    /// moving phase.
    /// </summary>
    private float m_fHitStartTime;
    /// <summary>
    /// Spot chosen in BEGIN where all three staged effects appear; Clone does not copy it.
    /// </summary>
    private Vector3 m_vecShootTarget;


    public SkillUpdateMHFY()
    {
        m_sTargetType = CSkillBase.TARGET_TYPE_TARGET_POS;
        m_sRangeType = CSkillBase.RANGE_TYPE_SINGLE;
        m_sStopAnimateState = CSkillBase.SKILL_STOP_ANIMATE_STATUS_SHOOT_END;

    }

    public SkillUpdateMHFY(SkillUpdateMHFY sufy)
        : base(sufy)
    {
        m_iAnimation = sufy.m_iAnimation;
        m_iReadyEffect = sufy.m_iReadyEffect;
        m_fBreakTime = sufy.m_fBreakTime;

        m_iCSEffectId = sufy.m_iCSEffectId;
        m_iFengEffectId = sufy.m_iFengEffectId;
        m_fHitValue = sufy.m_fHitValue;
        m_fSpeed = sufy.m_fSpeed;
        m_fCTime = sufy.m_fCTime;
    }

    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> list = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            list.AddRange(base.GetRes());
        }
        KeyValuePair<string, System.Type>[] resArray = UtilityRoleResource.GetEffectResPath(m_iReadyEffect);
        if (resArray != null)
        {
            list.AddRange(resArray);
        }
        KeyValuePair<string, System.Type>[] resArray2 = UtilityRoleResource.GetEffectResPath(m_iCSEffectId);
        if (resArray2 != null)
        {
            list.AddRange(resArray2);
        }
        KeyValuePair<string, System.Type>[] resArray3 = UtilityRoleResource.GetEffectResPath(m_iFengEffectId);
        if (resArray3 != null)
        {
            list.AddRange(resArray3);
        }
        return list.ToArray();
    }

    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);

        for (int iCount = 0; iCount < SKILL_VALUE_COUNT; ++iCount)
        {
            cs.Write(m_lstValueScope[iCount]);
            // When Read parsed no value list, an empty string is written in its place so each
            // scope still has a value string after it.
            string strValue = iCount < m_lstValue.Count ? UnityUtility.UtilityFunction.AnalyticalIntValue(m_lstValue[iCount]) : string.Empty;
            cs.Write(strValue);
        }

        cs.Write(m_iAnimation);
        cs.Write(m_iReadyEffect);
        cs.Write(m_fBreakTime);
        cs.Write(m_iCSEffectId);
        cs.Write(m_iFengEffectId);
        cs.Write(m_fHitValue);
        cs.Write(m_fSpeed);
        cs.Write(m_fCTime);
    }

    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);

        // The lists are cleared first so reading into a reused object does not append to old
        // values.
        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int iCount = 0; iCount < SKILL_VALUE_COUNT; ++iCount)
        {
            m_lstValueScope.Add(cs.ReadFloat());
            string strValue = cs.ReadStr();
            List<List<int>> lstValue = UnityUtility.UtilityFunction.AnalyticalStringValue(strValue);
            if (lstValue.Count > 0)
            {
                m_lstValue.Add(lstValue);
            }
        }

        m_iAnimation = cs.ReadInt32();
        m_iReadyEffect = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_iCSEffectId = cs.ReadInt32();
        m_iFengEffectId = cs.ReadInt32();
        m_fHitValue = cs.ReadFloat();
        m_fSpeed = cs.ReadFloat();
        m_fCTime = cs.ReadFloat();
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int iCount = 0; iCount < SKILL_VALUE_COUNT; ++iCount)
        {
            m_lstValueScope.Add(System.Convert.ToSingle(infoList[index++]));
            string strValue = infoList[index++];
            List<List<int>> lstValue = UnityUtility.UtilityFunction.AnalyticalStringValue(strValue);
            if (lstValue.Count > 0)
            {
                m_lstValue.Add(lstValue);
            }
        }

        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_iReadyEffect = System.Convert.ToInt32(infoList[index++]);
        m_fBreakTime = System.Convert.ToSingle(infoList[index++]);

        m_iCSEffectId = System.Convert.ToInt32(infoList[index++]);
        m_iFengEffectId = System.Convert.ToInt32(infoList[index++]);
        m_fHitValue = System.Convert.ToSingle(infoList[index++]);
        m_fSpeed = System.Convert.ToSingle(infoList[index++]);
        m_fCTime = System.Convert.ToSingle(infoList[index++]);
    }

    #region Action
    public override CSkillBase Clone()
    {
        SkillUpdateMHFY sufy = new SkillUpdateMHFY(this);
        return sufy;
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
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
            // Timeline example: BEGIN spawns the marker at time t, the second effect follows just
            // after t+2.1, the moving effect about a second later, and it then runs for m_fCTime
            // more seconds.
            case SKILL_STATUS_BEGIN:
                {
                  
                    // Passes the caster's position with 8.0 as the radius; the result fixes where
                    // each staged effect is spawned.
                    m_vecShootTarget = NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), 8.0f, m_cSourceRole);

                    ModAnimation modAnimatin = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
                    modAnimatin.PlayAnimation((ACTION_INDEX)m_iAnimation, WrapMode.Loop);//loop..
                    SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iReadyEffect, m_vecShootTarget, m_cSourceRole.GetTrans().rotation);
                    // Resets the create time so the 2.1 s wait in SHOOT_BEGIN counts from this
                    // frame.
                    m_fCreateTime = GameTime.time;
                    ++m_sUpdateStatus;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                if (GameTime.time - m_fCreateTime > 2.1f)
                {
                    SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iCSEffectId, m_vecShootTarget, m_cSourceRole.GetTrans().rotation);
                    m_fCreateTime = GameTime.time;
                    ++m_sUpdateStatus;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                if (GameTime.time - m_fCreateTime > 1.0f)
                {
                    m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iFengEffectId, m_vecShootTarget, m_cSourceRole.GetTrans().rotation);
                    // Both timers start here: m_fHitStartTime paces the damage ticks and
                    // m_fCreateTime bounds the moving phase.
                    m_fHitStartTime = GameTime.time;
                    m_fCreateTime = GameTime.time;
                    ++m_sUpdateStatus;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE_MIDDLE:
                {
                    //移动过程中....
                    float move = m_fSpeed * GameTime.deltaTime;                    
                    GameObject go = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId);
                    // The vortex turns toward the target role only while one is set.
                    if (m_cTargetRole != null)
                    {
                        go.transform.LookAt(m_cTargetRole.GetTrans());
                    }
                    // Translate uses the object's local axes, so the effect moves along whatever
                    // direction LookAt just set, or along its previous facing when there is no
                    // target.
                    go.transform.Translate(Vector3.forward * move);

					//旋转技能人...
					if( m_cTargetRole != null )
					{
						// The caster turns toward the target while keeping its own height, so it
						// rotates only around the vertical axis.
						m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x,m_cSourceRole.GetPos().y,m_cTargetRole.GetPos().z));                        
					}
                    // Damage is applied at the effect's current position about once per second;
                    // m_vecTargetPos is updated first so the calculation sees that position.
                    if (GameTime.time - m_fHitStartTime >= 1.0f)
				    {
						m_vecTargetPos = go.transform.position;
						m_fHitStartTime = GameTime.time;
						CalculationValue(0, m_cSourceRole, m_cTargetRole, m_vecTargetPos);
					}
                    // Example: with m_fCTime 5 the phase ends on the first frame past 5 s, after
                    // about five ticks; a dead caster ends it at once.
                    if (GameTime.time - m_fCreateTime > m_fCTime ||
                        m_cSourceRole.IsDead())
                    {
                        ++m_sUpdateStatus;
                    }
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE_END:
                ++m_sUpdateStatus;
                break;
            case SKILL_STATUS_SHOOT_END:
                // The moving effect is removed here whichever condition ended the moving phase.
                SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);
                ++m_sUpdateStatus;
                break;
            case SKILL_STATUS_END:
                return false;
        }

        return true;
    }

    /// <summary>
    /// Replaces the hit effect with one that follows the target's object at m_fSpeed from the first
    /// contact point and sends its hits to FEffCollisionEnter; m_cTargetRole must be set.
    /// </summary>
    private void EffCollisionEnter(int id, GameObject go, ContactPoint[] contactPoints)
    {
        SingletonMono<EffectManager>.GetInstance().Delete(id);
        m_iNowEffectId =  SingletonMono<EffectManager>.GetInstance().AddEffectFllow(m_iFengEffectId, contactPoints[0].point, Quaternion.identity, m_cTargetRole.GetTrans().gameObject, m_fSpeed);
        EffectFllow radial = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId).GetComponent<EffectFllow>();
        radial.SetCallBackFun(FEffCollisionEnter);

        Collider nowEffc = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponent<Collider>();
        List<Role> allRoles = SceneManager.RoleMan.GetAllyRole(m_cSourceRole);
        Physics.IgnoreCollision(nowEffc, m_cSourceRole.GetTrans().GetComponent<Collider>());
        foreach (Role r in allRoles)
        {
            Collider c = r.GetTrans().GetComponent<Collider>();
            Physics.IgnoreCollision(nowEffc, c);
        }
        // Besides the caster and allies, the follower also ignores the active terrain's collider.
        Physics.IgnoreCollision(nowEffc, Terrain.activeTerrain.GetComponent<Collider>());
        // Resets the duration timer and advances the state from wherever this handler finds it.
        m_fCreateTime = GameTime.time;
        ++m_sUpdateStatus;
    }

    /// <summary>
    /// Only player roles are affected: the effect is deleted on the first player hit and slot 0's
    /// value is applied at the contact point; other roles and non-role objects leave it running.
    /// </summary>
    private void FEffCollisionEnter(int id, GameObject go, ContactPoint[] contactPoints)
    {
        Role role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(go);
        if (role != null)
        {
            if (role._roleType == ROLE_TYPE.RT_PLAYER)
            {
                SingletonMono<EffectManager>.GetInstance().Delete(id);
                CalculationValue(0, m_cSourceRole, role, contactPoints[0].point);
            }
        }
      
    }

    public override void Destory()
    {
        base.Destory();
    }
	#endregion
		
}
