/*
 * Fires three stones from a caster bone at the current target, each along a path through a side or
 * overhead middle point, and finishes after three collision callbacks. Update first turns the
 * caster toward the target and starts the animation, then waits 0.5 seconds, then launches one
 * stone every 0.15 seconds until three are out. Each stone's EffectRadial calls EffCollisionEnter,
 * which deletes the stone, applies damage from value slot 0 when the stone struck a role, and
 * increments HitCount. Update reads HitCount to leave the shooting stage. Init resets nodes, count
 * and HitCount before each cast.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityUtility;
using NS_RoleBaseFun;
using System.Linq;

public class SkillUpdateZMMD : CSkillBase
{
    /// <summary>
    /// Number of scope and value pairs the serializers handle; slot 0 is the one CalculationValue
    /// uses in EffCollisionEnter.
    /// </summary>
    const short SKILL_VALUE_COUNT = 1;  //伤害

    const short SKILL_STATUS_NONE = 0;
    const short SKILL_STATUS_BEGIN = 1;
    const short SKILL_STATUS_SHOOT_BEGIN = 2;
    const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    const short SKILL_STATUS_SHOOT_END = 4;
    const short SKILL_STATUS_END = 5;

    int m_iAnimation;
    int m_iStartEffect;
    float m_fBreakTime;
    /// <summary>
    /// Bone path on the caster whose current position becomes the first node of each stone's path.
    /// </summary>
    string m_strEffectPart;
    float m_fHigh;
    float m_fDimian;
    /// <summary>
    /// Path points for one stone; FlyEffect receives them as an array, and the list is cleared
    /// after each launch.
    /// </summary>
    List<Vector3> nodes = new List<Vector3>();
    /// <summary>
    /// Stones launched so far, from 0 to 3; the value also selects the middle path point.
    /// </summary>
    int count;
    /// <summary>
    /// Collision callbacks received; Update leaves SHOOT_MIDDLE once this reaches 3.
    /// </summary>
    int HitCount;
    int m_iNowEffectId;

    Vector3[] pathNotes;

    GameObject effectGo;
    public SkillUpdateZMMD()
    {
        m_sTargetType = (short)SKILL_TARGET_TYPE.CURRENT;       // 技能作用目标类型1无目标，2友方，4敌方
        m_sRangeType = (short)SKILL_RANGE_TYPE.CURRENT_TARGET;
        m_sStopAnimateState = (short)SKILL_STOP_ANIMATE_STATE.STOP_ANIMATE_STATE_MIDDLE;
    }

    /// <summary>
    /// Copies the configuration that Read or TextRead fill; the per-cast counters are reset by Init
    /// rather than copied.
    /// </summary>
    public SkillUpdateZMMD(SkillUpdateZMMD suph)
        : base(suph)
    {
        m_iAnimation = suph.m_iAnimation;
        m_iStartEffect = suph.m_iStartEffect;
        m_fBreakTime = suph.m_fBreakTime;
        m_strEffectPart = suph.m_strEffectPart;
        m_fHigh = suph.m_fHigh;
        m_fDimian = suph.m_fDimian;
    }

    /// <summary>
    /// Preloads the target marker, the stone and the stone-hit effect that Update and
    /// EffCollisionEnter spawn.
    /// </summary>
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> lst = new List<KeyValuePair<string, System.Type>>();

        if (base.GetRes() != null)
        {
            lst.AddRange(base.GetRes());
        }

        KeyValuePair<string, System.Type>[] EffRes = UtilityRoleResource.GetEffectResPath((int)EffectEnum.POINT);
        if (EffRes != null)
        {
            lst.AddRange(EffRes);
        }

        KeyValuePair<string, System.Type>[] EffRes24 = UtilityRoleResource.GetEffectResPath((int)EffectEnum.FLYSTONE);    //飞剑石头
        if (EffRes24 != null)
        {
            lst.AddRange(EffRes24);
        }

        KeyValuePair<string, System.Type>[] EffRes35 = UtilityRoleResource.GetEffectResPath((int)EffectEnum.STONE_EFFECT_HIT);    //飞剑石头击中
        if (EffRes35 != null)
        {
            lst.AddRange(EffRes35);
        }

        return lst.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateZMMD skill = new SkillUpdateZMMD(this);

        return skill;
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        nodes.Clear();
        m_iNowEffectId = 0;
        count = 0;
        HitCount = 0;
    }

    /// <summary>
    /// For each value slot, writes the scope and then the value converted to string form by
    /// AnalyticalIntValue; Read expects this order followed by the six fields.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);

        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            cs.Write(m_lstValueScope[i]);

            string skillVal = UtilityFunction.AnalyticalIntValue(m_lstValue[i]);
            cs.Write(skillVal);
        }

        cs.Write(m_iAnimation);
        cs.Write(m_iStartEffect);
        cs.Write(m_fBreakTime);
        cs.Write(m_strEffectPart);
        cs.Write(m_fHigh);
        cs.Write(m_fDimian);

    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            m_lstValueScope.Add(cs.ReadFloat());

            string skillVal = cs.ReadStr();
            List<List<int>> lst = UtilityFunction.AnalyticalStringValue(skillVal);

            // A value string that parses to an empty list is not added, so m_lstValue can end up
            // shorter than SKILL_VALUE_COUNT.
            if (lst.Count > 0)
            {
                m_lstValue.Add(lst);
            }
        }

        m_iAnimation = cs.ReadInt32();
        m_iStartEffect = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_strEffectPart = cs.ReadStr();
        m_fHigh = cs.ReadFloat();
        m_fDimian = cs.ReadFloat();
    }

    /// <summary>
    /// Follows Read's order with one list entry per field; with one value slot it consumes 2 + 6 =
    /// 8 entries after the base's.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_lstValue.Clear();
        m_lstValueScope.Clear();

        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            m_lstValueScope.Add(Convert.ToSingle(infoList[index++]));
            string skillVal = infoList[index++];
            List<List<int>> lst = UtilityFunction.AnalyticalStringValue(skillVal);

            if (lst.Count > 0)
            {
                m_lstValue.Add(lst);
            }
        }

        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_iStartEffect = Convert.ToInt32(infoList[index++]);
        m_fBreakTime = Convert.ToSingle(infoList[index++]);
        m_strEffectPart = infoList[index++];
        m_fHigh = Convert.ToSingle(infoList[index++]);
        m_fDimian = Convert.ToSingle(infoList[index++]);
    }

    public override bool Update()
    {
        if (base.Update() == false)
            return false;

        ModAnimation ma = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);

        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                if (m_cTargetRole != null)
                {
                    // The look point takes the caster's own height, so the caster turns only
                    // around the vertical axis.
                    m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                }

                ma.PlayAnimation((ACTION_INDEX)m_iAnimation);
                // The clock starts with the animation; SHOOT_BEGIN waits more than 0.5 seconds
                // from here before moving on.
                m_fCreateTime = GameTime.time;
                m_sUpdateStatus++;

                break;

            case SKILL_STATUS_SHOOT_BEGIN:
                if ((GameTime.time - m_fCreateTime) > 0.5f)
                {
                    // Restarting the clock makes the first stone leave more than 0.15 seconds
                    // after this stage begins.
                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus++;
                }
                break;

            case SKILL_STATUS_SHOOT_MIDDLE:

                // Launches at most one stone per call, each more than 0.15 seconds after the
                // previous one, so the third stone leaves no earlier than 0.45 seconds into this
                // stage.
                if ((GameTime.time - m_fCreateTime) > 0.15f && count < 3)
                {
                    m_fCreateTime = GameTime.time;

                    GameObject gb = GetMeshObjByBone(m_cSourceRole, m_strEffectPart).gameObject;

                    Vector3 pos = gb.transform.position;
                    nodes.Add(pos);
                    // The middle node depends on the stone. Stone 0 uses a random point at radius
                    // 2 with roleAngle 90, raised 3 units. Stone 1 uses a point 2 units above the
                    // caster. Stone 2 uses a point with roleAngle -90, raised 1 unit.
                    if (count == 0)
                    {
                        Vector3 pos1 = RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), 2, m_cSourceRole, roleAngle: 90, side: 90);

                        nodes.Add(pos1 + new Vector3(0, 3, 0));
                    }
                    if (count == 1)
                    {
                        nodes.Add(m_cSourceRole.GetPos() + new Vector3(0, 2, 0));
                    }
                    if (count == 2)
                    {
                        Vector3 pos2 = RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), 2, m_cSourceRole, roleAngle: -90, side: -90);
                        nodes.Add(pos2 + new Vector3(0, 1, 0));
                    }
                    // The end node is a random point within radius 2 of the target, and a POINT
                    // marker effect is placed there.
                    Vector3 pos3 = RoleBaseFun.GetRandomPosInRadius(m_cTargetRole.GetPos(), 2);

                    nodes.Add(pos3);
                    SingletonMono<EffectManager>.GetInstance().AddEffectFixure((int)EffectEnum.POINT, pos3, Quaternion.identity);

                    Vector3 pos4 = GetMeshPosByBone(m_cSourceRole, "Bip001");
                    // The stone is spawned at the Bip001 bone; its id is used to find the
                    // GameObject for FlyEffect and for the collision setup.
                    m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectRay((int)EffectEnum.FLYSTONE, pos4, Quaternion.identity, Vector3.zero);

                    effectGo = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId);

                    FlyEffect fe = effectGo.AddComponent<FlyEffect>();
                    // FlyEffect receives three nodes in order: the bone start, the middle point
                    // and the end point near the target.
                    fe.Init(nodes.ToArray(), m_cSourceRole, m_cTargetRole, false, false);

                    /// 碰撞
                    Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponent<EffectRadial>().SetCallBackFun(EffCollisionEnter);

                    Collider thisCollider = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponent<Collider>();
                    List<Role> lstRole = SceneManager.RoleMan.GetAllyRole(m_cSourceRole);
                    // Collisions with the caster and with active, enabled ally colliders are
                    // ignored only when the caster's own collider is present, enabled and active;
                    // otherwise none are ignored.
                    if (m_cSourceRole.GetTrans().GetComponent<Collider>() != null && m_cSourceRole.GetTrans().GetComponent<Collider>().enabled && m_cSourceRole.GetTrans().gameObject.activeSelf == true)
                    {
                        Physics.IgnoreCollision(thisCollider, m_cSourceRole.GetTrans().GetComponent<Collider>());
                        foreach (Role temp in lstRole)
                        {
                            Collider targetcollider = temp.GetTrans().GetComponent<Collider>();
                            if (targetcollider != null && targetcollider.enabled && temp.GetTrans().gameObject.activeSelf == true)
                            {
                                Physics.IgnoreCollision(thisCollider, targetcollider);
                            }
                        }
                    }
                    // Clearing the list lets the next stone build a fresh three-node path.
                    nodes.Clear();
                    count++;
                }
                
                // If the animation ends before three hits, the stop-animate state switches to
                // BEGIN while this stage keeps waiting for collisions.
                if (ma.IsPlaying((ACTION_INDEX)m_iAnimation) == false)
                {
                    m_sStopAnimateState = (short)SKILL_STOP_ANIMATE_STATE.STOP_ANIMATE_STATE_BEGIN;
                }
                // The stage advances only after three callbacks, so a stone that never collides
                // keeps the skill in this stage.
                if (HitCount >= 3)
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

    public override void Destory()
    {
        base.Destory();
    }

    /// <summary>
    /// Callback registered on each stone's EffectRadial, where id is the stone's effect id; every
    /// call counts toward HitCount, including hits on objects that are not roles.
    /// </summary>
    void EffCollisionEnter(int id, GameObject go, ContactPoint[] contactPoints)
    {
        SingletonMono<EffectManager>.GetInstance().Delete(id);

        Role role = RoleBaseFun.GetRoleScriptFromGo(go);
        if (role == null)
        {
        }
        else
        {
            // Applies damage from value slot 0 at the first contact point, and the hit effect is
            // spawned at that same point.
            CalculationValue(0, m_cSourceRole, role, contactPoints[0].point);
            SingletonMono<EffectManager>.GetInstance().Delete(id);
            SingletonMono<EffectManager>.GetInstance().AddEffectFixure((int)EffectEnum.STONE_EFFECT_HIT, contactPoints[0].point, Quaternion.identity);
        }
        HitCount += 1;
    }
}
