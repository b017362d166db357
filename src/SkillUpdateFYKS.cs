/*
 * Runs a multi-hit explosion skill as a per-frame state machine on m_sUpdateStatus, moving from
 * BEGIN through SHOOT_BEGIN and SHOOT_MIDDLE to END, where Update returns false. SHOOT_BEGIN faces
 * the target, plays the skill animation and stamps both timers. SHOOT_MIDDLE spawns the operation
 * effect, records four marker positions from its children and spawns explosion effect 269. For
 * each configured hit window it then moves that explosion across the markers and starts the
 * explosion's collider with a FightInfo. Each time the animation ends, the state steps back to
 * SHOOT_BEGIN until count passes 3, so the cycle runs four times. Configuration comes from
 * TextRead, Read or the copy constructor, and Init resets the per-cast fields.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class SkillUpdateFYKS : CSkillBase
{
	// 散魂爆炸
	
	//用于标识技能释放的阶段
	private const short SKILL_STATUS_NONE = 0;				//技能释放的状态枚举   无
	private const short SKILL_STATUS_BEGIN = 1;				//			  开始
	private const short SKILL_STATUS_SHOOT_BEGIN = 2;		//              释放开始
	private const short SKILL_STATUS_SHOOT_MIDDLE = 3;		//              释放中间
	private const short SKILL_STATUS_SHOOT_END = 4;			//              释放结束
	private const short SKILL_STATUS_END = 5;				//              结束
	
	private   int m_iAnimation;								//角色技能动作
	private   float m_fAnimationSpeed;						//角色技能动作的速度
	private   int m_iReadyEffectId;							//魂的特效ID
	private   int m_iEffectId;								//技能释放时的特效ID
	/// <summary>
	/// Seconds after m_fCreateTime before SHOOT_MIDDLE creates the operation and explosion effects,
	/// compared with a strict greater-than.
	/// </summary>
	private   float m_fEffBreakTime;						//技能特效延时创建的时间
	private   string m_strEffectPart;						//技能特效绑定的部位
	/// <summary>
	/// Update clears this after the first shake, so within a cast the camera shakes once even
	/// though the cycle repeats.
	/// </summary>
	private   bool m_bIsShakeCamera;						//是否抖动摄像机的标记
	private   Vector3 m_vecSCPosition;						//摄像机抖动的位置变化
	private   float m_fSCTime;								//摄像机抖动的时间
	/// <summary>
	/// In Update this delay gates only the camera shake, measured from m_fSCCreateTime.
	/// </summary>
	private   float m_fBreakTime;							//技能伤害的延时时间
	private   int m_iHitCount;								//爆炸次数
	/// <summary>
	/// The three hit lists are parallel: index i holds one hit's window start, window end and hurt
	/// value, with times in seconds since m_fCreateTime, and each list must hold at least
	/// m_iHitCount entries.
	/// </summary>
	private List<float> m_lstHitTime = new List<float>();	//爆炸开始时间
	private List<float> m_lstEndTime = new List<float>();	//爆炸结束时间
	private List<float> m_lstHurtValue = new List<float>();	//每次爆炸造成的魂变化值   正数表示增加   负数表示减少
	/// <summary>
	/// After effect creation this holds the id of explosion effect 269, not the operation effect,
	/// so the later moves, collider calls and deletes act on the explosion.
	/// </summary>
	private int m_iNowEffectId;								//当前特效的id
	private bool m_bIsEffect;								//特效创建标识
	private float m_fSCCreateTime;							//摄像机延时创建标识
	/// <summary>
	/// Filled from the operation effect's children named 1 to 4; the explosion is moved only while
	/// this holds more than three entries.
	/// </summary>
	private List<Vector3> listEffPos = new List<Vector3> ();//特效爆炸的位置
	/// <summary>
	/// Counts how many times the animation has finished in SHOOT_MIDDLE; values 1 to 3 restart the
	/// cycle and 4 ends it.
	/// </summary>
	private int count;										//爆炸次数的赋值

	public SkillUpdateFYKS() : base()
	{
		m_sTargetType = 0;
		m_sRangeType = 3;
		m_sStopAnimateState = 4;
	}

	/// <summary>
	/// Copies configuration only; runtime fields such as count and listEffPos keep their initial
	/// values until Init.
	/// </summary>
	public SkillUpdateFYKS(SkillUpdateFYKS suec) : base(suec)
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
		m_iHitCount = suec.m_iHitCount;
		m_lstEndTime.Clear ();
		m_lstHitTime.Clear ();
		m_lstHurtValue.Clear ();

		// Reads the source lists by index up to m_iHitCount, so the source must already hold that
		// many entries in each list.
		for(int i = 0; i < m_iHitCount; i++)
		{
			m_lstHitTime.Add (suec.m_lstHitTime [i]);				//爆炸开始时间
			m_lstEndTime.Add (suec.m_lstEndTime [i]);				//爆炸结束时间
			m_lstHurtValue.Add (suec.m_lstHurtValue [i]);			//每次爆炸造成的魂变化值   正数表示增加   负数表示减少
		}
	}

	//指定资源文件
	public override System.Collections.Generic.KeyValuePair<string, System.Type>[] GetRes ()
	{
		// Collects preload resources: the base entries, the ready effect, the operation effect and
		// the fixed explosion effect 269 that Update spawns; a null array from any source is
		// skipped.
		List<System.Collections.Generic.KeyValuePair<string, System.Type>> kvList = new List<System.Collections.Generic.KeyValuePair<string, System.Type>>();
		if (null != base.GetRes())
		{
			kvList.AddRange(base.GetRes());
		}
		
		//魂特效
		System.Collections.Generic.KeyValuePair<string, System.Type>[] kvRes1 = UtilityRoleResource.GetEffectResPath(m_iReadyEffectId);
		if( null != kvRes1)
		{
			kvList.AddRange(kvRes1);
		}
		//散魂操作特效
		System.Collections.Generic.KeyValuePair<string, System.Type>[] kvRes2 = UtilityRoleResource.GetEffectResPath(m_iEffectId);
		if( null != kvRes2)
		{
			kvList.AddRange(kvRes2);
		}

		//爆炸特效
		System.Collections.Generic.KeyValuePair<string, System.Type>[] kvRes4 = UtilityRoleResource.GetEffectResPath(269);
		if( null != kvRes4)
		{
			kvList.AddRange(kvRes4);
		}
		
		return kvList.ToArray();
	}
	
	//克隆技能
	public override CSkillBase Clone()
	{
		SkillUpdateFYKS sue = new SkillUpdateFYKS(this);
		return sue;
	}

	/// <summary>
	/// Resets per-cast state so a reused instance starts with no effect, an empty marker list and
	/// count 0, which restarts the four-cycle loop.
	/// </summary>
	public override void Init( Role sourceRole, Role targetRole, Vector3 targetPos )
	{
		base.Init(sourceRole,targetRole, targetPos);
		m_iNowEffectId = 0;
		m_bIsEffect = false;
		m_fSCCreateTime = 0f;
		listEffPos.Clear ();
		count = 0;
	}
	/// <summary>
	/// Binary layout: base data, then the eleven scalar fields, then one start, end and hurt triple
	/// per hit; Read must consume the same order.
	/// </summary>
	public override void Write(UnityUtility.CSerializer cs)
	{
		base.Write (cs);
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
		cs.Write(m_iHitCount);	

		for(int i = 0; i < m_iHitCount; i++)
		{
			cs.Write(m_lstHitTime[i]);				//爆炸开始时间
			cs.Write(m_lstEndTime[i]);				//爆炸结束时间
			cs.Write(m_lstHurtValue[i]);			//每次爆炸造成的魂变化值   正数表示增加   负数表示减少
		}
	}

	/// <summary>
	/// Mirrors Write field by field; the lists are cleared first so a repeated read does not append
	/// to old hits.
	/// </summary>
	public override void Read(UnityUtility.CSerializer cs)
	{
		base.Read (cs);
		m_iAnimation = cs.ReadInt32 ();
		m_fAnimationSpeed = cs.ReadFloat ();
		m_iReadyEffectId = cs.ReadInt32 ();
		m_iEffectId = cs.ReadInt32 ();
		m_fEffBreakTime = cs.ReadFloat ();
		m_strEffectPart = cs.ReadStr ();
		m_bIsShakeCamera = cs.ReadBool ();
		m_vecSCPosition = cs.ReadVector3 ();
		m_fSCTime = cs.ReadFloat ();
		m_fBreakTime = cs.ReadFloat ();
		m_iHitCount = cs.ReadInt32 ();
		m_lstHitTime.Clear ();
		m_lstEndTime.Clear ();
		m_lstHurtValue.Clear ();
		for(int i = 0; i < m_iHitCount; i++)
		{
			m_lstHitTime.Add (cs.ReadFloat ());
			m_lstEndTime.Add (cs.ReadFloat ());
			m_lstHurtValue.Add (cs.ReadFloat ());
		}
	}
	
	//文件读取接口	
	public override void TextRead(List<string> infoList,ref int index) 
	{
		// Consumes infoList in the binary order, except that the shake offset is three separate x,
		// y and z entries, and advances index for the next reader; with m_iHitCount 2 it reads 13
		// + 6 = 19 entries after the base.
		base.TextRead(infoList,ref index);
		float x, y , z;
		int i;
		
		m_iAnimation = System.Convert.ToInt32(infoList[index++]);
		m_fAnimationSpeed = System.Convert.ToSingle(infoList[index++]);
		m_iReadyEffectId = System.Convert.ToInt32(infoList[index++]);
		m_iEffectId = System.Convert.ToInt32(infoList[index++]);
		m_fEffBreakTime = System.Convert.ToSingle(infoList[index++]);
		m_strEffectPart = infoList[index++];
		// System.Convert.ToBoolean accepts only true or false text, ignoring case; any other text
		// throws FormatException.
		m_bIsShakeCamera = System.Convert.ToBoolean (infoList[index++]);
		x = System.Convert.ToSingle(infoList[index++]);
		y = System.Convert.ToSingle(infoList[index++]);
		z = System.Convert.ToSingle(infoList[index++]);
		m_vecSCPosition = new Vector3 (x, y, z);
		m_fSCTime = System.Convert.ToSingle(infoList[index++]);
		m_fBreakTime = System.Convert.ToSingle(infoList[index++]);
		m_iHitCount = System.Convert.ToInt32(infoList[index++]);
		m_lstHitTime.Clear ();
		m_lstEndTime.Clear ();
		m_lstHurtValue.Clear ();
		for(i = 0; i < m_iHitCount; i ++)
		{
			m_lstHitTime.Add (System.Convert.ToSingle(infoList[index++]));
			m_lstEndTime.Add (System.Convert.ToSingle(infoList[index++]));
			m_lstHurtValue.Add (System.Convert.ToSingle(infoList[index++]));
		}
	}

	/// <summary>
	/// Stops the source role's collider module, if it has one, before the base teardown.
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
		// BEGIN only advances, so the animation starts on the following frame.
		case SKILL_STATUS_BEGIN:
			{
				++m_sUpdateStatus;
			}
			break;
		case SKILL_STATUS_SHOOT_BEGIN:
			{
				if(m_cTargetRole!=null)
				{
					// Looks at the target's x and z at the source's own height, so the role turns
					// without tilting.
					m_cSourceRole.GetTrans().LookAt(new UnityEngine.Vector3(m_cTargetRole.GetPos().x,m_cSourceRole.GetPos().y,m_cTargetRole.GetPos().z));
				}
				//同步动作
				modAnimation.PlayAnimation((ACTION_INDEX)m_iAnimation);

				//魂的特效
				if(m_iReadyEffectId != 0)
				{
					SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iReadyEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
				}
				// Both timers restart on every pass through this state, so the hit windows and the
				// effect delay are measured from the latest replay.
				m_fCreateTime = GameTime.time;
				m_fSCCreateTime = GameTime.time;
				++m_sUpdateStatus;
				break;
			}
		case SKILL_STATUS_SHOOT_MIDDLE:
			{
				for(int i = 0; i < m_iHitCount; i++)
				{
					// This sits inside the hit loop, but m_bIsEffect lets it run once per cycle,
					// and nothing is created when m_iEffectId is 0.
					if(((GameTime.time - m_fCreateTime) > m_fEffBreakTime) && (!m_bIsEffect))
					{
						if(m_iEffectId != 0)
						{
							//魂爆炸操作的特效
							listEffPos.Clear();
							m_bIsEffect = true;
							m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
							EffectBase eb;
							eb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
							// The operation effect must have children named 1 to 4; Transform.Find
							// returns null for a missing child and reading its position then
							// throws.
							listEffPos.Add(eb.transform.Find("1").position);
							listEffPos.Add(eb.transform.Find("2").position);
							listEffPos.Add(eb.transform.Find("3").position);
							listEffPos.Add(eb.transform.Find("4").position);
							//4	269	爆炸
							m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(269, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
						}
					}
					ModColliderProperty collider = m_cSourceRole.GetModule( MODULE_TYPE.MT_COLLIDER ) as ModColliderProperty;
					// dt is the number of seconds since SHOOT_BEGIN; hit i is active while
					// m_lstHitTime[i] <= dt < m_lstEndTime[i].
					float dt = GameTime.time - m_fCreateTime;
					if((dt >= m_lstHitTime[i]) && (dt < m_lstEndTime[i]))
					{
						EffectBase eb = SingletonMono<EffectManager>.GetInstance().GetEffectById( m_iNowEffectId );
						// The four checks run in order and each later one overwrites the earlier,
						// so the explosion jumps to markers 0, 1, 2 and 3 at 0.1, 0.25, 0.4 and
						// 0.6 s into the window; at dt = start + 0.3 it ends up at marker 1.
						if (eb != null && listEffPos.Count > 3 && dt >= m_lstHitTime[i] + 0.1f){
							eb.transform.position = listEffPos[0];
						}
						
						if (eb != null && listEffPos.Count > 3 && dt >= m_lstHitTime[i] + 0.25f){
							eb.transform.position = listEffPos[1];
						}
						
						if (eb != null && listEffPos.Count > 3 && dt >= m_lstHitTime[i] + 0.4f){
							eb.transform.position = listEffPos[2];
						}
						
						if (eb != null && listEffPos.Count > 3 && dt >= m_lstHitTime[i] + 0.6f){
							eb.transform.position = listEffPos[3];
						}
						
						// Damage starts only when the source role has a collider module; without
						// one the loop goes on to later hits in the same frame.
						if( collider != null)
						{
							FightInfo fight = new FightInfo();
							fight._role = m_cSourceRole;

							// Negating turns a negative soul change into positive damage: a hurt
							// value of -30 gives _damage 30.
							fight._damage = m_lstHurtValue[i] * (-1);
							//这里只能转啊转，感觉好不爽
							fight._fightType = (FightInfo.FightType)m_sDamageType;
							fight.hurtBev = 2;
							fight.attackPoint=m_cSourceRole.GetPos();
							//摄像机逻辑
							fight.screenShakeID=1;
							fight.timeScaleID=1;
							fight.skillID=ID;
							//伤害
							EffectBase eb1 = SingletonMono<EffectManager>.GetInstance().GetEffectById( m_iNowEffectId );
							if( eb1 != null)
							{
								// Hits with index 2 and above start the collider with 386, and the
								// first two start it with 380.
								if(i >1)
								{
									eb1.ColliderProperty.Start(fight, 386);
								}
								else
								{
									eb1.ColliderProperty.Start(fight, 380);
								}
							}
							// Only the first active hit is processed per frame.
							break;
						}
					}
					else if(dt > m_lstEndTime[i])
					{
						// Once a hit's window has passed, the explosion's collider is stopped;
						// this runs every frame for every finished hit.
						EffectBase eb = SingletonMono<EffectManager>.GetInstance().GetEffectById( m_iNowEffectId );
						if( eb != null)
						{
							eb.ColliderProperty.Stop();
						}
					}
				}

				// Uses its own timer, m_fSCCreateTime, against m_fBreakTime, independent of the
				// hit windows.
				if (((GameTime.time - m_fSCCreateTime) > m_fBreakTime) && m_bIsShakeCamera) 
				{
					m_bIsShakeCamera = false;
					Player.Instance.m_cModCamera.ShakeCameraPosition (m_vecSCPosition, m_fSCTime);
				}

				//结束动作
				if( false == modAnimation.IsPlaying((ACTION_INDEX)m_iAnimation) )
				{
					// Trace: finishes 1 to 3 delete the explosion, clear m_bIsEffect and step back
					// to SHOOT_BEGIN to replay, while the fourth finish deletes it and moves on to
					// SHOOT_END.
					count ++;
					if(count <= 3)
					{
						SingletonMono<EffectManager>.GetInstance ().Delete (m_iNowEffectId);
						m_bIsEffect = false;
						m_sUpdateStatus--;
					}
					else
					{
						SingletonMono<EffectManager>.GetInstance ().Delete (m_iNowEffectId);
						++m_sUpdateStatus;
					}
				}
			}
			break;
		// SHOOT_END only advances, so END returns false on the next frame.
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
		
}
