/*
 * Runs a timed beam skill. After its animation plays, the skill binds effect m_iBoomEffect to the
 * caster. Until m_fTotalHitTime has passed, it then fires a ray effect m_iRayID every
 * m_fIntervalHitTime from a child of that bound effect, aimed at the target or straight ahead.
 * Each ray reports its collision to EffCollisionEnter, which removes the ray, places hit effect
 * m_iRayHit at the first contact point and calls CalculationValue with value segment 0. The bound
 * effect's id is kept in m_iNowEffect and deleted either in the end state or in Destory.
 */
using UnityEngine;


using System.Collections.Generic;

using System;

using UnityUtility;





public class SkillUpdateYYBJ : CSkillBase

{

	//需要客户端填写

	private const short SKILL_VALUE_COUNT = 1; //百分比伤害数值段数

	

	private const short SKILL_STATUS_NONE = 0;

	private const short SKILL_STATUS_BEGIN = 1;

	private const short SKILL_STATUS_SHOOT_BEGIN = 2;

	private const short SKILL_STATUS_SHOOT_MIDDLE = 3;

	private const short SKILL_STATUS_SHOOT_END = 4;

	private const short SKILL_STATUS_SHOOT_END_END = 5;

	private const short SKILL_STATUS_END = 6;



	private int						m_iAnimation;

	private float					m_fIntervalHitTime;

	private float					m_fTotalHitTime;

	private string					m_strBone;

	private Vector3					m_vecOffsetPos;

	private Vector3					m_vecOffsetRotation;

	private int						m_iBoomEffect;

	private int						m_iRayID;

	private int						m_iRayHit;



	private int						m_iNowEffect;

	private int						m_iNowEffectID;

	private float					m_fHitStartTime;

	private GameObject go;

	private Vector3 m_vecShootTarget;



	//构造，以及设置公共参数
	public SkillUpdateYYBJ():base ()

	{

		// These codes are handed to the base class, which interprets them; only their values are
		// set here.
		m_sTargetType = 3;

		m_sRangeType = 3;

		m_sStopAnimateState = 4;

		

	}

	

	//克隆，直接复制本体的基础信息作为技能属性信息

	public SkillUpdateYYBJ(SkillUpdateYYBJ suyy):base(suyy)

	{

		

		// Only configuration is copied; the effect ids and timers are per-cast and are reset by
		// Init or set in Update.
		m_iAnimation = suyy.m_iAnimation;

		m_fIntervalHitTime = suyy.m_fIntervalHitTime;

		m_fTotalHitTime = suyy.m_fTotalHitTime;

		m_strBone = suyy.m_strBone;

		m_vecOffsetPos = suyy.m_vecOffsetPos;

		m_vecOffsetRotation = suyy.m_vecOffsetRotation;

		m_iBoomEffect = suyy.m_iBoomEffect;

		m_iRayID = suyy.m_iRayID;

		m_iRayHit = suyy.m_iRayHit;

	}



	//在删除一个技能的时候，你也许需要加载一些欲播放动作或者特效之类的，便于及时删除，不会挤爆内存

	//加载欲加载的资源

	public override KeyValuePair<string, Type>[] GetRes ()

	{

		List<KeyValuePair<string, Type>> resLst = new List<KeyValuePair<string, Type>> ();

		if (base.GetRes () != null) 

		{

			resLst.AddRange (base.GetRes ());

		}

		// Adds the paths for the bound effect, the ray and the hit effect, skipping any lookup
		// that returns null.
		KeyValuePair<string, Type>[] res = UtilityRoleResource.GetEffectResPath (m_iBoomEffect);

		if (res != null) 

		{

			resLst.AddRange (res);

		}

		res = UtilityRoleResource.GetEffectResPath (m_iRayID);

		if (res != null) 

		{

			resLst.AddRange (res);

		}

		res = UtilityRoleResource.GetEffectResPath (m_iRayHit);

		if (res != null) 

		{

			resLst.AddRange (res);

		}

		return resLst.ToArray ();

	}

	

	//技能克隆

	public override CSkillBase Clone()

	{

		SkillUpdateYYBJ suyy = new SkillUpdateYYBJ(this);

		return suyy;

	}

	

	public override void Init(Role sourceRole,Role targetRole,UnityEngine.Vector3 targetPos)

	{

		base.Init(sourceRole,targetRole,targetPos);//属性信息赋值

		// Zero means no effect is held, which Destory relies on to skip deletion.
		m_iNowEffect = 0;

		m_iNowEffectID = 0;

	}



	//对技能属性值做一个序列化处理

	
	public override void Write(UnityUtility.CSerializer cs)

	{

		base.Write(cs);



		// Writes one scope and one value string per segment; a segment with no value list is
		// written as an empty string, and m_lstValueScope must hold at least SKILL_VALUE_COUNT
		// entries or indexing throws.
		for(int i=0;i<SKILL_VALUE_COUNT;i++)

		{

			cs.Write(m_lstValueScope [i]);

			string str = i < m_lstValue.Count ? UtilityFunction.AnalyticalIntValue(m_lstValue [i]) : ""; 

			cs.Write(str);

		}



		cs.Write(m_iAnimation);

		cs.Write(m_fIntervalHitTime);

		cs.Write(m_fTotalHitTime);

		cs.Write(m_strBone);

		cs.Write(m_vecOffsetPos);

		cs.Write(m_vecOffsetRotation);

		cs.Write(m_iBoomEffect);

		cs.Write(m_iRayID);

		cs.Write(m_iRayHit);

	}





	//对技能属性值做一个反序列化解析

	
	public override void Read(UnityUtility.CSerializer cs)

	{





		base.Read(cs);

		// Both lists are cleared first so a repeated Read does not append to old data; a segment
		// whose parsed value list is empty is skipped, so m_lstValue can end up shorter than
		// m_lstValueScope.
		m_lstValue.Clear ();

		m_lstValueScope.Clear ();

		for(int i=0;i<SKILL_VALUE_COUNT;i++)

		{

			m_lstValueScope.Add (cs.ReadFloat ()); //技能段范围生效百分比

			string str = cs.ReadStr (); 

			List<List<int>> lstInt = UtilityFunction.AnalyticalStringValue  (str);

			if(lstInt.Count > 0)

				m_lstValue.Add (lstInt);

		}



		m_iAnimation = cs.ReadInt32();

		m_fIntervalHitTime = cs.ReadFloat();

		m_fTotalHitTime = cs.ReadFloat();

		m_strBone = cs.ReadStr();

		m_vecOffsetPos = cs.ReadVector3();

		m_vecOffsetRotation = cs.ReadVector3();

		m_iBoomEffect = cs.ReadInt32();

		m_iRayID = cs.ReadInt32();

		m_iRayHit = cs.ReadInt32();

	}





	public override void TextRead(List<string> infoList,ref int index)

	{



		base.TextRead(infoList,ref index);

		// Same segment parsing as Read, but reading from text entries; index advances by two per
		// segment plus fourteen for the fields after it.
		m_lstValue.Clear ();

		m_lstValueScope.Clear ();

		for(int i=0;i<SKILL_VALUE_COUNT;i++)//视具体情况确定是否需要

		{

			m_lstValueScope.Add (System.Convert.ToSingle (infoList[index++])); //技能段范围生效百分比

			string str = infoList[index++]; 

			List<List<int>> lstInt = UtilityFunction.AnalyticalStringValue (str);

			if(lstInt.Count > 0)

				m_lstValue.Add (lstInt);

		}



		m_iAnimation = System.Convert.ToInt32(infoList[index++]);

		m_fIntervalHitTime = System.Convert.ToSingle(infoList[index++]);

		m_fTotalHitTime = System.Convert.ToSingle(infoList[index++]);

		m_strBone = infoList[index++];



		float ox = System.Convert.ToSingle(infoList[index++]);

		float oy = System.Convert.ToSingle(infoList[index++]);

		float oz = System.Convert.ToSingle(infoList[index++]);

		m_vecOffsetPos = new UnityEngine.Vector3(ox,oy,oz);



		ox = System.Convert.ToSingle(infoList[index++]);

		oy = System.Convert.ToSingle(infoList[index++]);

		oz = System.Convert.ToSingle(infoList[index++]);

		m_vecOffsetRotation = new UnityEngine.Vector3(ox,oy,oz);



		m_iBoomEffect = System.Convert.ToInt32(infoList[index++]);

		m_iRayID = System.Convert.ToInt32(infoList[index++]);

		m_iRayHit = System.Convert.ToInt32(infoList[index++]);

	}

	





	//技能释放东西的销毁工作

	public override void Destory()

	{

		// The bound effect is deleted only if still held; the end state also zeroes m_iNowEffect,
		// so the effect is never deleted twice.
		if (m_iNowEffect != 0)

		{

			EffectManager.GetInstance().Delete(m_iNowEffect);

			m_iNowEffect = 0;

		}



		base.Destory();

	}



	//技能每桢的计算工作，返回值判断是否结束技能，true为未结束，false为技能结束

	public override bool Update()

	{



		if(!base.Update()) 

		{

			return false;

		}

		ModAnimation modAnim = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);

		switch(m_sUpdateStatus)

		{

		// Spends one frame here before the animation starts.
		case SKILL_STATUS_BEGIN:

			m_sUpdateStatus ++;

			break;

		case SKILL_STATUS_SHOOT_BEGIN:

			modAnim.PlayAnimation((ACTION_INDEX)m_iAnimation);

			m_sUpdateStatus++;

			break;

			

			case SKILL_STATUS_SHOOT_MIDDLE:

			// Waits until the animation stops before binding the effect.
			if(!modAnim.IsPlaying((ACTION_INDEX)m_iAnimation))

			{

				m_sUpdateStatus++;

			}

			break;

			

		case SKILL_STATUS_SHOOT_END:

			// Both timers start together: m_fCreateTime limits the whole firing phase and
			// m_fHitStartTime spaces the individual rays.
			m_iNowEffect =  EffectManager.GetInstance().AddEffectBind (m_iBoomEffect,m_cSourceRole.GetTrans().gameObject);

			m_fCreateTime = GameTime.time;

			m_fHitStartTime = GameTime.time;

			m_sUpdateStatus++;

				break;

				

		case SKILL_STATUS_SHOOT_END_END:

				// The bound effect is looked up each frame, and the position of its named child is
				// used as the origin of each ray.
				GameObject goo = Singleton<ActorManager>.GetInstance().GetObject (m_iNowEffect);

				Vector3 tr =goo.transform.FindChild("hanlijineng_faqixuli_zhaohuanguai").position;

				// With an interval of 0.5 and a total of 3, a ray fires about every 0.5 s, so
				// roughly six rays go out, the exact count depending on frame timing.
				if (GameTime.time - m_fHitStartTime >= m_fIntervalHitTime) 

				{

					Role target = m_cTargetRole as Role;

					if(target!=null)

					{

						Vector3 tangetTrans = target.GetPos();

						tangetTrans.y = m_cSourceRole.GetPos().y;

						m_cSourceRole.GetTrans().LookAt(tangetTrans);

						// Aims half a unit above the target's position, while the caster is turned
						// only on the horizontal plane.
						m_vecShootTarget = target.GetPos () + Vector3.up * 0.5f;

					} else 

					{

						m_vecShootTarget = Vector3.zero;

					}

					// Resetting here measures the next interval from this shot.
					m_fHitStartTime = GameTime.time;

					if(target!=null)

					{//向目标射线

						Vector3 needPos = m_vecShootTarget - tr;

						m_iNowEffectID = EffectManager.GetInstance ().AddEffectRay (m_iRayID, tr, Quaternion.LookRotation(needPos), Vector3.forward * 2);

					} else 

					{//向前向射线

						m_iNowEffectID = EffectManager.GetInstance ().AddEffectRay (m_iRayID, tr, m_cSourceRole.GetTrans().rotation, Vector3.forward * 2);

					}



					// Registers the collision callback on the new ray so each hit is routed to
					// EffCollisionEnter.
					Singleton<ActorManager>.GetInstance ().GetObject (m_iNowEffectID)

						.GetComponent<EffectRadial> ().SetCallBackFun (EffCollisionEnter);

					UnityEngine.Collider  colli=Singleton<ActorManager>.GetInstance ().GetObject (m_iNowEffectID).GetComponent<Collider> ();

					// Stops the ray from colliding with the caster and the roles returned by
					// GetAllyRole, but only when the caster's own collider exists, is enabled and
					// its object is active; each ally must meet the same three conditions.
					List<Role> roleLst = SceneManager.RoleMan.GetAllyRole (m_cSourceRole);

					if (m_cSourceRole.GetTrans ().GetComponent<UnityEngine.Collider> () != null 

						&& m_cSourceRole.GetTrans ().GetComponent<UnityEngine.Collider> ().enabled 

						&& m_cSourceRole.GetTrans ().gameObject.activeSelf) 

					{

						UnityEngine.Physics.IgnoreCollision (colli, m_cSourceRole.GetTrans ().GetComponent<UnityEngine.Collider> ());

						foreach (Role r in roleLst) 

						{

							UnityEngine.Collider  collider=r.GetTrans().GetComponent<Collider>();

							if (collider != null 

								&& collider.enabled 

								&& r.GetTrans ().gameObject.activeSelf) 

							{

								UnityEngine.Physics.IgnoreCollision (colli, collider);

							}



						}

					}

				}

					// Once the total time is exceeded, the end state deletes the bound effect on
					// the next frame and ends the skill.
					if (GameTime.time - m_fCreateTime > m_fTotalHitTime)

					{

						m_sUpdateStatus ++;

					}

					break;

		case SKILL_STATUS_END:

			EffectManager.GetInstance().Delete(m_iNowEffect);

			m_iNowEffect = 0;

			return false;

		}

		return true;

	}



	/// <summary>
	/// Deletes the ray that hit so each ray lands once, spawns the hit effect at the first contact
	/// point and runs value segment 0 against the role found on the hit object; contactPoints must
	/// not be empty.
	/// </summary>
	private void EffCollisionEnter(int id,GameObject goo,ContactPoint[] contactPoints)

	{



		EffectManager.GetInstance().Delete(id);

		EffectManager.GetInstance().AddEffectFixure(m_iRayHit,contactPoints[0].point,Quaternion.identity);



		Role target = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo (goo);

		CalculationValue (0, m_cSourceRole,target, contactPoints [0].point);

	}

}
