/*
 * Runs a timed skill on the source role. It plays an animation, faces the target and spawns three
 * effects: one bound to a named bone, one bound to the role itself and one fixed at a random point
 * near the source. It then moves the role through its CharacterController during a set time slice.
 * During the configured hit windows it starts the bone effect's ColliderProperty with a FightInfo,
 * and stops it once a window has passed. Update moves m_sUpdateStatus forward through these
 * stages, and the skill ends two calls after the animation stops playing. Read, TextRead and Write
 * share one field order, and Clone copies through the copy constructor.
 */
using System;
using System.Collections.Generic;
using NS_RoleBaseFun;
using UnityEngine;
using UnityUtility;

public class SkillUpdateFYJC : CSkillBase
{
	private const short SKILL_VALUE_COUNT = 1;				// 技能值数量
	
	/// <summary>
	/// Update has no case for this value, so in this state it only returns true.
	/// </summary>
	private const short SKILL_STATUS_NONE = 0;
	private const short SKILL_STATUS_BEGIN = 1;
	private const short SKILL_STATUS_SHOOT_BEGIN = 2;
	private const short SKILL_STATUS_SHOOT_JUMP = 3;
	private const short SKILL_STATUS_SHOOT_MIDDLE = 4;
	private const short SKILL_STATUS_SHOOT_MIDDLE_END = 5;      // “为3的结束点”，用以中断
	private const short SKILL_STATUS_SHOOT_END = 6;
	private const short SKILL_STATUS_END = 7;

	private int		m_iAnimation;
	private int		m_iEffectId;
	private string	m_strEffectPart;
	/// <summary>
	/// Effect bound to the role's own transform in SHOOT_BEGIN.
	/// </summary>
	private int		m_iHEffectId;
	/// <summary>
	/// Effect placed at a fixed random point near the source in SHOOT_BEGIN.
	/// </summary>
	private int		m_iDEffectId;
	private bool	m_bIsShakeCamera;
	private Vector3	m_vecSCPosition;
	private float	m_fSCTime;
	private float	m_fBreakTime;
	private int		m_iHitCount;
	/// <summary>
	/// Id of the bone-bound effect, whose ColliderProperty applies the hits.
	/// </summary>
	private int		m_iNowEffectId;
	/// <summary>
	/// The lists run in parallel and hold m_iHitCount entries each. Times are offsets from
	/// m_fCreateTime, which is set once in SHOOT_BEGIN.
	/// </summary>
	private List<float>	m_lstHitTime	= new List<float>();
	private List<float>	m_lstEndTime	= new List<float>();
	private List<float>	m_lstHurtValue	= new List<float>();
	
	public SkillUpdateFYJC()
	{
		m_sTargetType = 0;
		m_sRangeType = 3;
		m_sStopAnimateState = 4;
	}
	
	/// <summary>
	/// The source's lists must hold at least m_iHitCount entries.
	/// </summary>
	public SkillUpdateFYJC(SkillUpdateFYJC sujc) :
		base(sujc)
	{
		m_iAnimation		= sujc.m_iAnimation;
		m_iEffectId			= sujc.m_iEffectId;
		m_strEffectPart		= sujc.m_strEffectPart;
		m_iHEffectId		= sujc.m_iHEffectId;
		m_iDEffectId		= sujc.m_iDEffectId;
		m_bIsShakeCamera	= sujc.m_bIsShakeCamera;
		m_vecSCPosition		= sujc.m_vecSCPosition;
		m_fSCTime			= sujc.m_fSCTime;
		m_fBreakTime		= sujc.m_fBreakTime;
		m_iHitCount			= sujc.m_iHitCount;

		m_lstEndTime.Clear();
		m_lstHitTime.Clear();
		m_lstHurtValue.Clear();
		for( int i = 0; i < m_iHitCount; ++i )
		{
			m_lstHitTime.Add( sujc.m_lstHitTime[i] );
			m_lstEndTime.Add( sujc.m_lstEndTime[i] );
			m_lstHurtValue.Add( sujc.m_lstHurtValue[i] );
		}
	}
	
	// 取得资源
	public override KeyValuePair<string, Type>[] GetRes()
	{
		// Collects the base resources plus the paths for all three effect ids, skipping any id
		// that returns null.
		List<KeyValuePair<string, Type>> kvpRes = new List<KeyValuePair<string, Type>>();
		if( null != base.GetRes() )
		{
			kvpRes.AddRange( base.GetRes() );
		}

		KeyValuePair<string, Type>[] kvpTemp = UtilityRoleResource.GetEffectResPath( m_iEffectId );
		if( null != kvpTemp )
		{
			kvpRes.AddRange( kvpTemp );
		}

		kvpTemp = UtilityRoleResource.GetEffectResPath( m_iHEffectId );
		if( null != kvpTemp )
		{
			kvpRes.AddRange( kvpTemp );
		}

		kvpTemp = UtilityRoleResource.GetEffectResPath( m_iDEffectId );
		if( null != kvpTemp )
		{
			kvpRes.AddRange( kvpTemp );
		}

		return kvpRes.ToArray();
	}
	
	// 克隆
	public override CSkillBase Clone()
	{
		SkillUpdateFYJC sujc = new SkillUpdateFYJC(this);
		return sujc;
	}
	
	// 初始化
	public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
	{
		base.Init(sourceRole, targetRole, targetPos);
	}
	
	// 序列化
	public override void Write(CSerializer cs)
	{
		base.Write(cs);
		// This order must match Read and TextRead. The hit windows follow as hit, end, hurt
		// triples.
		cs.Write(m_iAnimation);
		cs.Write(m_iEffectId);
		cs.Write(m_strEffectPart);
		cs.Write(m_iHEffectId);
		cs.Write(m_iDEffectId);
		cs.Write(m_bIsShakeCamera);
		cs.Write(m_vecSCPosition);
		cs.Write(m_fSCTime);
		cs.Write(m_fBreakTime);
		cs.Write(m_iHitCount);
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
		m_iAnimation		= cs.ReadInt32();
		m_iEffectId			= cs.ReadInt32();
		m_strEffectPart		= cs.ReadStr();
		m_iHEffectId		= cs.ReadInt32();
		m_iDEffectId		= cs.ReadInt32();
		m_bIsShakeCamera	= cs.ReadBool();
		m_vecSCPosition		= cs.ReadVector3();
		m_fSCTime			= cs.ReadFloat();
		m_fBreakTime		= cs.ReadFloat();
		m_iHitCount			= cs.ReadInt32();

		m_lstHitTime.Clear();
		m_lstEndTime.Clear();
		m_lstHurtValue.Clear();
		for(int i = 0; i < m_iHitCount; ++i)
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

		// Each read advances index, leaving it just past this skill's entries.
		m_iAnimation		= System.Convert.ToInt32( infoList[index++] );
		m_iEffectId			= System.Convert.ToInt32( infoList[index++] );
		m_strEffectPart		= infoList[index++];
		m_iHEffectId		= System.Convert.ToInt32( infoList[index++] );
		m_iDEffectId		= System.Convert.ToInt32( infoList[index++] );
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
		for( int i = 0; i < m_iHitCount; ++i )
		{
			m_lstHitTime.Add( System.Convert.ToSingle( infoList[index++] ) );
			m_lstEndTime.Add( System.Convert.ToSingle( infoList[index++] ) );
			m_lstHurtValue.Add( System.Convert.ToSingle( infoList[index++] ) );
		}

	}
	
	public override void Destory()
	{
		// m_cSourceRole must be set before this is called.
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

		switch( m_sUpdateStatus )
		{
			// 技能开始
		case SKILL_STATUS_BEGIN:
			// Plays the animation at its default speed.
			ma.PlayAnimation( (ACTION_INDEX)m_iAnimation );
			m_sUpdateStatus++;
			break;
			
			// 技能发射
		case SKILL_STATUS_SHOOT_BEGIN:
			// Turns toward the target without tilting. m_cTargetRole must be non-null.
			m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
			
			//生成目标点
			Vector3 random = RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), 4, m_cSourceRole, 0, 0);
			
			// m_strEffectPart names the bone the main effect is bound to.
			GameObject tempGem = GetMeshObjByBone( m_cSourceRole, m_strEffectPart ).gameObject;
			m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectBind( m_iEffectId,
			                       tempGem );
			
			Transform tempTrans = m_cSourceRole.GetTrans();
			SingletonMono<EffectManager>.GetInstance().AddEffectBind( m_iHEffectId,
			                       tempTrans.gameObject );
			
			SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iDEffectId,
			                       random,
			                       Quaternion.identity);
			
			// Set only here, so the jump slice and every hit window count from this moment.
			m_fCreateTime = GameTime.time;

			m_sUpdateStatus++;
			break;

		case SKILL_STATUS_SHOOT_JUMP:
			CharacterController character = m_cSourceRole.GetTrans().GetComponent<CharacterController>();
			// Between 6.15 and 6.4 elapsed, each frame pushes the role down by 1 and forward by 10
			// units per second. That slice lasts about 0.25, which gives roughly 2.5 units
			// forward. The check at 6.4 comes after the move, so the last frame still moves.
			if( GameTime.time - m_fCreateTime > 6.15f )
			{
				character.Move(Vector3.up * -1);
				character.Move(m_cSourceRole.GetTrans().forward * 10 * GameTime.deltaTime);
			}
			
			if(GameTime.time - m_fCreateTime > 6.4f)
			{
				m_sUpdateStatus++;
			}
			break;
			// 技能发射中
		case SKILL_STATUS_SHOOT_MIDDLE:
			// Because m_fCreateTime is not reset after the jump, hit times of 6.4 or less already
			// count as reached when this stage begins.
			for( int i = 0 ; i < m_iHitCount ; ++i )
			{
				ModColliderProperty mcp = (m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty);

				float fTimeDis = ( GameTime.time - m_fCreateTime);
				if( fTimeDis >= m_lstHitTime[i] && fTimeDis < m_lstEndTime[i] )
				{
					
					if(mcp != null)
					{
						FightInfo fight = new FightInfo();
						fight._role = m_cSourceRole;
						fight._damage = m_lstHurtValue[i] * -1;
						fight._fightType = (FightInfo.FightType)m_sDamageType;
						fight.hurtBev = 4;
						fight.attackPoint = m_cSourceRole.GetPos();
						fight.screenShakeID = 1;
						fight.timeScaleID = 1;
						fight.skillID = ID;

						EffectBase eb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
						// The break ends the loop, so at most one window starts the collider per
						// frame. Later windows are not checked that frame.
						eb.ColliderProperty.Start(fight, 385);
						break;
					}
				}
				else if( fTimeDis > m_lstEndTime[i] )
				{
					// Called on every frame after a window ends, not only once.
					EffectBase eb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
					eb.ColliderProperty.Stop();
				}
			}

			// The stage ends when the animation stops, whatever hit windows remain.
			if( !ma.IsPlaying( (ACTION_INDEX)m_iAnimation ) )
			{
				m_sUpdateStatus++;
			}
			break;

		case SKILL_STATUS_SHOOT_MIDDLE_END:
			// MIDDLE_END and SHOOT_END each advance one step, so END returns false two calls after
			// the animation stops.
			m_sUpdateStatus++;
			break;
			
			// 技能发射结束
		case SKILL_STATUS_SHOOT_END:
			m_sUpdateStatus++;
			break;
			
			// 结束
		case SKILL_STATUS_END:
			return false;
		}
		return true;
	}

}
