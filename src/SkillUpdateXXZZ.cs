/*
 * Summons monsters: Update picks one of the configured positions at random, places an effect
 * there, waits 2 seconds, then spawns m_iMonsterCount monsters one at a time at m_fTime intervals
 * at random points within m_fRadius of that position. Two seconds after the last spawn it deletes
 * the effect and ends. Destory removes the effect if the skill stops before that. m_iCount is
 * serialized before the positions so readers know how many follow.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 召唤战争
/// </summary>
public class SkillUpdateXXZZ : CSkillBase 
{
	const short SKILL_VALUE_COUNT = 1;
	private const short SKILL_STATUS_NONE = 0;
	private const short SKILL_STATUS_BEGIN = 1;
	private const short SKILL_STATUS_SHOOT_BEGIN = 2;
	private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
	private const short SKILL_STATUS_SHOOT_END = 4;
	private const short SKILL_STATUS_END = 5;
	/// <summary>
	/// Must equal the number of entries in m_lisPos, since loops index the list up to it.
	/// </summary>
	private int m_iCount = 0;  //位置个数
	private List<Vector3> m_lisPos = new List<Vector3>();
	private float m_fRadius = 0f;         //召唤半径
	private int m_iMonsterId = 0;   //召唤的怪物id
	private int m_iMonsterCount = 0;  //召唤的怪物数量
	private float m_fTime = 0;		//召唤间隔时间
	private int m_iEffectId = 0;    //召唤特效
	/// <summary>
	/// Monsters spawned so far in this cast; Init resets it.
	/// </summary>
	private int m_iInt = 0;
	/// <summary>
	/// Index into m_lisPos chosen for this cast; every spawn uses the same position.
	/// </summary>
	private int rand = 0;

	/// <summary>
	/// Handle of the placed effect; 0 means none, which Destory checks.
	/// </summary>
	private int m_iNowEffectId = 0;
	public SkillUpdateXXZZ()
	{
		m_sTargetType = 4;
		m_sRangeType = SKILL_RANGE_TYPE.SRT_RECTANGLE;
		m_sStopAnimateState = (short)ACTION_INDEX.APPEAR;
	}	

	public SkillUpdateXXZZ(SkillUpdateXXZZ suxz)
		:base(suxz)
	{
		m_iCount = suxz.m_iCount;
		
		// Fills this instance's own list, so a clone shares no list with its source.
		m_lisPos.Clear();
		for(int i = 0; i<m_iCount;i++)
		{
			m_lisPos.Add(suxz.m_lisPos[i]);
		}
		
		m_fRadius = suxz.m_fRadius;
		m_iMonsterId = suxz.m_iMonsterId;
		m_iMonsterCount = suxz.m_iMonsterCount;
		m_fTime = suxz.m_fTime;
		m_iEffectId = suxz.m_iEffectId;
	}

	public override KeyValuePair<string, System.Type>[] GetRes()
	{
		List<KeyValuePair<string, System.Type>> list = new List<KeyValuePair<string, System.Type>>();
		if (null != base.GetRes())
		{
			list.AddRange(base.GetRes());
		}
		
		KeyValuePair<string, System.Type>[] Res = UtilityRoleResource.GetEffectResPath(m_iEffectId);
		if (Res != null)
		{
			list.AddRange(Res);
		}
		
		return list.ToArray();
	}

	public override CSkillBase Clone()
	{
		SkillUpdateXXZZ suxz = new SkillUpdateXXZZ(this);
		return suxz;
	}
	/*
	 *  初始化
	 */
	public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
	{
		base.Init(sourceRole, targetRole, targetPos);
		m_iInt = 0;
		rand = 0;
		m_iNowEffectId = 0;
	}
	/// <summary>
	/// 存
	/// </summary>
	/// <param name="cs"></param>
	public override void Write(UnityUtility.CSerializer cs)
	{
		base.Write(cs);
		
		// The count comes first so Read can loop over exactly that many vectors.
		cs.Write(m_iCount);
		
		for(int i = 0; i<m_iCount;i++)
		{
			cs.Write(m_lisPos[i]);
		}
		
		cs.Write(m_fRadius);
		cs.Write(m_iMonsterId);
		cs.Write(m_iMonsterCount);
		cs.Write(m_fTime);
		cs.Write(m_iEffectId);
	}

	/// <summary>
	/// 读
	/// </summary>
	/// <param name="cs"></param>
	public override void Read(UnityUtility.CSerializer cs)
	{
		base.Read(cs);
		m_iCount = cs.ReadInt32();
		
		m_lisPos.Clear();
		
		for(int i = 0; i < m_iCount; i++)
		{
			m_lisPos.Add(cs.ReadVector3());
			
		}
		
		m_fRadius = cs.ReadFloat();
		m_iMonsterId = cs.ReadInt32();
		m_iMonsterCount = cs.ReadInt32();
		m_fTime = cs.ReadFloat();
		m_iEffectId = cs.ReadInt32();
	}

	public override void TextRead(List<string> infoList, ref int index)
	{
		base.TextRead(infoList, ref index);
		m_iCount = System.Convert.ToInt32(infoList[index++]);
		
		m_lisPos.Clear();
		
		for(int i = 0; i < m_iCount; i++)
		{
			// Each position takes three consecutive entries: x, y and z.
			float a = System.Convert.ToSingle(infoList[index++]);
			float b = System.Convert.ToSingle(infoList[index++]);
			float c = System.Convert.ToSingle(infoList[index++]);
			
			m_lisPos.Add(new Vector3(a,b,c));
		}
		
		m_fRadius = System.Convert.ToSingle(infoList[index++]);
		m_iMonsterId = System.Convert.ToInt32(infoList[index++]);
		m_iMonsterCount = System.Convert.ToInt32(infoList[index++]);
		m_fTime = System.Convert.ToSingle(infoList[index++]);
		m_iEffectId = System.Convert.ToInt32(infoList[index++]);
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
			// The integer overload of Random.Range excludes the upper bound, so indices run from 0
			// to m_iCount minus 1; m_iCount of 3 gives 0, 1 or 2.
			rand = Random.Range(0,m_iCount);
			m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, m_lisPos[rand], Quaternion.identity);
			m_fCreateTime = GameTime.time;
			m_sUpdateStatus++;
			break;
		case SKILL_STATUS_SHOOT_BEGIN:
			if(GameTime.time - m_fCreateTime > 2f)
			{
				// Restarting the timer means the first monster also waits m_fTime after the
				// 2-second delay.
				m_fCreateTime = GameTime.time;
				m_sUpdateStatus++;
			}
			break;
		case SKILL_STATUS_SHOOT_MIDDLE:
			// At most one spawn per update; with m_fTime 1 and three monsters, spawns occur
			// roughly 1, 2 and 3 s into this stage.
			if(GameTime.time - m_fCreateTime > m_fTime && m_iInt < m_iMonsterCount)
			{
				m_fCreateTime = GameTime.time;
				Vector3 s = NS_RoleBaseFun.RoleBaseFun.GetRandomPosInRadius(m_lisPos[rand], m_fRadius);
				
				SDM_SpawnMonster.SD_SpawnMonster sm = SDM_SpawnMonster.CreateSpawnData(m_iMonsterId, s, m_cSourceRole.GetTrans().rotation,GameObjSpawn.SpawnType.MONSTER, ORG_TYPE.OT_MONSTER, m_cSourceRole.SpawnInfo.areaName, m_cSourceRole);
				GameData.Instance.ScrMan.Exec(12, sm);
				m_iInt++;
			}

			// With m_iMonsterCount 0 this stage ends on its first update without spawning.
			if(m_iInt >= m_iMonsterCount)
			{
				m_sUpdateStatus++;
			}
			break;
		case SKILL_STATUS_SHOOT_END:
			// m_fCreateTime here is the last spawn time, so the effect lingers 2 s after it.
			if(GameTime.time - m_fCreateTime > 2f)
			{
				SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);
				m_sUpdateStatus++;
			}
			break;
		case SKILL_STATUS_END:
			return false;
		default:
			break;
		}

		return true;
	}

	public override void Destory()
	{
		// After a normal finish the status is END and the effect is already deleted, so it is
		// removed here only if the skill stops earlier.
		if(m_iNowEffectId != 0 && m_sUpdateStatus < SKILL_STATUS_END)
		{
			SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);
			m_iNowEffectId = 0;
		}
		base.Destory();
	}
}
