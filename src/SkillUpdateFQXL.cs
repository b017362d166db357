/*
 * Defines a player skill that swaps a camera area feature and plays an animation facing the
 * target. After a delay it places an effect at the target, or at a random point around the caster,
 * and uses the collider object inside that effect to gather hurt targets during one hit window.
 * Init builds the damage details once into a HarmOnce, and HitEnter adds each struck
 * HurtGameObject to it. Update moves through the status stages one per call and holds in
 * SHOOT_MIDDLE until the animation stops.
 */
using System;
using System.Collections.Generic;

public class SkillUpdateFQXL : SkillPlayer
{
	private const short SKILL_STATUS_NONE = 0;
	private const short SKILL_STATUS_BEGIN = 1;
	private const short SKILL_STATUS_SHOOT_BEGIN = 2;
	private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
	private const short SKILL_STATUS_SHOOT_END = 4;
	private const short SKILL_STATUS_END = 5;

	//近战攻击编号
	private int m_iAnimation;
	//速度
	private float m_fAnimationSpeed;
	//震动编号
	private int m_iShakeId;
	//效果特效
	private int m_iEffectId;
	//技能特效释放时间点
	private float m_fEffBreakTime;
	//触发部位
	private string m_strEffectPart;
	//是否抖动屏幕
	private bool m_bIsShakeCamera;
	//震动时间
	private float m_fSCTime;
	//震动释放时间点
	private float m_fBreakTime;
	//受击时间段
	private float m_fHitTime;
	//受击时间段
	private float m_fEndTime;
	//受击效果
	private float m_fHurtValue;
	//受击动作
	private int m_iHitAnimation;
	//摄像机切换盒子Id
	private int m_iAreaId;
	//摄像机切换的Id
	private int m_iFaetureId;
	//摄像机切换的初始Id
	private int m_iInitalId;
	//特效ID
	private int m_iNowEffectId;
	//是否执行特效
	private bool m_bIsEffect;
	//是否创建碰撞器
	private bool m_bIsColl;
	//碰撞Object
	private ColliderCheckObject m_collider;
	//FightCamera
	FightCameraArea fca;
	//坐标
	private UnityEngine.Vector3 m_vecPos;
	//播放动作
	private PlayRoleAnimationOnce play;
	//伤害
	private HarmOnce m_harm = new HarmOnce();

	public SkillUpdateFQXL()
	{
		m_sTargetType = 0;
		m_sRangeType = 3;
		m_sStopAnimateState = 4;             // 施放时不改变动作状态
	}

	/// <summary>
	/// Copies configuration for Clone. Per-cast fields (effect handle, flags, collider, harm info)
	/// are set up later by Init and Update.
	/// </summary>
	public SkillUpdateFQXL(SkillUpdateFQXL suec)
		: base(suec)
	{
		m_iAnimation = suec.m_iAnimation;
		m_fAnimationSpeed = suec.m_fAnimationSpeed;
		m_iEffectId = suec.m_iEffectId;
		m_fEffBreakTime = suec.m_fEffBreakTime;
		m_strEffectPart = suec.m_strEffectPart;
		m_bIsShakeCamera = suec.m_bIsShakeCamera;
		m_iShakeId = suec.m_iShakeId;

		m_fHitTime = suec.m_fHitTime;
		m_fEndTime = suec.m_fEndTime;
		m_fHurtValue = suec.m_fHurtValue;
		m_iHitAnimation = suec.m_iHitAnimation;
		m_iAreaId = suec.m_iAreaId;
		m_iFaetureId = suec.m_iFaetureId;
		m_iInitalId = suec.m_iInitalId;
	}

	/// <summary>
	/// Beyond the base resources, only the main effect's paths are added.
	/// </summary>
	public override KeyValuePair<string, Type>[] GetRes()
	{
		List<KeyValuePair<string, Type>> reses = new List<KeyValuePair<string, Type>>();
		if (base.GetRes() != null) {
			reses.AddRange(base.GetRes());
		}
		KeyValuePair<string, Type>[] effres = UtilityRoleResource.GetEffectResPath(m_iEffectId);
		if (effres != null) {
			reses.AddRange(effres);
		}
		return reses.ToArray();
	}


	public override CSkillBase Clone()
	{
		SkillUpdateFQXL newSC = new SkillUpdateFQXL(this);
		return newSC;
	}

	/// <summary>
	/// Opens the player's weapon and builds the damage record up front, so HitEnter only has to add
	/// targets. The attack point is the target's position when there is a target; otherwise it
	/// stays as the new FightInfo has it.
	/// </summary>
	public override void Init(Role sourceRole, Role targetRole, UnityEngine.Vector3 targetPos)
	{
		base.Init(sourceRole, targetRole, targetPos);
		Player.Instance.weaponManager.OpenWeapon();
		m_iNowEffectId = 0;
		m_bIsEffect = false;
		m_bIsColl = false;

		// Harm Once
		FightInfo fi = new FightInfo();
		fi._role = m_cSourceRole;
		fi._damage = m_fHurtValue * -1f;
		fi.hurtBev = m_iHitAnimation;
		fi._fightType = (FightInfo.FightType)m_sDamageType;
		if (m_cTargetRole != null) {
			fi.attackPoint = m_cTargetRole.GetPos();
		}
		m_harm.SetHarmInfo(fi);
	}

	/// <summary>
	/// Field order must match Read and TextRead field for field.
	/// </summary>
	public override void Write(UnityUtility.CSerializer cs)
	{
		base.Write(cs);

		cs.Write(m_iAnimation);
		cs.Write(m_fAnimationSpeed);
		cs.Write(m_iEffectId);
		cs.Write(m_fEffBreakTime);
		cs.Write(m_strEffectPart);
		cs.Write(m_bIsShakeCamera);
		cs.Write(m_iShakeId);

		cs.Write(m_fHitTime);
		cs.Write(m_fEndTime);
		cs.Write(m_fHurtValue);
		cs.Write(m_iHitAnimation);
		cs.Write(m_iAreaId);
		cs.Write(m_iFaetureId);
		cs.Write(m_iInitalId);
	}

	public override void Read(UnityUtility.CSerializer cs)
	{
		base.Read(cs);

		m_iAnimation = cs.ReadInt32();
		m_fAnimationSpeed = cs.ReadFloat();
		m_iEffectId = cs.ReadInt32();
		m_fEffBreakTime = cs.ReadFloat();
		m_strEffectPart = cs.ReadStr();
		m_bIsShakeCamera = cs.ReadBool();
		m_iShakeId = cs.ReadInt32();

		m_fHitTime = cs.ReadFloat();
		m_fEndTime = cs.ReadFloat();
		m_fHurtValue = cs.ReadFloat();
		m_iHitAnimation = cs.ReadInt32();
		m_iAreaId = cs.ReadInt32();
		m_iFaetureId = cs.ReadInt32();
		m_iInitalId = cs.ReadInt32();
	}

	/// <summary>
	/// Consumes 14 strings after the base fields and advances index past them.
	/// </summary>
	public override void TextRead(List<string> infoList, ref int index)
	{
		base.TextRead(infoList, ref index);

		m_iAnimation = Convert.ToInt32(infoList[index++]);
		m_fAnimationSpeed = Convert.ToSingle(infoList[index++]);
		m_iEffectId = Convert.ToInt32(infoList[index++]);
		m_fEffBreakTime = Convert.ToSingle(infoList[index++]);
		m_strEffectPart = infoList[index++];
		m_bIsShakeCamera = Convert.ToBoolean(infoList[index++]);
		m_iShakeId = Convert.ToInt32(infoList[index++]);
		m_fHitTime = Convert.ToSingle(infoList[index++]);
		m_fEndTime = Convert.ToSingle(infoList[index++]);
		m_fHurtValue = Convert.ToSingle(infoList[index++]);
		m_iHitAnimation = Convert.ToInt32(infoList[index++]);
		m_iAreaId = Convert.ToInt32(infoList[index++]);
		m_iFaetureId = Convert.ToInt32(infoList[index++]);
		m_iInitalId = Convert.ToInt32(infoList[index++]);
	}

	public override void Destory()
	{
		ModColliderProperty modcp = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
		if (modcp != null) {
			modcp.Stop();
		}

		base.Destory();
	}

	public override bool Update()
	{
		if (!base.Update()) {
			return false;
		}

		ModAnimation modAction = m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
		switch (m_sUpdateStatus) {
		//启动摄像机
		case SKILL_STATUS_BEGIN:
			fca = BroadcastManager.Instance.GetArea(m_iAreaId);
			if (fca != null) {
				fca.ApplyFeature(m_iFaetureId, null);
			}
			else {
				UnityEngine.Debug.LogWarning("*****can't find  Camera  AreaId");
			}
			m_sUpdateStatus++;
			break;
		case SKILL_STATUS_SHOOT_BEGIN:
			modAction.PlayAnimation((ACTION_INDEX)m_iAnimation);

			if (m_cTargetRole != null) {
				m_cSourceRole.GetTrans().LookAt(new UnityEngine.Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
			}

			m_fCreateTime = GameTime.time;
			m_sUpdateStatus++;
			break;
		case SKILL_STATUS_SHOOT_MIDDLE:
			// Spawns the effect once, after m_fEffBreakTime. With a target it goes to the target's
			// ground position at the caster's height; without one it goes to a random point from
			// the helper, called with a radius argument of 6.
			if (GameTime.time - m_fCreateTime > m_fEffBreakTime && !m_bIsEffect) {
				m_bIsEffect = true;
				if (m_cTargetRole != null) {
					m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, new UnityEngine.Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z), UnityEngine.Quaternion.identity);
				}
				else {
					UnityEngine.Vector3 pos = NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), 6.0f, m_cSourceRole, 0f, 0f);
					m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, pos, UnityEngine.Quaternion.identity);
				}
				//获取物体身上的碰撞物体
				m_collider = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponentInChildren<ColliderCheckObject>();
				m_collider.CloseCheck();

			}

			// Once elapsed time passes m_fHitTime, this opens the collider one time and routes
			// hits to HitEnter. It relies on m_collider having been found already, so
			// m_fEffBreakTime is expected to be below m_fHitTime. The optional screen shock uses
			// m_iShakeId.
			if ((GameTime.time - m_fCreateTime) > m_fHitTime && !m_bIsColl) {
				//启动碰撞器并启动碰撞
				m_collider.OnHitEnter = HitEnter;
				m_collider.OpenCheck();
				m_bIsColl = true;
				//是否启动震动
				if (m_bIsShakeCamera) {
					SingletonMono<ScreenShockController>.GetInstance().Shock(m_iShakeId);
				}
			}

			// CloseCheck runs on every frame after m_fEndTime, not once. Example: hit time 0.4 and
			// end time 0.9 keep the collider open from just after 0.4 until the first frame past
			// 0.9.
			if ((GameTime.time - m_fCreateTime) > m_fEndTime) {
				//关闭碰撞器
				m_collider.CloseCheck();
			}

			//是否执行完动作
			if (!modAction.IsPlaying((ACTION_INDEX)m_iAnimation)) {
				m_sUpdateStatus++;
			}
			break;

		case SKILL_STATUS_SHOOT_END:
			// Restores the initial feature on the area saved in the BEGIN stage.
			if (fca != null) {
				fca.ApplyFeature(m_iInitalId, null);
			}
			else {
				UnityEngine.Debug.LogWarning("** FightCameraArea  is  Null**");
			}

			m_sUpdateStatus++;
			break;
		case SKILL_STATUS_END:
			return false;
		}

		return true;
	}

	/// <summary>
	/// Called by the collider object for each collider it enters. Colliders named Terrain are
	/// ignored, and only objects carrying a HurtGameObject are added as targets of the prepared
	/// harm.
	/// </summary>
	private void HitEnter(object sender, HitEventArgs hea)
	{
		UnityEngine.Collider count = hea.collider;
		if (count.name != "Terrain") {
			HurtGameObject hgo = count.GetComponent<HurtGameObject>();
			if (hgo != null) {
				m_harm.AddTarget(hgo);
			}
		}
	}
}
