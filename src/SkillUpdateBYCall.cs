/*
 * Summons monsters at configured points. BEGIN keeps each point for which GetNearestParty finds no
 * role within 2.0 units. If no point is kept, SHOOT_BEGIN jumps straight to END; otherwise it
 * applies a camera feature and plays an animation. SHOOT_MIDDLE waits two seconds and spawns one
 * monster per kept point, then SHOOT_END restores the camera and END returns false. Configuration
 * is stored as a count followed by that many positions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;


/// 
/// 技能BYCall
/// 
public class SkillUpdateBYCall : CSkillBase
{	
	//1个数值
	private const short SKILL_VALUE_COUNT = 1;
	
	/// <summary>
	/// Same state sequence as the other skills; NONE has no case, so Update returns true without
	/// progressing.
	/// </summary>
	private const short SKILL_STATUS_NONE = 0;
	private const short SKILL_STATUS_BEGIN = 1;
	private const short SKILL_STATUS_SHOOT_BEGIN = 2;
	private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
	private const short SKILL_STATUS_SHOOT_END = 4;
	private const short SKILL_STATUS_END = 5;
	
	
	private int m_iAnimation;
	private int m_iEffectId;
	private int m_iMonsterId;
	/// <summary>
	/// Number of configured positions; copying and Write index m_lstPos up to this count, so the
	/// list must hold at least that many entries.
	/// </summary>
	private int m_iCount;

	/// <summary>
	/// m_lstPos is the configured set of points, while LstPos is the per-cast subset kept in BEGIN.
	/// </summary>
	private List<Vector3>  m_lstPos = new List<Vector3>();


	private int m_iAreaId;
	private int m_iFaetureId;
	private int m_iInitalId;
	private GameObject Go;
	private FightCameraArea fca;
	private List<Vector3> LstPos = new List<Vector3>();
	
	///
	/// 技能目标为所有单位
	/// 技能范围类型默认为：AOE
	/// 技能施法结束状态默认为：站立
	///
	public SkillUpdateBYCall()
	{
		m_sTargetType = (int)TARGET_TYPE.POINT;		//技能目标类型
		m_sRangeType = (int)RANGE_TYPE.ROUND;           //技能范围类型
		m_sStopAnimateState = (int)STOP_ANIMATE_STATE.STANDBY;//技能施法结束状态
	}
	
	/// 
	/// 拷贝构造函数 
	/// 
	///
	public SkillUpdateBYCall(SkillUpdateBYCall suc) : base(suc)
	{
		m_iAnimation = suc.m_iAnimation;
		m_iEffectId =suc.m_iEffectId;
		m_iMonsterId = suc.m_iMonsterId;
		m_iCount = suc.m_iCount;
		
		// Copies the first m_iCount configured positions.
		m_lstPos.Clear();
		
		for (int i = 0; i < m_iCount ; i++)
		{
			m_lstPos.Add(suc.m_lstPos[i]);
		}
		
		m_iAreaId     			= suc.m_iAreaId;
		m_iFaetureId     	    = suc.m_iFaetureId;
		m_iInitalId     	    = suc.m_iInitalId;
	}

	
	/// 
	/// 克隆
	/// 
	/// 克隆对象
	public override CSkillBase Clone()
	{
		SkillUpdateBYCall so = new SkillUpdateBYCall(this);
		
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

		// Without this clear, points kept in an earlier cast would accumulate and spawn again.
		LstPos.Clear();
	}
	

	///
	/// 把数据按顺序写入缓冲区
	///
	///
	public override void Write(CSerializer cs)
	{
		base.Write(cs);
		
		cs.Write(m_iAnimation);
		cs.Write(m_iEffectId);
		cs.Write(m_iMonsterId);
		// The count is written before the positions so Read knows how many vectors follow.
		cs.Write(m_iCount);
		for(int i =0; i < m_iCount ; i++)
		{
			cs.Write(m_lstPos[i]);
		}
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
		
		m_iAnimation = cs.ReadInt32();
		m_iEffectId = cs.ReadInt32();
		m_iMonsterId = cs.ReadInt32();
		m_iCount = cs.ReadInt32();
		m_lstPos.Clear();
		for(int i = 0; i< m_iCount ; i++)
		{
			m_lstPos.Add(cs.ReadVector3());
		}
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
	
		//参数


		m_iAnimation =                System.Convert.ToInt32(	infoList[index++]);
		m_iEffectId =                System.Convert.ToInt32(	infoList[index++]);
		m_iMonsterId =                System.Convert.ToInt32(	infoList[index++]);
		// After the count, each position takes three tokens. For example, a count of 2 consumes 6
		// tokens, giving 4 + 6 + 3 = 13 tokens after the base fields.
		m_iCount =                System.Convert.ToInt32(	infoList[index++]);
		m_lstPos.Clear();
		for(int i = 0; i< m_iCount ; i++)
		{
			float a= 		System.Convert.ToSingle(infoList[index++]);
			float b= 		System.Convert.ToSingle(infoList[index++]);
			float c= 		System.Convert.ToSingle(infoList[index++]);
			m_lstPos.Add(new Vector3(a, b, c));
		}
		m_iAreaId = 		System.Convert.ToInt32(infoList[index++]);
		m_iFaetureId =	   System.Convert.ToInt32(infoList[index++]);	
		m_iInitalId = 		System.Convert.ToInt32(infoList[index++]);	
		
	}
	
	///
	/// 每帧被更新
	/// true :表示持续存在
	/// false:表示消失
	///		
	public override bool    Update()
	{	

		if (!base.Update()) return false;
		// Fetched every frame before the switch, for every state.
		ModAnimation modAnim = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
		switch(m_sUpdateStatus)
		{
		case  SKILL_STATUS_BEGIN:	// 技能开始
			{
                for (int i = 0; i < m_iCount; i++)//是否附近有玩家
                {
                    List<Role> Lst =  SceneManager.RoleMan.GetNearestParty(m_cSourceRole,m_lstPos[i],2.0f);
                    if (Lst.Count ==0)
                    {
                        LstPos.Add(m_lstPos[i]);
                    }
                }

				m_sUpdateStatus = SKILL_STATUS_SHOOT_BEGIN;
				break;
			}
		case  SKILL_STATUS_SHOOT_BEGIN:	// 技能执行开始
			{
                // When no point is free, the skill ends without applying the camera feature, so
                // nothing needs restoring.
                if (LstPos.Count == 0)
                {
                    m_sUpdateStatus = SKILL_STATUS_END;
                }
                else
                {
                    //创建视角特写
                    fca = BroadcastManager.Instance.GetArea(m_iAreaId);
                    if (fca != null)
                    {
                        fca.ApplyFeature(m_iFaetureId);
                    }
                    else
                    {
                        Debug.LogWarning("*****can't find  Camera  AreaId");
                    }
                    //把动作对应起来
                    modAnim.PlayAnimation((ACTION_INDEX)m_iAnimation);

                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus = SKILL_STATUS_SHOOT_MIDDLE;
                }

				break;
			}

		case  SKILL_STATUS_SHOOT_MIDDLE:	// 技能执行中段
			{
				// The spawn uses a fixed 2-second delay rather than the animation's length.
				if((GameTime.time - m_fCreateTime) > 2.0f)
				{
					for (int i = 0; i < LstPos.Count ;i++)
					{
						// Each monster spawns at the kept point's x and z, at the caster's height
						// plus 1.
						SDM_SpawnMonster.SD_SpawnMonster SDP = SDM_SpawnMonster.CreateSpawnData(m_iMonsterId,
						                                                       new Vector3(LstPos[i].x, m_cSourceRole.GetPos().y +1.0f, LstPos[i].z),
					                       						      m_cSourceRole.GetTrans().rotation,
					                       					 GameObjSpawn.SpawnType.MONSTER,
					                      					     ORG_TYPE.OT_MONSTER,
					                     					     m_cSourceRole.SpawnInfo.areaName,m_cSourceRole); 
						GameData.Instance.ScrMan.Exec((short)SD_MODULE_TYPE.SDMT_SPAWN_MONSTER, SDP);
					}

					m_sUpdateStatus = SKILL_STATUS_SHOOT_END;//动作结束后,跳到下一状态
				}

				break;
			}
		
		case SKILL_STATUS_SHOOT_END:
			{
				// Restores the camera with the initial feature id on the area found in
				// SHOOT_BEGIN.
				if (fca !=null)
				{
					fca.ApplyFeature(m_iInitalId);				
				}
				else
				{
					Debug.LogWarning("** FightCameraArea  is  Null**");
				}

                m_sUpdateStatus = SKILL_STATUS_END;
                break;
			}

        case SKILL_STATUS_END:	// 技能结束
            {
				return false;	
			}
		}

		
		return true;
	}


	
	///
	/// 已经停止执行
	/// 
	public override void Destory()
	{
		base.Destory();
	}
}
