/*
 * Fires a projectile skill: once the target is known, the source plays its animation, keeps facing
 * the target and, after m_fBreakTime, launches a ray effect from a named bone toward the target's
 * upper body. The ray ignores the caster, its allies and the active terrain, so its callback
 * reacts to other objects; when it hits a role, EffCollisionEnter replaces it with an explosion
 * effect, applies skill value 0 and starts the explosion's collider with damage taken from
 * m_fBoomValue. Without a target, the first stage jumps past every stage that reads the target.
 * Serialized data is one value-scope and value-string pair followed by the skill's own fields, in
 * the same order in all three formats.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityUtility;

/// <summary>
/// 烈火光波
/// </summary>
public class SkillUpdateXMRH : CSkillBase 
{
	/// <summary>
	/// Number of scope/value pairs written and read; EffCollisionEnter applies index 0.
	/// </summary>
	const short SKILL_VALUE_COUNT = 1;
	private const short SKILL_STATUS_NONE = 0;
	private const short SKILL_STATUS_BEGIN = 1;
	private const short SKILL_STATUS_SHOOT_BEGIN = 2;
	private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
	private const short SKILL_STATUS_SHOOT_END = 4;
	private const short SKILL_STATUS_END = 5;
	private int m_iAnimation = 0; 				// 技能播放动画
	private float m_fBreakTime = 0;				// 技能触发时间
	private string m_strShootEffectPart = ""; 	// 特效绑点
	private int m_iShootEffect = 0;				// 特效id
	private int m_iBoomEffect = 0;				// 爆炸特效id
	/// <summary>
	/// Speed passed to the ray effect along its forward direction.
	/// </summary>
	private float m_fFllowSpeed = 0;
	/// <summary>
	/// Negated when used, so a value of 50 becomes a _damage of -50.
	/// </summary>
	private float m_fBoomValue = 0f;
	/// <summary>
	/// Ensures the ray is launched only once per cast; Init resets it together with m_iNowEffectId.
	/// </summary>
	private bool m_bIsBreak = false;
	private int m_iNowEffectId = 0;

	public SkillUpdateXMRH()
	{
		m_sTargetType = 2;
		m_sRangeType = SKILL_RANGE_TYPE.SRT_LINE;
		m_sStopAnimateState = (short)ACTION_INDEX.APPEAR;
	}	

	/// <summary>
	/// Copies configuration only; launch state is reset by Init.
	/// </summary>
	public SkillUpdateXMRH(SkillUpdateXMRH suf)
		:base(suf)
	{
		m_iAnimation = suf.m_iAnimation;
		m_fBreakTime = suf.m_fBreakTime;
		m_strShootEffectPart = suf.m_strShootEffectPart;
		m_iShootEffect = suf.m_iShootEffect;
		m_iBoomEffect = suf.m_iBoomEffect;
		m_fFllowSpeed = suf.m_fFllowSpeed;
		m_fBoomValue = suf.m_fBoomValue;
	}

	/// <summary>
	/// Adds the ray and explosion effect resources to the base list, skipping any null result.
	/// </summary>
	public override KeyValuePair<string, System.Type>[] GetRes()
	{
		List<KeyValuePair<string, System.Type>> list = new List<KeyValuePair<string, System.Type>>();
		if (null != base.GetRes())
		{
			list.AddRange(base.GetRes());
		}

		KeyValuePair<string, System.Type>[] Res = UtilityRoleResource.GetEffectResPath(m_iShootEffect);
		if (Res != null)
		{
			list.AddRange(Res);
		}

		KeyValuePair<string, System.Type>[] Res2 = UtilityRoleResource.GetEffectResPath(m_iBoomEffect);
		if (Res2 != null)
		{
			list.AddRange(Res2);
		}

		return list.ToArray();
	}

	/// <summary>
	/// 存
	/// </summary>
	/// <param name="cs"></param>
	public override void Write(UnityUtility.CSerializer cs)
	{
		// 父类部分
		base.Write(cs);

		// 子类部分
		for (int i = 0; i < SKILL_VALUE_COUNT; i++)
		{
			cs.Write(m_lstValueScope[i]);
			// Read drops empty value strings, so m_lstValue can be shorter than m_lstValueScope;
			// an empty list is written in that case to keep the stream layout fixed.
			List<List<int>> value = i < m_lstValue.Count ? m_lstValue[i] : new List<List<int>>();
			string strParam = UnityUtility.UtilityFunction.AnalyticalIntValue(value);
			cs.Write(strParam);
		}

		
		cs.Write(m_iAnimation);
		cs.Write(m_fBreakTime);
		cs.Write(m_strShootEffectPart);
		cs.Write(m_iShootEffect);
		cs.Write(m_iBoomEffect);
		cs.Write(m_fFllowSpeed);
		cs.Write(m_fBoomValue);
	}

	/// <summary>
	/// 读
	/// </summary>
	/// <param name="cs"></param>
	public override void Read(UnityUtility.CSerializer cs)
	{
		// 父类部分
		base.Read(cs);

		// 子类部分
		m_lstValue.Clear();
		m_lstValueScope.Clear();
		for (int i = 0; i < SKILL_VALUE_COUNT; i++)
		{
			// A scope is always added, but its value list only if it parsed into at least one
			// entry.
			m_lstValueScope.Add(cs.ReadFloat());
			string strParam = cs.ReadStr();
			List<List<int>> Param = UnityUtility.UtilityFunction.AnalyticalStringValue(strParam);
			if (Param.Count > 0)
			{
				m_lstValue.Add(Param);
			}
		}

		
		m_iAnimation = cs.ReadInt32();
		m_fBreakTime = cs.ReadFloat();
		m_strShootEffectPart = cs.ReadStr();
		m_iShootEffect = cs.ReadInt32();
		m_iBoomEffect = cs.ReadInt32();
		m_fFllowSpeed = cs.ReadFloat();
		m_fBoomValue = cs.ReadFloat();
	}

	/// <summary>
	/// Same layout as Read, one string per field: scope, value string, then the seven skill fields.
	/// </summary>
	public override void TextRead(List<string> infoList, ref int index)
	{
		// 父类部分
		base.TextRead(infoList, ref index);

		// 子类部分
		m_lstValue.Clear();
		m_lstValueScope.Clear();
		for (int i = 0; i < SKILL_VALUE_COUNT; i++)
		{
			m_lstValueScope.Add(System.Convert.ToSingle(infoList[index++]));
			string strParam =  infoList[index++];

			

			List<List<int>> Param = UnityUtility.UtilityFunction.AnalyticalStringValue(strParam);
			if (Param.Count > 0)
			{
				
				m_lstValue.Add(Param);
			}
		}


		m_iAnimation = System.Convert.ToInt32(infoList[index++]);
		m_fBreakTime = System.Convert.ToSingle(infoList[index++]);
		m_strShootEffectPart = infoList[index++];
		m_iShootEffect = System.Convert.ToInt32(infoList[index++]);
		m_iBoomEffect = System.Convert.ToInt32(infoList[index++]);
		m_fFllowSpeed = System.Convert.ToSingle(infoList[index++]);
		m_fBoomValue = System.Convert.ToSingle(infoList[index++]);
	}

	public override CSkillBase Clone()
	{
		SkillUpdateXMRH suf = new SkillUpdateXMRH(this);
		return suf;
	}
	/*
	 *  初始化
	 */
	public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
	{
		base.Init(sourceRole, targetRole, targetPos);
		m_bIsBreak = false;
		m_iNowEffectId = 0;
	}

	public override bool Update()
	{
		if (false == base.Update())
		{
			return false;
		}

		switch(m_sUpdateStatus)
		{
		case SKILL_STATUS_BEGIN:
			if(m_cTargetRole == null)
			{
				// Status 1 plus 3 is 4 (SHOOT_END), which then goes straight to END, skipping the
				// stages that dereference m_cTargetRole.
				m_sUpdateStatus += 3;
			}
			else
			{
				m_sUpdateStatus++;
			}
			break;
		case SKILL_STATUS_SHOOT_BEGIN:
			if (m_cSourceRole != null)
			{
				ModAnimation ma1 = (ModAnimation)(m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION));
				ma1.PlayAnimation((ACTION_INDEX)m_iAnimation);
				m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
			}

			m_sUpdateStatus++;
			break;
		case SKILL_STATUS_SHOOT_MIDDLE:
			// Faces the target on every frame of this stage, not only at launch.
			m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
			
			ModAnimation ma = (ModAnimation)(m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION));
			// With m_fBreakTime 0.5 the ray launches on the first update more than 0.5 s after
			// m_fCreateTime.
			if (GameTime.time - m_fCreateTime > m_fBreakTime && m_bIsBreak == false)
			{
				m_bIsBreak = true;

				CEffectData effectData = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iShootEffect);
				if (effectData != null) 
				{
					Vector3 v = GetMeshPosByBone(m_cSourceRole, m_strShootEffectPart);
					// Aims from the bone position to 1.5 units above the target's position.
					Vector3 dir = m_cTargetRole.GetPos() + new Vector3(0f, 1.5f, 0f) - v;

					m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectRay(m_iShootEffect, v, Quaternion.LookRotation(dir), Vector3.forward*m_fFllowSpeed);



					Actor actor = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId);
					// Registers the hit callback, then ignores collisions with the caster, every
					// ally and the active terrain.
					actor.GetComponent<EffectRadial>().SetCallBackFun(EffCollisionEnter);
					Collider col = actor.GetComponent<Collider>();
					List<Role> al=SceneManager.RoleMan.GetAllyRole(m_cSourceRole);
					Physics.IgnoreCollision(col, m_cSourceRole.GetTrans().GetComponent<Collider>());
					foreach(Role r in al)
					{
						Collider rc=r.GetTrans().GetComponent<Collider>();
						Physics.IgnoreCollision(col,rc);
					}
					Physics.IgnoreCollision(col,Terrain.activeTerrain.GetComponent<Collider>());
				}
				else
				{
					Debug.LogError("The Effect type is Error or there is no Effect.");
				}
			}

			// Advances only after the ray has launched and the animation has stopped playing.
			if(!ma.IsPlaying((ACTION_INDEX)m_iAnimation) && m_bIsBreak)
			{
				m_sUpdateStatus++;
			}
			break;
		case SKILL_STATUS_SHOOT_END:
			m_sUpdateStatus++;
			break;
		case SKILL_STATUS_END:
			return false;
		default:
			break;
		}

		return true;
	}
	
	/// <summary>
	/// id is the ray's effect id; hits on objects without a Role are ignored and the ray stays
	/// alive. The explosion uses the first contact point.
	/// </summary>
	private void EffCollisionEnter(int id,GameObject go,ContactPoint[] contactPoints)
	{
		Role r=NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(go);
		if(null!=r)
		{
			SingletonMono<EffectManager>.GetInstance().Delete(id);
			int newId=SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iBoomEffect,contactPoints[0].point,Quaternion.identity);
			CalculationValue(0, m_cSourceRole, r,contactPoints[0].point);
			EffectBase eb= SingletonMono<EffectManager>.GetInstance().GetEffectById(newId);
			if(null!=eb)
			{
				FightInfo fi=new FightInfo();
				fi._role=m_cSourceRole;
				fi._damage=m_fBoomValue*-1;
				fi._fightType=(FightInfo.FightType)m_sDamageType;
				fi.hurtBev=2;
				// The explosion's collider damages with the caster as source, m_sDamageType as
				// fight type and hurtBev 2.
				eb.ColliderProperty.Start(fi,0);
			}
		}
	}

	public override void Destory()
	{
		
		base.Destory();
	}
}
