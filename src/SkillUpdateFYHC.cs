/*
 * Runs a timed skill on the source role. It faces the target, plays an animation and spawns a fire
 * effect plus a main effect that carries a collider. It opens that collider during configured hit
 * windows, and then calls CalculationValue at a fixed interval until a total duration passes.
 * Update moves m_sUpdateStatus forward by one stage per call, except inside the two timed stages.
 * m_fCreateTime is reset when shooting starts and again when the windows end, so hit, end and
 * total times count from different points. HitEnter is the collider callback and uses
 * m_iNowHitIndex, which Update sets. Read, TextRead and Write share one field order, and Clone
 * copies through the copy constructor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;
using NS_RoleBaseFun;

public class SkillUpdateFYHC : CSkillBase
{
	private const short SKILL_VALUE_COUNT = 1;				// 技能值数量

	/// <summary>
	/// Update has no case for this value, so a skill left in this state only returns true each
	/// frame.
	/// </summary>
	private const short SKILL_STATUS_NONE = 0;
	private const short SKILL_STATUS_BEGIN = 1;
	private const short SKILL_STATUS_SHOOT_BEGIN = 2;
	private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
	private const short SKILL_STATUS_SHOOT_MIDDLE_END = 4;      // “为3的结束点”，用以中断
	private const short SKILL_STATUS_SHOOT_END = 5;
	private const short SKILL_STATUS_END = 6;

	/// <summary>
	/// Gap between CalculationValue calls in the MIDDLE_END stage, in GameTime.time units.
	/// </summary>
	private float	m_fIntervalHitTime;
	/// <summary>
	/// Length of the MIDDLE_END stage, measured from the moment the hit windows end.
	/// </summary>
	private float	m_fTotalHitTime;
	private int		m_iFireEffect;
	private int		m_iAnimation;
	private float	m_fAnimationSpeed;
	private int		m_iEffectId;
	private string	m_strEffectPart;
	private bool	m_bIsShakeCamera;
	private Vector3	m_vecSCPosition;
	private float	m_fSCTime;
	private float	m_fBreakTime;
	private int		m_iHitCount;
	private int		m_iNowEffectId;
	/// <summary>
	/// Index of the hit window opened most recently. HitEnter reads it to choose the damage value.
	/// </summary>
	private int		m_iNowHitIndex;
	/// <summary>
	/// The three lists run in parallel and each holds m_iHitCount entries. Hit and end times are
	/// offsets from m_fCreateTime as set in SHOOT_BEGIN.
	/// </summary>
	private List<float>	m_lstHitTime	= new List<float>();
	private List<float>	m_lstEndTime	= new List<float>();
	private List<float>	m_lstHurtValue	= new List<float>();
	/// <summary>
	/// Start point for the camera-shake delay. Init clears it and SHOOT_BEGIN sets it.
	/// </summary>
	private float	m_fSCCreateTime;
	/// <summary>
	/// Time of the last CalculationValue tick, which is also the start of MIDDLE_END.
	/// </summary>
	private float m_fHitStartTime;

	private ColliderCheckObject m_collider;

	public SkillUpdateFYHC()
	{
		m_sTargetType = 0;
		m_sRangeType = 3;
		m_sStopAnimateState = 4;
	}

	/// <summary>
	/// The source's three lists must hold at least m_iHitCount entries, or indexing throws.
	/// </summary>
	public SkillUpdateFYHC(SkillUpdateFYHC sufyc) :
		base(sufyc)
	{
		m_fIntervalHitTime	= sufyc.m_fIntervalHitTime;
		m_fTotalHitTime		= sufyc.m_fTotalHitTime;
		m_iFireEffect		= sufyc.m_iFireEffect;
		m_iAnimation		= sufyc.m_iAnimation;
		m_fAnimationSpeed	= sufyc.m_fAnimationSpeed;
		m_iEffectId			= sufyc.m_iEffectId;
		m_strEffectPart		= sufyc.m_strEffectPart;
		m_bIsShakeCamera	= sufyc.m_bIsShakeCamera;
		m_vecSCPosition		= sufyc.m_vecSCPosition;
		m_fSCTime			= sufyc.m_fSCTime;
		m_fBreakTime		= sufyc.m_fBreakTime;
		m_iHitCount			= sufyc.m_iHitCount;

		m_lstEndTime.Clear();
		m_lstHitTime.Clear();
		m_lstHurtValue.Clear();
		for( int i = 0; i < m_iHitCount; ++i )
		{
			m_lstHitTime.Add( sufyc.m_lstHitTime[i] );
			m_lstEndTime.Add( sufyc.m_lstEndTime[i] );
			m_lstHurtValue.Add( sufyc.m_lstHurtValue[i] );
		}
	}

	// 取得资源
	public override KeyValuePair<string, Type>[] GetRes()
	{
		List<KeyValuePair<string, Type>> kvpRes = new List<KeyValuePair<string, Type>>();
		// base.GetRes is called twice, once for the null check and once for the copy.
		if( null != base.GetRes() )
		{
			kvpRes.AddRange( base.GetRes() );
		}

		// Effect ids that return no paths (null) add nothing.
		KeyValuePair<string, Type>[] kvpTemp = UtilityRoleResource.GetEffectResPath( m_iFireEffect );
		if( null != kvpTemp )
		{
			kvpRes.AddRange( kvpTemp );
		}

		kvpTemp = UtilityRoleResource.GetEffectResPath( m_iEffectId );
		if( null != kvpTemp )
		{
			kvpRes.AddRange( kvpTemp );
		}

		return kvpRes.ToArray();
	}

	// 克隆
	public override CSkillBase Clone()
	{
		SkillUpdateFYHC sufyc = new SkillUpdateFYHC(this);
		return sufyc;
	}

	// 初始化
	public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
	{
		base.Init(sourceRole, targetRole, targetPos);

		// The camera-shake delay is timed from this value, so a reused instance starts from zero
		// until SHOOT_BEGIN stamps it again.
		m_fSCCreateTime = 0.0f;
	}

	// 序列化
	public override void Write(CSerializer cs)
	{
		base.Write(cs);
		// Only the first entry of m_lstValue and m_lstValueScope is written. m_lstValueScope must
		// hold at least one entry; a missing value entry is written as an empty value.
		for( int i = 0; i < SKILL_VALUE_COUNT; ++i )
		{
			cs.Write(m_lstValueScope[i]);
			string strValue = UtilityFunction.AnalyticalIntValue( i < m_lstValue.Count ? m_lstValue[i] : new List<List<int>>() );
			cs.Write(strValue);
		}
		// This order must match Read and TextRead exactly, or later fields load shifted.
		cs.Write(m_fIntervalHitTime);
		cs.Write(m_fTotalHitTime);
		cs.Write(m_iFireEffect);
		cs.Write(m_iAnimation);
		cs.Write(m_fAnimationSpeed);
		cs.Write(m_iEffectId);
		cs.Write(m_strEffectPart);
		cs.Write(m_bIsShakeCamera);
		cs.Write(m_vecSCPosition);
		cs.Write(m_fSCTime);
		cs.Write(m_fBreakTime);
		cs.Write(m_iHitCount);
		// Each window is written as a hit, end, hurt triple. Read and TextRead expect that
		// interleaving.
		for( int i = 0; i < m_iHitCount; ++i )
		{
			cs.Write(m_lstHitTime[i]);
			cs.Write(m_lstEndTime[i]);
			cs.Write(m_lstHurtValue[i]);
		}
	}

	// 反序列化
	public override void Read(CSerializer cs)
	{
		base.Read(cs);
		m_lstValue.Clear();
		m_lstValueScope.Clear();
		for(int i = 0; i < SKILL_VALUE_COUNT; ++i)
		{
			m_lstValueScope.Add(cs.ReadFloat());
			string strTemp = cs.ReadStr();
			List<List<int>> liTemp = UtilityFunction.AnalyticalStringValue(strTemp);
			// An empty parse adds no value. m_lstValue can then be shorter than m_lstValueScope,
			// and Write then writes an empty value for the missing entry.
			if(liTemp.Count > 0)
			{
				m_lstValue.Add(liTemp);
			}
		}
		m_fIntervalHitTime = cs.ReadFloat();
		m_fTotalHitTime = cs.ReadFloat();
		m_iFireEffect = cs.ReadInt32();
		m_iAnimation = cs.ReadInt32();
		m_fAnimationSpeed = cs.ReadFloat();
		m_iEffectId = cs.ReadInt32();
		m_strEffectPart = cs.ReadStr();
		m_bIsShakeCamera = cs.ReadBool();
		m_vecSCPosition = cs.ReadVector3();
		m_fSCTime = cs.ReadFloat();
		m_fBreakTime = cs.ReadFloat();
		m_iHitCount = cs.ReadInt32();

		m_lstHitTime.Clear();
		m_lstEndTime.Clear();
		m_lstHurtValue.Clear();
		for( int i = 0; i < m_iHitCount; ++i )
		{
			m_lstHitTime.Add( cs.ReadFloat() );
			m_lstEndTime.Add( cs.ReadFloat() );
			m_lstHurtValue.Add( cs.ReadFloat() );
		}
	}

	// 文本读取
	public override void TextRead(List<string> infoList, ref int index)
	{
		base.TextRead(infoList, ref index);
		m_lstValue.Clear();
		m_lstValueScope.Clear();
		
		for(int i = 0; i < SKILL_VALUE_COUNT; ++i)
		{
			// Each read advances index past the entry it used, so the caller's index ends just
			// after this skill's data.
			m_lstValueScope.Add(System.Convert.ToSingle(infoList[index++]));
			string strTemp = infoList[index++];
			List<List<int>> liTemp = UtilityFunction.AnalyticalStringValue(strTemp);
			if(liTemp.Count > 0)
			{
				m_lstValue.Add(liTemp);
			}
		}

		m_fIntervalHitTime	= System.Convert.ToSingle( infoList[index++] );
		m_fTotalHitTime		= System.Convert.ToSingle( infoList[index++] );
		m_iFireEffect		= System.Convert.ToInt32( infoList[index++] );
		m_iAnimation		= System.Convert.ToInt32( infoList[index++] );
		m_fAnimationSpeed	= System.Convert.ToSingle( infoList[index++] );
		m_iEffectId			= System.Convert.ToInt32( infoList[index++] );
		m_strEffectPart		= infoList[index++];
		// Convert.ToBoolean accepts only the text True or False, ignoring case, and throws a
		// FormatException otherwise.
		m_bIsShakeCamera	= System.Convert.ToBoolean( infoList[index++] );
		float x				= System.Convert.ToSingle( infoList[index++] );
		float y				= System.Convert.ToSingle( infoList[index++] );
		float z				= System.Convert.ToSingle( infoList[index++] );
		m_vecSCPosition		= new Vector3(x, y, z);
		m_fSCTime			= System.Convert.ToSingle( infoList[index++] );
		m_fBreakTime		= System.Convert.ToSingle( infoList[index++] );
		m_iHitCount			= System.Convert.ToInt32( infoList[index++] );

		m_lstHitTime.Clear();
		m_lstEndTime.Clear();
		m_lstHurtValue.Clear();
		// Reads m_iHitCount triples of hit time, end time and hurt value.
		for( int i = 0; i < m_iHitCount; ++i )
		{
			m_lstHitTime.Add( System.Convert.ToSingle( infoList[index++] ) );
			m_lstEndTime.Add( System.Convert.ToSingle( infoList[index++] ) );
			m_lstHurtValue.Add( System.Convert.ToSingle( infoList[index++] ) );
		}
	}

	public override void Destory()
	{
		// m_cSourceRole must be set. This stops the role's collider module before the base
		// cleanup.
		ModColliderProperty mcp = (m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty);
		
		if(mcp != null)
		{
			mcp.Stop();
		}
		base.Destory();
	}

	// 更新
	public override bool Update()
	{
		if( !base.Update() )
		{
			return false;
		}
		ModAnimation ma = (ModAnimation)m_cSourceRole.GetModule( MODULE_TYPE.MT_MOTION );
		// A dead source removes the main effect and ends the skill at once, whatever the stage.
		if( m_cSourceRole.IsDead() )
		{
			SingletonMono<EffectManager>.GetInstance().Delete( m_iNowEffectId );
			return false;
		}
		switch( m_sUpdateStatus )
		{
			 // 技能开始
		case SKILL_STATUS_BEGIN:
			m_sUpdateStatus++;
			break;
			
			// 技能发射
		case SKILL_STATUS_SHOOT_BEGIN:
			// Turns toward the target on the horizontal plane only, by keeping the source's own
			// height. m_cTargetRole must be non-null.
			m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
			ma.PlayAnimation( (ACTION_INDEX)m_iAnimation, m_fAnimationSpeed );

			if( m_iFireEffect != 0 )
			{
				SingletonMono<EffectManager>.GetInstance().AddEffectFixure( m_iFireEffect, 
											m_cSourceRole.GetPos(), 
											m_cSourceRole.GetTrans().rotation );
			}

			if( m_iEffectId != 0 )
			{
				m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, 
				                                                    m_cSourceRole.GetPos(), 
				                                                    m_cSourceRole.GetTrans().rotation);

				// The collider is looked up on the actor object that shares the effect's id. It is
				// closed at once so nothing registers before the first window opens.
				m_collider = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponentInChildren<ColliderCheckObject>();
				m_collider.CloseCheck();
			}

			// Both timers start here. Hit and end times, and the shake delay, all count from this
			// moment.
			m_fCreateTime = GameTime.time;
			m_fSCCreateTime = GameTime.time;

			m_sUpdateStatus++;
			break;
			
			// 技能发射中
		case SKILL_STATUS_SHOOT_MIDDLE:
			// For example, with hit 0.2 and end 0.8, the collider opens on each frame from 0.2 to
			// just before 0.8 elapsed. Once elapsed passes 0.8, it closes and the stage advances.
			// An elapsed time exactly equal to the end time matches neither branch.
			for( int i = 0 ; i < m_iHitCount ; ++i )
			{
				ModColliderProperty mcp = (m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty);
				float fTimeDis = ( GameTime.time - m_fCreateTime );
				if( fTimeDis >= m_lstHitTime[i] && fTimeDis < m_lstEndTime[i] )
				{
					
					if(mcp != null && m_collider != null)
					{
						EffectBase eb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
						m_collider.OnHitEnter = new ColliderCheckHandle(HitEnter);
						m_collider.OpenCheck();
						m_iNowHitIndex = i;

						// Stores the position of the effect's ColliderBehaviour child. MIDDLE_END
						// later passes it to CalculationValue.
						m_vecTargetPos = eb.transform.Find("ColliderBehaviour").position;
					}
				}
				else if( fTimeDis > m_lstEndTime[i] )
				{
					if( m_collider != null )
					{
						m_collider.CloseCheck();
					}
					// The stage advances as soon as any window's end has passed. The timers are
					// then reset, so the total hit time counts from here.
					m_sUpdateStatus++;
					m_fHitStartTime = GameTime.time;
					m_fCreateTime = GameTime.time;
				}

			}

			if( ( GameTime.time - m_fSCCreateTime ) > m_fBreakTime && m_bIsShakeCamera )
			{
				// The flag is cleared so the shake runs only once per instance. A fresh Clone
				// copies the configured flag back.
				m_bIsShakeCamera = false;
				Player.Instance.m_cModCamera.ShakeCameraPosition( m_vecSCPosition, m_fSCTime );
			}

			// With no hit windows the state moves on once any shake is done.
			if( m_iHitCount <= 0 && !m_bIsShakeCamera )
			{
				m_sUpdateStatus++;
				m_fHitStartTime = GameTime.time;
				m_fCreateTime = GameTime.time;
			}
			break;
		case SKILL_STATUS_SHOOT_MIDDLE_END:
			// Ticks every m_fIntervalHitTime seconds. For example, with an interval of 0.5 and a
			// total of 2, ticks land near 0.5, 1.0, 1.5 and 2.0 after the stage starts, depending
			// on frame timing.
			if( GameTime.time - m_fHitStartTime >= m_fIntervalHitTime )
			{
				m_fHitStartTime = GameTime.time;
				if( m_cSourceRole != null )
				{
					CalculationValue( 0, m_cSourceRole, m_cTargetRole, m_vecTargetPos );
				}
			}

			// 持续时间到则进入下一状态，防止打击时攻击判定没有产生
			if( ( GameTime.time - m_fCreateTime ) > m_fTotalHitTime )
			{
				// This stops the repeated ticks even if HitEnter never fired during the windows.
				m_sUpdateStatus++;
			}

			// Sets m_sStopAnimateState back to the constructor's value once the animation has
			// finished.
			if( !ma.IsPlaying( (ACTION_INDEX)m_iAnimation ) )
			{
				m_sStopAnimateState = 4;
			}
			break;
			
			// 技能发射结束
		case SKILL_STATUS_SHOOT_END:
			// Jumps straight to END, so the next call returns false.
			m_sUpdateStatus = SKILL_STATUS_END;
			break;
			
			// 结束
		case SKILL_STATUS_END:
			return false;
		}
		return true;
	}

	private void HitEnter(object sender, HitEventArgs hea)
	{
		Collider collider = hea.collider;

		// Only roles of a different role type from the source, and not NPCs, are hurt.
		Role role = RoleBaseFun.GetRoleScriptFromGo( collider.gameObject );
		
		if( null != role
			&& role._roleType != m_cSourceRole._roleType
			&& null != m_cSourceRole
			&& role._roleType != ROLE_TYPE.RT_NPC)
		{
			ModFight mcf = (ModFight)role.GetModule( MODULE_TYPE.MT_FIGHT );
			FightInfo fight = new FightInfo();
			fight._role = m_cSourceRole;
			// Uses the hurt value of the most recently opened window.
			fight._damage = m_lstHurtValue[m_iNowHitIndex] * -1;
			fight._fightType = (FightInfo.FightType)m_sDamageType;
			fight.hurtBev = 2;
			fight.attackPoint = m_cSourceRole.GetPos();
			fight.screenShakeID = 1;
			fight.timeScaleID = 1;
			fight.skillID = ID;
			mcf.Hurt( fight, ACTION_INDEX.AN_NONE );
		}
	}
}
