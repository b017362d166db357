/*
 * Fires a series of projectiles from the source role's head at the target while a camera feature
 * is applied to a broadcast area. In Update, BEGIN applies camera feature m_iFaetureId, and
 * SHOOT_BEGIN faces the target, plays the animation and spawns a cast effect. SHOOT_MIDDLE then
 * launches one projectile per round 1.6 seconds in, repeating from SHOOT_BEGIN while _count is
 * below m_iCount. EffCollisionEnter handles contacts: a non-role or a role of another type deletes
 * the projectile, the second case also hurts the target role, and every contact counts toward
 * HitCount, which Update uses to call CalculationValue every 1.5 seconds. SHOOT_END restores
 * camera feature m_iInitalId after 5 seconds, and Write, Read and TextRead serialize the
 * configuration in one shared order.
 */
using System.Collections.Generic;
using UnityEngine;
using XmlConfig;

public class SkillUpdateNYDYP : CSkillBase
{
    /// <summary>
    /// Number of value slots serialized ahead of this skill's own fields; Update passes slot 0 to
    /// CalculationValue.
    /// </summary>
    private const short SKILL_VALUE_COUNT = 1;
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_END = 4;
    private const short SKILL_STATUS_END = 5;

    int m_iAnimation;
    int m_iStartEffect;
    float m_fBreakTime;
    string m_strEffectPart;
    float m_fHigh;
    float m_fDimian;
    /// <summary>
    /// Extra rounds after the first: Update returns to SHOOT_BEGIN while _count is below this.
    /// </summary>
    int m_iCount;
    int m_iAreaId;
    int m_iFaetureId;
    int m_iInitalId;

    int _count;

    /// <summary>
    /// Projectiles launched in the current round; the check against 1 limits each round to one.
    /// </summary>
    int count;
    /// <summary>
    /// Contacts reported by EffCollisionEnter since the last launch; any value of 1 or more enables
    /// the periodic CalculationValue calls.
    /// </summary>
    int HitCount;
    /// <summary>
    /// Camera area looked up in BEGIN and reused in SHOOT_END to apply m_iInitalId.
    /// </summary>
    FightCameraArea fca;
    List<Vector3> nodes = new List<Vector3>();
    UnityEngine.Vector3[] pathNotes;
    UnityEngine.GameObject effectGo;
    int m_iNowEffectId;
    /// <summary>
    /// Time of the first contact, of a round restart, or of the last periodic CalculationValue
    /// call; the 1.5 second interval counts from it.
    /// </summary>
    float m_fHitStartTime;


    public SkillUpdateNYDYP()
    {
        m_sTargetType = (short)SkillTargetType.ENEMY;
        m_sRangeType = (short)SkillRangeType.ONLYOBJECT;
        m_sStopAnimateState = SKILL_STATUS_SHOOT_END;
    }

    /// <summary>
    /// Copies configuration only; counters, the camera area and effect references are reset in Init
    /// or assigned during the cast.
    /// </summary>
    public SkillUpdateNYDYP(SkillUpdateNYDYP suph)
        : base(suph)
    {
        m_iAnimation = suph.m_iAnimation;
        m_iStartEffect = suph.m_iStartEffect;
        m_fBreakTime = suph.m_fBreakTime;
        m_strEffectPart = suph.m_strEffectPart;
        m_fHigh = suph.m_fHigh;
        m_fDimian = suph.m_fDimian;
        m_iCount = suph.m_iCount;
        m_iAreaId = suph.m_iAreaId;
        m_iFaetureId = suph.m_iFaetureId;
        m_iInitalId = suph.m_iInitalId;
    }
    /// <summary>
    /// Collects the base skill's resources plus those of the three effects this skill spawns,
    /// skipping null lookups.
    /// </summary>
    public override System.Collections.Generic.KeyValuePair<string, System.Type>[] GetRes()
    {
        System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, System.Type>> array = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, System.Type>>();

		if (base.GetRes() != null)
		{
			array.AddRange(base.GetRes());
		}

        System.Collections.Generic.KeyValuePair<string, System.Type>[] effect1 = UtilityRoleResource.GetEffectResPath(578);
        if (effect1 != null)
        {
            array.AddRange(effect1);
        }
        System.Collections.Generic.KeyValuePair<string, System.Type>[] effect2 = UtilityRoleResource.GetEffectResPath(579);
        if (effect2 != null)
        {
            array.AddRange(effect2);
        }
        System.Collections.Generic.KeyValuePair<string, System.Type>[] effect3 = UtilityRoleResource.GetEffectResPath(580);
        if (effect3 != null)
        {
            array.AddRange(effect3);
        }

        return array.ToArray();
    }
    public override CSkillBase Clone()
    {
        SkillUpdateNYDYP skill = new SkillUpdateNYDYP(this);

        return skill;
    }

    /// <summary>
    /// Resets counters for a new cast; m_fHitStartTime, fca and effectGo are not reset here and are
    /// assigned during Update or on first contact.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, UnityEngine.Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        nodes.Clear();
        m_iNowEffectId = 0;
        count = 0;
        HitCount = 0;
        _count = 0;

    }
    /// <summary>
    /// Writes each value slot as its scope float followed by its value list as text, or an empty
    /// string when the slot has no list, then the fields in the order Read and TextRead expect.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            cs.Write(m_lstValueScope[i]);
            // m_lstValue can be shorter than m_lstValueScope because Read and TextRead skip empty
            // lists, hence the bounds check.
            string strValue = i < m_lstValue.Count ? UnityUtility.UtilityFunction.AnalyticalIntValue(m_lstValue[i]) : string.Empty;
            cs.Write(strValue);
        }
        cs.Write(m_iAnimation);
        cs.Write(m_iStartEffect);
        cs.Write(m_fBreakTime);
        cs.Write(m_strEffectPart);
        cs.Write(m_fHigh);
        cs.Write(m_fDimian);
        cs.Write(m_iCount);
        cs.Write(m_iAreaId);
        cs.Write(m_iFaetureId);
        cs.Write(m_iInitalId);
    }
    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        // Both lists are cleared first, so reading again replaces the slots rather than appending
        // to them.
        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            m_lstValueScope.Add(cs.ReadFloat());
            string strValue = cs.ReadStr();
            System.Collections.Generic.List<System.Collections.Generic.List<int>> lstValue = UnityUtility.UtilityFunction.AnalyticalStringValue(strValue);
            // An empty parse adds a scope without a value list, leaving the two lists with
            // different counts.
            if (lstValue.Count > 0)
            {
                m_lstValue.Add(lstValue);
            }
        }
        m_iAnimation = cs.ReadInt32();
        m_iStartEffect = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_strEffectPart = cs.ReadStr();
        m_fHigh = cs.ReadFloat();
        m_fDimian = cs.ReadFloat();
        m_iCount = cs.ReadInt32();
        m_iAreaId = cs.ReadInt32();
        m_iFaetureId = cs.ReadInt32();
        m_iInitalId = cs.ReadInt32();
    }
    public override void TextRead(System.Collections.Generic.List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            m_lstValueScope.Add(System.Convert.ToSingle(infoList[index++]));
            string strValue = infoList[index++];
            System.Collections.Generic.List<System.Collections.Generic.List<int>> lstValue = UnityUtility.UtilityFunction.AnalyticalStringValue(strValue);
            if (lstValue.Count > 0)
            {
                m_lstValue.Add(lstValue);
            }
        }
        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_iStartEffect = System.Convert.ToInt32(infoList[index++]);
        m_fBreakTime = System.Convert.ToSingle(infoList[index++]);
        m_strEffectPart = infoList[index++];
        m_fHigh = System.Convert.ToSingle(infoList[index++]);
        m_fDimian = System.Convert.ToSingle(infoList[index++]);
        m_iCount = System.Convert.ToInt32(infoList[index++]);
        m_iAreaId = System.Convert.ToInt32(infoList[index++]);
        m_iFaetureId = System.Convert.ToInt32(infoList[index++]);
        m_iInitalId = System.Convert.ToInt32(infoList[index++]);
    }
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        ModAnimation anim = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN://动作起始点
                {
                    // Applies camera feature m_iFaetureId to the area when it exists; a missing
                    // area only logs a warning and the skill goes on.
                    fca = BroadcastManager.Instance.GetArea(m_iAreaId);
                    if (fca!=null)
                    {
                        fca.ApplyFeature(m_iFaetureId,null);
                    }
                    else
                    {
                        Debug.LogWarning("*****can't find  Camera  AreaId" );
                    }
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN://动作开始
                {
                    // Faces the target on the horizontal plane when there is one; the animation,
                    // cast effect and timer restart happen in every round.
                    if (m_cTargetRole != null)
                    {
                        m_cSourceRole.GetTrans().LookAt(new UnityEngine.Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                    }
                    anim.PlayAnimation((ACTION_INDEX)m_iAnimation);
                    count = 0;
                    SingletonMono<EffectManager>.GetInstance().AddEffectFixure(580,m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE://发射技能瞬间
                {
                    // Once per round, 1.6 seconds in, launches a projectile from the head bone
                    // position, which a move component carries to the target's current position
                    // over 1.5 seconds; the timer is restarted here too.
                    if (GameTime.time - m_fCreateTime > 1.6f && count < 1)
                    {   
                        // Each launch resets HitCount, so the periodic CalculationValue calls
                        // pause until the new projectile reports a contact.
                        HitCount = 0;
                        m_fCreateTime = GameTime.time;                      
                        Vector3 pos = GetMeshPosByBone(m_cSourceRole, "MobMesh/Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 Head");
                        m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectRay(579,pos, Quaternion.identity, Vector3.zero);
                        effectGo = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId);

                        // 添加move组件
                        MoveComponent moveComp = MoveComponent.AddMove(MOVE_CLASS.CAST, effectGo);
                        moveComp.Move.SetCostTime(1.5f);
                        moveComp.Move.SetTargetPos(m_cTargetRole.GetPos());

                        // Contacts of the projectile are routed to EffCollisionEnter.
                        Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponent<EffectRadial>().SetCallBackFun(EffCollisionEnter);
                        UnityEngine.Collider eff = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponent<UnityEngine.Collider>();

                        System.Collections.Generic.List<Role> rl = SceneManager.RoleMan.GetAllyRole(m_cSourceRole);
                        // Only when the source's own collider is present, enabled and active does
                        // the projectile ignore it and the enabled, active colliders of the
                        // source's allies; otherwise no collisions are ignored.
                        if (m_cSourceRole.GetTrans().GetComponent<UnityEngine.Collider>() != null
                            && m_cSourceRole.GetTrans().GetComponent<UnityEngine.Collider>().enabled
                            && m_cSourceRole.GetTrans().gameObject.activeSelf)
                        {
                            UnityEngine.Physics.IgnoreCollision(eff, m_cSourceRole.GetTrans().GetComponent<UnityEngine.Collider>());
                            foreach (Role item in rl)
                            {
                                UnityEngine.Collider c = item.GetTrans().GetComponent<UnityEngine.Collider>();
                                if (c != null && c.enabled && item.GetTrans().gameObject.activeSelf)
                                {
                                    UnityEngine.Physics.IgnoreCollision(eff, c);
                                }
                            }
                        }
                        nodes.Clear();
                        count++;
                    }
                    // When the animation ends, another round starts while _count is below
                    // m_iCount, e.g. m_iCount 2 gives three rounds; after the last one the
                    // stop-animate state is set to SHOOT_MIDDLE and the status is left unchanged.
                    if (!anim.IsPlaying((ACTION_INDEX)m_iAnimation))
                    {
                        if (_count < m_iCount)
                        {                        
                            _count++;
                            // Restarting the hit timer here pushes the next periodic call a full
                            // 1.5 seconds away.
                            m_fHitStartTime = GameTime.time;
                            m_sUpdateStatus = SKILL_STATUS_SHOOT_BEGIN;
                        }
                        else
                        {                       
                            m_sStopAnimateState = SKILL_STATUS_SHOOT_MIDDLE;
                        }
                    }

                    
                    // After any contact, calls CalculationValue for value slot 0 every 1.5
                    // seconds, e.g. a first contact at 10.0 gives calls at 11.5, 13.0 and so on
                    // while HitCount stays above zero.
                    if (HitCount >= 1)
                    {
                        if (GameTime.time - m_fHitStartTime >= 1.5f)
                        {
                            m_fHitStartTime = GameTime.time;
                            CalculationValue(0, m_cSourceRole, m_cTargetRole, m_vecTargetPos);
                        }
                    }
                }
            break;
            case SKILL_STATUS_SHOOT_END://动作结束
                {
                    // Applies camera feature m_iInitalId 5 seconds after the timer was last set,
                    // warning instead when no area was found.
                    if (GameTime.time - m_fCreateTime > 5f)
                    {
                        if (fca!=null)
                        {
                            fca.ApplyFeature(m_iInitalId,null);
                        }
                        else
                        {
                            Debug.LogWarning("** FightCameraArea  is  Null**");
                        }
                        m_sUpdateStatus++;
                    }
                }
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
    /// Callback for projectile contacts; contactPoints must hold at least one point, since its
    /// first entry is read.
    /// </summary>
    void EffCollisionEnter(int id, GameObject go, ContactPoint[] contactPoints)
    {
        Role role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(go);
        // A role of another type deletes the projectile, spawns effect 578 at the target role's
        // position and hurts m_cTargetRole, not necessarily the role touched, with a fixed -2000
        // damage from the contact point.
        if (role != null && role._roleType != m_cSourceRole._roleType)
        {
            SingletonMono<EffectManager>.GetInstance().Delete(id);
            SingletonMono<EffectManager>.GetInstance().AddEffectFixure(578,m_cTargetRole.GetPos(),Quaternion.identity);
            FightInfo fInfo = new FightInfo();
            fInfo._role = m_cSourceRole;
            fInfo._damage = -2000;
            fInfo._fightType = (FightInfo.FightType)m_sDamageType;
            fInfo.hurtBev = 9001;
            fInfo.attackPoint = contactPoints[0].point;
            fInfo.screenShakeID = 1;
            fInfo.timeScaleID = 1;
            fInfo.skillID = ID;
            ModFight fight = (ModFight)m_cTargetRole.GetModule(MODULE_TYPE.MT_FIGHT);
            fight.Hurt(fInfo, ACTION_INDEX.AN_NONE);
        }
        // Contact with a non-role deletes the projectile and spawns 578 at the contact point;
        // contact with a role of the same type does neither.
        if (role == null)
        {
            SingletonMono<EffectManager>.GetInstance().Delete(id);
            SingletonMono<EffectManager>.GetInstance().AddEffectFixure(578,contactPoints[0].point,Quaternion.identity);
        }
        // Every contact counts, including same-type ones; the first one starts the interval for
        // the periodic calls in Update.
        if (HitCount == 0)
        {
            m_fHitStartTime = GameTime.time;
        }
        HitCount++;
    }
}
