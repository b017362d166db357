/*
 * Runs an enemy-targeted skill whose hits come from switching a spawned effect's collider on and
 * off over time. Update plays the animation and stamps m_fCreateTime. In SHOOT_MIDDLE, once
 * m_fEffBreakTime has passed, it spawns the ready effect once and gates that effect's collider by
 * the per-hit windows in m_lstHitTime and m_lstEndTime. Collider hits arrive in EffectCallBack,
 * which buffs opposing players and ordinary monsters. The state ends 6.5 s after the stamp, and
 * Destory stops both colliders.
 */
using UnityEngine;
using System.Collections.Generic;
using XmlConfig;
using UnityUtility;

public class SkillFLBD : CSkillBase 
{
	//常量定义
    const short SKILL_STATUS_NONE = 0;      //空闲状态
    const short SKILL_STATUS_BEGIN = 1;			//开始
    const short SKILL_STATUS_SHOOT_BEGIN = 2;   //释放开始
	const short SKILL_STATUS_SHOOT_MIDDLE = 3;	//释放结束
    const short SKILL_STATUS_SHOOT_END = 4;		//结束
	const short SKILL_STATUS_END = 5;		    //清除

	int m_iAnimation;	//动作
	float m_fAnimationSpeed;		//速度
	int m_iReadyEffectId;
	int m_iBuffId;
	float m_fEffBreakTime;
	string m_strEffectPart;
	int m_iHitCount;
	/// <summary>
	/// The three lists are parallel: entry i holds the start time, end time and value of hit i.
	/// Each must hold at least m_iHitCount entries.
	/// </summary>
	List<float> m_lstHitTime = new List<float>();
	List<float> m_lstEndTime = new List<float>();
	List<float> m_lstHurtValue = new List<float>();

	/// <summary>
	/// Id that AddEffectFixure returned for the ready effect, used by Update and Destory to look
	/// the effect up. m_bIsEffect stops it from being spawned twice.
	/// </summary>
	int m_iNowEffectId;
	bool m_bIsEffect;

    public SkillFLBD()
    {
		m_sTargetType = (int)SkillTargetType.TARGET_TYPE_ENEMY;
		m_sRangeType = (int)RangeKind.RGN_SECTOR;
		m_sStopAnimateState = (int)SKILL_STATUS_SHOOT_END;
    }

    /// <summary>
    /// Copies the first m_iHitCount entries of each source list into the cleared lists.
    /// </summary>
    public SkillFLBD(SkillFLBD subd)
        : base(subd)
    {
        m_iAnimation = subd.m_iAnimation;
		m_fAnimationSpeed = subd.m_fAnimationSpeed;
		m_iReadyEffectId = subd.m_iReadyEffectId;
		m_iBuffId = subd.m_iBuffId;
		m_fEffBreakTime = subd.m_fEffBreakTime;
		m_strEffectPart = subd.m_strEffectPart;
		m_iHitCount = subd.m_iHitCount;
		m_lstEndTime.Clear();
		m_lstHitTime.Clear();
		m_lstHurtValue.Clear();
		for(int i=0;i<m_iHitCount;i++)
		{
			m_lstHitTime.Add(subd.m_lstHitTime[i]);
			m_lstEndTime.Add(subd.m_lstEndTime[i]);
			m_lstHurtValue.Add(subd.m_lstHurtValue[i]);
		}
    }

    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        //资源
        List<KeyValuePair<string, System.Type>> RetList = new List<KeyValuePair<string, System.Type>>();
        if (base.GetRes() != null)
        {
            RetList.AddRange(base.GetRes());
        }

        // Effect 717 is preloaded for every instance, but Update spawns it only when ID is 60001.
        KeyValuePair<string, System.Type>[] effResPath = UtilityRoleResource.GetEffectResPath(717);
        if (effResPath != null)
        {
            RetList.AddRange(effResPath);
        }

        KeyValuePair<string, System.Type>[] effResPath2 = UtilityRoleResource.GetEffectResPath(m_iReadyEffectId);
        if (effResPath2 != null)
        {
            RetList.AddRange(effResPath2);
        }
        return RetList.ToArray();
    }

    //分配
    public override CSkillBase Clone()
    {
        SkillFLBD skillDBD = new SkillFLBD(this);
        return skillDBD;
    }

    //初始化
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
		m_iNowEffectId = 0;
		m_bIsEffect = false;
    }

	/// <summary>
	/// After the count, each hit is written as start, end, value in turn. Read and TextRead expect
	/// this interleaving.
	/// </summary>
	public override void Write( UnityUtility.CSerializer cs )
	{
        base.Write(cs);
		cs.Write(m_iAnimation);
		cs.Write(m_fAnimationSpeed);
		cs.Write(m_iReadyEffectId);
		cs.Write(m_iBuffId);
		cs.Write(m_fEffBreakTime);
		cs.Write(m_strEffectPart);
		cs.Write(m_iHitCount);
		for(int i=0;i<m_iHitCount;i++)
		{
			cs.Write(m_lstHitTime[i]);
			cs.Write(m_lstEndTime[i]);
			cs.Write(m_lstHurtValue[i]);
		}
	}
	
	public override void Read( UnityUtility.CSerializer cs )
	{
		base.Read(cs);
		m_iAnimation = cs.ReadInt32();
		m_fAnimationSpeed = cs.ReadFloat();
		m_iReadyEffectId = cs.ReadInt32();
		m_iBuffId = cs.ReadInt32();
		m_fEffBreakTime = cs.ReadFloat();
		m_strEffectPart = cs.ReadStr();
		m_iHitCount = cs.ReadInt32();
		// The lists are cleared first, so reading into a reused instance does not append to old
		// entries.
		m_lstHitTime.Clear();
		m_lstEndTime.Clear();
		m_lstHurtValue.Clear();
		for(int i=0;i<m_iHitCount;i++)
		{
			m_lstHitTime.Add(cs.ReadFloat());
			m_lstEndTime.Add(cs.ReadFloat());
			m_lstHurtValue.Add(cs.ReadFloat());
		}
	}

	public override void TextRead(List<string> infoList, ref int index)
	{
		base.TextRead(infoList, ref index);
		m_iAnimation = System.Convert.ToInt32(infoList[index++]);
		m_fAnimationSpeed = System.Convert.ToSingle(infoList[index++]);
		m_iReadyEffectId = System.Convert.ToInt32(infoList[index++]);
		m_iBuffId = System.Convert.ToInt32(infoList[index++]);
		m_fEffBreakTime= System.Convert.ToSingle(infoList[index++]);
		m_strEffectPart = infoList[index++];
		m_iHitCount = System.Convert.ToInt32(infoList[index++]);
		m_lstHitTime.Clear();
		m_lstEndTime.Clear();
		m_lstHurtValue.Clear();
		for(int i=0;i<m_iHitCount;i++)
		{
			m_lstHitTime.Add(System.Convert.ToSingle(infoList[index++]));
			m_lstEndTime.Add(System.Convert.ToSingle(infoList[index++]));
			m_lstHurtValue.Add(System.Convert.ToSingle(infoList[index++]));
		}
	}

	/// <summary>
	/// Stops the caster's collider module if it has one, and the ready effect's collider if that
	/// effect still exists, before base cleanup.
	/// </summary>
	public override void Destory()
	{
        ModColliderProperty cProperty = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (cProperty != null)
        {
            cProperty.Stop();
        }
        EffectBase cEffect = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
        if (cEffect != null)
        {
            cEffect.ColliderProperty.Stop();
        }
        base.Destory();
	}
	
    public override bool Update()
    {
        if (!(base.Update()))
        {
            return false;
        }

        ModAnimation cAnimMod = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_NONE:
                {

                }
                break;
            case SKILL_STATUS_BEGIN:
                {
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    cAnimMod.PlayAnimation((ACTION_INDEX)m_iAnimation,m_fAnimationSpeed);
					if(ID == 60001)
						SingletonMono<EffectManager>.GetInstance().AddEffectFixure(717,m_cSourceRole.GetPos(),m_cSourceRole.GetTrans().rotation);
					
                    // Stamp that the break delay, the hit windows and the 6.5 s limit all measure
                    // from.
                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                if (GameTime.time - m_fCreateTime > m_fEffBreakTime)
                {
					// Spawned at most once per cast, because Init resets m_bIsEffect.
					if(m_iReadyEffectId != 0&& m_bIsEffect == false )
					{
						m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iReadyEffectId,m_cSourceRole.GetPos(),m_cSourceRole.GetTrans().rotation);
						m_bIsEffect = true;
					}
					// With windows [0.5,1.0) and [1.5,2.0) at 1.7 s elapsed: hit 0 is past its
					// end, so the collider stops; hit 1 matches, the collider starts and the loop
					// breaks. At 1.2 s, hit 0 stops the collider and hit 1 matches neither branch,
					// so it stays off.
					for(int i=0;i<m_iHitCount;i++)
					{
						ModColliderProperty cProperty = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
						float fpassTime = GameTime.time - m_fCreateTime;
						// Windows are half-open, so at exactly the end time neither branch runs.
						// While inside a window, the callback and Start are applied again on every
						// frame.
						if(fpassTime>= m_lstHitTime[i] && fpassTime < m_lstEndTime[i])
						{
							if (cProperty != null)
                            {
								EffectBase cEffect = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
								if (cEffect != null)
								{
									cEffect.ColliderProperty.SetCallBack(EffectCallBack);
									cEffect.ColliderProperty.Start();
								}
								// The loop breaks only when the caster has a collider module; if
								// it does, windows after the first match are not checked.
								break;
                            }
						}
						else if(fpassTime> m_lstEndTime[i])
						{
							EffectBase cEffect = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
							if (cEffect != null)
							{
								cEffect.ColliderProperty.Stop();
							}
						}
					}
                }
				// Leaves SHOOT_MIDDLE at a fixed 6.5 s after the stamp, whatever the animation and
				// hit windows are doing.
				if(GameTime.time - m_fCreateTime >6.5f)
				{
					m_sUpdateStatus++;
				}
                if (!(cAnimMod.IsPlaying((ACTION_INDEX)m_iAnimation)))
                {
					// After the animation stops, this sets the stop-animate state to SHOOT_MIDDLE
					// (3) instead of SHOOT_END (4). The status itself does not advance here.
					m_sStopAnimateState =(int) SKILL_STATUS_SHOOT_MIDDLE;
                }
                break;
            case SKILL_STATUS_SHOOT_END:    //不必要的状态
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_END: //此状态之前玩家一直不完全在移动
                return false;
        }
        return true;
    }

    /// <summary>
    /// Collider callback for the ready effect, where arg1 is the hit collider. NPCs and roles with
    /// the caster's organization type are ignored.
    /// </summary>
    void EffectCallBack(object arg,object arg1)
    {
		Collider collider = arg1 as Collider;
        Role role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(collider.gameObject);
		
		if(role == null)
			return;

		if(role._roleType != ROLE_TYPE.RT_NPC)
		{
			ModOrganization org = m_cSourceRole.GetModule(MODULE_TYPE.MT_ORGANIZATION) as ModOrganization;
			
            ModOrganization orgHurted = role.GetModule(MODULE_TYPE.MT_ORGANIZATION) as ModOrganization;
			
			if(orgHurted.OrgType != org.OrgType)
			{
				ModBuffProperty cBuffMod = (ModBuffProperty)role.GetModule(MODULE_TYPE.MT_BUFF);
				// ContainBuff stops a player from being buffed again while the collider stays
				// active across frames.
				if(role._roleType == ROLE_TYPE.RT_PLAYER && cBuffMod != null && cBuffMod.ContainBuff(m_iBuffId) == false)
				    cBuffMod.AddBuff(m_iBuffId);
				if(role._roleType == ROLE_TYPE.RT_MONSTER)
				{
					Monster monster = role as Monster;
					// Bosses and elites are excluded, and every other monster gets the buff once.
					if(monster.Identity() != IdentityType.Boss && monster.Identity() != IdentityType.Elite && cBuffMod != null && cBuffMod.ContainBuff(m_iBuffId) == false)
					    cBuffMod.AddBuff(m_iBuffId);
				}
			}	
		}	
    }
    
}
