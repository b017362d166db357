/*
 * Drives a timed projectile skill as a state machine: Update advances m_sUpdateStatus one phase
 * per call, turning the caster toward the target, playing the cast animation, showing a ready
 * effect and then firing a ray effect. Timing in the middle phase is measured from m_fCreateTime,
 * which is stamped when the animation starts. The two flags and m_iNowEffectId hold per-cast state
 * and are reset by Init. When the ray hits something, EffCollisionEnter is called back; it spawns
 * the boom effect, applies value 0 and adds the buff. Write, Read and TextRead must keep the same
 * field order.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using UnityUtility;
using NS_RoleBaseFun;

public class SkillUpdateYYJG : CSkillBase
{
    /// <summary>
    /// Number of value-scope and value pairs stored; Write, Read and TextRead each loop this many
    /// times, so all three stay in step.
    /// </summary>
    private const short SKILL_VALUE_COUNT = 1;
    /// <summary>
    /// Update moves to the next phase with m_sUpdateStatus++, so these numbers must stay
    /// consecutive and in phase order.
    /// </summary>
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_END = 4;
    private const short SKILL_STATUS_END = 5;

    private int m_iAnimation;
    private float m_fAnimationSpeed;
    private string m_strReadyEffectPart;
    private int m_iReadyEffect;
    private float m_fOffsetTime;
    private Vector3 m_vecOffsetPos;
    private float m_fBreakTime;
    private string m_strShootEffectPart;
    private int m_iShootEffect;
    private int m_iBoomEffect;
    private float m_fSpeed;
    private int m_iBuffId;

    /// <summary>
    /// Keeps the ready effect from spawning more than once per cast while elapsed time stays past
    /// m_fOffsetTime.
    /// </summary>
    private bool m_bIsOffsetTime;
    /// <summary>
    /// Keeps the shot from firing more than once per cast; the middle phase also waits for it
    /// before advancing.
    /// </summary>
    private bool m_bIsBreak;
    /// <summary>
    /// Holds the ready effect's id until the shot, then the ray effect's id.
    /// </summary>
    private int m_iNowEffectId;
    /// <summary>
    /// Aim point fixed in the begin phase, so a target that moves afterwards does not change the
    /// shot direction.
    /// </summary>
    private Vector3 m_vecShootTarget;
    
    
    public SkillUpdateYYJG ()
    {
        m_sTargetType = (short)SKILL_TARGET_TYPE.ST_OTHERROLE;
        m_sRangeType = (short)SKILL_RANGE_TYPE.SRT_AREA;
        m_sStopAnimateState = (short)ACTION_INDEX.AC_STAND;
    }

    /// <summary>
    /// Copies configuration only; the runtime fields keep their defaults until Init resets them for
    /// a cast.
    /// </summary>
    public SkillUpdateYYJG (SkillUpdateYYJG sujg)
        :base(sujg)
    {
        m_iAnimation = sujg.m_iAnimation;
        m_fAnimationSpeed = sujg.m_fAnimationSpeed;
        m_strReadyEffectPart = sujg.m_strReadyEffectPart;
        m_fOffsetTime = sujg.m_fOffsetTime;
        m_iReadyEffect = sujg.m_iReadyEffect;
        m_fBreakTime = sujg.m_fBreakTime;
        m_strShootEffectPart = sujg.m_strShootEffectPart;
        m_vecOffsetPos = sujg.m_vecOffsetPos;
        m_iShootEffect = sujg.m_iShootEffect;
        m_iBoomEffect = sujg.m_iBoomEffect;
        m_fSpeed = sujg.m_fSpeed;
        m_iBuffId = sujg.m_iBuffId;
    }

    /// <summary>
    /// Gathers the base resources plus those of the ready, shoot and boom effects, skipping any
    /// lookup that returns null.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes ()
    {
        List<KeyValuePair<string, Type>> res = new List<KeyValuePair<string, Type>>();

        if (base.GetRes() != null)
        {
            res.AddRange(base.GetRes());
        }
        
        KeyValuePair<string, Type>[] readyEffectRes = UtilityRoleResource.GetEffectResPath(m_iReadyEffect);
        if (readyEffectRes != null)
        {
            res.AddRange(readyEffectRes);
        }
        
        KeyValuePair<string, Type>[] shootEffectRes = UtilityRoleResource.GetEffectResPath(m_iShootEffect);
        if (shootEffectRes != null)
        {
            res.AddRange(shootEffectRes);
        }

        KeyValuePair<string, Type>[] boomEffectRes = UtilityRoleResource.GetEffectResPath(m_iBoomEffect);
        if (boomEffectRes != null)
        {
            res.AddRange(boomEffectRes);
        }

        return res.ToArray();
    }

    /// <summary>
    /// Field order here is the binary layout that Read expects, so any change must be made in both
    /// methods.
    /// </summary>
    public override void Write (CSerializer cs)
    {
        base.Write(cs);

        for (int a = 0; a < SKILL_VALUE_COUNT; a++)
        {
            cs.Write(m_lstValueScope[a]);

            // The value lists are stored as text and parsed back with AnalyticalStringValue in
            // Read.
            string str = UtilityFunction.AnalyticalIntValue(m_lstValue[a]);
            cs.Write(str);
        }

        cs.Write(m_iAnimation);
        cs.Write(m_fAnimationSpeed);
        cs.Write(m_strReadyEffectPart);
        cs.Write(m_fOffsetTime);
        cs.Write(m_vecOffsetPos);
        cs.Write(m_iReadyEffect);
        cs.Write(m_fBreakTime);
        cs.Write(m_strShootEffectPart);
        cs.Write(m_iShootEffect);
        cs.Write(m_iBoomEffect);
        cs.Write(m_fSpeed);
        cs.Write(m_iBuffId);
    }

    /// <summary>
    /// Clears the value lists first, so reading the same instance twice does not pile up entries.
    /// </summary>
    public override void Read (CSerializer cs)
    {
        base.Read(cs);

        m_lstValue.Clear();
        m_lstValueScope.Clear();

        for (int a = 0; a < SKILL_VALUE_COUNT; a++)
        {
            m_lstValueScope.Add(cs.ReadFloat());

            string str = cs.ReadStr();
            List<List<int>> lstBuffer = UtilityFunction.AnalyticalStringValue(str);
            // An empty parse adds nothing, so m_lstValue can end up shorter than m_lstValueScope.
            if (lstBuffer.Count > 0)
            {
                m_lstValue.Add(lstBuffer);
            }
        }

        m_iAnimation = cs.ReadInt32();
        m_fAnimationSpeed = cs.ReadFloat();
        m_strReadyEffectPart = cs.ReadStr();
        m_fOffsetTime = cs.ReadFloat();
        m_vecOffsetPos = cs.ReadVector3();
        m_iReadyEffect = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_strShootEffectPart = cs.ReadStr();
        m_iShootEffect = cs.ReadInt32();
        m_iBoomEffect = cs.ReadInt32();
        m_fSpeed = cs.ReadFloat();
        m_iBuffId = cs.ReadInt32();
    }

    /// <summary>
    /// After the base tokens, this reads 16 more: 2 for the value pair, then 14 for the settings,
    /// with the offset vector taking three tokens for x, y and z.
    /// </summary>
    public override void TextRead (List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_lstValue.Clear();
        m_lstValueScope.Clear();

        for (int a = 0; a < SKILL_VALUE_COUNT; a++)
        {
            m_lstValueScope.Add(Convert.ToSingle(infoList[index++]));

            string str = infoList[index++];
            List<List<int>> lstBuffer = UtilityFunction.AnalyticalStringValue(str);
            if (lstBuffer.Count > 0)
            {
                m_lstValue.Add(lstBuffer);
            }
        }
        
        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_fAnimationSpeed = Convert.ToSingle(infoList[index++]);
        m_strReadyEffectPart = infoList[index++];
        m_fOffsetTime = Convert.ToSingle(infoList[index++]);
        float x = Convert.ToSingle(infoList[index++]);        
        float y = Convert.ToSingle(infoList[index++]);        
        float z = Convert.ToSingle(infoList[index++]);
        m_vecOffsetPos = new Vector3(x, y, z);       
        m_iReadyEffect = Convert.ToInt32(infoList[index++]);
        m_fBreakTime = Convert.ToSingle(infoList[index++]);
        m_strShootEffectPart = infoList[index++];
        m_iShootEffect = Convert.ToInt32(infoList[index++]);
        m_iBoomEffect = Convert.ToInt32(infoList[index++]);
        m_fSpeed = Convert.ToSingle(infoList[index++]);
        m_iBuffId = Convert.ToInt32(infoList[index++]);
    }

    public override CSkillBase Clone ()
    {
        CSkillBase clone = new SkillUpdateYYJG(this);
        return clone;
    }

    /// <summary>
    /// Clears per-cast state so a reused instance fires again.
    /// </summary>
    public override void Init (Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);

        m_bIsBreak = false;
        m_bIsOffsetTime = false;
        m_iNowEffectId = 0;
    }

    /// <summary>
    /// Returns true while the skill should keep running and false once it has finished or the base
    /// update stops it.
    /// </summary>
    public override bool Update ()
    {
        if (!base.Update())
        {
            return false;
        }

        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {
                    Role targetRole = m_cTargetRole;
                    if (targetRole != null)
                    {
                        Vector3 targetPos = targetRole.GetPos();
                        // Using the caster's own height keeps LookAt level, so the caster turns
                        // without tilting.
                        targetPos.y = m_cSourceRole.GetPos().y;
                        m_cSourceRole.GetTrans().LookAt(targetPos);

                        // Aims half a unit above the target's position instead of at its feet.
                        m_vecShootTarget = targetRole.GetPos() + Vector3.up * 0.5f;
                    }
                    else
                    {
                        // With no target, the shot later uses the caster's facing instead of this
                        // point.
                        m_vecShootTarget = Vector3.zero;
                    }
                    
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    if (m_cSourceRole != null)
                    {
                        ModAnimation modAnimation = m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
                        modAnimation.PlayAnimation((ACTION_INDEX)m_iAnimation, m_fAnimationSpeed);
                    }
                    // Starts the clock for m_fOffsetTime and m_fBreakTime from the moment the
                    // animation begins.
                    m_fCreateTime = GameTime.time;
                    
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    ModAnimation modAnimation = m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
                    float elapse = GameTime.time - m_fCreateTime;

                    // For example, with offset 0.2 and break 0.6, the ready effect appears on the
                    // first frame at or past 0.2 s and is replaced on the first frame past 0.6 s.
                    if (elapse >= m_fOffsetTime && !m_bIsOffsetTime)
                    {
                        m_bIsOffsetTime = true;

                        CEffectData readyEffectData = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iReadyEffect);
                        // A bind-type effect is parented to the named bone and then moved by
                        // m_vecOffsetPos in its local space. Any other type is placed once at the
                        // caster's position and rotation.
                        if (readyEffectData.Type == (short)CEffectData.EFFECT_TYPE.EFFECT_TYPE_BIND)
                        {
                            GameObject parent = GetMeshObjByBone(m_cSourceRole, m_strReadyEffectPart).gameObject;
                            m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectBind(m_iReadyEffect, parent);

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

                        // Removes the ready effect before its id is overwritten by the ray's id.
                        SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);

                        CEffectData shootEffectData = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iShootEffect);
                        // Only a ray-type shoot effect is fired; otherwise an error is logged, but
                        // m_bIsBreak is still set so the phase can end.
                        if (shootEffectData != null && shootEffectData.Type == (short)CEffectData.EFFECT_TYPE.EFFECT_TYPE_RAY)
                        {
                            Vector3 sourcePos = GetMeshPosByBone(m_cSourceRole, m_strShootEffectPart);
                            Role targetRole = m_cTargetRole;
                            if (targetRole != null)
                            {
                                // Points the ray from the shoot bone toward the stored aim point;
                                // the velocity is given along the local forward axis and scaled by
                                // m_fSpeed.
                                Vector3 direction = m_vecShootTarget - sourcePos;
                                m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectRay(m_iShootEffect, sourcePos,
                                    Quaternion.LookRotation(direction), Vector3.forward * m_fSpeed);
                            }
                            else
                            {
                                m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectRay(m_iShootEffect, sourcePos,
                                    m_cSourceRole.GetTrans().rotation, Vector3.forward * m_fSpeed);
                            }

                            // Routes the ray's hits to EffCollisionEnter.
                            Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).
                                GetComponent<EffectRadial>().SetCallBackFun(EffCollisionEnter);
                            
                            Collider effectCollider = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponent<Collider>();
                            List<Role> sameCampRoles = SceneManager.RoleMan.GetAllyRole(m_cSourceRole);
                            // Collisions with the caster and allies are ignored only when the
                            // caster's own collider exists, is enabled and is active; each ally is
                            // then checked the same way.
                            if (m_cSourceRole.GetTrans().GetComponent<Collider>() != null &&
                                m_cSourceRole.GetTrans().GetComponent<Collider>().enabled &&
                                m_cSourceRole.GetTrans().gameObject.activeSelf)
                            {
                                Physics.IgnoreCollision(effectCollider, m_cSourceRole.GetTrans().GetComponent<Collider>());
                                foreach(Role role in sameCampRoles)
                                {
                                    Collider sameCampRoleCollider = role.GetTrans().GetComponent<Collider>();
                                    if (sameCampRoleCollider != null && sameCampRoleCollider.enabled &&
                                        role.GetTrans().gameObject.activeSelf)
                                    {
                                        Physics.IgnoreCollision(effectCollider, sameCampRoleCollider);
                                    }
                                }
                            }                           
                        }
                        else
                        {
                            Debug.LogError("The Effect type is Error or there is no Effect.");
                        }
                    }

                    // Leaves the phase only after the shot has fired and the cast animation has
                    // stopped, whichever comes last.
                    if ((!modAnimation.IsPlaying((ACTION_INDEX)m_iAnimation) && m_bIsBreak))
                    {
                        m_sUpdateStatus++;
                    }
                }
                break;
            // Passes straight to the end phase, which returns false on the next call.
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

    /// <summary>
    /// Applies the hit using the first contact point for both the boom effect position and the
    /// value calculation.
    /// </summary>
    private void EffCollisionEnter (int id, GameObject go, ContactPoint[] contactPoints)
    {
        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iBoomEffect, contactPoints[0].point, Quaternion.identity);

        Role targetRole = RoleBaseFun.GetRoleScriptFromGo(go);
        // Index 0 is the single value pair loaded by Read or TextRead; the role found for the hit
        // object is passed on even before the null check below.
        CalculationValue(0, m_cSourceRole, targetRole, contactPoints[0].point);

        if (targetRole != null)
        {
            // The buff is added only when the hit object resolves to a role that has a buff
            // module.
            ModBuffProperty modBuffProperty = targetRole.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty;
            if (modBuffProperty != null)
            {
                modBuffProperty.AddBuff(m_iBuffId);
            }
        }
    }

    public override void Destory ()
    {
        base.Destory();
    }
}
