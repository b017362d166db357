/*
 * Runs a volley skill that fires one projectile effect at each enemy found near the caster. At
 * cast start it records every enemy position within the caster's view range. It then plays the
 * cast animation, shows a ready effect after one delay and launches all projectiles after another.
 * Each projectile calls EffCollisionEnter on contact, which removes it, spawns an impact effect
 * and applies the skill's value, plus a buff and a hit effect on monsters. Configuration comes
 * from Read or TextRead and is written by Write in the same order; Init resets per-cast state
 * before Update runs once per tick until it returns false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillUpdateKLLS : CSkillBase
{
    /// <summary>
    /// Number of value-scope/value-string pairs stored after the base fields; EffCollisionEnter
    /// applies index 0.
    /// </summary>
    private const short SKILL_VALUE_COUNT = 1;

    /// <summary>
    /// Values of m_sUpdateStatus; Update only increments it, so numeric order is play order.
    /// </summary>
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_END = 4;
    private const short SKILL_STATUS_END = 5;
    private int m_iAnimation = 0;
    /// <summary>
    /// Passed to PlayAnimation together with m_iAnimation.
    /// </summary>
    private float m_fAnimationSpeed;
    /// <summary>
    /// Bone name the ready effect is attached to when its table type is BIND.
    /// </summary>
    private string m_strReadyEffectPart;
    private int m_iReadyEffect = 0;
    /// <summary>
    /// Seconds after the animation starts before the volley fires; timed separately from
    /// m_fOffsetTime, so it may come first.
    /// </summary>
    private float m_fBreakTime = 0;
    private string m_strShootEffectPart;
    /// <summary>
    /// Seconds after the animation starts before the ready effect appears.
    /// </summary>
    private float m_fOffsetTime = 0;
    /// <summary>
    /// Amount a bound ready effect is moved after attaching.
    /// </summary>
    private Vector3 m_vecOffsetPos;
    private int m_iShootEffect = 0;
    private int m_iBoomEffect = 0;
    /// <summary>
    /// Scales Vector3.forward to form the vector passed with each projectile.
    /// </summary>
    private float m_fSpeed;
    /// <summary>
    /// Buff added to a monster hit by a projectile; 0 adds none.
    /// </summary>
    private int m_iBuffId = 0;

    /// <summary>
    /// One aim point per enemy found at cast start; a null enemy entry is kept as Vector3.zero so
    /// it still yields a projectile.
    /// </summary>
    private List<Vector3> m_lstShootTarget = new List<Vector3>();

    public SkillUpdateKLLS()
    {
        m_sTargetType = SKILL_TYPE_TARGET.SKILL_RELEASE_TYPE;
        m_sRangeType = SKILL_RANGE_AREA.CIRCLE;
        m_sStopAnimateState = (short)ACTION_INDEX.RUN;
    }

    /// <summary>
    /// Copies the configuration fields; per-cast fields are reset by Init, and m_lstValue and
    /// m_lstValueScope are not assigned here.
    /// </summary>
    public SkillUpdateKLLS(SkillUpdateKLLS suls)
        : base(suls)
    {
        m_iAnimation = suls.m_iAnimation;
        m_fAnimationSpeed = suls.m_fAnimationSpeed;
        m_strReadyEffectPart = suls.m_strReadyEffectPart;
        m_fOffsetTime = suls.m_fOffsetTime;
        m_iReadyEffect = suls.m_iReadyEffect;
        m_fBreakTime = suls.m_fBreakTime;
        m_strShootEffectPart = suls.m_strShootEffectPart;
        m_vecOffsetPos = suls.m_vecOffsetPos;
        m_iShootEffect = suls.m_iShootEffect;
        m_iBoomEffect = suls.m_iBoomEffect;
        m_fSpeed = suls.m_fSpeed;
        m_iBuffId = suls.m_iBuffId;
    }

    /// <summary>
    /// Besides the three configured effects, it includes effect 311, which EffCollisionEnter binds
    /// to a monster that is hit.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> lstRes = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            lstRes.AddRange(base.GetRes());
        }
        KeyValuePair<string, Type>[] readyEffRes = UtilityRoleResource.GetEffectResPath(m_iReadyEffect);
        if (readyEffRes != null)
        {
            lstRes.AddRange(readyEffRes);
        }
        KeyValuePair<string, Type>[] shootEffRes = UtilityRoleResource.GetEffectResPath(m_iShootEffect);
        if (shootEffRes != null)
        {
            lstRes.AddRange(shootEffRes);
        }
        KeyValuePair<string, Type>[] boomEffRes = UtilityRoleResource.GetEffectResPath(m_iBoomEffect);
        if (boomEffRes != null)
        {
            lstRes.AddRange(boomEffRes);
        }
        KeyValuePair<string, Type>[] hittedEffRes = UtilityRoleResource.GetEffectResPath(311);
        if (hittedEffRes != null)
        {
            lstRes.AddRange(hittedEffRes);
        }
        return lstRes.ToArray();
    }

    /// <summary>
    /// Writes the value pair first: the scope, then the value list flattened to a string, or an
    /// empty string when m_lstValue has no entry at that index. m_lstValueScope must hold at least
    /// SKILL_VALUE_COUNT entries. The remaining fields follow in an order that differs from their
    /// declaration and must stay matched with Read and TextRead.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            cs.Write(m_lstValueScope[i]);
            string strValueInfo = i < m_lstValue.Count ? UnityUtility.UtilityFunction.AnalyticalIntValue(m_lstValue[i]) : string.Empty;
            cs.Write(strValueInfo);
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

    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        // Both lists are cleared so reloading replaces them. A value string that parses to nothing
        // adds no m_lstValue entry, leaving it shorter than m_lstValueScope; Write then writes an
        // empty string for it.
        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            m_lstValueScope.Add(cs.ReadFloat());
            string strValueInfo = cs.ReadStr();
            List<List<int>> lstValueInfo = UnityUtility.UtilityFunction.AnalyticalStringValue(strValueInfo);
            if (lstValueInfo.Count > 0)
            {
                m_lstValue.Add(lstValueInfo);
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
    /// Same layout as Read, taken from consecutive infoList entries after the base class's; the
    /// offset vector uses three entries, and index is left past the last one.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            m_lstValueScope.Add(System.Convert.ToSingle(infoList[index++]));
            string strValueInfo = infoList[index++];
            List<List<int>> lstValueInfo = UnityUtility.UtilityFunction.AnalyticalStringValue(strValueInfo);
            if (lstValueInfo.Count > 0)
            {
                m_lstValue.Add(lstValueInfo);
            }
        }
        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_fAnimationSpeed = System.Convert.ToSingle(infoList[index++]);
        m_strReadyEffectPart = infoList[index++];
        m_fOffsetTime = System.Convert.ToSingle(infoList[index++]);
        float x, y, z;
        x = System.Convert.ToSingle(infoList[index++]);
        y = System.Convert.ToSingle(infoList[index++]);
        z = System.Convert.ToSingle(infoList[index++]);
        m_vecOffsetPos = new Vector3(x, y, z);
        m_iReadyEffect = System.Convert.ToInt32(infoList[index++]);
        m_fBreakTime = System.Convert.ToSingle(infoList[index++]);
        m_strShootEffectPart = infoList[index++];
        m_iShootEffect = System.Convert.ToInt32(infoList[index++]);
        m_iBoomEffect = System.Convert.ToInt32(infoList[index++]);
        m_fSpeed = System.Convert.ToSingle(infoList[index++]);
        m_iBuffId = System.Convert.ToInt32(infoList[index++]);
    }

    public override CSkillBase Clone()
    {
        SkillUpdateKLLS suls = new SkillUpdateKLLS(this);
        return suls;
    }

    /// <summary>
    /// Per-cast flags making the ready effect and the volley each fire once per cast;
    /// m_iNowEffectId holds the id of the latest effect spawned.
    /// </summary>
    private bool m_bIsOffsetTime = false;
    private bool m_bIsBreak = false;
    private int m_iNowEffectId = 0;

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        // Clears the flags and the recorded aim points so a reused instance gathers fresh targets.
        base.Init(sourceRole, targetRole, targetPos);
        m_bIsBreak = false;
        m_bIsOffsetTime = false;
        m_iNowEffectId = 0;
        m_lstShootTarget.Clear();
    }

    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                // Targets are gathered once, here, so enemies entering range later are not aimed
                // at.
                ModAttribute attr = m_cSourceRole.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
                float fViewRange = attr.GetAttributeValue(ATTRIBUTE_TYPE.ATT_VIEW_RANGE);
                List<Role> lstEnmitys = SceneManager.RoleMan.GetNearestEnmitys(m_cSourceRole, m_cSourceRole.GetPos(), fViewRange);
                foreach (Role role in lstEnmitys)
                {
                    if (role != null)
                    {
                        // Aims 1.2 units above each enemy's position.
                        m_lstShootTarget.Add(role.GetPos() + Vector3.up * 1.2f);
                    }
                    else
                    {
                        m_lstShootTarget.Add(Vector3.zero);
                    }
                }
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                // Without a target role the caster neither turns nor plays the animation, but the
                // timer below still starts, so both delays still run.
                if (null != m_cTargetRole)
                {
                    m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                    ModAnimation mod = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
                    mod.PlayAnimation((ACTION_INDEX)m_iAnimation, m_fAnimationSpeed);
                }
                m_fCreateTime = GameTime.time;
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                ModAnimation action = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
                float fOffsetTime = GameTime.time - m_fCreateTime;
                // The flag limits this to one spawn; with m_fOffsetTime = 0.2 it fires on the
                // first tick at or after 0.2 s.
                if (fOffsetTime >= m_fOffsetTime && !m_bIsOffsetTime)
                {
                    m_bIsOffsetTime = true;
                    CEffectData readyEffectData = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iReadyEffect);
                    // A BIND-type ready effect follows the bone named by m_strReadyEffectPart and
                    // is moved by m_vecOffsetPos along its own local axes, as Transform.Translate
                    // does by default; any other type is placed once at the caster's position and
                    // rotation.
                    if (readyEffectData.Type == (int)EffectTableManager.EFFECT_TYPE.BIND)
                    {
                        GameObject bindObj = GetMeshObjByBone(m_cSourceRole, m_strReadyEffectPart).gameObject;
                        m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectBind(m_iReadyEffect, bindObj);
                        ActorManager.GetInstance().GetObject(m_iNowEffectId).transform.Translate(m_vecOffsetPos);
                    }
                    else
                    {
                        m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iReadyEffect, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                    }
                }
                // Uses strictly greater than m_fBreakTime, unlike the ready effect's test; the
                // whole volley is launched in this one tick, one projectile per recorded point.
                if (GameTime.time - m_fCreateTime > m_fBreakTime && !m_bIsBreak)
                {
                    m_bIsBreak = true;
                    // All projectiles start from the shoot bone's position, read once for the
                    // volley.
                    Vector3 posShootPoint = GetMeshPosByBone(m_cSourceRole, m_strShootEffectPart);
                    for (int i = 0; i < m_lstShootTarget.Count; i++)
                    {
                        CEffectData shootEffectData = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iShootEffect);
                        // A missing table entry or any type other than RAY logs an error for that
                        // target and launches nothing for it.
                        if (shootEffectData != null && shootEffectData.Type == (int)EffectTableManager.EFFECT_TYPE.RAY)
                        {
                            // Each projectile is aimed at its recorded target point. A point left at
                            // the world origin by a null entry uses the source's facing unless
                            // m_cTargetRole is set.
                            Role target = m_cTargetRole;
                            if (target != null || m_lstShootTarget[i] != Vector3.zero)
                            {
                                Vector3 shootDir = m_lstShootTarget[i] - posShootPoint;
                                m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectRay(m_iShootEffect, posShootPoint,
                                    Quaternion.LookRotation(shootDir), Vector3.forward * m_fSpeed);
                            }
                            else
                            {
                                m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectRay(m_iShootEffect, posShootPoint,
                                    m_cSourceRole.GetTrans().rotation, Vector3.forward * m_fSpeed);
                            }
                            // Each projectile reports its contacts to EffCollisionEnter.
                            ActorManager.GetInstance().GetObject(m_iNowEffectId).GetComponent<EffectRadial>()
                                .SetCallBackFun(EffCollisionEnter);
                            Collider effCol = ActorManager.GetInstance().GetObject(m_iNowEffectId).GetComponent<Collider>();
                             List<Role> AllyRole = SceneManager.RoleMan.GetAllyRole(m_cSourceRole);
                            // The projectile is told to ignore the caster's collider when it is
                            // present, enabled and active, and each ally's collider under the same
                            // conditions.
                            if (m_cSourceRole.GetTrans().GetComponent<Collider>() != null &&
                                m_cSourceRole.GetTrans().GetComponent<Collider>().enabled &&
                                m_cSourceRole.GetTrans().gameObject.activeSelf)
                            {
                                Physics.IgnoreCollision(effCol, m_cSourceRole.GetTrans().GetComponent<Collider>());
                            }
                            foreach (Role role in AllyRole)
                            {
                                Collider colRole = role.GetTrans().GetComponent<Collider>();
                                if (colRole != null && colRole.enabled && role.GetTrans().gameObject.activeSelf)
                                {
                                    Physics.IgnoreCollision(effCol, colRole);
                                }
                            }
                       }
                        else
                        {
                            Debug.LogError("The Effect type is Error or there is no Effect.");
                        }
                    }
                }
                // Moves on only after the volley tick and once the cast animation has stopped, so
                // an empty target list still ends the cast after the animation.
                if (!action.IsPlaying((ACTION_INDEX)m_iAnimation) && m_bIsBreak)
                {
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                // Passes straight through to the end state.
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_END:
                return false;
        }
        return true;
    }

    /// <summary>
    /// Handles a projectile contact: deletes the projectile by id and spawns the impact effect at
    /// the first contact point, so contactPoints must not be empty. A hit on a role applies value
    /// index 0 at that point. Monsters also get m_iBuffId when it is nonzero and they have a buff
    /// module, and effect 311 bound to their MobMesh/Bip001 bone. Objects that are not roles get
    /// only the impact effect.
    /// </summary>
    private void EffCollisionEnter(int id, GameObject go, ContactPoint[] contactPoints)
    {
        SingletonMono<EffectManager>.GetInstance().Delete(id);
        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iBoomEffect, contactPoints[0].point, Quaternion.identity);
        Role role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(go);
        if (role != null)
        {
            CalculationValue(0, m_cSourceRole, role, contactPoints[0].point);
            if (role._roleType == ROLE_TYPE.RT_MONSTER)
            {
                //Buff app
                if (m_iBuffId != 0)
                {
                    ModBuffProperty mbp = (ModBuffProperty)role.GetModule(MODULE_TYPE.MT_BUFF);
                    if (mbp != null)
                    {
                        mbp.AddBuff(m_iBuffId);
                    }
                }
                GameObject bindObj = GetMeshObjByBone(role, "MobMesh/Bip001").gameObject;
                SingletonMono<EffectManager>.GetInstance().AddEffectBind(311, bindObj);
            }
        }
    }

    /// <summary>
    /// Adds no skill-specific cleanup to the base class's.
    /// </summary>
    public override void Destory()
    {
        base.Destory();
    }
}
