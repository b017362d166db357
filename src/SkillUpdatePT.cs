/*
 * Runs one timed skill as a per-frame state machine. Update waits a frame, then plays the
 * animation, spawns a fixed effect at the caster and binds a collider effect to a named bone, then
 * checks hit windows each frame until the animation stops. The bound effect's collider calls
 * EffectCallBack, which gives any role it touches a buff or fall-down damage. The three per-hit
 * lists stay parallel and sized by m_iHitCount, and Write, Read and TextRead keep one field order.
 * Clone copies the settings, and Init resets per-use state before Update runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityUtility;

public class SkillUpdatePT : CSkillBase
{
	/// <summary>
	/// Update's switch moves through these values in order, one step per frame, and stores the
	/// current one in m_sUpdateStatus.
	/// </summary>
	private const short SKILL_STATUS_NONE = 0;
	private const short SKILL_STATUS_BEGIN = 1;
	private const short SKILL_STATUS_SHOOT_BEGIN = 2;
	private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
	private const short SKILL_STATUS_SHOOT_END = 4;
	private const short SKILL_STATUS_END = 5;
	private int m_iAnimation;
	private int m_iEffectId;
	private int m_iColliderEffectID;
	private string m_strEffectPart;
	private bool m_bIsShakeCamera;
	private Vector3 m_vecSCPosition;
	private	float m_fSCTime;
	/// <summary>
	/// These are parallel lists: entry i is when window i opens, in seconds after the shoot began;
	/// m_lstEndTime holds when it closes (exclusive), and m_lstHurtValue its damage. The callback
	/// reads the damage of the most recently opened window.
	/// </summary>
	private List<float> m_lstHitTime = new List<float>();
	private List<float> m_lstEndTime = new List<float>();
	private List<float> m_lstHurtValue = new List<float>();
	/// <summary>
	/// This is the delay in seconds from the shoot start until the camera shake fires.
	/// </summary>
	private float m_fBreakTime;
	private int m_iHitCount;
	private int m_iBuffId;
	/// <summary>
	/// This holds the id that AddEffectBind returned for the collider effect; it stays 0 until the
	/// shoot begins and is used to find that effect each frame.
	/// </summary>
	private int m_iNowEffectId;
	private int m_iNowHitIndex;
	private float m_fSCCreateTime;

	public SkillUpdatePT()
	{
		m_sTargetType = 0;
		m_sRangeType = 3;
		m_sStopAnimateState = (short)AS_STATE.ASS_ATTACK;
	}

    /// <summary>
    /// Copies the settings only. The lists are filled entry by entry so the copy never shares list
    /// objects with the source, and the source must hold at least m_iHitCount entries in each list.
    /// </summary>
    public SkillUpdatePT(SkillUpdatePT sun) : base(sun)
	{
		m_iAnimation = sun.m_iAnimation;
		m_iEffectId = sun.m_iEffectId;
		m_iColliderEffectID = sun.m_iColliderEffectID;
		m_strEffectPart = sun.m_strEffectPart;
		m_bIsShakeCamera = sun.m_bIsShakeCamera;
		m_vecSCPosition = sun.m_vecSCPosition;
		m_fSCTime = sun.m_fSCTime;
		m_fBreakTime = sun.m_fBreakTime;
		m_iHitCount = sun.m_iHitCount;
		m_lstEndTime.Clear();
		m_lstHitTime.Clear();
		m_lstHurtValue.Clear();
		for (int i = 0; i < m_iHitCount; i++)
		{
			m_lstHitTime.Add(sun.m_lstHitTime[i]);
			m_lstEndTime.Add(sun.m_lstEndTime[i]);
			m_lstHurtValue.Add(sun.m_lstHurtValue[i]);
		}
		m_iBuffId = sun.m_iBuffId;
	}

	/// <summary>
	/// Gathers the resources to load: the base's first, then the fixed effect's and the collider
	/// effect's, skipping any null array.
	/// </summary>
	public override KeyValuePair<string, Type>[] GetRes()
	{
		List<KeyValuePair<string, Type>> lstRes = new List<KeyValuePair<string, Type>>();
		if (base.GetRes() != null)
			lstRes.AddRange(base.GetRes());

		KeyValuePair<string, Type>[] res = UtilityRoleResource.GetEffectResPath(m_iEffectId);
		if (res != null)
			lstRes.AddRange(res);
        res = UtilityRoleResource.GetEffectResPath(m_iColliderEffectID);
        if (res != null)
            lstRes.AddRange(res);
		return lstRes.ToArray();
	}

    public override CSkillBase Clone()
	{
		CSkillBase skill = new SkillUpdatePT(this);
		
		return skill;
	}

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
	{
        base.Init(sourceRole, targetRole, targetPos);
		// Clears the per-use timing and effect id so a reused instance does not look up a previous
		// cast's effect.
		m_fSCCreateTime = 0.0f;
		m_iNowEffectId = 0;
	}

	/// <summary>
	/// Read must use exactly this order; the hit entries are interleaved per hit (start, end,
	/// damage) rather than written list by list.
	/// </summary>
	public override void Write(UnityUtility.CSerializer cs)
	{
		base.Write(cs);
		cs.Write(m_iAnimation);
		cs.Write(m_iEffectId);
		cs.Write(m_iColliderEffectID);
		cs.Write(m_strEffectPart);
		cs.Write(m_bIsShakeCamera);
		cs.Write(m_vecSCPosition);
		cs.Write(m_fSCTime);
		cs.Write(m_fBreakTime);
		cs.Write(m_iHitCount);
		for(int i = 0; i < m_iHitCount; i++)
		{
			cs.Write(m_lstHitTime[i]);
			cs.Write(m_lstEndTime[i]);
			cs.Write(m_lstHurtValue[i]);
		}
		cs.Write(m_iBuffId);
	}

	public override void Read(UnityUtility.CSerializer cs)
	{
		base.Read(cs);
		m_iAnimation = cs.ReadInt32();
		m_iEffectId = cs.ReadInt32();
		m_iColliderEffectID = cs.ReadInt32();
		m_strEffectPart = cs.ReadStr();
		m_bIsShakeCamera = cs.ReadBool();
		m_vecSCPosition = cs.ReadVector3();
		m_fSCTime = cs.ReadFloat();
		m_fBreakTime = cs.ReadFloat();
		m_iHitCount = cs.ReadInt32();
		m_lstHitTime.Clear();
		m_lstEndTime.Clear();
		m_lstHurtValue.Clear();
		for(int i = 0; i < m_iHitCount; i++)
		{
			m_lstHitTime.Add( cs.ReadFloat());
			m_lstEndTime.Add( cs.ReadFloat());
			m_lstHurtValue.Add( cs.ReadFloat());
		}
		m_iBuffId = cs.ReadInt32();
	}

	/// <summary>
	/// Reads tokens from the shared index and advances it, so the caller goes on after this skill.
	/// The vector takes three tokens, and each hit takes three. For example, a hit count of 2 uses
	/// 6 tokens before the buff id. Convert throws on a token it cannot parse.
	/// </summary>
	public override void TextRead(List<string> infoList, ref int index)
	{
		base.TextRead(infoList, ref index);
		m_iAnimation = Convert.ToInt32(infoList[index++]);
		m_iEffectId = Convert.ToInt32(infoList[index++]);
		m_iColliderEffectID = Convert.ToInt32(infoList[index++]);
		m_strEffectPart = infoList[index++];
		m_bIsShakeCamera = Convert.ToBoolean(infoList[index++]);
		
		float x, y, z;
		x = Convert.ToSingle(infoList[index++]);
		y = Convert.ToSingle(infoList[index++]);
		z = Convert.ToSingle(infoList[index++]);
		m_vecSCPosition = new Vector3(x, y, z);
		m_fSCTime = Convert.ToSingle(infoList[index++]);
		
		m_fBreakTime = Convert.ToSingle(infoList[index++]);
		m_iHitCount = Convert.ToInt32(infoList[index++]);
		m_lstHitTime.Clear();
		m_lstEndTime.Clear();
		m_lstHurtValue.Clear();
		for(int i = 0; i < m_iHitCount; i++)
		{
			m_lstHitTime.Add(Convert.ToSingle(infoList[index++]));
			m_lstEndTime.Add(Convert.ToSingle(infoList[index++]));
			m_lstHurtValue.Add(Convert.ToSingle(infoList[index++]));
		}
		m_iBuffId = Convert.ToInt32(infoList[index++]);
	}
	/// <summary>
	/// Stops the caster's collider module before base cleanup.
	/// </summary>
	public override void Destory()
	{
		ModColliderProperty mcp = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;

		if (mcp != null)
		{
			mcp.Stop();
		}

		base.Destory();
	}

	public override bool Update()
	{
		if(!base.Update())
		{
			return false;
		}
		ModAnimation ma = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
			
		switch(m_sUpdateStatus)
		{
		case SKILL_STATUS_BEGIN:
			// The begin status only passes one frame before the shoot starts.
			m_sUpdateStatus = SKILL_STATUS_SHOOT_BEGIN;
			break;	
		case SKILL_STATUS_SHOOT_BEGIN:
			ma.PlayAnimation((ACTION_INDEX)m_iAnimation);
			if(m_iEffectId != 0)
			{
				SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
			}
		
			if(m_iColliderEffectID != 0)
			{
				GameObject bindGo = GetMeshObjByBone(m_cSourceRole, m_strEffectPart).gameObject;
				m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectBind(m_iColliderEffectID, bindGo);
			}
			// Both clocks start on the same frame: m_fCreateTime measures the hit windows and
			// m_fSCCreateTime the shake delay.
			m_fCreateTime = GameTime.time;
			m_fSCCreateTime = GameTime.time;
			m_sUpdateStatus = SKILL_STATUS_SHOOT_MIDDLE;
			break;
			
		case SKILL_STATUS_SHOOT_MIDDLE:
			// Example with starts [0.2, 0.6] and ends [0.4, 0.8]: at 0.3 s window 0 starts the
			// collider and the break leaves the loop. At 0.5 s window 0 has passed, so the
			// collider stops. At 0.7 s window 0 stops it and then window 1 starts it again.
			for(int i = 0; i < m_iHitCount; i++)
			{
				ModColliderProperty colliderProperty = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;					
				float currentTime = GameTime.time - m_fCreateTime;
				if(currentTime >= m_lstHitTime[i] && currentTime < m_lstEndTime[i])
				{
					if(colliderProperty != null)
					{
						EffectBase effectFather = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
						if(effectFather != null)
						{
							effectFather.ColliderProperty.SetCallBack(EffectCallBack);
							effectFather.ColliderProperty.Start(null, 0);
							m_iNowHitIndex = i;
						}	
						// The loop is left only when the caster has a collider module, so later
						// windows are skipped on this frame.
						break;
					}
				}
				else if(currentTime > m_lstEndTime[i])
				{
					EffectBase effectFather = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
					if(effectFather != null)
					{
						effectFather.ColliderProperty.Stop();
					}
				}
	
			}
			if(GameTime.time - m_fSCCreateTime > m_fBreakTime && m_bIsShakeCamera)
			{
				// Clearing the flag makes the shake fire only once per cast.
				m_bIsShakeCamera = false;
				Player.Instance.m_cModCamera.ShakeCameraPosition(m_vecSCPosition, m_fSCTime);
			}
			// The status stays here until the animation stops, however many windows remain.
			if(!ma.IsPlaying((ACTION_INDEX)m_iAnimation))
			{
				m_sUpdateStatus = SKILL_STATUS_SHOOT_END;
			}
			break;
		case SKILL_STATUS_SHOOT_END:
			m_sUpdateStatus = SKILL_STATUS_END;
			break;
		case SKILL_STATUS_END:
			// Returns false, as when base.Update fails, to report the skill done.
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// arg1 is the collider the effect touched. A nonzero buff id adds only the buff; otherwise the
	/// open window's hurt value is negated (50 becomes -50) and applied with the fall-down hurt action.
	/// </summary>
	private void EffectCallBack(object arg, object arg1)
	{

		Collider collider = arg1 as Collider;
		Role role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(collider.gameObject);
		if(role != null)
		{
			if(m_iBuffId != 0)
			{
				ModBuffProperty modBuff = (ModBuffProperty)role.GetModule(MODULE_TYPE.MT_BUFF);
				if(modBuff != null)
				{
					modBuff.AddBuff(m_iBuffId);
				}
			}
			else
			{
                ModFight modFight = (ModFight)role.GetModule(MODULE_TYPE.MT_FIGHT);
                FightInfo info = new FightInfo();
                info._role = m_cSourceRole;
                info._damage = m_lstHurtValue[m_iNowHitIndex] * (-1);
                info._fightType = (FightInfo.FightType)m_sDamageType;
                info.hurtBev = SkillHitID;
                modFight.Hurt(info, ACTION_INDEX.HURT_FALLDOWN);
			}
		}
		
	}
	
}
