/*
 * Runs a channelled skill. A start animation and effect play first; when that animation finishes,
 * a looping effect and looping animation begin. While channelling, it drains the player's energy
 * each frame and every 0.2 seconds fires a projectile effect along a three-point randomised path,
 * with collisions against the caster and its allies ignored. A projectile hit deletes the
 * projectile, spawns an explosion and applies value entry 0 to the hit role. The channel ends when
 * StopLoop is set or energy had run out, then the skill finishes once the end animation stops.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillFLMD : CSkillBase
{
    /// <summary>
    /// Number of (scope, value string) pairs serialised after the base fields. Write, Read and
    /// TextRead all loop this many times.
    /// </summary>
    const short SKILL_VALUE_COUNT = 1;
    const short SKILL_STATUS_NONE = 0;
    const short SKILL_STATUS_BEGIN = 1;
    const short SKILL_STATUS_SHOOT_BEGIN = 2;
    const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    const short SKILL_STATUS_SHOOT_END = 4;
    const short SKILL_STATUS_END = 5;


    int m_iAnimation = 0;
    int m_iStartEffect = 0;
    float m_fBreakTime = 0;
    string m_strEffectPart = "";
    int m_iBuffId = 0;

    /// <summary>
    /// Waypoints for the next projectile. The list is filled, copied into the FlyEffect, and then
    /// cleared for each shot.
    /// </summary>
    List<Vector3> nodes = new List<Vector3>();
    Vector3[] pathNotes;
    GameObject effectGo;
    int m_iNowEffectId = 0;
    /// <summary>
    /// Id of the looping channel effect. It is deleted when the channel ends or when the skill is
    /// destroyed mid-channel.
    /// </summary>
    int m_iSFId;

    public SkillFLMD()
    {
        m_sTargetType = (short)SKILL_TARGET.ST_SylphChild;
        m_sRangeType = (short)SKILL_RANGE.SR_Intercepted;
        m_sStopAnimateState = (short)SKILL_STATUS.SS_EDN;
    }
    /// <summary>
    /// Copies only this class's scalar settings. Runtime fields are reset in Init.
    /// </summary>
    public SkillFLMD(SkillFLMD sumd)
        : base(sumd)
    {
        m_iAnimation = sumd.m_iAnimation;
        m_iStartEffect = sumd.m_iStartEffect;
        m_fBreakTime = sumd.m_fBreakTime;
        m_strEffectPart = sumd.m_strEffectPart;
        m_iBuffId = sumd.m_iBuffId;
    }
    /// <summary>
    /// The effect ids used in Update and in the collision callback are fixed here rather than
    /// configured, so all four sets of assets are listed up front.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> lstRes = new List<KeyValuePair<string, Type>>();
        KeyValuePair<string, Type>[] resBase = base.GetRes();
        if (resBase != null) lstRes.AddRange(resBase);
        KeyValuePair<string, Type>[] resPath = UtilityRoleResource.GetEffectResPath(208);
        if (resPath != null) lstRes.AddRange(resPath);
        resPath = UtilityRoleResource.GetEffectResPath(406);
        if (resPath != null) lstRes.AddRange(resPath);
        resPath = UtilityRoleResource.GetEffectResPath(207);
        if (resPath != null) lstRes.AddRange(resPath);
        resPath = UtilityRoleResource.GetEffectResPath(209);
        if (resPath != null) lstRes.AddRange(resPath);
        return lstRes.ToArray();
    }
    public override CSkillBase Clone()
    {
        SkillFLMD sumd = new SkillFLMD(this);
        return sumd;
    }
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        // Clearing StopLoop keeps a stop request from an earlier cast from ending this channel on
        // its first middle frame.
        StopLoop = false;
        nodes.Clear();
        m_iNowEffectId = 0;
        m_iSFId = 0;
    }
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        for (int i = 0; i < SKILL_VALUE_COUNT; ++i)
        {
            cs.Write(m_lstValueScope[i]);
            // Read skips value strings that parse to nothing, so m_lstValue can be shorter than
            // m_lstValueScope. Here a missing entry is written as an empty string to keep the
            // stream layout fixed.
            string strV = i < m_lstValue.Count ? UnityUtility.UtilityFunction.AnalyticalIntValue(m_lstValue[i]) : "";
            cs.Write(strV);
        }
        cs.Write(m_iAnimation);
        cs.Write(m_iStartEffect);
        cs.Write(m_fBreakTime);
        cs.Write(m_strEffectPart);
        cs.Write(m_iBuffId);
    }
    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; ++i)
        {
            m_lstValueScope.Add(cs.ReadFloat());
            string strV = cs.ReadStr();
            List<List<int>> iV = UnityUtility.UtilityFunction.AnalyticalStringValue(strV);
            // Only non-empty parses are kept, so value index 0 exists only if its string produced
            // at least one entry.
            if (iV.Count > 0)
            {
                m_lstValue.Add(iV);
            }
        }
        m_iAnimation = cs.ReadInt32();
        m_iStartEffect = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_strEffectPart = cs.ReadStr();
        m_iBuffId = cs.ReadInt32();
    }
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; ++i)
        {
            float fScope = System.Convert.ToSingle(infoList[index++]);
            m_lstValueScope.Add(fScope);
            string strV = infoList[index++];
            List<List<int>> iV = UnityUtility.UtilityFunction.AnalyticalStringValue(strV);
            if (iV.Count > 0)
            {
                m_lstValue.Add(iV);
            }
        }
        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_iStartEffect = System.Convert.ToInt32(infoList[index++]);
        m_fBreakTime = System.Convert.ToSingle(infoList[index++]);
        m_strEffectPart = infoList[index++];
        m_iBuffId = System.Convert.ToInt32(infoList[index++]);
    }
    public override bool Update()
    {
        if (!base.Update())
            return false;
        ModAnimation pModAnimation = m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {
                    // The start effect is fixed at the role's position and rotation.
                    SingletonMono<EffectManager>.GetInstance().AddEffectFixure(208, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                    //开始结束 一起要有动作才行
                    pModAnimation.PlayAnimation((ACTION_INDEX)858);
                    ++m_sUpdateStatus;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    //开始结束 一起要有动作才行
                    if (!pModAnimation.IsPlaying((ACTION_INDEX)858))
                    {
                        m_iSFId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(406, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                        pModAnimation.PlayAnimation((ACTION_INDEX)859, WrapMode.Loop);

                        // Starts the shot timer, so the first projectile fires 0.2 seconds into
                        // the channel.
                        m_fCreateTime = GameTime.time;
                        ++m_sUpdateStatus;
                    }
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    // Energy is sampled before this frame's drain. As a result, the frame that
                    // drains energy to zero still runs normally, and the channel ends on the next
                    // frame, when the sampled value is at or below zero.
                    float oldEnergy = Player.Instance.SystemFigure.Energy;
                    // The drain is per second scaled by frame time. For example, an m_fMpValue of
                    // 10 with a frame time of 0.02 removes 0.2.
                    Player.Instance.SystemFigure.ReduceEnergyPerFram(m_fMpValue * GameTime.deltaTime);
                    // The timer is reset on each shot, so shots come at intervals of at least 0.2
                    // seconds measured from the previous shot.
                    if (GameTime.time - m_fCreateTime > 0.2f)
                    {
                        //创建路径
                        m_fCreateTime = GameTime.time;

                        // The path starts 1.3 above the role. It then passes a random point at
                        // radius 3 within the 90–270 angle range, raised by 1 to 3.5, and ends at
                        // a random point within the -60–60 range, raised by 0.5 to 3.
                        nodes.Add(new Vector3(m_cSourceRole.GetPos().x, m_cSourceRole.GetPos().y + 1.3f, m_cSourceRole.GetPos().z));
                        Vector3 attackpos = NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), 3, m_cSourceRole, 90f, 270f);
                        float height = UnityEngine.Random.Range(1f, 3.5f);
                        nodes.Add(new Vector3(attackpos.x, attackpos.y + height, attackpos.z));
                        Vector3 attackpos2 = NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), 3, m_cSourceRole, -60f, 60);
                        height = UnityEngine.Random.Range(0.5f, 3.0f);
                        nodes.Add(new Vector3(attackpos2.x, attackpos2.y + height, attackpos2.z));

                        if (m_cTargetRole != null)
                        {
                            m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                        }
                        Vector3 bonePos = GetMeshPosByBone(m_cSourceRole, "Bip01");

                        m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectRay(207, bonePos, Quaternion.identity, Vector3.zero);

                        effectGo = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId);
                        FlyEffect flyEffect = effectGo.AddComponent<FlyEffect>();
                        // The FlyEffect receives its own array copy of the nodes, so clearing the
                        // list afterwards does not affect the projectile in flight.
                        flyEffect.Init(nodes.ToArray(), m_cSourceRole, m_cTargetRole, false, true);

                        Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponent<EffectRadial>().SetCallBackFun(EffCollisionEnter);
                        Collider bulletCollider = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponent<Collider>();
                        //这个地方做个子弹跳过所有友方的
                        List<Role> allyRoleList = SceneManager.RoleMan.GetAllyRole(m_cSourceRole);
                        // Ally colliders are skipped only when the caster's collider exists, is
                        // enabled and its object is active. Each ally is checked the same way
                        // before its collision with the projectile is ignored.
                        if (m_cSourceRole.GetTrans().GetComponent <Collider>() != null && m_cSourceRole.GetTrans().GetComponent <Collider>().enabled && m_cSourceRole.GetTrans().gameObject.activeSelf == true)
                        {
                            Physics.IgnoreCollision(bulletCollider, m_cSourceRole.GetTrans().GetComponent<Collider>());
                            foreach (Role everyRole in allyRoleList)
                            {

                                Collider everyCollider = everyRole.GetTrans().GetComponent <Collider>();
                                if (everyCollider != null && everyCollider.enabled && everyRole.GetTrans().gameObject.activeSelf == true)
                                    Physics.IgnoreCollision(bulletCollider, everyCollider);
                            }
                        }
                        // The list is emptied so the next shot builds a fresh three-point path.
                        nodes.Clear();

                        
                    }
                    // Ending the channel deletes the loop effect and plays the end animation. The
                    // next state then waits for that animation to finish.
                    if (StopLoop || oldEnergy <= 0)
                    {
                        SingletonMono<EffectManager>.GetInstance().Delete(m_iSFId);
                        pModAnimation.PlayAnimation((ACTION_INDEX)860);
                        ++m_sUpdateStatus;
                    }

                }
                break;
            case SKILL_STATUS_SHOOT_END:
                {

                    // Stays in this state until the end animation stops, then moves to the
                    // finished state.
                    if (!pModAnimation.IsPlaying((ACTION_INDEX)860))
                        ++m_sUpdateStatus;
                }
                break;
            case SKILL_STATUS_END:
                {

                }
                return false;
            default:
                break;
        }
        return true;
    }
    public override void Destory()
    {
        // The loop effect exists only during the middle phase, because it is created on entering
        // that phase and deleted when leaving it. The deletion here covers a skill destroyed
        // mid-channel.
        if (m_sUpdateStatus == SKILL_STATUS_SHOOT_MIDDLE)
            SingletonMono<EffectManager>.GetInstance().Delete(m_iSFId);
        base.Destory();
    }
    /// <summary>
    /// Collision callback registered on each projectile. It needs at least one contact point, which
    /// it uses both for the explosion position and for the value calculation with value entry 0.
    /// </summary>
    void EffCollisionEnter(int id, GameObject go, ContactPoint[] contactPoints)
    {
        SingletonMono<EffectManager>.GetInstance().Delete(id);
        //创建爆炸特效
        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(209, contactPoints[0].point, Quaternion.identity);
        Role hitRole = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(go);
        CalculationValue(0, m_cSourceRole, hitRole, contactPoints[0].point);
    }
}
