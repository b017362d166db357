/*
 * Runs a summoning skill as a per-frame state machine driven by m_sUpdateStatus. Update first
 * picks a spawn point near the caster and faces the target. It then plays the animation with an
 * effect bound to a bone and, after m_fBreakTime, launches one effect that follows the target.
 * EffCollisionEnter, the effect's hit callback, decides the next step. A player hit moves the
 * target to the spawn point, after which Update spawns four monsters around it and clears nearby
 * party members' Invincible flag; a non-role hit skips straight to SHOOT_END. Configuration comes
 * from TextRead, Read or the copy constructor, and Init resets the per-cast flags.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillUpdateFYSL : CSkillBase			
{
	// 魂师搜灵
	
	//用于标识技能释放的阶段
	private const short SKILL_VALUE_COUNT = 1;				//定义技能包含数值的数量
	private const short SKILL_STATUS_NONE = 0;				//技能释放的状态枚举   无
	private const short SKILL_STATUS_BEGIN = 1;				//			  开始
	private const short SKILL_STATUS_SHOOT_BEGIN = 2;		//              释放开始
	/// <summary>
	/// Update never leaves SHOOT_BEGIN_ONE itself; only EffCollisionEnter moves the state on from
	/// here.
	/// </summary>
	private const short SKILL_STATUS_SHOOT_BEGIN_ONE = 3;	//              释放开始
	private const short SKILL_STATUS_SHOOT_MIDDLE = 4;		//              释放中间
	private const short SKILL_STATUS_SHOOT_MIDDLE_END= 5;	//              释放中间
	private const short SKILL_STATUS_SHOOT_END = 6;			//              释放结束
	private const short SKILL_STATUS_END = 7;				//              结束
	
	private   int m_iAnimation;					//角色技能动作
	private   float m_fBreakTime;				//技能伤害的延时时间	
	private   int m_iEffectId;					//吸魂特效
	private   int m_iMonsterId;					//怪物ID
	private   int m_iShootEffectId;				//魂部位特效
	private   string m_strShootEffectPart;		//魂身体绑定部位
	private   float m_fShootSpeed;				//魂移动的速度
	/// <summary>
	/// Set once the follow effect is launched, so the launch happens only once per cast; Init
	/// clears it.
	/// </summary>
	private   bool m_bIsBreak;					//魂伤害标识
	private   int m_iNowEffectId;				//当前特效的ID
	private   Vector3 m_vecShootTarget;			//魂吸入的位置
	/// <summary>
	/// Chosen in BEGIN; the callback moves the target here, so SHOOT_MIDDLE spawns the monsters
	/// around the target's new position.
	/// </summary>
	private   Vector3 m_vecPos;					//搜灵后的出生位置

	public SkillUpdateFYSL() : base()
	{
		m_sTargetType = 0;
		m_sRangeType = 3;
		m_sStopAnimateState = 4;
	}

	/// <summary>
	/// Copies configuration only; m_vecPos and the flags are set later in Init or BEGIN.
	/// </summary>
	public SkillUpdateFYSL(SkillUpdateFYSL sufys) : base(sufys)
	{
		m_iAnimation = sufys.m_iAnimation;
		m_fBreakTime = sufys.m_fBreakTime;
		m_iEffectId = sufys.m_iEffectId;
		m_iMonsterId = sufys.m_iMonsterId;
		m_iShootEffectId = sufys.m_iShootEffectId;
		m_strShootEffectPart = sufys.m_strShootEffectPart;
		m_fShootSpeed = sufys.m_fShootSpeed;
	}
	
	//指定资源文件
	public override System.Collections.Generic.KeyValuePair<string, System.Type>[] GetRes ()
	{
		// Preloads the base resources plus the bound absorb effect and the follow effect; a null
		// array is skipped.
		List<System.Collections.Generic.KeyValuePair<string, System.Type>> kvList = new List<System.Collections.Generic.KeyValuePair<string, System.Type>>();
		if (null != base.GetRes())
		{
			kvList.AddRange(base.GetRes());
		}
		
		//吸魂特效
		System.Collections.Generic.KeyValuePair<string, System.Type>[] kvRes1 = UtilityRoleResource.GetEffectResPath(m_iEffectId);
		if( null != kvRes1)
		{
			kvList.AddRange(kvRes1);
		}

		//飞魂特效
		System.Collections.Generic.KeyValuePair<string, System.Type>[] kvRes2 = UtilityRoleResource.GetEffectResPath(m_iShootEffectId);
		if( null != kvRes2)
		{
			kvList.AddRange(kvRes2);
		}
		
		return kvList.ToArray();
	}
	
	//克隆技能
	public override CSkillBase Clone()
	{
		SkillUpdateFYSL sue = new SkillUpdateFYSL(this);
		return sue;
	}
	
	public override void Init( Role sourceRole, Role targetRole, Vector3 targetPos )
	{
		base.Init (sourceRole, targetRole, targetPos);
		// Clearing the id means the first Delete in SHOOT_BEGIN_ONE is passed id 0.
		m_bIsBreak = false;
		m_iNowEffectId = 0;
	}
	/// <summary>
	/// Binary order: animation, delay, absorb effect, monster id, follow effect, bone name, speed;
	/// Read mirrors this order.
	/// </summary>
	public override void Write(UnityUtility.CSerializer cs)
	{
		base.Write (cs);
		cs.Write (m_iAnimation);
		cs.Write (m_fBreakTime);
		cs.Write (m_iEffectId);
		cs.Write (m_iMonsterId);
		cs.Write (m_iShootEffectId);
		cs.Write (m_strShootEffectPart);
		cs.Write (m_fShootSpeed);
	}

	public override void Read(UnityUtility.CSerializer cs)
	{
		base.Read (cs);
		m_iAnimation = cs.ReadInt32 ();
		m_fBreakTime = cs.ReadFloat ();
		m_iEffectId = cs.ReadInt32 ();
		m_iMonsterId = cs.ReadInt32 ();
		m_iShootEffectId = cs.ReadInt32 ();
		m_strShootEffectPart = cs.ReadStr ();
		m_fShootSpeed = cs.ReadFloat ();
	}
	
	//文件读取接口	
	public override void TextRead(List<string> infoList,ref int index) 
	{
		base.TextRead(infoList,ref index);
		
		m_iAnimation = System.Convert.ToInt32(infoList[index++]);
		m_fBreakTime = System.Convert.ToSingle(infoList[index++]);
		m_iEffectId = System.Convert.ToInt32(infoList[index++]);
		m_iMonsterId = System.Convert.ToInt32(infoList[index++]);
		// The text format puts the bone name before the follow effect id, unlike Write and Read,
		// so data files must keep that order; seven entries are consumed after the base.
		m_strShootEffectPart = infoList[index++];
		m_iShootEffectId = System.Convert.ToInt32(infoList[index++]);
		m_fShootSpeed = System.Convert.ToSingle(infoList[index++]);
	}

	/// <summary>
	/// Stops the source role's collider module, if any, before the base teardown.
	/// </summary>
	public override void Destory() 
	{
		ModColliderProperty collider = m_cSourceRole.GetModule( MODULE_TYPE.MT_COLLIDER ) as ModColliderProperty;
		if ( collider != null )
		{									
			collider.Stop();
		}
		base.Destory();
	}
	
	public override bool Update()
	{
		if(!base.Update())
		{
			return false;
		}
		
		ModAnimation modAnimation = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
		switch(m_sUpdateStatus)
		{
		// The spawn point comes from GetRandomPosOnAngleRadius with radius argument 4 around the
		// caster and is fixed for the rest of the cast.
		case SKILL_STATUS_BEGIN:
			{
				//随机一个出生点
				m_vecPos = NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnAngleRadius (m_cSourceRole.GetPos (), 4f, m_cSourceRole, 0f, 0f);
				Role target = m_cTargetRole;
				if(target!=null)
				{
					// Faces the target at the caster's own height, so the turn stays horizontal.
					Vector3 TargetRolePos = target.GetPos();
					UnityEngine.Vector3 ShootingPos = TargetRolePos;
					ShootingPos.y = m_cSourceRole.GetPos().y;
					m_cSourceRole.GetTrans().LookAt(ShootingPos);

					//吸魂位置
					m_vecShootTarget = (target.GetPos() + Vector3.up * 1.5f);
				}
				else
				{							
					m_vecShootTarget = Vector3.zero;
				}
				++m_sUpdateStatus;
				break;
			}
		case SKILL_STATUS_SHOOT_BEGIN:
			{
				//同步动作
				modAnimation.PlayAnimation((ACTION_INDEX)m_iAnimation);

				//吸魂的特效
				if(m_iEffectId != 0)
				{
					// The absorb effect is bound to the object found for m_strShootEffectPart, the
					// same bone that later gives the launch position.
					GameObject go = GetMeshObjByBone(m_cSourceRole, m_strShootEffectPart).gameObject;
					SingletonMono<EffectManager>.GetInstance().AddEffectBind(m_iEffectId, go);
				}
				// Starts the m_fBreakTime delay before the launch.
				m_fCreateTime = GameTime.time;
				++m_sUpdateStatus;
				break;
			}
		case SKILL_STATUS_SHOOT_BEGIN_ONE:
			{
				// This stage dereferences m_cTargetRole for the follow effect, so it relies on a
				// target being set.
				if(((GameTime.time - m_fCreateTime) > m_fBreakTime) && (!m_bIsBreak))
				{
					//创建魂伤害模型
					m_bIsBreak = true;
					SingletonMono<EffectManager>.GetInstance ().Delete (m_iNowEffectId);
					Vector3 pos = this.GetMeshPosByBone(m_cSourceRole,m_strShootEffectPart);

					// The effect follows the target's game object at m_fShootSpeed, and
					// EffCollisionEnter is registered as its hit callback.
					m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFllow(m_iShootEffectId, pos, 
					                                                                           Quaternion.identity, m_cTargetRole.GetTrans().gameObject, m_fShootSpeed);
					SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId).GetComponent<EffectFllow>().SetCallBackFun(EffCollisionEnter);
					
					Collider col2 = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponent<Collider>();
					List<Role> listRole2 = SceneManager.RoleMan.GetAllyRole(m_cSourceRole);
					// Only when the caster's collider exists, is enabled and is active does the
					// effect ignore it and each ally's enabled collider on an active object;
					// otherwise no collisions are ignored.
					if(m_cSourceRole.GetTrans().GetComponent<Collider>()!=null && 
					   m_cSourceRole.GetTrans().GetComponent<Collider>().enabled && 
					   m_cSourceRole.GetTrans().gameObject.activeSelf)
					{
						Physics.IgnoreCollision(col2, m_cSourceRole.GetTrans().GetComponent<Collider>());
						foreach(Role item in listRole2)
						{
							Transform role = item.GetTrans();
							if(role != null)
							{
								Collider collision = role.GetComponent<Collider>();
								if(collision!=null && collision.enabled && item.GetTrans().gameObject.activeSelf)
								{
									Physics.IgnoreCollision(col2, collision);
								}
							}
						}
					}
				}
			// The state does not advance here; when the animation ends, only m_sStopAnimateState
			// changes, to 3.
			if( false == modAnimation.IsPlaying((ACTION_INDEX)m_iAnimation) )
			{
				m_sStopAnimateState = 3;
			}
			break;
		}
		case SKILL_STATUS_SHOOT_MIDDLE:
			{
				// 大量怪物攻击新手
				Vector3 vecS0 = NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnAngleRadius(m_cTargetRole.GetPos(), 1.01f, m_cSourceRole, 0,0);
				// Four spawn points at angle arguments 0, 180, 90 and 270 with radius argument
				// 1.01 around the target, which the callback has already moved to m_vecPos.
				Vector3 vecS1 = NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnAngleRadius(m_cTargetRole.GetPos(), 1.01f, m_cSourceRole, 180,180);
				Vector3 vecS2 = NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnAngleRadius(m_cTargetRole.GetPos(), 1.01f, m_cSourceRole, 90,90);
				Vector3 vecS3 = NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnAngleRadius(m_cTargetRole.GetPos(), 1.01f, m_cSourceRole, 270,270);
				
				// LookRotation on the spawn point minus the target makes each monster face away
				// from the target; the same steps repeat for all four points.
				UnityEngine.Vector3 ShootingPos = vecS0 - m_cTargetRole.GetPos();
				UnityEngine.Quaternion rotation = UnityEngine.Quaternion.LookRotation(ShootingPos);
				SDM_SpawnMonster.SD_SpawnMonster sdata = SDM_SpawnMonster.CreateSpawnData(m_iMonsterId,
				                                                                          vecS0,
				                                                                          rotation,
				                                                                          GameObjSpawn.SpawnType.MONSTER,
				                                                                          ORG_TYPE.OT_MONSTER, m_cSourceRole.SpawnInfo.areaName, m_cSourceRole);
				// Each spawn is run through the script manager with the caster's area name and
				// with the caster as the last argument.
				GameData.Instance.ScrMan.Exec((int)SD_MODULE_TYPE.SDMT_SPAWN_MONSTER, sdata);
				
				UnityEngine.Vector3 ShootingPos1 = vecS1 - m_cTargetRole.GetPos();
				UnityEngine.Quaternion rotation1 = UnityEngine.Quaternion.LookRotation(ShootingPos1);
				SDM_SpawnMonster.SD_SpawnMonster sdata1 = SDM_SpawnMonster.CreateSpawnData(m_iMonsterId,
				                                                                            vecS1,
				                                                                            rotation1,
				                                                                            GameObjSpawn.SpawnType.MONSTER,
				                                                                            ORG_TYPE.OT_MONSTER, m_cSourceRole.SpawnInfo.areaName, m_cSourceRole);
				
				GameData.Instance.ScrMan.Exec((int)SD_MODULE_TYPE.SDMT_SPAWN_MONSTER, sdata1);
				
				UnityEngine.Vector3 ShootingPos2 = vecS2 - m_cTargetRole.GetPos();
				UnityEngine.Quaternion rotation2 = UnityEngine.Quaternion.LookRotation(ShootingPos2);
				SDM_SpawnMonster.SD_SpawnMonster sdata2 = SDM_SpawnMonster.CreateSpawnData(m_iMonsterId,
				                                                                           vecS2,
				                                                                           rotation2,
				                                                                           GameObjSpawn.SpawnType.MONSTER,
				                                                                           ORG_TYPE.OT_MONSTER, m_cSourceRole.SpawnInfo.areaName, m_cSourceRole);
				GameData.Instance.ScrMan.Exec((int)SD_MODULE_TYPE.SDMT_SPAWN_MONSTER, sdata2);
				
				UnityEngine.Vector3 ShootingPos3 = vecS3 - m_cTargetRole.GetPos();
				UnityEngine.Quaternion rotation3 = UnityEngine.Quaternion.LookRotation(ShootingPos3);
				SDM_SpawnMonster.SD_SpawnMonster sdata3 = SDM_SpawnMonster.CreateSpawnData(m_iMonsterId,
				                                                                           vecS3,
				                                                                           rotation3,
				                                                                           GameObjSpawn.SpawnType.MONSTER,
				                                                                           ORG_TYPE.OT_MONSTER, m_cSourceRole.SpawnInfo.areaName, m_cSourceRole);
				GameData.Instance.ScrMan.Exec((int)SD_MODULE_TYPE.SDMT_SPAWN_MONSTER, sdata3);
				
				m_sUpdateStatus ++;
				break;
			}
		case SKILL_STATUS_SHOOT_MIDDLE_END:
			{
				// 取消附近队伍成员的无敌状态
				List<Role> listRole1 = SceneManager.RoleMan.GetNearestParty(m_cSourceRole, m_cSourceRole.GetPos(), 20f);
				// Runs once, on the frame after the spawns, over party members within 20 units of
				// the caster's current position.
				foreach(Role item in listRole1)
				{
					item.Invincible = false;
				}
				m_sUpdateStatus ++;
				break;
			}
		// SHOOT_END only advances, so END returns false on the next frame; a non-role hit lands in
		// this state directly.
		case SKILL_STATUS_SHOOT_END:
			{
				++m_sUpdateStatus;
				break;
			}
		case SKILL_STATUS_END:
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Callback from the follow effect: id is that effect and go is the object it hit; the effect
	/// is deleted first in every case.
	/// </summary>
	void EffCollisionEnter(int id, GameObject go, ContactPoint[] contactPoints)
	{ 
		SingletonMono<EffectManager>.GetInstance().Delete(id);
		Role role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(go);
		if(role != null)
		{
			// Only a player hit continues normally: the target role, not the hit object, is moved
			// to m_vecPos at the active terrain's height there, and the state goes from
			// SHOOT_BEGIN_ONE to SHOOT_MIDDLE.
			if(role._roleType == ROLE_TYPE.RT_PLAYER)
			{
				//怪物无Y坐标处理
				m_cTargetRole.GetTrans().position = new Vector3(m_vecPos.x,Terrain.activeTerrain.SampleHeight(m_vecPos),m_vecPos.z);
				++m_sUpdateStatus;
			}
		}
		else
		{
			// A hit on a non-role object adds 3, taking SHOOT_BEGIN_ONE (3) to SHOOT_END (6) and
			// skipping the spawns and the invincibility change; a non-player role leaves the state
			// unchanged.
			m_sUpdateStatus += 3;
		}
	}
}
