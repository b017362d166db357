/*
 * Runs a single-target skill that plays an attack animation and, once m_fBreakTime seconds have
 * passed, fires one ray effect from a named bone of the caster. Each role the ray collides with
 * gets the value of slot 0 calculated at the first contact point. The ray ignores the caster's and
 * allies' colliders, so only other roles register. Settings load in a fixed order from binary or
 * text, Clone copies them, and Init resets the per-cast flag and effect id. Update advances
 * m_sUpdateStatus one step per call, except in SHOOT_MIDDLE, which waits for both the shot and the
 * end of the animation.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SkillUpdateLine : CSkillBase
{
    /// <summary>
    /// Number of scope/value pairs this skill reads and writes; slot 0 is the one EffCollisionEnter
    /// uses.
    /// </summary>
    private const short SKILL_VALUE_COUNT = 1;

    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_END = 4;
    private const short SKILL_STATUS_END = 5;

    
    private int m_iAnimation;
    private float m_fBreakTime;//单位：秒..
    private string m_strShootEffectPart;
    private int m_iShootEffect;
    private int m_iBoomEffect;
    /// <summary>
    /// Offset added to the caster's forward vector to aim the ray; e.g. forward (0,0,1) plus
    /// (0,0.2,0) gives (0,0.2,1), tilting the shot upward, and the sum is passed on unnormalized.
    /// </summary>
    private Vector3 m_vecDir;

    /// <summary>
    /// Set once the ray has been fired, so SHOOT_MIDDLE fires only one ray per cast; it must be set
    /// before the state can leave SHOOT_MIDDLE.
    /// </summary>
    bool m_bIsBreak;
    int m_iNowEffectId;

    public SkillUpdateLine()
    {
        m_sTargetType = CSkillBase.TARGET_TYPE_TARGET;
        m_sRangeType = CSkillBase.RANGE_TYPE_SINGLE;
        m_sStopAnimateState = CSkillBase.SKILL_STOP_ANIMATE_STATUS_SHOOT_END;
    }

    public SkillUpdateLine(SkillUpdateLine sur)
        : base(sur)
    {
        m_iAnimation = sur.m_iAnimation;
        m_fBreakTime = sur.m_fBreakTime;
        m_strShootEffectPart = sur.m_strShootEffectPart;
        m_iShootEffect = sur.m_iShootEffect;
        m_iBoomEffect = sur.m_iBoomEffect;
        m_vecDir = sur.m_vecDir;
    }

    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> list = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            list.AddRange(base.GetRes());
        }
        KeyValuePair<string, System.Type>[] resArray = UtilityRoleResource.GetEffectResPath(m_iShootEffect);
        if (resArray != null)
        {
            list.AddRange(resArray);
        }
        return list.ToArray();
    }

    /// <summary>
    /// Writes the base fields, then each scope float and its value list encoded as a string, then
    /// this skill's settings; Read and TextRead must consume them in the same order.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);

        for (int iCount = 0; iCount < SKILL_VALUE_COUNT; ++iCount)
        {
            cs.Write(m_lstValueScope[iCount]);
            string strValue = UnityUtility.UtilityFunction.AnalyticalIntValue(m_lstValue[iCount]);
            cs.Write(strValue);
        }

        cs.Write(m_iAnimation);
        cs.Write(m_fBreakTime);
        cs.Write(m_strShootEffectPart);
        cs.Write(m_iShootEffect);
        cs.Write(m_iBoomEffect);
        cs.Write(m_vecDir);
    }

    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);

        m_lstValue.Clear();
        m_lstValueScope.Clear();
        // A value string that parses to an empty list adds a scope entry but no value entry, so
        // the two lists can differ in length afterwards.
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
        m_fBreakTime = cs.ReadFloat();
        m_strShootEffectPart = cs.ReadStr();
        m_iShootEffect = cs.ReadInt32();
        m_iBoomEffect = cs.ReadInt32();
        m_vecDir = cs.ReadVector3();
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_lstValue.Clear();
        m_lstValueScope.Clear();
        // The text layout per slot is scope, then value string; after the slots come animation,
        // break time, bone name, shoot and boom effect ids, and three direction components.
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
        m_fBreakTime = System.Convert.ToSingle(infoList[index++]);
        m_strShootEffectPart = infoList[index++];
        m_iShootEffect = System.Convert.ToInt32(infoList[index++]);
        m_iBoomEffect = System.Convert.ToInt32(infoList[index++]);
        float x = System.Convert.ToSingle(infoList[index++]);
        float y = System.Convert.ToSingle(infoList[index++]);
        float z = System.Convert.ToSingle(infoList[index++]);
        m_vecDir = new Vector3(x, y, z);
    }


    public override CSkillBase Clone()
    {
        SkillUpdateLine sup = new SkillUpdateLine(this);
        return sup;
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);

        m_bIsBreak = false;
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
            case SKILL_STATUS_BEGIN:
                ++m_sUpdateStatus;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                // The animation starts only when a caster exists, but the state advances either
                // way.
                if (m_cSourceRole != null)
                {
                    ModAnimation modAnimatin = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
                    modAnimatin.PlayAnimation((ACTION_INDEX)m_iAnimation);
                }
                ++m_sUpdateStatus;               
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                ModAnimation modAnimation = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);

                //播放特效..
                if (GameTime.time - m_fCreateTime > m_fBreakTime && !m_bIsBreak)
                {
                    // The flag is set before the type check, so a missing or non-ray effect logs
                    // one error and is not retried; the state can still advance once the animation
                    // ends.
                    m_bIsBreak = true;
                    CEffectData cEffectData = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iShootEffect);
                    if (cEffectData != null && cEffectData.Type == (short)CEffectData.EFFECT_TYPE.EFFECT_TYPE_RAY)
                    {
                        Vector3 shootStartPos = GetMeshPosByBone(m_cSourceRole, m_strShootEffectPart);
                        m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectRay(m_iShootEffect, shootStartPos, Quaternion.identity, m_cSourceRole.GetTrans().forward + m_vecDir);

                        // EffectRadial reports collisions to EffCollisionEnter; the collider is
                        // fetched through ActorManager with the same id as the effect.
                        EffectRadial radial = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId).GetComponent<EffectRadial>();
                        radial.SetCallBackFun(EffCollisionEnter);

                        Collider nowEffc = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponent<Collider>();
                        List<Role> allRoles = SceneManager.RoleMan.GetAllyRole(m_cSourceRole);
                        // Collisions with the caster and with every ally are ignored, so the ray
                        // only reaches other roles.
                        Physics.IgnoreCollision(nowEffc, m_cSourceRole.GetTrans().GetComponent<Collider>());
                        foreach (Role r in allRoles)
                        {
                            Collider c = r.GetTrans().GetComponent<Collider>();
                            Physics.IgnoreCollision(nowEffc, c);
                        }
                    }
                    else
                    {
                        Debug.LogError("The Effect type is Error or there is no Effect.");
                    }
                }
                // Leaves SHOOT_MIDDLE only after the shot has been attempted and the animation has
                // stopped playing.
                if (!modAnimation.IsPlaying((ACTION_INDEX)m_iAnimation) && m_bIsBreak)
                {
                    ++m_sUpdateStatus;
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                ++m_sUpdateStatus;
                break;
            case SKILL_STATUS_END:
                return false;
        }

        return true;
    }

    /// <summary>
    /// Objects that aren't roles are ignored; for a role, slot 0's value is calculated from the
    /// caster against it at the first contact point, so contactPoints must hold at least one entry.
    /// </summary>
    private void EffCollisionEnter(int id, GameObject go, ContactPoint[] contactPoints)
    {
        Role role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(go);
        if (role == null)
        {
            return;
        }
        CalculationValue(0, m_cSourceRole, role, contactPoints[0].point);
    }

    public override void Destory()
    {
        // A new delegate to the same method on this instance compares equal, so it matches a
        // listener that was added the same way.
        Messenger<int, GameObject, ContactPoint[]>.RemoveListener("EffCollisionEnter", new Callback<int, GameObject, ContactPoint[]>(EffCollisionEnter));
        base.Destory();
    }
}
