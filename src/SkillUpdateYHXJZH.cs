/*
 * Runs a timed skill that plays an animation, then shows a visual effect, then spawns one monster
 * at each configured position, while switching a camera area to one feature and back to another
 * when the animation ends. Read, TextRead and Write handle the configuration in the same field
 * order, so the binary and text layouts must stay in step, and Clone copies it through the copy
 * constructor. Init resets per-cast state before Update is called repeatedly; Update returns false
 * once the base update stops or the state machine reaches SKILL_STATUS_END.
 */
using System;
using System.Collections.Generic;

public class SkillUpdateYHXJZH : CSkillBase
{
	//配置技能所需要的动态变量数量
    const short SKILL_VALUE_COUNT = 1;

    //技能状态
	const short SKILL_STATUS_NONE = 0;
	const short SKILL_STATUS_BEGIN = 1;
	const short SKILL_STATUS_BEGIN_END = 2;
	const short SKILL_STATUS_SHOOT_BEGIN = 3;
	const short SKILL_STATUS_SHOOT_MIDDLE = 4;
	const short SKILL_STATUS_SHOOT_END = 5;
	const short SKILL_STATUS_END = 6;

	//动作id
	int m_iAnimation;
	//特效id
	int m_iEffectId;
	/// <summary>
	/// Delay in GameTime units from the animation starting to the effect being created; the
	/// comparison is strict, so the effect appears on the first update after the delay has passed.
	/// </summary>
	float m_fEffBreakTime;
	/// <summary>
	/// Delay counted from the effect's creation, not from the animation start, before all monsters
	/// spawn together; with 0.5 and 1.0, an animation starting at 10 gives the effect just after
	/// 10.5 and the spawn about 1.0 after that.
	/// </summary>
	float m_fSpawnMonsterBreakTime;
	int m_iMonsterId;
	float m_fRadius;
	/// <summary>
	/// Number of entries in m_lstPos that are copied and serialised, so m_lstPos must hold at least
	/// this many points.
	/// </summary>
	int m_iCount;
	/// <summary>
	/// m_iAreaId selects the camera area; m_iFaetureId is applied to it when the skill starts and
	/// m_iInitalId when the animation finishes.
	/// </summary>
	int m_iAreaId;
	int m_iFaetureId;
	int m_iInitalId;
	List<UnityEngine.Vector3> m_lstPos = new List<UnityEngine.Vector3>();

	FightCameraArea fca;
	bool m_bEff;
	UnityEngine.GameObject Go;
	/// <summary>
	/// Per-cast copy of the configured points filled in the begin state; Init clears it so a second
	/// cast on the same instance does not spawn a duplicate set.
	/// </summary>
	List<UnityEngine.Vector3> LstPos = new List<UnityEngine.Vector3>();
	List<int> m_lstEffId = new List<int>();
	
	public SkillUpdateYHXJZH()
        :base()
    {
		m_sTargetType = (short)TARGET_TYPE.TT_NONE;
		m_sRangeType = (short)RANGE_TYPE.RT_NONE;
		m_sStopAnimateState = (short)GAMECHARACTER_NPCAISTATE.STAY_ON_GROUND;
	}

	/// <summary>
	/// Copies configuration only; per-cast fields such as LstPos, fca and m_bEff are set up by Init
	/// and Update.
	/// </summary>
	public SkillUpdateYHXJZH(SkillUpdateYHXJZH suc)
        : base(suc)
    {
m_iAnimation = suc.m_iAnimation;
m_iEffectId = suc.m_iEffectId;
m_fEffBreakTime = suc.m_fEffBreakTime;
m_fSpawnMonsterBreakTime = suc.m_fSpawnMonsterBreakTime;
m_iMonsterId = suc.m_iMonsterId;
m_fRadius = suc.m_fRadius;
m_iCount = suc.m_iCount;
m_lstPos.Clear();
for(int i=0; i<m_iCount; i++)
{
    this.m_lstPos.Add(suc.m_lstPos[i]);
}
m_iAreaId = suc.m_iAreaId;
m_iFaetureId = suc.m_iFaetureId;
m_iInitalId = suc.m_iInitalId;
	}

	//获取技能需要缓存的资源
	public override KeyValuePair<string, Type>[] GetRes()
	{
		List<KeyValuePair<string, Type>> lSkill = new List<KeyValuePair<string, Type>>();
		if( base.GetRes() != null)
		{
			lSkill.AddRange(base.GetRes());
		}

		//动作动画特效资源
		//技能特效
		KeyValuePair<string, Type>[] aEffect = UtilityRoleResource.GetEffectResPath(m_iEffectId);
		if (aEffect != null)
		{
            lSkill.AddRange(aEffect);
		}
		return lSkill.ToArray();
	}

	public override CSkillBase Clone()
	{
		SkillUpdateYHXJZH cSkill = new SkillUpdateYHXJZH(this);
		return cSkill;
	}

	public override void Init(Role sourceRole, Role targetRole, UnityEngine.Vector3 targetPos)
    {
		base.Init(sourceRole, targetRole, targetPos);
        m_bEff = false;
        m_lstEffId.Clear();
		LstPos.Clear();
    }

	public override void Write(UnityUtility.CSerializer cs)
    {
		base.Write(cs);
		cs.Write(m_iAnimation);
		cs.Write(m_iEffectId);
		cs.Write(m_fEffBreakTime);
		cs.Write(m_fSpawnMonsterBreakTime);
		cs.Write(m_iMonsterId);
		cs.Write(m_fRadius);
		cs.Write(m_iCount);
		// The points follow their count, so Read and TextRead can size their loop from the value
		// they have just read.
		for(int i=0; i<m_iCount; i++)
        {
			cs.Write(m_lstPos[i]);
        }
		cs.Write(m_iAreaId);
		cs.Write(m_iFaetureId);
		cs.Write(m_iInitalId);
	}

	public override void Read(UnityUtility.CSerializer cs)
    {
		base.Read(cs);
		 m_iAnimation = cs.ReadInt32();
		 m_iEffectId = cs.ReadInt32();
		 m_fEffBreakTime = cs.ReadFloat();
		 m_fSpawnMonsterBreakTime = cs.ReadFloat();
		 m_iMonsterId = cs.ReadInt32();
		 m_fRadius = cs.ReadFloat();
		 m_iCount = cs.ReadInt32();
		 m_lstPos.Clear();
		 for(int i=0; i<m_iCount; i++)
		 {
			 m_lstPos.Add(cs.ReadVector3());
		 }
		 m_iAreaId = cs.ReadInt32();
		 m_iFaetureId = cs.ReadInt32();
		 m_iInitalId = cs.ReadInt32();
	}

	public override void TextRead(List<string> infoList, ref int index)
	{
		base.TextRead(infoList, ref index);
		
		m_iAnimation = System.Convert.ToInt32(infoList[index++]);
		m_iEffectId = System.Convert.ToInt32(infoList[index++]);
		m_fEffBreakTime = System.Convert.ToSingle(infoList[index++]);
		m_fSpawnMonsterBreakTime = System.Convert.ToSingle(infoList[index++]);
		m_iMonsterId = System.Convert.ToInt32(infoList[index++]);
		m_fRadius = System.Convert.ToSingle(infoList[index++]);
		 m_iCount = System.Convert.ToInt32(infoList[index++]);
		 m_lstPos.Clear();
		 // Each point takes three consecutive strings as x, y and z; a count of 2 consumes six
		 // entries and leaves index at the area id.
		 for(int i=0; i<m_iCount; i++)
		 {
			 float x = System.Convert.ToSingle(infoList[index++]);
			 float y = System.Convert.ToSingle(infoList[index++]);
			 float z = System.Convert.ToSingle(infoList[index++]);
			 m_lstPos.Add( new UnityEngine.Vector3(x, y,z) );
		 }
		m_iAreaId = System.Convert.ToInt32(infoList[index++]);
		m_iFaetureId = System.Convert.ToInt32(infoList[index++]);
		m_iInitalId = System.Convert.ToInt32(infoList[index++]);
	}
	
	/// <summary>
	/// 技能更新
	/// </summary>
	public override bool Update()
	{
		if(!base.Update())
		{
			return false;
		}

		ModAnimation anim = m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
		switch (m_sUpdateStatus)
		{
			case SKILL_STATUS_BEGIN:
				{
					// The area is looked up once and kept in fca so the same area can be restored
					// later; a missing area only logs a warning and the skill still runs.
					fca = BroadcastManager.Instance.GetArea(m_iAreaId);
					if (fca != null)
					{
						fca.ApplyFeature(m_iFaetureId);
					}
					else
					{
						UnityEngine.Debug.LogWarning("*****can't find  Camera  AreaId");
					}
					for (int i = 0; i < m_iCount; i++)
					{
						LstPos.Add(m_lstPos[i]);
					}

					anim.PlayAnimation((ACTION_INDEX)m_iAnimation);
                    m_fCreateTime = GameTime.time;
					m_sUpdateStatus = SKILL_STATUS_BEGIN_END;
				}
				break;
			case SKILL_STATUS_BEGIN_END:
				{
                if (GameTime.time - m_fCreateTime > m_fEffBreakTime && m_bEff == false)
					{
						m_bEff = true;
						CEffectData cdata = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iEffectId);
						// Bind effects are attached to the caster's object; any other type is
						// placed once at the caster's current position and rotation.
						if (cdata.Type == (int)CEffectData.EFFECT_TYPE.EFFECT_TYPE_BIND)
						{
							SingletonMono<EffectManager>.GetInstance().AddEffectBind(m_iEffectId, m_cSourceRole.GetTrans().gameObject);
						}
						else
						{
							SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
						}
                    m_fCreateTime = GameTime.time;
						m_sUpdateStatus = SKILL_STATUS_SHOOT_BEGIN;
					}
				}
				break;

			case SKILL_STATUS_SHOOT_BEGIN:
				{
					if (GameTime.time - m_fCreateTime > m_fSpawnMonsterBreakTime )
					{
						for(int i = 0; i < LstPos.Count; i++)
						{
							// Only x and z come from the configured point; the height is the
							// caster's current y plus 1.0, so a point (5, 0, 3) with the caster at
							// y 2 spawns at (5, 3, 3).
							SDM_SpawnMonster.SD_SpawnMonster SpawnMonsterMessage = SDM_SpawnMonster.CreateSpawnData(m_iMonsterId, new UnityEngine.Vector3(LstPos[i].x, m_cSourceRole.GetPos().y + 1.0f, LstPos[i].z), m_cSourceRole.GetTrans().rotation, GameObjSpawn.SpawnType.MONSTER, ORG_TYPE.OT_MONSTER, m_cSourceRole.SpawnInfo.areaName, m_cSourceRole);
							GameData.Instance.ScrMan.Exec((short)SD_MODULE_TYPE.SDMT_SPAWN_MONSTER, SpawnMonsterMessage);
						}
						m_fCreateTime = GameTime.time;
						m_sUpdateStatus = SKILL_STATUS_SHOOT_MIDDLE;
					}
				}
      break;
    case SKILL_STATUS_SHOOT_MIDDLE:
      {
        // Waits for the animation started in the begin state to finish before restoring the camera
        // feature.
        if (!anim.IsPlaying((ACTION_INDEX)m_iAnimation))
        {
          if (fca != null)
          {
            fca.ApplyFeature(m_iInitalId);
          }
          else
          {
            UnityEngine.Debug.LogWarning("** FightCameraArea  is  Null**");
          }
          m_fCreateTime = GameTime.time;
          m_sUpdateStatus = SKILL_STATUS_SHOOT_END;
        }
      }
      break;
    // Takes one more update before the final state, where Update returns false.
    case SKILL_STATUS_SHOOT_END:
      {
        m_sUpdateStatus = SKILL_STATUS_END;
      }
      break;
    case SKILL_STATUS_END:
				return false;
		}
		return true;
	}

	public override void Destory()
    {
		base.Destory();
	}
}
