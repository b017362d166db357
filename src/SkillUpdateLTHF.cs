/*
 * Runs a single-target skill that fires a ray effect from the caster and adds m_iBuffId to each
 * monster the ray's collider reports. Settings load from binary or text data in a fixed order
 * after the base fields, and Clone copies them so each cast starts from Init with no live effect
 * id. Update is called per frame and steps m_sUpdateStatus from BEGIN to END: it plays the
 * animation and spawns the ray, keeps the ray's collider armed until ten seconds past
 * m_fCreateTime, then deletes it. Destory stops both the caster's and the ray's colliders.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityUtility;

public class SkillUpdateLTHF : CSkillBase
{
    /// <summary>
    /// Update moves between these values by incrementing m_sUpdateStatus, so they must stay
    /// consecutive and in this order.
    /// </summary>
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_END = 4;
    private const short SKILL_STATUS_END = 5;


    private int m_iAnimation;
    private int m_iEffectId;
    private float m_fBreakTime;//打断时间..
    private int m_iBuffId;


    /// <summary>
    /// Id returned by AddEffectRay for the live ray; Init sets it to 0, and Update and Destory both
    /// look the effect up by it.
    /// </summary>
    int m_iNowEffectId;

    public SkillUpdateLTHF()
    {
        m_sTargetType = CSkillBase.TARGET_TYPE_TARGET;
        m_sRangeType = CSkillBase.RANGE_TYPE_SINGLE;
        m_sStopAnimateState = CSkillBase.SKILL_STOP_ANIMATE_STATUS_SHOOT_END;

    }

    public SkillUpdateLTHF(SkillUpdateLTHF suhf)
        : base(suhf)
    {
        m_iAnimation = suhf.m_iAnimation;
        m_iEffectId = suhf.m_iEffectId;
        m_fBreakTime = suhf.m_fBreakTime;
        m_iBuffId = suhf.m_iBuffId;
    }

    /// <summary>
    /// Collects the base skill's resources plus those of the ray effect; a null array from either
    /// source is skipped.
    /// </summary>
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> list = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            list.AddRange(base.GetRes());
        }
        KeyValuePair<string, System.Type>[] resArray = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (resArray != null)
        {
            list.AddRange(resArray);
        }
        return list.ToArray();
    }

    #region Action
    public override CSkillBase Clone()
    {
        SkillUpdateLTHF suhf = new SkillUpdateLTHF(this);
        return suhf;
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_iNowEffectId = 0;
    }

    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);

        cs.Write(m_iAnimation);
        cs.Write(m_iEffectId);
        cs.Write(m_fBreakTime);
        cs.Write(m_iBuffId);
    }

    /// <summary>
    /// Must read the same four fields in the same order Write emits them, after the base fields, or
    /// every later value shifts.
    /// </summary>
    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);

        m_iAnimation = cs.ReadInt32();
        m_iEffectId = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_iBuffId = cs.ReadInt32();
    }

    /// <summary>
    /// Consumes four tokens starting at index and leaves index just past them, so the next reader
    /// continues from there; a token that won't parse throws from Convert.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_iEffectId = System.Convert.ToInt32(infoList[index++]);
        m_fBreakTime = System.Convert.ToSingle(infoList[index++]);
        m_iBuffId = System.Convert.ToInt32(infoList[index++]);
    }

    public override void Destory()
    {
        ModColliderProperty modCollider = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (modCollider != null)
        {
            modCollider.Stop();
        }
        // The ray's collider is stopped separately because it belongs to the effect, not to the
        // caster's collider module.
        EffectBase effectBase = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
        if (effectBase != null)
        {
            effectBase.ColliderProperty.Stop();
        }
        base.Destory();
    }	

	public override bool Update()
	{
		if( !base.Update() )
		{
			return false;
		}
		ModAnimation modAnimatin = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
		switch( m_sUpdateStatus )
		{
		case SKILL_STATUS_BEGIN:
			++m_sUpdateStatus;
			break;
		case SKILL_STATUS_SHOOT_BEGIN:
			modAnimatin.PlayAnimation((ACTION_INDEX)m_iAnimation);
            Transform sourceTran = m_cSourceRole.GetTrans();
            Vector3 initPos = sourceTran.position;
            // The ray starts at the caster's position, unrotated, with the forward vector scaled
            // to half length as its direction.
            m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectRay(m_iEffectId, initPos,  Quaternion.identity, m_cSourceRole.GetTrans().forward*0.5f);
			++m_sUpdateStatus;
			break;
		case SKILL_STATUS_SHOOT_MIDDLE:
            // These three calls run on every frame spent in this state, setting the callback and
            // calling Start again each time.
            EffectBase effectBase = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
            effectBase.ColliderProperty.SetCallBack(EffectCallBack);
            effectBase.ColliderProperty.Start(null, 0);
            if (!modAnimatin.IsPlaying((ACTION_INDEX)m_iAnimation))
			{
				m_sStopAnimateState = CSkillBase.SKILL_STOP_ANIMATE_STATUS_SHOOT_MIDDLE;
			}
            // m_fCreateTime is not reset in this class; e.g. with a create time of 3.0 the ray is
            // deleted on the first frame after 13.0.
            if (GameTime.time -  m_fCreateTime > 10f)
            {
                ++m_sUpdateStatus;
            }
            break;
        case SKILL_STATUS_SHOOT_END:
            SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);
            ++m_sUpdateStatus;
			break;
		case SKILL_STATUS_END:
			return false;
		}
		return true;
	}

    /// <summary>
    /// arg1 is taken as the hit collider; only a role whose organization type is monster gets the
    /// buff, and a missing buff module skips it.
    /// </summary>
    private void EffectCallBack(object arg, object arg1) 
    {
        Collider collider = arg1 as Collider;
        Role fightRole = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(collider.gameObject);
        if (fightRole != null)
        {
            ModOrganization mOrg = fightRole.GetModule(MODULE_TYPE.MT_ORGANIZATION) as ModOrganization;
            if (mOrg.OrgType == ORG_TYPE.OT_MONSTER)
            {
                ModBuffProperty modBuff = (ModBuffProperty)fightRole.GetModule(MODULE_TYPE.MT_BUFF);
                if (modBuff != null)
                {
                    modBuff.AddBuff(m_iBuffId);
                }
            }
        }
    }
	#endregion
		
}
