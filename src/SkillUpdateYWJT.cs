/*
 * Runs a jump-then-strike skill. The caster is first moved toward the configured point
 * m_vecJumpPos while the jump animation plays. Then the main animation plays, and once
 * m_fBreakTime has passed it applies a zero-damage hurt and buff m_iBuffId to every role returned
 * by GetNearestEnmitys that has a buff module. Read, TextRead or the clone constructor supply the
 * configuration, and Init resets the per-cast fields m_fSCCreateTime, m_fSpeed and m_bHitDone.
 * Update then steps m_sUpdateStatus forward once per state and returns false when it reaches
 * SKILL_STATUS_END.
 */
using UnityEngine;


using System.Collections.Generic;

using System;

using UnityUtility;

using NS_RoleBaseFun;





public class SkillUpdateYWJT : CSkillBase

{

	//需要客户端填写

	private const short SKILL_STATUS_NONE = 0;

	private const short SKILL_STATUS_BEGIN = 1;

	private const short SKILL_STATUS_SHOOT_BEGIN = 2;

	private const short SKILL_STATUS_SHOOT_MIDDLE_BEGIN = 3;

	private const short SKILL_STATUS_SHOOT_MIDDLE = 4;

	private const short SKILL_STATUS_SHOOT_END = 5;

	private const short SKILL_STATUS_END = 6;

	

	private int						m_iAnimation; //技能动作

	private float					m_fAnimationSpeed; //动作速度

	private int						m_iEffectId; //技能特效编号

	private float					m_fEffBreakTime; //特效时间

	private string					m_strEffectPart; //特效挂点

	

	private bool					m_bIsShakeCamera; //是否震屏

	private Vector3                 m_vecSCPosition; //震屏方向

	private float                   m_fSCTime; //震屏时间

	private float                   m_fBreakTime; //受击动画的打断时间

	private int                     m_iBuffId;

	private Vector3                 m_vecJumpPos;

	private int                     m_iJumpAnimation;

	private float                   m_fJumpTime;

	private float                   m_fSCCreateTime;

	private float                   m_fSpeed;

	private bool                    m_bHitDone;





	//构造，以及设置公共参数

	public SkillUpdateYWJT()


	{

		// These codes are handed to the base class, which interprets them; only their values are
		// set here.
		m_sTargetType = 0;

		m_sRangeType = 3;

		m_sStopAnimateState = 4;

	}

	

	//克隆，直接复制本体的基础信息作为技能属性信息

	public SkillUpdateYWJT(SkillUpdateYWJT sujt):base(sujt)

	{

		

		// Only configuration is copied; the per-cast fields are set again by Init before each use.
		m_iAnimation			= sujt.m_iAnimation;

		m_fAnimationSpeed		= sujt.m_fAnimationSpeed;



		m_iEffectId				= sujt.m_iEffectId;

		m_fEffBreakTime			= sujt.m_fEffBreakTime;

		m_strEffectPart			= sujt.m_strEffectPart;

		

		m_bIsShakeCamera        = sujt.m_bIsShakeCamera;

		m_vecSCPosition         = sujt.m_vecSCPosition;

		m_fSCTime               = sujt.m_fSCTime;

		m_fBreakTime            = sujt.m_fBreakTime;

		m_iBuffId               = sujt.m_iBuffId;



		m_vecJumpPos            = sujt.m_vecJumpPos;

		m_iJumpAnimation        = sujt.m_iJumpAnimation;

		m_fJumpTime             = sujt.m_fJumpTime;
	}



	//在删除一个技能的时候，你也许需要加载一些欲播放动作或者特效之类的，便于及时删除，不会挤爆内存

	//加载欲加载的资源

		public override KeyValuePair<string, Type>[] GetRes ()

		{

			// Nothing of its own is added, so the list holds only the base resources, or is empty
			// if the base returns null.
			List<KeyValuePair<string, Type>> resLst = new List<KeyValuePair<string, Type>> ();

			if (base.GetRes () != null) 

			{

				resLst.AddRange (base.GetRes ());

			}

			return resLst.ToArray ();

		}







	//技能克隆

	public override CSkillBase Clone()

	{

		SkillUpdateYWJT sujt = new SkillUpdateYWJT(this);

		return sujt;

	}

	

	public override void Init(Role sourceRole,Role targetRole, Vector3 targetPos)

	{

		// The base must initialise first; the resets below then clear timers and the hit flag left
		// over from an earlier cast of this instance.
		base.Init(sourceRole,targetRole,targetPos);//属性信息赋值

		m_fSCCreateTime = 0.0f;

		m_fSpeed = 0.0f;

		m_bHitDone = false;
	}





	//对技能属性值做一个序列化处理

	public override void Write(UnityUtility.CSerializer cs)

	{

		// The field order here must match Read exactly, since the serializer stores values without
		// names.
		base.Write(cs);



		cs.Write(m_iAnimation); 

		cs.Write(m_fAnimationSpeed); 



		cs.Write(m_iEffectId);

		cs.Write(m_fEffBreakTime);

		cs.Write(m_strEffectPart);



		cs.Write(m_bIsShakeCamera);

		cs.Write(m_vecSCPosition);

		cs.Write(m_fSCTime);

		cs.Write(m_fBreakTime);

		cs.Write(m_iBuffId);

		cs.Write(m_vecJumpPos);

		cs.Write(m_iJumpAnimation);

		cs.Write(m_fJumpTime);
	}





	//对技能属性值做一个反序列化解析

	public override void Read(UnityUtility.CSerializer cs)

	{





		// Reads the fields in the same order Write stores them; any change to one must be mirrored
		// in the other.
		base.Read(cs);



		m_iAnimation = cs.ReadInt32 ();

		m_fAnimationSpeed = cs.ReadFloat ();



		m_iEffectId = cs.ReadInt32();

		m_fEffBreakTime = cs.ReadFloat();

		m_strEffectPart = cs.ReadStr();
		

		m_bIsShakeCamera = cs.ReadBool();

		m_vecSCPosition = cs.ReadVector3();

		m_fSCTime = cs.ReadFloat();

		m_fBreakTime = cs.ReadFloat();

		m_iBuffId = cs.ReadInt32();

		m_vecJumpPos = cs.ReadVector3();

		m_iJumpAnimation = cs.ReadInt32();

		m_fJumpTime = cs.ReadFloat();
	}





	public override void TextRead(List<string> infoList,ref int index)

	{



		base.TextRead(infoList,ref index);

		// After the base entries, this consumes seventeen consecutive strings and leaves index
		// just past them; Convert.ToBoolean accepts only "True" or "False" text and throws
		// FormatException otherwise.
		m_iAnimation = System.Convert.ToInt32 (infoList[index++]);

		m_fAnimationSpeed = System.Convert.ToSingle (infoList[index++]);



		m_iEffectId = System.Convert.ToInt32(infoList[index++]);

		m_fEffBreakTime = System.Convert.ToSingle(infoList[index++]);

		m_strEffectPart = infoList[index++];

		m_bIsShakeCamera = System.Convert.ToBoolean(infoList[index++]);

		float fx = System.Convert.ToSingle(infoList[index++]);

		float fy = System.Convert.ToSingle(infoList[index++]);

		float fz = System.Convert.ToSingle(infoList[index++]);

		m_vecSCPosition = new Vector3(fx,fy,fz);

		m_fSCTime = System.Convert.ToSingle(infoList[index++]);

		m_fBreakTime = System.Convert.ToSingle(infoList[index++]);

		m_iBuffId = System.Convert.ToInt32(infoList[index++]);

		fx = System.Convert.ToSingle(infoList[index++]);

		fy = System.Convert.ToSingle(infoList[index++]);

		fz = System.Convert.ToSingle(infoList[index++]);

		m_vecJumpPos = new Vector3(fx,fy,fz);

		m_iJumpAnimation = System.Convert.ToInt32(infoList[index++]);

		m_fJumpTime = System.Convert.ToSingle(infoList[index++]);
	}

	





	//技能释放东西的销毁工作

	public override void Destory()

	{

		// Stops the caster's collider module when the skill is torn down, then lets the base clean
		// up.
		ModColliderProperty modCol = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;

		if(modCol != null)

		{

			modCol.Stop();

		}



		base.Destory();

	}



	//技能每桢的计算工作，返回值判断是否结束技能，true为未结束，false为技能结束

	public override bool Update()

	{



		// If the base reports the skill finished, no state below runs this frame.
		if(!base.Update())

		{

			return false;

		}

		ModAnimation modAnim = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);

		switch(m_sUpdateStatus)

		{

		case SKILL_STATUS_BEGIN:

			// Marks the jump start, which the time limit in the next state is measured from.
			m_fSCCreateTime = GameTime.time;

			// Speed is the straight-line distance to the jump point divided by the jump time, e.g.
			// 10 units over 0.5 s gives 20 units per second.
			m_fSpeed =  (m_cSourceRole.GetPos() - m_vecJumpPos).magnitude / m_fJumpTime;

			modAnim.PlayAnimation((ACTION_INDEX)m_iJumpAnimation);

			m_sUpdateStatus ++;

			break;

		case SKILL_STATUS_SHOOT_BEGIN:

			{

				UnityEngine.CharacterController cc = m_cSourceRole.GetTrans().GetComponent<UnityEngine.CharacterController>();

				// The caster's position is placed at the jump point's height, so only horizontal
				// distance counts.
				float dis = UnityEngine.Vector3.Distance (new Vector3 (m_cSourceRole.GetPos ().x, m_vecJumpPos.y, m_cSourceRole.GetPos ().z), m_vecJumpPos);

				// Movement continues while more than 2 units remain and the jump time has not run
				// out; whichever ends first moves the skill on.
				if (dis > 2.0f && GameTime.time - m_fSCCreateTime < m_fJumpTime) {

					// A downward move of one unit each frame keeps the controller pressed to the
					// ground by its own collision handling.
					cc.Move (UnityEngine.Vector3.up * -1.0f);

					// Moves along the current facing; the LookAt below turns the caster for the
					// following frame.
					cc.Move (m_cSourceRole.GetTrans().forward * m_fSpeed * GameTime.deltaTime);

					m_cSourceRole.GetTrans().LookAt (new Vector3 (m_vecJumpPos.x, m_cSourceRole.GetPos ().y, m_vecJumpPos.z));

				} else {

					// The caster is turned toward the target on the horizontal plane only; with no
					// target it keeps its facing.
					m_sUpdateStatus++;

					if(m_cTargetRole!=null)

					{

						m_cSourceRole.GetTrans().LookAt (new Vector3 (m_cTargetRole.GetPos().x, m_cSourceRole.GetPos ().y, m_cTargetRole.GetPos().z));

					}
				}
			}

			break;

		case SKILL_STATUS_SHOOT_MIDDLE_BEGIN:


				if(m_cTargetRole != null)

				{

					m_cSourceRole.GetTrans().LookAt (new Vector3 (m_cTargetRole.GetPos().x, m_cSourceRole.GetPos ().y, m_cTargetRole.GetPos().z));

				}

				// Waits for the jump animation to finish, then restarts the timer so m_fBreakTime
				// counts from the start of the main animation.
				if (!modAnim.IsPlaying ((ACTION_INDEX)m_iJumpAnimation)) 

				{

						modAnim.PlayAnimation((ACTION_INDEX)m_iAnimation);

						m_fSCCreateTime = GameTime.time;

						m_sUpdateStatus++;

				}

			break;

		case SKILL_STATUS_SHOOT_MIDDLE:

				// The enemy list is fetched on every frame in this state, even after the hit is
				// done.
				System.Collections.Generic.List<Role> roleLst2 =SceneManager.RoleMan.GetNearestEnmitys(m_cSourceRole);

				// Setting m_bHitDone makes the shake and the hit happen only once per cast,
				// after m_fBreakTime has passed since the skill animation started.
				if(GameTime.time - m_fSCCreateTime > m_fBreakTime && !m_bHitDone)

				{



					m_bHitDone = true;

					//震屏效果

					if(m_bIsShakeCamera)
					{
						// Clearing the flag keeps the shake to one per instance; Init does not set
						// it back.
						m_bIsShakeCamera = false;
						Player.Instance.m_cModCamera.ShakeCameraPosition (m_vecSCPosition, m_fSCTime);
					}

					//对敌人产生伤害

					foreach (Role r in roleLst2)

					{

							ModBuffProperty buffMod = (ModBuffProperty)r.GetModule(MODULE_TYPE.MT_BUFF);

							if(buffMod!=null)

							{

				

								ModFight fightMod = (ModFight)r.GetModule(MODULE_TYPE.MT_FIGHT);

								FightInfo info = new FightInfo();

								info._role = m_cSourceRole;

								// The hurt carries zero damage, so its effect here is the hurt
								// reaction, while the buff is added right after.
								info._damage = -(float)0;

								info._fightType = (FightInfo.FightType)m_sDamageType;

								info.hurtBev = SkillHitID;

								fightMod.Hurt (info, ACTION_INDEX.ACTION_ATTACK_SIMPLE_1);

								buffMod.AddBuff(m_iBuffId);

							}

					}

				}



				// Leaves this state when the main animation stops or 2 seconds after it started,
				// whichever comes first.
				if (!modAnim.IsPlaying ((ACTION_INDEX)m_iAnimation) || GameTime.time - m_fSCCreateTime > 2.0f)

				{

					m_sUpdateStatus++;

				}

			break;

		case SKILL_STATUS_SHOOT_END:

			// A single pass-through frame before the end state.
			m_sUpdateStatus++;

			break;

			

		case SKILL_STATUS_END:

			// Returning false tells the caller the skill has finished.
			return false;





		}

		return true;

	}

	

}
