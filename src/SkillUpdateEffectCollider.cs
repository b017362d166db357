/*
 * Defines a skill that switches a fight camera area to a feature, turns and animates the caster,
 * spawns a ready effect and a main effect, and starts and stops the main effect's collider over
 * several timed hit windows before restoring the camera. Read (binary) or TextRead (strings) fill
 * the configuration in the same field order that Write emits, and Clone copies it through the copy
 * constructor. Init then resets the per-cast state. Update advances m_sUpdateStatus one stage per
 * call and returns false at END or when the base update stops. The three per-hit lists stay
 * index-aligned, each with m_iHitCount entries.
 */
using System;
using System.Collections.Generic;
using UnityUtility;

/// <summary>
/// 技能 – 更新 特效碰撞
/// </summary>
public class SkillUpdateEffectCollider : CSkillBase
{
	/// <summary>
	/// Stage values for m_sUpdateStatus. Update moves between them by incrementing, so they must
	/// stay consecutive in this order. NONE has no case in Update, so at that status Update only
	/// returns true.
	/// </summary>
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
	//准备特效
	private int m_iReadyEffectId;
	//效果特效
	private int m_iEffectId;
	//技能特效释放时间点
	private float m_fEffBreakTime;
	//触发部位
	private string m_strEffectPart;
	//是否抖动屏幕
	private bool m_bIsShakeCamera;
	//震动边距
	private UnityEngine.Vector3 m_vecSCPosition;
	//震动时间
	private float m_fSCTime;
	//震动释放时间点
	private float m_fBreakTime;
	//受击时间段
	private List<float> m_lstHitTime = new List<float>();
	//受击时间段
	private List<float> m_lstEndTime = new List<float>();
	//受击效果
	private List<float> m_lstHurtValue = new List<float>();
	//是否已启动碰撞
	private List<bool> m_lstIsHit = new List<bool>();
	//受击动作
	private int m_iHitAnimation;
	//受击动作次数
	private int m_iHitCount;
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
	//摄像机开始切换时间
	private float m_fSCCreateTime;
	//FightCamera
	FightCameraArea fca;

	public SkillUpdateEffectCollider()
	{
		m_sTargetType = 0;
		m_sRangeType = 3;
		m_sStopAnimateState = 4;             // 施放时不改变动作状态
	}

	/// <summary>
	/// Copies configuration only. Per-cast state (m_lstIsHit, the effect handle, the effect flag,
	/// fca) is left to Init. The loop reads the first m_iHitCount items of each source list, so
	/// those lists must hold at least that many entries, which Read and TextRead ensure.
	/// </summary>
	public SkillUpdateEffectCollider(SkillUpdateEffectCollider suec)
		: base(suec)
	{
		m_iAnimation = suec.m_iAnimation;
		m_fAnimationSpeed = suec.m_fAnimationSpeed;
		m_iReadyEffectId = suec.m_iReadyEffectId;
		m_iEffectId = suec.m_iEffectId;
		m_fEffBreakTime = suec.m_fEffBreakTime;
		m_strEffectPart = suec.m_strEffectPart;
		m_bIsShakeCamera = suec.m_bIsShakeCamera;
		m_vecSCPosition = suec.m_vecSCPosition;
		m_fSCTime = suec.m_fSCTime;
		m_fBreakTime = suec.m_fBreakTime;
		m_iHitAnimation = suec.m_iHitAnimation;
		m_iHitCount = suec.m_iHitCount;
		m_lstEndTime.Clear();
		m_lstHitTime.Clear();
		m_lstHurtValue.Clear();
		for (int i = 0; i < m_iHitCount; i++) {
			m_lstHitTime.Add(suec.m_lstHitTime[i]);
			m_lstEndTime.Add(suec.m_lstEndTime[i]);
			m_lstHurtValue.Add(suec.m_lstHurtValue[i]);
		}
		m_iAreaId = suec.m_iAreaId;
		m_iFaetureId = suec.m_iFaetureId;
		m_iInitalId = suec.m_iInitalId;
	}

	/// <summary>
	/// Gathers resource paths to preload: the base skill's, then the main effect's, then the ready
	/// effect's. A null array from any source is skipped, so the result can be empty but is never
	/// null.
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
		//准备特效
		KeyValuePair<string, Type>[] effres1 = UtilityRoleResource.GetEffectResPath(m_iReadyEffectId);
		if (effres1 != null) {
			reses.AddRange(effres1);
		}
		return reses.ToArray();
	}


	public override CSkillBase Clone()
	{
		SkillUpdateEffectCollider newSC = new SkillUpdateEffectCollider(this);
		return newSC;
	}

	/// <summary>
	/// Resets per-cast state before Update runs. It clears the effect handle, the one-shot effect
	/// flag and the shake clock, and rebuilds m_lstIsHit with one false per hit window so it lines
	/// up with the timing lists by index.
	/// </summary>
	public override void Init(Role sourceRole, Role targetRole, UnityEngine.Vector3 targetPos)
	{
		base.Init(sourceRole, targetRole, targetPos);
		m_iNowEffectId = 0;
		m_bIsEffect = false;
		m_fSCCreateTime = 0;
		m_lstIsHit.Clear();
		for (int i = 0; i < m_iHitCount; i++) {
			m_lstIsHit.Add(false);
		}
	}

	/// <summary>
	/// Field order here must match Read and TextRead exactly. Each hit window is written as an
	/// interleaved triple (start, end, damage) rather than one whole list after another.
	/// </summary>
	public override void Write(UnityUtility.CSerializer cs)
	{
		base.Write(cs);

		cs.Write(m_iAnimation);
		cs.Write(m_fAnimationSpeed);
		cs.Write(m_iReadyEffectId);
		cs.Write(m_iEffectId);
		cs.Write(m_fEffBreakTime);
		cs.Write(m_strEffectPart);
		cs.Write(m_bIsShakeCamera);
		cs.Write(m_vecSCPosition);
		cs.Write(m_fSCTime);
		cs.Write(m_fBreakTime);
		cs.Write(m_iHitAnimation);
		cs.Write(m_iHitCount);
		for (int i = 0; i < m_iHitCount; i++) {
			cs.Write(m_lstHitTime[i]);
			cs.Write(m_lstEndTime[i]);
			cs.Write(m_lstHurtValue[i]);
		}
		cs.Write(m_iAreaId);
		cs.Write(m_iFaetureId);
		cs.Write(m_iInitalId);
	}

	/// <summary>
	/// The hit count read just before the loop decides how many triples follow. A count that
	/// disagrees with the written data shifts every field read after it.
	/// </summary>
	public override void Read(UnityUtility.CSerializer cs)
	{
		base.Read(cs);

		m_iAnimation = cs.ReadInt32();
		m_fAnimationSpeed = cs.ReadFloat();
		m_iReadyEffectId = cs.ReadInt32();
		m_iEffectId = cs.ReadInt32();
		m_fEffBreakTime = cs.ReadFloat();
		m_strEffectPart = cs.ReadStr();
		m_bIsShakeCamera = cs.ReadBool();
		m_vecSCPosition = cs.ReadVector3();
		m_fSCTime = cs.ReadFloat();
		m_fBreakTime = cs.ReadFloat();
		m_iHitAnimation = cs.ReadInt32();
		m_iHitCount = cs.ReadInt32();
		m_lstHitTime.Clear();
		m_lstEndTime.Clear();
		m_lstHurtValue.Clear();

		for (int i = 0; i < m_iHitCount; i++) {
			m_lstHitTime.Add(cs.ReadFloat());
			m_lstEndTime.Add(cs.ReadFloat());
			m_lstHurtValue.Add(cs.ReadFloat());
		}
		m_iAreaId = cs.ReadInt32();
		m_iFaetureId = cs.ReadInt32();
		m_iInitalId = cs.ReadInt32();
	}

	/// <summary>
	/// Parses the same fields from consecutive strings starting at index and leaves index just past
	/// the last one consumed, so a following reader can continue. The shake offset takes three
	/// strings (x, y, z). Example: with a hit count of 2, six strings follow for the windows, then
	/// three camera ids.
	/// </summary>
	public override void TextRead(List<string> infoList, ref int index)
	{
		base.TextRead(infoList, ref index);

		m_iAnimation = Convert.ToInt32(infoList[index++]);
		m_fAnimationSpeed = Convert.ToSingle(infoList[index++]);
		m_iReadyEffectId = Convert.ToInt32(infoList[index++]);
		m_iEffectId = Convert.ToInt32(infoList[index++]);
		m_fEffBreakTime = Convert.ToSingle(infoList[index++]);
		m_strEffectPart = infoList[index++];
		m_bIsShakeCamera = Convert.ToBoolean(infoList[index++]);
		float tmpX = Convert.ToSingle(infoList[index++]);
		float tmpY = Convert.ToSingle(infoList[index++]);
		float tmpZ = Convert.ToSingle(infoList[index++]);
		m_vecSCPosition = new UnityEngine.Vector3(tmpX, tmpY, tmpZ);
		m_fSCTime = Convert.ToSingle(infoList[index++]);
		m_fBreakTime = Convert.ToSingle(infoList[index++]);
		m_iHitAnimation = Convert.ToInt32(infoList[index++]);
		m_iHitCount = Convert.ToInt32(infoList[index++]);
		m_lstHitTime.Clear();
		m_lstEndTime.Clear();
		m_lstHurtValue.Clear();

		for (int i = 0; i < m_iHitCount; i++) {
			m_lstHitTime.Add(Convert.ToSingle(infoList[index++]));
			m_lstEndTime.Add(Convert.ToSingle(infoList[index++]));
			m_lstHurtValue.Add(Convert.ToSingle(infoList[index++]));
		}
		m_iAreaId = Convert.ToInt32(infoList[index++]);
		m_iFaetureId = Convert.ToInt32(infoList[index++]);
		m_iInitalId = Convert.ToInt32(infoList[index++]);
	}

	/// <summary>
	/// Stops the caster's collider module, if the caster has one, before base teardown.
	/// </summary>
	public override void Destory()
	{
		ModColliderProperty modcp = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
		if (modcp != null) {
			modcp.Stop();
		}

		base.Destory();
	}

	/// <summary>
	/// Called repeatedly and returns true while the skill runs. Each case does its work and
	/// advances the status by one, except SHOOT_MIDDLE, which holds until the cast animation
	/// finishes.
	/// </summary>
	public override bool Update()
	{
		if (!base.Update()) {
			return false;
		}

		ModAnimation modAction = m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
		switch (m_sUpdateStatus) {
		//启动摄像机
		case SKILL_STATUS_BEGIN:
			// The area found here is kept in fca so that SHOOT_END restores the initial feature on
			// the same area. If no area is found, only a warning is logged and the skill still
			// proceeds.
			fca = BroadcastManager.Instance.GetArea(m_iAreaId);
			if (fca != null) {
				fca.ApplyFeature(m_iFaetureId, null);
			}
			else {
				UnityEngine.Debug.LogWarning("*****can't find  Camera  AreaId:" + m_iAreaId);
			}
			m_sUpdateStatus++;
			break;
		case SKILL_STATUS_SHOOT_BEGIN:
			if (m_cTargetRole != null) {
				// Turns the caster toward the target at the caster's own height, so it turns only
				// around the vertical axis.
				m_cSourceRole.GetTrans().LookAt(new UnityEngine.Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
			}

			modAction.PlayAnimation((ACTION_INDEX)m_iAnimation, m_fAnimationSpeed);

			if (m_iReadyEffectId != 0) {
				SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iReadyEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
			}
			// Both clocks start here. m_fCreateTime drives the effect spawn and hit windows, and
			// m_fSCCreateTime drives the camera shake delay.
			m_fCreateTime = GameTime.time;
			m_fSCCreateTime = GameTime.time;
			m_sUpdateStatus++;
			break;
		case SKILL_STATUS_SHOOT_MIDDLE:
			// Runs every frame until the animation stops. The effect spawn is guarded by a
			// one-shot flag, so it fires once per cast even though it sits inside the loop.
			for (int index = 0; index < m_iHitCount; index++) {
				if (GameTime.time - m_fCreateTime > m_fEffBreakTime && !m_bIsEffect && m_iEffectId != 0) {
					m_bIsEffect = true;
					CEffectData ced = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iEffectId);
					if (m_iEffectId != 0) {
						// Effect type 2 is attached to the caster's object so it follows the
						// caster. Other types are placed at the caster's current position and
						// rotation.
						if (ced.Type == 2)//绑定
						{
							UnityEngine.Transform effpar = m_cSourceRole.GetTrans();
							m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectBind(m_iEffectId, effpar.gameObject);
						}
						else {
							m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
						}
					}
				}

				ModColliderProperty modcp = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
				float time = GameTime.time - m_fCreateTime;
				// A window counts from its start inclusive to its end exclusive, and Start is
				// called again on every frame inside it. Example: window 0.5 to 1.0 and hurt value
				// 30: at elapsed 0.7 the collider starts with damage -30, at 1.2 the stop branch
				// runs, and at exactly 1.0 neither branch fires.
				if (time >= m_lstHitTime[index] && time < m_lstEndTime[index]) {
					if (modcp != null) {
						FightInfo fi = new FightInfo();
						fi._role = m_cSourceRole;
						fi._damage = m_lstHurtValue[index] * -1;
						fi._fightType = (FightInfo.FightType)m_sDamageType;
						fi.hurtBev = m_iHitAnimation;
						fi.attackPoint = m_cSourceRole.GetPos();
						EffectBase list_Eff = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
						if (list_Eff != null) {
							// Windows at index 0 and 1 pass one constant to the collider start,
							// and later windows pass another.
							if (index > 1) {
								list_Eff.ColliderProperty.Start(fi, 386);
							}
							else {
								list_Eff.ColliderProperty.Start(fi, 380);
							}

							// Set only when the effect was found, so the stop branch below stops
							// only windows that actually started.
							m_lstIsHit[index] = true;
						}
					}
				}
				else if (time > m_lstEndTime[index] && m_lstIsHit[index]) {
					EffectBase list_Eff = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
					if (list_Eff != null)
						list_Eff.ColliderProperty.Stop();
					m_lstIsHit[index] = false;
				}
			}

			// Clearing the configured shake flag makes the shake fire at most once.
			if (GameTime.time - m_fSCCreateTime > m_fBreakTime && m_bIsShakeCamera) {
				m_bIsShakeCamera = false;
				Player.Instance.m_cModCamera.ShakeCameraPosition(m_vecSCPosition, m_fSCTime);
			}
			// The stage ends when the animation stops, not when the hit windows expire, so a
			// window that ends after the animation is never closed by the stop branch.
			if (!modAction.IsPlaying((ACTION_INDEX)m_iAnimation)) {
				m_sUpdateStatus++;
			}
			break;
		case SKILL_STATUS_SHOOT_END:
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
}
