/*
 * Two monster skills run as per-frame state machines: each Update call first defers to
 * CSkillBase.Update, then acts on m_sUpdateStatus and moves it forward by one once a timer or
 * animation condition is met, returning false at SKILL_STATUS_END. SkillUpdateEYCall moves the
 * caster, plays a scripted camera path, spawns a linked monster and pulses a damage collider until
 * that monster dies or 20 seconds pass, then grants a buff. SkillUpdateEYXF applies a camera-area
 * feature, loops a swallowing attack that steers toward the target while pulsing damage, then
 * restores the camera. Each class's configuration passes through its copy constructor, binary
 * Write/Read and text TextRead, which must keep one field order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;
/// <summary>
/// 召唤怪物
/// </summary>
public class SkillUpdateEYCall : CSkillBase
{
	//********************技能配置参数
	private const short SKILL_VALUE_COUNT = 1;
	
	//***********************const**
	private const short SKILL_STATUS_NONE = 0;
    /// <summary>
    /// The states run in this order and each case below moves on by incrementing m_sUpdateStatus,
    /// so the values must stay consecutive. SKILL_STATUS_NONE has no case in Update, so at that
    /// value the method only returns true.
    /// </summary>
    private const short SKILL_STATUS_BEGIN = 1;
	private const short SKILL_STATUS_BEGIN_END = 2;
	private const short SKILL_STATUS_SHOOT_BEGIN = 3;
	private const short SKILL_STATUS_SHOOT_MIDDLE = 4;
	private const short SKILL_STATUS_SHOOT_END = 5;
    private const short SKILL_STATUS_END = 6;
    //************
	//********************************



	private int m_iMonsterId;
	/// <summary>
	/// Spawn position of the summoned monster; m_targetVec below is instead where the caster is
	/// placed when the skill starts.
	/// </summary>
	private Vector3 m_vecPos;
	private int m_iBuffId;
	/// <summary>
	/// Name of a scene object looked up with GameObject.Find; the three names after it are paths of
	/// its children, which are toggled on and off and carry the camera path components.
	/// </summary>
	private string m_strFatherGoName;
	private string m_strCloseGoName;
	private string m_strOpenGoName;
	private string m_strEndOpenGoName;
	/// <summary>
	/// Seconds after the start at which the camera path is paused; it only takes effect while
	/// SKILL_STATUS_BEGIN_END still runs.
	/// </summary>
	private float m_fPauseTime;
	private float m_fBreakTime;
	/// <summary>
	/// Distance, angle and added height that place the camera path's first point around the caster;
	/// the m_fPi trio does the same for the second point.
	/// </summary>
	private float m_fPoDis;
	private float m_fPoAngle;
	private float m_fPoHight;
	private float m_fPiDis;
	private float m_fPiAngle;
	private float m_fPiHight;
	private Vector3 m_targetVec;

	/// <summary>
	/// Id of the fixed effect whose collider deals damage: first the effect 556 instance, then the
	/// effect 557 instance once the monster spawns.
	/// </summary>
	private int m_iNowEffId = 0;
	private bool m_IsBreak = false;
	/// <summary>
	/// The spawned monster; SKILL_STATUS_SHOOT_MIDDLE polls it for death every frame and kills it
	/// on timeout, so it must be set before that state runs.
	/// </summary>
	private Role role;	
	/// <summary>
	/// Start of the current damage pulse cycle, kept apart from m_fCreateTime, which times the
	/// whole phase.
	/// </summary>
	private float m_fCreateTimehit;
	private bool m_bIsHit;
	private int m_iLinkEffId;
	private List<Vector3> m_lstPos = new List<Vector3>();




	/// <summary>
	/// Default configuration targets monsters with range type 4; the remaining settings come from
	/// Read or TextRead.
	/// </summary>
	public SkillUpdateEYCall()
		: base()
	{
		m_sTargetType = SKILL_TARGET_TYPE.STT_MONSTER;
		m_sRangeType = 4;
		m_sStopAnimateState = const_SkillCommon.STOP_ATTACK_STATE;
	}


	/// <summary>
	/// Copies configuration fields only; runtime state such as the spawned role and the effect ids
	/// starts at defaults on the copy, and Init resets part of it.
	/// </summary>
	public SkillUpdateEYCall(SkillUpdateEYCall suc)
		: base(suc)
	{
		m_iMonsterId = suc.m_iMonsterId;
		m_vecPos = suc.m_vecPos;
		m_iBuffId = suc.m_iBuffId;
		m_strFatherGoName = suc.m_strFatherGoName;
		m_strCloseGoName = suc.m_strCloseGoName;
		m_strOpenGoName = suc.m_strOpenGoName;
		m_strEndOpenGoName = suc.m_strEndOpenGoName;
		m_fPauseTime = suc.m_fPauseTime;
		m_fBreakTime = suc.m_fBreakTime;
		m_fPoDis = suc.m_fPoDis;
		m_fPoAngle = suc.m_fPoAngle;
		m_fPoHight = suc.m_fPoHight;
		m_fPiDis = suc.m_fPiDis;
		m_fPiAngle = suc.m_fPiAngle;
		m_fPiHight = suc.m_fPiHight;
		m_targetVec = suc.m_targetVec;
	}

	/// <summary>
	/// Builds the preload list from the base resources plus the resources of the effect ids below,
	/// skipping any id whose lookup returns null.
	/// </summary>
	public override KeyValuePair<string, Type>[] GetRes()
	{
		List<KeyValuePair<string, Type>> resPath = new List<KeyValuePair<string, Type>>();


		if (base.GetRes() != null)
			resPath.AddRange(base.GetRes());
		


		KeyValuePair<string, Type>[] effectResPath = UtilityRoleResource.GetEffectResPath(147);
		if (effectResPath != null)
		{
			resPath.AddRange(effectResPath);
		}

		effectResPath = UtilityRoleResource.GetEffectResPath(556);
		if (effectResPath != null)
		{
			resPath.AddRange(effectResPath);
		}

		effectResPath = UtilityRoleResource.GetEffectResPath(557);
		if (effectResPath != null)
		{
			resPath.AddRange(effectResPath);
		}

		effectResPath = UtilityRoleResource.GetEffectResPath(558);
		if (effectResPath != null)
		{
			resPath.AddRange(effectResPath);
		}
        
		effectResPath = UtilityRoleResource.GetEffectResPath(280);
		if (effectResPath != null)
		{
			resPath.AddRange(effectResPath);
		}
		return resPath.ToArray();
	}

	/// 克隆

	public override CSkillBase Clone()
	{
		// Cloning goes through the copy constructor, so a clone carries configuration but none of
		// a running instance's state.
		SkillUpdateEYCall sus = new SkillUpdateEYCall(this);
		return sus;
	}
	/// 初始化函数

	public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
	{
		// Per-use state is reset after the base setup, so a reused clone starts with no hit flag,
		// no camera pause and no lighting effect id.
		base.Init(sourceRole, targetRole, targetPos);
		m_lstPos.Clear();
		m_fCreateTimehit = 0.0f;
		m_bIsHit = false;
        IsPause = false;
        effid = 0;
	}
	 
	/// <summary>
	/// Field order here must match Read and TextRead exactly, because both readers consume values
	/// by position after the base data.
	/// </summary>
	public override void Write(UnityUtility.CSerializer cs)
	{
		base.Write(cs);
		cs.Write(m_iMonsterId);
		cs.Write(m_vecPos);
		cs.Write(m_iBuffId);
		cs.Write(m_strFatherGoName);
		cs.Write(m_strCloseGoName);
		cs.Write(m_strOpenGoName);
		cs.Write(m_strEndOpenGoName);
		cs.Write(m_fPauseTime);
		cs.Write(m_fBreakTime);
		cs.Write(m_fPoDis);
		cs.Write(m_fPoAngle);
		cs.Write(m_fPoHight);
		cs.Write(m_fPiDis);
		cs.Write(m_fPiAngle);
		cs.Write(m_fPiHight);
		cs.Write(m_targetVec);
	}

	public override void Read(CSerializer cs)
	{
		base.Read(cs);
		m_iMonsterId = cs.ReadInt32();
		m_vecPos = cs.ReadVector3();
		m_iBuffId = cs.ReadInt32();
		m_strFatherGoName = cs.ReadStr();
		m_strCloseGoName = cs.ReadStr();
		m_strOpenGoName = cs.ReadStr();
		m_strEndOpenGoName = cs.ReadStr();
		m_fPauseTime = cs.ReadFloat();
		m_fBreakTime = cs.ReadFloat();
		m_fPoDis = cs.ReadFloat();
		m_fPoAngle = cs.ReadFloat();
		m_fPoHight = cs.ReadFloat();
		m_fPiDis = cs.ReadFloat();
		m_fPiAngle = cs.ReadFloat();
		m_fPiHight = cs.ReadFloat();
		m_targetVec = cs.ReadVector3();
	}

	/// <summary>
	/// Consumes consecutive entries of infoList from index and leaves index just past the last one;
	/// each Vector3 takes three entries, so this class reads 20 entries after the base. Convert
	/// throws on a malformed number.
	/// </summary>
	public override void TextRead(List<string> infoList, ref int index)
	{
		base.TextRead(infoList, ref index);
		m_iMonsterId = Convert.ToInt32(infoList[index++]);
		m_vecPos = new Vector3(Convert.ToSingle(infoList[index++]), Convert.ToSingle(infoList[index++]), Convert.ToSingle(infoList[index++]));
		m_iBuffId = Convert.ToInt32(infoList[index++]);
		m_strFatherGoName = infoList[index++];
		m_strCloseGoName = infoList[index++];
		m_strOpenGoName = infoList[index++];
		m_strEndOpenGoName = infoList[index++];
		m_fPauseTime = Convert.ToSingle(infoList[index++]);
		m_fBreakTime = Convert.ToSingle(infoList[index++]);
		m_fPoDis = Convert.ToSingle(infoList[index++]);
		m_fPoAngle = Convert.ToSingle(infoList[index++]);
		m_fPoHight = Convert.ToSingle(infoList[index++]);
		m_fPiDis = Convert.ToSingle(infoList[index++]);
		m_fPiAngle = Convert.ToSingle(infoList[index++]);
		m_fPiHight = Convert.ToSingle(infoList[index++]);
		m_targetVec = new Vector3(Convert.ToSingle(infoList[index++]), Convert.ToSingle(infoList[index++]), Convert.ToSingle(infoList[index++]));
	}



	/// <summary>
	/// Runtime state shared across Update states: Go and cpm are found in SKILL_STATUS_BEGIN and
	/// reused later, IsPause keeps the camera pause to a single call, and effid holds the lighting
	/// effect deleted at the end.
	/// </summary>
	private GameObject Go;
	private Quaternion quCC;
	private Quaternion quCF;
	private Quaternion quMC;
	CameraPathMovement cpm;
	bool IsPause = false;
	private int effid;

	///  更新

	public override bool Update()
	{
		// When the base update reports false, this skill stops without running any of its states.
		if (!base.Update())
		{
			return false;
		}

		ModAnimation anim = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
		switch (m_sUpdateStatus)
		{
			case SKILL_STATUS_BEGIN:
				// Facing the point (-27, own height, 0) turns the caster only around the vertical
				// axis; it is then placed one unit above m_targetVec and moved down 10 units
				// through its CharacterController so it lands on whatever ground it hits.
				m_cSourceRole.GetTrans().LookAt(new Vector3(-27, m_cSourceRole.GetTrans().position.y, 0));
				m_cSourceRole.GetTrans().position = m_targetVec + new Vector3(0, 1, 0);
				m_cSourceRole.roleGameObject.RoleController.Move(-Vector3.up * 10.0f);
				// Effect 147 is bound to the named bone of the caster's mesh for the rest of the
				// effect's life.
				GameObject eff = GetMeshObjByBone(m_cSourceRole, "MobMesh/Bip001").gameObject;
				SingletonMono<EffectManager>.GetInstance().AddEffectBind(147, eff);
				// If the named object is missing, every scene and camera step is skipped but the
				// state still advances; later states check Go before touching it.
				Go = GameObject.Find(m_strFatherGoName);
				if (Go != null)
				{
					Go.transform.FindChild(m_strCloseGoName).gameObject.SetActiveRecursively(false);
					Go.transform.FindChild(m_strOpenGoName).gameObject.SetActiveRecursively(true);
					// The camera rotation is reset to identity and the camera is locked
					// while the path plays. The shoot-begin phase unlocks it again.
					Player.Instance.m_cModCamera.mainCamera.transform.rotation = Quaternion.identity;
					Player.Instance.m_cModCamera.isLockCamera = true;
					// Both components on the open child are optional; a missing one only logs a
					// warning and the rest of this block still runs.
					CameraPathByBezier Cpb = Go.transform.FindChild(m_strOpenGoName).GetComponent<CameraPathByBezier>();
					if (Cpb != null)
					{
						Cpb.target = m_cSourceRole.GetTrans();
					}
					else
					{
						Debug.LogWarning("Can't Find   CameraPathByBezier :" + m_strOpenGoName);
					}
					cpm = Go.transform.FindChild(m_strOpenGoName).transform.GetComponent<CameraPathMovement>();
					if (cpm != null)
					{
						cpm.Play();
					}
					else
					{
						Debug.LogWarning("Can't Find  CameraPathMovement :" + m_strOpenGoName);
					}
					// The two path points are set around the caster's current position, passing
					// the same angle as both bounds, and raised by their configured heights.
					Vector3 Fst = NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), m_fPoDis, m_cSourceRole, m_fPoAngle, m_fPoAngle);
					Go.transform.FindChild(m_strOpenGoName + "/Path Point 0").gameObject.transform.position = Fst + new Vector3(0, m_fPoHight, 0);
					Vector3 Xnd = NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), m_fPiDis, m_cSourceRole, m_fPiAngle, m_fPiAngle);
					Go.transform.FindChild(m_strOpenGoName + "/Path Point 1").gameObject.transform.position = Xnd + new Vector3(0, m_fPiHight, 0);
				}
				m_fCreateTime = GameTime.time;
				m_sUpdateStatus++;
				break;
			case SKILL_STATUS_BEGIN_END:
				// After one second the tread-start animation and effect 556 start and the state
				// advances. Until then, once m_fPauseTime has passed, the camera path is paused
				// once; a pause time not yet reached on the frame that passes one second never
				// applies.
				if (GameTime.time - m_fCreateTime > 1.0f)
				{
					anim.PlayAnimation(ACTION_INDEX.AN_SKILL_TREAD_START);
					m_iNowEffId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(556, m_cSourceRole.GetPos(), Quaternion.identity);
					m_sUpdateStatus++;
				}
				if (Go != null)
				{
					if (GameTime.time - m_fCreateTime > m_fPauseTime)
					{
						if (IsPause == false)
						{
							IsPause = true;
							if (cpm != null)
							{
								cpm.Pause();
							}
						}
					}
				}
				break;
			case SKILL_STATUS_SHOOT_BEGIN:


				// Waits for the tread-start animation to finish; all remaining steps of this state
				// then run in a single frame.
				if (!anim.IsPlaying(ACTION_INDEX.AN_SKILL_TREAD_START))
				{
					if (Go != null)
					{
						// Releases the camera lock taken in SKILL_STATUS_BEGIN and swaps the open
						// child for the end-open child.
						Player.Instance.m_cModCamera.isLockCamera = false;
						Player.Instance.m_cModCamera.mainCamera.transform.rotation = Quaternion.identity;
						if (cpm != null)
						{
							cpm.Stop();
						}
						Go.transform.FindChild(m_strOpenGoName).gameObject.SetActiveRecursively(false);
						Go.transform.FindChild(m_strEndOpenGoName).gameObject.SetActiveRecursively(true);
					}
					anim.PlayAnimation(ACTION_INDEX.AN_SKILL_TREAD_END, WrapMode.Loop);
					// The first hit uses the effect 556 instance still held in m_iNowEffId, with a
					// fixed damage value of -50.
					FightInfo fightInfo = new FightInfo();
					fightInfo._role = m_cSourceRole;
					fightInfo._damage = -50f;
					fightInfo._fightType = (FightInfo.FightType)m_sDamageType;
					fightInfo.hurtBev = 5;
					fightInfo.attackPoint = m_cSourceRole.GetPos();
					fightInfo.screenShakeID = 1;
					fightInfo.timeScaleID = 1;
					fightInfo.skillID = ID;
					EffectBase ef = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffId);
					if (ef != null)
					{
						ef.ColliderProperty.Start(fightInfo, 386);
					}
					// Spawns the monster at m_vecPos with the caster's rotation and spawn area;
					// role must be non-null for the death checks in the next state.
					SDM_SpawnMonster.SD_SpawnMonster mySpawnMonster = SDM_SpawnMonster.CreateSpawnData(m_iMonsterId, m_vecPos, m_cSourceRole.GetTrans().rotation, GameObjSpawn.SpawnType.MONSTER, ORG_TYPE.OT_MONSTER, m_cSourceRole.SpawnInfo.areaName, m_cSourceRole);
					role = SceneManager.RoleMan.CreateRoleGO(mySpawnMonster.Info, true);

					// Replacing m_iNowEffId here means the pulses in the next state run on the
					// effect 557 instance, not on the 556 one.
					m_iNowEffId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(557, m_cSourceRole.GetPos(), Quaternion.identity);
					effid = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(776, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
					// The lighting effect's start and end transforms are set to the caster and the
					// spawned monster.
					LightingCombine light = Singleton<ActorManager>.GetInstance().GetObject(effid).GetComponent<LightingCombine>();
					light.StartTrans = m_cSourceRole.GetTrans();
					light.EndTrans = role.GetTrans();
					// Both timers restart: m_fCreateTime for the 20 second limit and
					// m_fCreateTimehit for the pulse cycle.
					m_fCreateTime = GameTime.time;
					m_fCreateTimehit = GameTime.time;
					m_sUpdateStatus++;

				}
				break;
			case SKILL_STATUS_SHOOT_MIDDLE:
				ModColliderProperty coll = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
				// fe is the time within the current pulse cycle. From 0.4 up to 0.6 seconds the
				// collider is started again on each frame; the first frame past 0.6 stops it and
				// restarts the cycle. Example: frames at 0.45 and 0.55 start it, a frame at 0.62
				// stops it, and the next window opens 0.4 seconds later. A frame at exactly 0.6
				// does neither.
				float fe = GameTime.time - m_fCreateTimehit;
				// The collider is only started when the source role has a collider module.
				if (fe >= 0.4f && fe < 0.6f)
				{
					if (coll != null)
					{
						FightInfo fightInfo = new FightInfo();
						fightInfo._role = m_cSourceRole;
						fightInfo._damage = -50;
						fightInfo._fightType = (FightInfo.FightType)m_sDamageType;
						fightInfo.hurtBev = 5;
						fightInfo.attackPoint = m_cSourceRole.GetPos();
						fightInfo.screenShakeID = 1;
						fightInfo.timeScaleID = 1;
						fightInfo.skillID = ID;
						EffectBase ef = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffId);
						if (ef != null)
						{
							ef.ColliderProperty.Start(fightInfo, 386);
						}
						m_bIsHit = true;
					}
				}
				else if (fe > 0.6f)
				{
					EffectBase ef = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffId);
					if (ef != null)
					{
						ef.ColliderProperty.Stop();
					}
					m_bIsHit = false;
					m_fCreateTimehit = GameTime.time;
				}
				// The phase ends after 20 seconds or when the spawned monster dies; if both hold,
				// the death branch is taken.
				if (GameTime.time - m_fCreateTime > 20f || role.IsDead())
				{

					// A killed monster gives the buff to the player plus a bound effect picked by
					// skill ID; on timeout the caster gets the buff and the monster is removed
					// with Die(false).
					if (role.IsDead())
					{
						Role target = Player.Instance;
						ModBuffProperty buffAttribute = (ModBuffProperty)target.GetModule(MODULE_TYPE.MT_BUFF);
						buffAttribute.AddBuff(m_iBuffId);
						// Only these four skill IDs add an extra bound effect; any other ID adds
						// the buff alone.
						if (ID == 43006)
						{
							SingletonMono<EffectManager>.GetInstance().AddEffectBind(791, target.GetTrans().gameObject);
						}
						if (ID == 43008)
						{
							SingletonMono<EffectManager>.GetInstance().AddEffectBind(792, target.GetTrans().gameObject);
						}
						if (ID == 43009)
						{
							SingletonMono<EffectManager>.GetInstance().AddEffectBind(790, target.GetTrans().gameObject);
						}
						if (ID == 43010)
						{
							SingletonMono<EffectManager>.GetInstance().AddEffectBind(793, target.GetTrans().gameObject);
						}
					}
					else
					{
						ModBuffProperty buffAttribute = (ModBuffProperty)m_cSourceRole.GetModule(MODULE_TYPE.MT_BUFF);
						buffAttribute.AddBuff(m_iBuffId);
						role.Die(false);
					}

					// Plays the finish animation, deletes the collider effect and the lighting
					// effect, and places effect 558 at the caster.
					anim.PlayAnimation(ACTION_INDEX.AN_SKILL_TREAD_FINISH);					
					SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffId);					
					SingletonMono<EffectManager>.GetInstance().Delete(effid);
					SingletonMono<EffectManager>.GetInstance().AddEffectFixure(558, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
					m_sUpdateStatus++;
				}
				break;
			case SKILL_STATUS_SHOOT_END:
				// Waits for the finish animation before moving to SKILL_STATUS_END, where Update
				// returns false.
				if (!anim.IsPlaying(ACTION_INDEX.AN_SKILL_TREAD_FINISH))
				{
					m_sUpdateStatus++;
				}
				break;
			case SKILL_STATUS_END:
				return false;
		}

		return true;
	}

	/// <summary>
	/// Adds no cleanup of its own; the camera, spawned monster and effects are handled only inside
	/// Update.
	/// </summary>
	public override void Destory()
	{
		base.Destory();
	}
}
/// <summary>
/// Skill that shifts a camera area, loops a swallowing attack walking toward its target while
/// pulsing damage for m_fHitTime seconds, then restores the camera feature.
/// </summary>
public class SkillUpdateEYXF : CSkillBase
{
	#region skill value

	private const short SKILL_VALUE_COUNT = 1;
	#endregion

	//***********************const***********
	private const short SKILL_STATUS_NONE = 0;
    /// <summary>
    /// Same consecutive state scheme as SkillUpdateEYCall; each case increments m_sUpdateStatus to
    /// move on.
    /// </summary>
    private const short SKILL_STATUS_BEGIN = 1;
	private const short SKILL_STATUS_BEGIN1 = 2;
	private const short SKILL_STATUS_SHOOT_BEGIN = 3;
	private const short SKILL_STATUS_SHOOT_MIDDLE = 4;
	private const short SKILL_STATUS_SHOOT_END = 5;
    private const short SKILL_STATUS_END = 6;
    //*****************************************
    
    //************子弹动画
	private int m_iAnimation;
	//特效 
	private int m_iEffectId;
	//攻击判定点
	private float m_fHitTime;
	//移动速度
	private float m_fSpeed;
	//攻击是动作id
	private int m_iHitAnimation;
	//伤害数值
	private float m_fHurtValue;
	//镜头停止开始
	private float m_fStartTime;
	//镜头停止结束
	private float m_fEndTime;
	//镜头抖动区域
	private int m_iAreaId;
	//镜头抖动特征
	private int m_iFaetureId;
	//初始镜头特征
	private int m_iInitalId;
	private Vector3 m_vecStartPos;
	/// <summary>
	/// Id of the bound swallow effect whose collider deals damage; reset in Init and set in
	/// SKILL_STATUS_BEGIN1.
	/// </summary>
	private int m_iNowEffectId = 0;
	private bool m_bIsHit = false;
	private float m_fCreateTimehit;
	/// <summary>
	/// Camera area found in SKILL_STATUS_BEGIN and kept so SKILL_STATUS_SHOOT_END applies
	/// m_iInitalId to the same area.
	/// </summary>
	FightCameraArea fca = null;
	/// <summary>
	/// Default configuration uses STT_SLEF_AND_OVERLYING targeting with range type 3; the rest
	/// comes from Read or TextRead.
	/// </summary>
	public SkillUpdateEYXF()
		: base()
	{
		m_sTargetType = SKILL_TARGET_TYPE.STT_SLEF_AND_OVERLYING;
		m_sRangeType = 3;
		m_sStopAnimateState = const_SkillCommon.STOP_ATTACK_STATE;
	}


	/// <summary>
	/// Copies configuration fields only; the effect id and hit flag are reset by Init, and the
	/// timers are set in SKILL_STATUS_BEGIN1.
	/// </summary>
	public SkillUpdateEYXF(SkillUpdateEYXF suhr)
		: base(suhr)
	{
		m_iAnimation = suhr.m_iAnimation;
		m_iEffectId = suhr.m_iEffectId;
		m_fHitTime = suhr.m_fHitTime;
		m_fSpeed = suhr.m_fSpeed;
		m_iHitAnimation = suhr.m_iHitAnimation;
		m_fHurtValue = suhr.m_fHurtValue;
		m_fStartTime = suhr.m_fStartTime;
		m_fEndTime = suhr.m_fEndTime;
		m_iAreaId = suhr.m_iAreaId;
		m_iFaetureId = suhr.m_iFaetureId;
		m_iInitalId = suhr.m_iInitalId;
	}

	/// <summary>
	/// Preload list is the base resources plus the resources of effects 559, 560 and 561, skipping
	/// null lookups.
	/// </summary>
	public override KeyValuePair<string, Type>[] GetRes()
	{
		List<KeyValuePair<string, Type>> resPath = new List<KeyValuePair<string, Type>>();


		if (base.GetRes() != null)
			resPath.AddRange(base.GetRes());



		KeyValuePair<string, Type>[] effectResPath = UtilityRoleResource.GetEffectResPath(559);
		if (effectResPath != null)
		{
			resPath.AddRange(effectResPath);
		}

		effectResPath = UtilityRoleResource.GetEffectResPath(560);
		if (effectResPath != null)
		{
			resPath.AddRange(effectResPath);
		}

		effectResPath = UtilityRoleResource.GetEffectResPath(561);
		if (effectResPath != null)
		{
			resPath.AddRange(effectResPath);
		}
		return resPath.ToArray();
	}

	public override CSkillBase Clone()
	{
		SkillUpdateEYXF sus = new SkillUpdateEYXF(this);
		return sus;
	}
	public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
	{
		base.Init(sourceRole, targetRole, targetPos);
		m_iNowEffectId = 0;
		m_bIsHit = false;
	}
	/// <summary>
	/// Writes 11 values after the base, in the order Read and TextRead consume them.
	/// </summary>
	public override void Write(UnityUtility.CSerializer cs)
	{
		base.Write(cs);
		cs.Write(m_iAnimation);
		cs.Write(m_iEffectId);
		cs.Write(m_fHitTime);
		cs.Write(m_fSpeed);
		cs.Write(m_iHitAnimation);
		cs.Write(m_fHurtValue);
		cs.Write(m_fStartTime);
		cs.Write(m_fEndTime);
		cs.Write(m_iAreaId);
		cs.Write(m_iFaetureId);
		cs.Write(m_iInitalId);
	}

	public override void Read(CSerializer cs)
	{
		base.Read(cs);
		m_iAnimation = cs.ReadInt32();
		m_iEffectId = cs.ReadInt32();
		m_fHitTime = cs.ReadFloat();
		m_fSpeed = cs.ReadFloat();
		m_iHitAnimation = cs.ReadInt32();
		m_fHurtValue = cs.ReadFloat();
		m_fStartTime = cs.ReadFloat();
		m_fEndTime = cs.ReadFloat();
		m_iAreaId = cs.ReadInt32();
		m_iFaetureId = cs.ReadInt32();
		m_iInitalId = cs.ReadInt32();
	}


	/// <summary>
	/// Reads 11 consecutive entries after the base and leaves index just past them; Convert throws
	/// on a malformed number.
	/// </summary>
	public override void TextRead(List<string> infoList, ref int index)
	{

		base.TextRead(infoList, ref index);
		m_iAnimation = Convert.ToInt32(infoList[index++]);
		m_iEffectId = Convert.ToInt32(infoList[index++]);
		m_fHitTime = Convert.ToSingle(infoList[index++]);
		m_fSpeed = Convert.ToSingle(infoList[index++]);
		m_iHitAnimation = Convert.ToInt32(infoList[index++]);
		m_fHurtValue = Convert.ToSingle(infoList[index++]);
		m_fStartTime = Convert.ToSingle(infoList[index++]);
		m_fEndTime = Convert.ToSingle(infoList[index++]);
		m_iAreaId = Convert.ToInt32(infoList[index++]);
		m_iFaetureId = Convert.ToInt32(infoList[index++]);
		m_iInitalId = Convert.ToInt32(infoList[index++]);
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
			case SKILL_STATUS_BEGIN:
				// A missing area only logs a warning; the skill still runs, and
				// SKILL_STATUS_SHOOT_END then logs again instead of restoring the camera.
				fca = BroadcastManager.Instance.GetArea(m_iAreaId);
				if (fca != null)
				{
					fca.ApplyFeature(m_iFaetureId, null);
				}
				else
				{
					Debug.LogWarning("*****can't find  Camera  AreaId");
				}
				anim.PlayAnimation(ACTION_INDEX.AN_SKILL_TREAD);
				SingletonMono<EffectManager>.GetInstance().AddEffectFixure(559, m_cSourceRole.GetPos(), Quaternion.identity);
				m_sUpdateStatus++;
				break;
			case SKILL_STATUS_BEGIN1:
				// Once the tread animation ends, the looping swallow animation starts, effect 560
				// is bound to the caster and both timers start.
				if (!anim.IsPlaying(ACTION_INDEX.AN_SKILL_TREAD))
				{
					anim.PlayAnimation(ACTION_INDEX.AN_SKILL_SWALLOW, WrapMode.Loop);
					m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectBind(560, m_cSourceRole.GetTrans().gameObject);
					m_fCreateTime = GameTime.time;
					m_fCreateTimehit = GameTime.time;
					m_sUpdateStatus++;
				}
				break;
			case SKILL_STATUS_SHOOT_BEGIN:


				// Movement starts 0.85 seconds into the phase: each frame the controller is pushed
				// down one unit, moved forward by m_fSpeed times deltaTime (speed 4 at 0.02
				// seconds gives 0.08 units), then turned toward the target at the caster's own
				// height. The turn follows the move, so each step uses the previous frame's
				// facing. m_cTargetRole must be set.
				if (GameTime.time - m_fCreateTime > 0.85f)
				{
					CharacterController CC = m_cSourceRole.GetTrans().GetComponent<CharacterController>();

					CC.Move(Vector3.up * (-1.0f));
					CC.Move((m_cSourceRole.GetTrans().forward) * m_fSpeed * GameTime.deltaTime);
					m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
				}

				ModColliderProperty coll = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
				// Same pulse scheme as the summoning skill with a 0.5 to 0.7 second window; damage
				// is m_fHurtValue negated, so 30 becomes -30.
				float fe = GameTime.time - m_fCreateTimehit;
				if (fe >= 0.5f && fe < 0.7f)
				{
					if (coll != null)
					{
						FightInfo fightInfo = new FightInfo();
						fightInfo._role = m_cSourceRole;
						fightInfo._damage = m_fHurtValue * -1;
						fightInfo._fightType = (FightInfo.FightType)m_sDamageType;
						fightInfo.hurtBev = 5;
						fightInfo.attackPoint = m_cSourceRole.GetPos();
						fightInfo.screenShakeID = 1;
						fightInfo.timeScaleID = 1;
						fightInfo.skillID = ID;
						EffectBase ef = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
						if (ef != null)
						{
							ef.ColliderProperty.Start(fightInfo, 386);
						}
						m_bIsHit = true;
					}
				}
				else if (fe > 0.7f)
				{
					EffectBase ef = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
					if (ef != null)
					{
						ef.ColliderProperty.Stop();
					}
					m_bIsHit = false;
					m_fCreateTimehit = GameTime.time;
				}
				// m_fHitTime counts from the start of the swallow loop, including the 0.85 second
				// wait, so a value below 0.85 ends the phase before any movement.
				if (GameTime.time - m_fCreateTime > m_fHitTime)
				{
					// Deletes the effect whose collider was pulsing, then plays the ice-circle
					// animation and effect 561.
					SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);
					anim.PlayAnimation(ACTION_INDEX.AN_SKILL_ICE_CIRCLE);
					SingletonMono<EffectManager>.GetInstance().AddEffectFixure(561, m_cSourceRole.GetPos(), Quaternion.identity);
					m_fCreateTime = GameTime.time;
					m_sUpdateStatus++;


				}

				break;
			case SKILL_STATUS_SHOOT_MIDDLE:
				// Waits for the ice-circle animation before restoring the camera.
				if (!anim.IsPlaying(ACTION_INDEX.AN_SKILL_ICE_CIRCLE))
				{
					m_sUpdateStatus++;
				}
				break;
			case SKILL_STATUS_SHOOT_END:
				// Restores the initial camera feature on the area found at the start, then moves
				// to SKILL_STATUS_END, where Update returns false.
				if (fca != null)
				{
					fca.ApplyFeature(m_iInitalId, null);
				}
				else
				{
					Debug.LogWarning("** FightCameraArea  is  Null**");
				}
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
