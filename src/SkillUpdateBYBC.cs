/*
 * Runs a targeted skill over several frames. It applies a camera feature, turns the caster toward
 * its target and plays an animation. After an offset delay it shows a ready effect once, then,
 * after a break time, fires up to two ray projectiles. Each projectile's collision callback spawns
 * an impact effect and damages and optionally buffs a role of a different type. Configuration
 * comes from a binary serializer or a text token list and is copied by Clone. Init resets the
 * per-cast state, and Update walks m_sUpdateStatus from BEGIN to END, returning false at END.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;
using NS_RoleBaseFun;
	
///
/// 技能BYBC， 
///

public class SkillUpdateBYBC : CSkillBase
{
	//1个数值
	private const short SKILL_VALUE_COUNT = 1;
	
	/// <summary>
	/// Update states in the order Update advances through them; NONE has no case in the switch, so
	/// Update just returns true without moving on.
	/// </summary>
	private const short SKILL_STATUS_NONE = 0;
	private const short SKILL_STATUS_BEGIN = 1;
	private const short SKILL_STATUS_SHOOT_BEGIN = 2;
	private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
	private const short SKILL_STATUS_SHOOT_END = 4;
	private const short SKILL_STATUS_END = 5;
	
	/// <summary>
	/// Cast to ACTION_INDEX both to play the animation and to detect its end, which closes the
	/// shooting phase.
	/// </summary>
	private int m_iAnimation;
	private float m_fAnimationSpeed;

	private String m_strReadyEffectPart;
	private int m_iReadyEffect ;
	/// <summary>
	/// Seconds after the SHOOT_BEGIN timestamp before any shot may fire.
	/// </summary>
	private float m_fBreakTime ; //中断时间


	private String m_strShootEffectPart;
	/// <summary>
	/// Seconds after the SHOOT_BEGIN timestamp before the ready effect is created.
	/// </summary>
	private float m_fOffsetTime ;//在释放技能0.1秒的特效
	/// <summary>
	/// Passed to Transform.Translate on a bind-type ready effect, so it is applied in that effect's
	/// local space.
	/// </summary>
	private Vector3 m_vecOffsetPos;//对当前父物体的偏移量

	private int m_iShootEffect ;
	private int m_iBoomEffect ;
	/// <summary>
	/// Multiplied with Vector3.forward to form the velocity argument given to each ray effect.
	/// </summary>
	private float m_fSpeed ;

    /// <summary>
    /// Zero means no buff is applied on hit.
    /// </summary>
    private int m_iBuffId;

	/// <summary>
	/// Camera area looked up in BEGIN; m_iFaetureId is applied at the start and m_iInitalId at
	/// SHOOT_END to restore the view.
	/// </summary>
	private int m_iAreaId;
	private int m_iFaetureId;
	private int m_iInitalId;

	/// <summary>
	/// Ensures the ready effect is created only once per cast.
	/// </summary>
	private bool m_bIsOffsetTime = false;//是否释放过
	/// <summary>
	/// Overwritten by each shot, so it holds only the latest effect id.
	/// </summary>
	private int m_iNowEffectId = 0;//当前释放特效的id
	/// <summary>
	/// Captured once in BEGIN, so later shots aim at that point even if the target moves.
	/// </summary>
	private Vector3 m_vecShootTarget;
	private GameObject Go;
	private FightCameraArea fca;
	private Vector3 m_vecDirection;
	/// <summary>
	/// Time of the last shot; shots must be more than 0.5 seconds apart.
	/// </summary>
	private float m_fCTime;
	/// <summary>
	/// Shots attempted this cast, capped at two.
	/// </summary>
	private int count;
	
	/// 
	/// 技能目标不分敌我
	/// 技能范围类型默认为：AOE
	/// 技能施法结束状态默认为：站立
	///
	public SkillUpdateBYBC()
	{
		// Configuration defaults; TextRead or Read fill the remaining fields afterwards.
		m_sTargetType = (int)TARGET_TYPE.ALLIANCE;	//技能目标类型
		m_sRangeType = (int)RANGE_TYPE.ROUND;           //技能范围类型
		m_sStopAnimateState = (int)STOP_ANIMATE_STATE.STANDBY;//技能施法结束状态
	}
	
	/// 
	/// 拷贝构造函数 
	/// 
	///
	public SkillUpdateBYBC(SkillUpdateBYBC sur) : base(sur)
	{
		// Copies configuration only; runtime fields such as fca, count and the timers start at
		// defaults and are reset by Init.
		m_iAnimation = sur.m_iAnimation;
		m_fAnimationSpeed = sur.m_fAnimationSpeed;
		m_strReadyEffectPart = sur.m_strReadyEffectPart;
		m_fOffsetTime = sur.m_fOffsetTime;
		m_iReadyEffect = sur.m_iReadyEffect ;
		m_fBreakTime = sur.m_fBreakTime ; //中断时间
		
		m_strShootEffectPart = sur.m_strShootEffectPart;
		
		m_vecOffsetPos = sur.m_vecOffsetPos;
		
		m_iShootEffect            = sur.m_iShootEffect ;
		m_iBoomEffect            = sur.m_iBoomEffect ;
		m_fSpeed            = sur.m_fSpeed;
        m_iBuffId = sur.m_iBuffId;
		m_iAreaId     			= sur.m_iAreaId;
		m_iFaetureId     	    = sur.m_iFaetureId;
		m_iInitalId     	    = sur.m_iInitalId;
	}

	///
	/// 得到技能缓冲资源列表
	///
	public override KeyValuePair<String, Type>[] GetRes()
	{
		// Merges the base resources with the effect resources for the ready, shoot and impact
		// effects so they can be buffered; any null array is skipped.
		List<KeyValuePair<String, Type>> result = new List<KeyValuePair<String, Type>>();
		if (base.GetRes() != null)
		{
			result.AddRange(base.GetRes());
		}
		
		KeyValuePair<String, Type>[] res = UtilityRoleResource.GetEffectResPath (m_iReadyEffect);
		if (res != null) 
		{
			result.AddRange(res);
		}

		KeyValuePair<String, Type>[] res1 = UtilityRoleResource.GetEffectResPath (m_iShootEffect);
		if (res1 != null) 
		{
			result.AddRange(res1);
		}

		KeyValuePair<String, Type>[] res2 = UtilityRoleResource.GetEffectResPath (m_iBoomEffect);
		if (res2 != null) 
		{
			result.AddRange(res2);
		}

        return result.ToArray();
	}

	
	///
	/// 把数据按顺序写入缓冲区
	///
	///
	public override void Write(CSerializer cs)
	{
		base.Write(cs);
		
		// For each value slot it writes the scope, then the value string. If m_lstValue is short,
		// an empty list is written so Read still sees the same number of entries.
		for (int i = 0; i < SKILL_VALUE_COUNT; i++)
		{
			cs.Write(m_lstValueScope[i]);
			
			String str = i < m_lstValue.Count ? UtilityFunction.AnalyticalIntValue(m_lstValue[i]) : UtilityFunction.AnalyticalIntValue(new List<List<int>>());
			cs.Write(str);			
		}
		
		// This field order must match Read exactly, or every later field is misread.
		cs.Write(m_iAnimation);
		cs.Write(m_fAnimationSpeed);
		
		cs.Write(m_strReadyEffectPart);
		cs.Write(m_fOffsetTime);
		cs.Write(m_vecOffsetPos);

		cs.Write(m_iReadyEffect );
		cs.Write(m_fBreakTime ); //中断时间
		
		
		cs.Write(m_strShootEffectPart);
		
		
		cs.Write(m_iShootEffect );
		cs.Write(m_iBoomEffect );
		cs.Write(m_fSpeed);
        cs.Write(m_iBuffId);
		cs.Write(m_iAreaId);
		cs.Write(m_iFaetureId);
		cs.Write(m_iInitalId);
	}
	
	///
	/// 把数据按顺序读入缓冲区
	///
	///
	public override void Read(CSerializer cs)
	{
		base.Read(cs);
		
		// Cleared first so that calling Read again replaces the lists instead of appending.
		m_lstValue.Clear();
		m_lstValueScope.Clear();
		
		for (int i = 0; i < SKILL_VALUE_COUNT; i++)
		{
			m_lstValueScope.Add(cs.ReadFloat());
			
			String str = cs.ReadStr();
			List<List<int>> temp = UtilityFunction.AnalyticalStringValue(str);
			// An empty parsed value is not added, so m_lstValue can be shorter than
			// m_lstValueScope.
			if (temp.Count > 0 )
			{
				m_lstValue.Add(temp);
			}
		}

		m_iAnimation = cs.ReadInt32();
		m_fAnimationSpeed = cs.ReadFloat();

		
		m_strReadyEffectPart =   cs.ReadStr();
		
		m_fOffsetTime = cs.ReadFloat();
		m_vecOffsetPos = cs.ReadVector3();
		m_iReadyEffect = cs.ReadInt32();
		m_fBreakTime = cs.ReadFloat();
		
		m_strShootEffectPart =   cs.ReadStr();
		
		m_iShootEffect = cs.ReadInt32();
		m_iBoomEffect = cs.ReadInt32();
		m_fSpeed = cs.ReadFloat();
        m_iBuffId = cs.ReadInt32();
		m_iAreaId = cs.ReadInt32();
		m_iFaetureId = cs.ReadInt32();
		m_iInitalId = cs.ReadInt32();
	}

	
	///
	/// 从文档中按顺序读技能信息
	///
	/// 
	/// 
	public override void TextRead(List<String> infoList, ref int index)
	{
		base.TextRead(infoList, ref index);
		
		m_lstValue.Clear();
		m_lstValueScope.Clear();

		for (int i = 0; i < SKILL_VALUE_COUNT; i++)
		{
			// Consumes tokens in order and advances index. After the base fields it reads 2 tokens
			// per value slot plus 17 tokens, 19 in all. A non-numeric token makes Convert throw.
			m_lstValueScope.Add(System.Convert.ToSingle(infoList[index++]));
			
			String str =  infoList[index++];
			List<List<int>> temp = UtilityFunction.AnalyticalStringValue(str);
			if (temp.Count > 0)
			{
				m_lstValue.Add(temp);
			}
		}

		//参数
		m_iAnimation       = System.Convert.ToInt32(infoList[index++]);
		m_fAnimationSpeed  = System.Convert.ToSingle(infoList[index++]);

		m_strReadyEffectPart =  infoList[index++];
		m_fOffsetTime =	System.Convert.ToSingle(infoList[index++]);
		// Three consecutive tokens form the x, y and z of the ready-effect offset.
		float a = 	System.Convert.ToSingle(infoList[index++]);
		float b = 	System.Convert.ToSingle(infoList[index++]);
		float c = 	System.Convert.ToSingle(infoList[index++]);
		m_vecOffsetPos = new Vector3(a, b, c);
		m_iReadyEffect          = System.Convert.ToInt32(infoList[index++]);
		m_fBreakTime           = System.Convert.ToSingle(infoList[index++]); //中断时间
		
		m_strShootEffectPart =  infoList[index++];

		
		m_iShootEffect          = System.Convert.ToInt32(infoList[index++]);
		m_iBoomEffect          = System.Convert.ToInt32(infoList[index++]);
		m_fSpeed           = System.Convert.ToSingle(infoList[index++]);
        m_iBuffId = System.Convert.ToInt32(infoList[index++]);
		m_iAreaId 			= System.Convert.ToInt32(infoList[index++]);
		m_iFaetureId 	    = System.Convert.ToInt32(infoList[index++]);
		m_iInitalId 	    = System.Convert.ToInt32(infoList[index++]);
			

	}

	/// 
	/// 克隆
	/// 
	/// 克隆对象
	public override CSkillBase Clone()
	{
		SkillUpdateBYBC so = new SkillUpdateBYBC(this);
		
		return so;
	}
	
	/// 
	/// 初始化
	/// 
	/// 施放者
	/// 目标
	/// 
	public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
	{
		base.Init(sourceRole, targetRole, targetPos);

		// Reset so that a reused instance shows the ready effect and fires both shots again.
		m_bIsOffsetTime = false;
		m_iNowEffectId = 0;
		count = 0;
	}
	
	///
	/// 每帧被更新
	/// true :表示持续存在
	/// false:表示消失
	///		
	public override bool    Update()
	{
		if (!base.Update()) return false;
		
		switch(m_sUpdateStatus)
		{
		
		case SKILL_STATUS_BEGIN:
        {
			//创建视角特写
			
			fca = BroadcastManager.Instance.GetArea(m_iAreaId);
			// Kept in a field so SHOOT_END can restore the camera with the same area.
			if (fca != null)
            {
                fca.ApplyFeature(m_iFaetureId);
			}
			else 
			{
				Debug.LogWarning("*****can't find  Camera  AreaId");
			}
			//转向目标

            Role Target = m_cTargetRole;

            if (Target != null)
            {
                Vector3 targetpos = Target.GetPos();
                // Levels the look point to the caster's height so LookAt only turns the caster
                // horizontally.
                targetpos.y = m_cSourceRole.GetPos().y;
                m_cSourceRole.GetTrans().LookAt(targetpos);

                m_vecShootTarget = Target.GetPos() + Vector3.up * 0.5f;
            }
            else
            {         //找不到怪就只能对着天空放了 只能设零乐
                // With no target the aim point is the world origin; the firing block also requires
                // a target, so no ray is fired.
                m_vecShootTarget = Vector3.zero;
            }
			
			m_sUpdateStatus = SKILL_STATUS_SHOOT_BEGIN;
			break;

        }
		case SKILL_STATUS_SHOOT_BEGIN:
        {
			if (m_cSourceRole != null)
			{
					ModAnimation modAnim = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
				
					modAnim.PlayAnimation((ACTION_INDEX)m_iAnimation);
			}
				
			// m_fCreateTime anchors the offset and break delays, and m_fCTime anchors shot
			// spacing. Because both start equal, the first shot waits for the break time and 0.5
			// seconds.
			m_fCreateTime = GameTime.time;
            m_fCTime = GameTime.time;
			
			m_sUpdateStatus = SKILL_STATUS_SHOOT_MIDDLE;
			break;
        }
		case SKILL_STATUS_SHOOT_MIDDLE:
        {
			//记录时间
			ModAnimation modAnim = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
			
			float runningTime = (GameTime.time - m_fCreateTime) ;

			if (runningTime >= m_fOffsetTime  && !m_bIsOffsetTime )
			{
				m_bIsOffsetTime = true;
				// The effect info is fetched before the zero check; an id of 0 creates nothing.
				CEffectData effectData =   Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iReadyEffect);
				if (m_iReadyEffect !=0)
				{
					// A bind-type effect attaches to the bone's mesh object and is offset; any
					// other type is placed at the caster's position and rotation.
					if(effectData.Type == (int)CEffectData.EFFECT_TYPE.EFFECT_TYPE_BIND)
					{
						GameObject effObj0 = GetMeshObjByBone(m_cSourceRole,m_strReadyEffectPart).gameObject;
					    m_iNowEffectId =		SingletonMono<EffectManager>.GetInstance ().AddEffectBind(m_iReadyEffect,effObj0);
						Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).transform.Translate(m_vecOffsetPos);
					}
					else
					{
						m_iNowEffectId =  SingletonMono<EffectManager>.GetInstance().AddEffectFixure(
							m_iReadyEffect,
							m_cSourceRole.GetPos (),
							m_cSourceRole.GetTrans().rotation
						);
					
				
						}
					}
			}

			// Example: with a break time of 0.3, the first shot fires after 0.5 seconds and the
			// second after about 1.0 seconds, once the previous shot is more than 0.5 seconds old.
			if ((GameTime.time - m_fCreateTime) > m_fBreakTime && (GameTime.time - m_fCTime) > 0.5f && count < 2) // 是否为技能中断时刻
			{
				m_fCTime = GameTime.time;
				// The counter rises even when the effect type check fails, so a failed attempt
				// still uses one of the two shots.
				count++;
				CEffectData effectData =   Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iShootEffect);
				if(effectData !=null && effectData.Type == (int)CEffectData.EFFECT_TYPE.EFFECT_TYPE_RAY)
				{
					Vector3 vecFromPos = GetMeshPosByBone(m_cSourceRole, m_strShootEffectPart);
					Role Target = m_cTargetRole;
					if (Target != null)
					{					
						// Aims from the shoot bone toward the stored aim point; the velocity is
						// given as local forward times m_fSpeed.
						Vector3 forward =  m_vecShootTarget - vecFromPos ;
						m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectRay(m_iShootEffect,vecFromPos, Quaternion.LookRotation(forward),Vector3.forward * m_fSpeed);
					// Hits on this projectile are routed to EffCollisionEnter.
					Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponent<EffectRadial>().SetCallBackFun(EffCollisionEnter);
                    Collider EffectCollider = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponent<Collider>();
                    List<Role> LstAllY = SceneManager.RoleMan.GetAllyRole(m_cSourceRole);
                    // Collisions with the caster and its allies are ignored only when the caster's
                    // collider exists, is enabled and is active. Otherwise allies are not excluded
                    // either.
                    if (m_cSourceRole.GetTrans().GetComponent<Collider>() != null && m_cSourceRole.GetTrans().GetComponent<Collider>().enabled
                        && m_cSourceRole.GetTrans().gameObject.activeSelf)
                    {
                        Physics.IgnoreCollision(EffectCollider, m_cSourceRole.GetTrans().GetComponent<Collider>());
                        foreach (Role role in LstAllY)
                        {
                            Collider clder = role.GetTrans().GetComponent<Collider>();
                            if (clder != null && clder.enabled && role.GetTrans().gameObject.activeSelf)
                            {
                                Physics.IgnoreCollision(EffectCollider, clder);
                            }
                        }
                    }
					}
                }
				else
				{
					Debug.LogError("The Effect type is Error or there is no Effect. ");
				}
			}
			// The phase ends when the animation stops, even if fewer than two shots have fired.
			if (!modAnim.IsPlaying((ACTION_INDEX)m_iAnimation))   // 技能是否播放完毕			
			{
				m_sUpdateStatus = SKILL_STATUS_SHOOT_END;
			}
			break;
        }
		case SKILL_STATUS_SHOOT_END:
        {
			//移除视角特写
			if (fca != null)
            {
                // Restores the camera with the initial feature id on the area stored in BEGIN.
                fca.ApplyFeature(m_iInitalId);
			}
			else
			{
				Debug.LogWarning("** FightCameraArea  is  Null**");
			}

            m_sUpdateStatus = SKILL_STATUS_END;
			break;
        }
		case SKILL_STATUS_END:
		{
			// Returning false tells the caller the skill is finished.
			return false;
		}
		}
		
		return true;
	}

    ///
    ///  特效运动中碰撞到物体
    /// 
	private void EffCollisionEnter(int id, GameObject go,ContactPoint[] contactPoints)  //id号；gameobject地方单位； 接触点。
	{	
		// Deletes the projectile first. A hit on a non-role object puts the impact at the first
		// contact point. A role hit puts the impact at m_cTargetRole's position and damages the
		// role only if its type differs from the caster's. contactPoints must not be empty.
		SingletonMono<EffectManager>.GetInstance().Delete(id);
		Role HpRole = RoleBaseFun.GetRoleScriptFromGo(go);
		if(HpRole == null)
		{
            SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iBoomEffect,contactPoints[0].point,m_cSourceRole.GetTrans().rotation); 
            return ;
		}
        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iBoomEffect,m_cTargetRole.GetPos(),m_cSourceRole.GetTrans().rotation); 
        if (HpRole._roleType != m_cSourceRole._roleType)
        {
            CalculationValue(0, m_cSourceRole, HpRole, contactPoints[0].point);
            if (m_iBuffId != 0)
            {
                ModBuffProperty buff = (ModBuffProperty)HpRole.GetModule(MODULE_TYPE.MT_BUFF);

                if (buff != null)
                {
                    buff.AddBuff(m_iBuffId);
                }
            }

          }
      
	}



	///
	/// 已经停止执行
	/// 
	public override void Destory()
	{	
		// Adds nothing beyond the base cleanup.
		base.Destory();
	}
}
