/*
 * Runs a summon-and-move skill. It plays an animation and places effect 747 at the caster. After
 * m_fBreakTime, it spawns effect 778 at a point chosen by GetRandomPosOnAngleRadius around the
 * caster and moves it toward the target's position as recorded at that moment. When the moving
 * effect comes within 0.8 units of that point, or 5 seconds after the animation began, it places
 * effect 748 with a SkillAutoOpenCheck set up from m_fHitValue and m_iHitAni, then deletes the
 * moving effect. If the caster dies, Update deletes the moving effect and ends the skill at once.
 */
using UnityEngine;


using System.Collections.Generic;

using System;

using UnityUtility;



public class SkillUpdateYYC : CSkillBase

{

	//需要客户端填写

	private const short SKILL_VALUE_COUNT = 1; //百分比伤害数值段数

	

	private const short SKILL_STATUS_NONE = 0;

	private const short SKILL_STATUS_BEGIN = 1;

	private const short SKILL_STATUS_SHOOT_BEGIN = 2;

	private const short SKILL_STATUS_SHOOT_MIDDLE = 3;

	private const short SKILL_STATUS_SHOOT_END = 4;

	private const short SKILL_STATUS_END = 5;



	private int						m_iAnimation;

	private float					m_fBreakTime;

	private float					m_fSpeed;

	private float					m_fHitValue;

	private int						m_iHitAni;

	private float					m_fGameTime;

	private bool 					m_bIsCall;

	private int						m_iNowEffectId;

	private GameObject				go;

	private Vector3					m_vecStartPos;



	public SkillUpdateYYC():base ()

	{

		// These codes are handed to the base class, which interprets them; only their values are
		// set here.
		m_sTargetType = 4;

		m_sRangeType = 4;

		m_sStopAnimateState = 4;

		

	}

	

	//克隆，直接复制本体的基础信息作为技能属性信息
	public SkillUpdateYYC(SkillUpdateYYC suc):base(suc)

	{

		

		// Only configuration is copied; m_bIsCall, the timers and the moving effect are set during
		// Update.
		m_iAnimation = suc.m_iAnimation;

		m_fBreakTime = suc.m_fBreakTime;

		m_fSpeed = suc.m_fSpeed;

		m_fHitValue = suc.m_fHitValue;

		m_iHitAni = suc.m_iHitAni;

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

		// Preloads effects 747 and 724 in addition to the base resources.
		KeyValuePair<string, Type>[] res = UtilityRoleResource.GetEffectResPath (747);

		if (res != null) 

		{

			resLst.AddRange (res);

		}

		res = UtilityRoleResource.GetEffectResPath (724);

		if (res != null) 

		{

			resLst.AddRange (res);

		}

		return resLst.ToArray ();

	}

	

	//技能克隆

	public override CSkillBase Clone()

	{

		SkillUpdateYYC suc = new SkillUpdateYYC(this);

		return suc;

	}

	

	public override void Init(Role sourceRole,Role targetRole,UnityEngine.Vector3 targetPos)

	{

		base.Init(sourceRole,targetRole,targetPos);//属性信息赋值

		m_iNowEffectId = 0;

	}



	//对技能属性值做一个序列化处理

	public override void Write(UnityUtility.CSerializer cs)

	{

		base.Write(cs);

		cs.Write(m_iAnimation);

		cs.Write(m_fBreakTime);

		cs.Write(m_fSpeed);

		cs.Write(m_fHitValue);

		cs.Write(m_iHitAni);

	}



	//对技能属性值做一个反序列化解析

	public override void Read(UnityUtility.CSerializer cs)

	{

		base.Read(cs);

		m_iAnimation = cs.ReadInt32();

		m_fBreakTime = cs.ReadFloat();

		m_fSpeed = cs.ReadFloat();

		m_fHitValue = cs.ReadFloat();

		m_iHitAni = cs.ReadInt32();

	}



	public override void TextRead(List<string> infoList,ref int index)

	{

		base.TextRead(infoList,ref index);

		m_iAnimation = System.Convert.ToInt32(infoList[index++]); //这里以下取出来的数据仅做参考

		m_fBreakTime = System.Convert.ToSingle(infoList[index++]);

		m_fSpeed = System.Convert.ToSingle(infoList[index++]);

		m_fHitValue = System.Convert.ToSingle(infoList[index++]);

		m_iHitAni = System.Convert.ToInt32(infoList[index++]);

	}



	//技能每桢的计算工作，返回值判断是否结束技能，true为未结束，false为技能结束

	public override bool Update()

	{

		if(!base.Update()) 

		{

			return false;

		}



		ModAnimation modAnim = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);

		// The death check runs after the base update, so a dead caster ends the skill in any
		// state.
		if (m_cSourceRole.IsDead ()) 

		{

			EffectManager.GetInstance().Delete(m_iNowEffectId);

			return false;

		}

		switch(m_sUpdateStatus)

		{

		case SKILL_STATUS_BEGIN: //播放动作，开启范围检测

			modAnim.PlayAnimation((ACTION_INDEX)m_iAnimation);

			EffectManager.GetInstance ().AddEffectFixure (747, m_cSourceRole.GetPos (), m_cSourceRole.GetTrans ().rotation);

			m_bIsCall = false;

				m_fCreateTime = GameTime.time;

			m_sUpdateStatus++;

			break;

		case SKILL_STATUS_SHOOT_BEGIN: //等待动作执行完毕。期间创建态macdon

			// m_bIsCall makes the spawn happen once, at the first frame after m_fBreakTime passes.
			if (GameTime.time - m_fCreateTime > m_fBreakTime && !m_bIsCall) 

			{

				m_bIsCall = true;

				Vector3 pos = NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnAngleRadius (m_cSourceRole.GetPos (), 2.5f, 

					       m_cSourceRole, -90, 90);

				EffectManager.GetInstance().AddEffectFixure (724, pos, Quaternion.identity);

				m_iNowEffectId = EffectManager.GetInstance().AddEffectFixure(778,pos,Quaternion.identity);

				go = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId);

				// Adds KeepFloatOnGround to the moving effect's object.
				Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).AddComponent<KeepFloatOnGround>();

				// The target position is recorded once, so the effect heads for where the target
				// stood at spawn time, not where it moves later.
				m_vecStartPos = m_cTargetRole.GetPos();

			}



			// Both conditions are needed: if the animation ends before m_fBreakTime, the state
			// still waits for the spawn.
			if (m_bIsCall && !modAnim.IsPlaying((ACTION_INDEX)m_iAnimation))

			{



				m_sUpdateStatus++;

			}

			break;

			

		case SKILL_STATUS_SHOOT_MIDDLE://等待mecdonEffect执行完毕，然后判定范围

			go.transform.LookAt (m_vecStartPos);

			// Turns toward the recorded point and steps m_fSpeed times the frame time, e.g. speed
			// 4 at 0.02 s per frame moves 0.08 units.
			go.transform.Translate (Vector3.forward * m_fSpeed * GameTime.deltaTime);

			// The 5 second limit is measured from the animation start in the first state, so the
			// wait before the spawn counts toward it.
			if ((go.transform.position - m_vecStartPos).magnitude < 0.8f || 

				GameTime.time - m_fCreateTime > 5.0f) 

			{

				int id = EffectManager.GetInstance ().AddEffectFixure (748, go.transform.FindChild ("MobMesh").position, Quaternion.identity);

				SkillAutoOpenCheck skill = Singleton<ActorManager>.GetInstance ().GetObject (id).AddComponent<SkillAutoOpenCheck>();

				// Hands the current time, a 0.1 value, the caster, the hit value and the hit
				// animation to the component on effect 748.
				skill.Init (GameTime.time, 0.1f, m_cSourceRole, m_fHitValue, m_iHitAni);



				m_sUpdateStatus++;

			}

			break;





		case SKILL_STATUS_SHOOT_END:

			// Deletes the moving effect once its job is done and leaves one frame before ending.
			EffectManager.GetInstance().Delete(m_iNowEffectId);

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

}
