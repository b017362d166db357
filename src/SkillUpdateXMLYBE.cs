/*
 * Runs a short dash skill: the source role turns toward its target, plays an animation and slides
 * for up to 0.8 seconds toward a random point 3 units from the target (or from itself when there
 * is no target). Update is a state machine that moves one stage per call, spawning fixed effects
 * 589, 590 and 591 at the start, during and at the end of the slide. The camera area found in the
 * first stage is kept in fca so the last stage restores the same area after the animation ends.
 * Write, Read and TextRead must keep the same field order.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 闪现
/// </summary>
public class SkillUpdateXMLYBE : CSkillBase 
{
	/// <summary>
	/// Update moves between stages with ++, so these values must stay consecutive.
	/// </summary>
	private const short SKILL_STATUS_NONE = 0;
	private const short SKILL_STATUS_BEGIN = 1;
	private const short SKILL_STATUS_SHOOT_BEGIN = 2;
	private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
	private const short SKILL_STATUS_SHOOT_END = 4;
	private const short SKILL_STATUS_END = 5;
	private int m_iAnimation = 0;  //技能播放动画
	private float m_fBreakTime = 0;//技能触发时间
	/// <summary>
	/// Selects the camera area; m_iFaetureId is applied when the skill starts and m_iInitalId once
	/// the animation has finished.
	/// </summary>
	private int m_iAreaId = 0;
	private int m_iFaetureId = 0;
	private int m_iInitalId = 0;

	/// <summary>
	/// Ensures the bound slide effect is added only once per cast; Init clears it.
	/// </summary>
	private bool m_bIsEffect = false;
	private FightCameraArea fca;
	
	/// <summary>
	/// pos is the slide destination, and dir is the full offset to it, not a unit vector, so a
	/// longer dash moves faster.
	/// </summary>
	private Vector3 pos;
	private Vector3 dir;
	private float speed = 0f;
	public SkillUpdateXMLYBE()
	{
		m_sTargetType = 0;
		m_sRangeType = SKILL_RANGE_TYPE.SRT_SPHERE;
		m_sStopAnimateState = (short)ACTION_INDEX.APPEAR;
	}	

	/// <summary>
	/// Copies only configuration; per-cast state is reset by Init.
	/// </summary>
	public SkillUpdateXMLYBE(SkillUpdateXMLYBE suec)
		:base(suec)
	{
		m_iAnimation = suec.m_iAnimation;
		m_fBreakTime = suec.m_fBreakTime;
		m_iAreaId = suec.m_iAreaId;
		m_iFaetureId = suec.m_iFaetureId;
		m_iInitalId = suec.m_iInitalId;
	}

	/// <summary>
	/// Collects the base resources plus the three fixed effects Update spawns, skipping any that
	/// return null.
	/// </summary>
	public override KeyValuePair<string, System.Type>[] GetRes()
	{
		List<KeyValuePair<string, System.Type>> list = new List<KeyValuePair<string, System.Type>>();
		if (null != base.GetRes())
		{
			list.AddRange(base.GetRes());
		}
		
		KeyValuePair<string, System.Type>[] Res = UtilityRoleResource.GetEffectResPath(589);
		if (Res != null)
		{
			list.AddRange(Res);
		}
		
		KeyValuePair<string, System.Type>[] Res1 = UtilityRoleResource.GetEffectResPath(590);
		if (Res1 != null)
		{
			list.AddRange(Res1);
		}
		
		KeyValuePair<string, System.Type>[] Res2 = UtilityRoleResource.GetEffectResPath(591);
		if (Res2 != null)
		{
			list.AddRange(Res2);
		}
		
		return list.ToArray();
	}

	public override CSkillBase Clone()
	{
		SkillUpdateXMLYBE suec = new SkillUpdateXMLYBE(this);
		return suec;
	}
	/*
	 *  初始化
	 */
	public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
	{
		base.Init(sourceRole, targetRole, targetPos);
		m_bIsEffect = false;
	}

	/// <summary>
	/// 存
	/// </summary>
	/// <param name="cs"></param>
	public override void Write(UnityUtility.CSerializer cs)
	{
		// Read and TextRead consume fields in this same order.
		base.Write(cs);
		
		cs.Write(m_iAnimation);
		cs.Write(m_fBreakTime);
		cs.Write(m_iAreaId);
		cs.Write(m_iFaetureId);
		cs.Write(m_iInitalId);
	}

	/// <summary>
	/// 读
	/// </summary>
	/// <param name="cs"></param>
	public override void Read(UnityUtility.CSerializer cs)
	{
		base.Read(cs);
		m_iAnimation = cs.ReadInt32();
		m_fBreakTime = cs.ReadFloat();
		m_iAreaId = cs.ReadInt32();
		m_iFaetureId = cs.ReadInt32();
		m_iInitalId = cs.ReadInt32();
	}

	public override void TextRead(List<string> infoList, ref int index)
	{
		base.TextRead(infoList, ref index);
		m_iAnimation = System.Convert.ToInt32(infoList[index++]);
		m_fBreakTime = System.Convert.ToSingle(infoList[index++]);
		m_iAreaId = System.Convert.ToInt32(infoList[index++]);
		m_iFaetureId = System.Convert.ToInt32(infoList[index++]);
		m_iInitalId = System.Convert.ToInt32(infoList[index++]);
		
	}

	public override void Destory()
	{
		// Stops the source role's collider module when the skill is torn down.
		ModColliderProperty collider = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
		if (collider != null)
		{
			collider.Stop();
		}

		base.Destory();
	}

	public override bool Update()
	{
		if (false == base.Update())
		{
			return false;
		}

		ModAnimation ma = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);

		switch(m_sUpdateStatus)
		{
		// A missing area is only logged and the skill continues; SHOOT_END then logs again instead
		// of restoring.
		case SKILL_STATUS_BEGIN:
			fca = BroadcastManager.Instance.GetArea(m_iAreaId);
			if(fca != null) fca.ApplyFeature(m_iFaetureId,null);
			else Debug.LogWarning ("*****can't find  Camera  AreaId");
			m_sUpdateStatus++;
			break;		
		case SKILL_STATUS_SHOOT_BEGIN:
			SingletonMono<EffectManager>.GetInstance().AddEffectFixure(589, m_cSourceRole.GetPos()+new Vector3(0,0.1f,0), Quaternion.identity);
			if (m_cTargetRole != null)
			{
				// Keeps the source's own height in the look point so the role turns only around
				// the vertical axis.
				m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
			}
			ma.PlayAnimation((ACTION_INDEX)m_iAnimation);
			
			pos = NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnRadius(m_cTargetRole != null ? m_cTargetRole.GetPos() : m_cSourceRole.GetPos(), 3f);
			dir = pos - m_cSourceRole.GetPos();
			// Restarts the timer so the 0.8 second slide window is measured from here.
			m_fCreateTime = GameTime.time;
			m_sUpdateStatus++;
			break;
		case SKILL_STATUS_SHOOT_MIDDLE:
			if((GameTime.time - m_fCreateTime) < 0.8f){
				CharacterController t = m_cSourceRole.GetTrans().GetComponent<CharacterController>();
				if(!m_bIsEffect){
					m_bIsEffect=true;
					SingletonMono<EffectManager>.GetInstance().AddEffectBind(590, m_cSourceRole.GetTrans().gameObject);
				}
				// Pushes the controller down one unit each frame before the horizontal step, then
				// moves 1.5 times dir per second; a 3-unit dir gives 4.5 units/s, about 3.6 units
				// in 0.8 s.
				t.Move (Vector3.up*-1);
				t.Move(dir*1.5f*GameTime.deltaTime);
				m_cSourceRole.roleGameObject.RoleColliderCheck.OpenCheck();
			}
			// Either limit ends the slide: 0.8 s elapsed or within 1.5 units of pos; the landing
			// effect spawns once as the stage advances.
			if((GameTime.time - m_fCreateTime >= 0.8f)||((m_cSourceRole.GetPos() - pos).magnitude < 1.5f)){
				SingletonMono<EffectManager>.GetInstance().AddEffectFixure(591, m_cSourceRole.GetPos()+new Vector3(0,0.1f,0), Quaternion.identity);
				m_sUpdateStatus++;
            }
			break;
		case SKILL_STATUS_SHOOT_END:
			// Waits for the dash animation to finish before restoring the camera feature.
			if (!ma.IsPlaying((ACTION_INDEX)m_iAnimation))
			{
				if(fca != null) fca.ApplyFeature(m_iInitalId,null);
				else Debug.LogWarning ("** FightCameraArea  is  Null**");
				m_sUpdateStatus++;
			}
			break;
		case SKILL_STATUS_END:
			return false;
		default:
			break;
		}

		return true;
	}
}
