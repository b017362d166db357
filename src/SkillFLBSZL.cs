/*
 * Applies one buff to the caster's nearby enemies. Update plays the animation and start effect in
 * SHOOT_BEGIN and stamps m_fCreateTime. In SHOOT_MIDDLE it buffs each role from GetNearestEnmitys
 * once, 0.5 s after the stamp, and advances when the animation stops. Clone carries the
 * configuration and Init resets the one-shot flag.
 */
using UnityEngine;
using System.Collections.Generic;
using XmlConfig;

public class SkillFLBSZL : CSkillBase 
{
	//常量定义
    const short SKILL_VALUE_COUNT = 1;

    const short SKILL_STATUS_NONE = 0;      //空闲状态
    const short SKILL_STATUS_BEGIN = 1;			//开始
    const short SKILL_STATUS_SHOOT_BEGIN = 2;   //释放开始
	const short SKILL_STATUS_SHOOT_MIDDLE = 3;  //释放结束
    const short SKILL_STATUS_SHOOT_END = 4;		//结束
	const short SKILL_STATUS_END = 5;		    //清除

	int m_iAnimation;
	int m_iStartEffect;
	float m_fBreakTime;
	string m_strEffectPart;
	int m_iBuffId;

	/// <summary>
	/// Makes the buff pass in SHOOT_MIDDLE run only once per cast.
	/// </summary>
	bool m_bIsBreak;


	public SkillFLBSZL()
	{
		m_sTargetType = (int)SkillTargetType.TARGET_TYPE_INVALID;
		m_sRangeType = (int)RangeKind.RGN_INVALID;
		m_sStopAnimateState = (int)SKILL_STATUS_SHOOT_END;
	}

	public SkillFLBSZL( SkillFLBSZL subs )
		: base( subs )
	{
		m_iAnimation = subs.m_iAnimation;
		m_iStartEffect = subs.m_iStartEffect;
		m_fBreakTime = subs.m_fBreakTime;
		m_strEffectPart = subs.m_strEffectPart;
		m_iBuffId = subs.m_iBuffId;
	}

	public override KeyValuePair<string, System.Type>[] GetRes()
	{
		//资源
		List<KeyValuePair<string, System.Type>> RetList = new List<KeyValuePair<string, System.Type>>();
		if (base.GetRes() != null)
		{
			RetList.AddRange(base.GetRes());
		}
		
		KeyValuePair<string, System.Type>[] effResPath = UtilityRoleResource.GetEffectResPath(m_iStartEffect);
		if (effResPath !=null)
		{
			RetList.AddRange(effResPath);

		}
		return RetList.ToArray();
	}

	//分配
	public override CSkillBase Clone()
	{
		SkillFLBSZL skillbszl = new SkillFLBSZL(this);
		return skillbszl;
	}

	//初始化
	public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
	{
		m_bIsBreak = false;
        base.Init(sourceRole, targetRole, targetPos);
	}

	/// <summary>
	/// After the base fields, Read and TextRead follow this same order: animation, start effect,
	/// break time, effect part, buff.
	/// </summary>
	public override void Write( UnityUtility.CSerializer cs )
	{
		base.Write(cs);
		cs.Write(m_iAnimation);
		cs.Write(m_iStartEffect);
		cs.Write(m_fBreakTime);
		cs.Write(m_strEffectPart);
		cs.Write(m_iBuffId);
	}
	
	public override void Read( UnityUtility.CSerializer cs )
	{
		base.Read(cs);
		m_iAnimation = cs.ReadInt32();
		m_iStartEffect = cs.ReadInt32();
		m_fBreakTime = cs.ReadFloat();
		m_strEffectPart = cs.ReadStr();
		m_iBuffId = cs.ReadInt32();
	}

	public override void TextRead(List<string> infoList, ref int index)
	{
		base.TextRead(infoList, ref index);
		m_iAnimation = System.Convert.ToInt32(infoList[index++]);
		m_iStartEffect = System.Convert.ToInt32(infoList[index++]);
		m_fBreakTime= System.Convert.ToSingle(infoList[index++]);
		m_strEffectPart = infoList[index++];
		m_iBuffId = System.Convert.ToInt32(infoList[index++]);
	}

	public override bool Update()
	{
		if (!(base.Update()))
		{
			return false;
		}
		
		ModAnimation cAnimMod = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
		// No case handles SKILL_STATUS_NONE, so status 0 falls through to return true and waits.
		switch (m_sUpdateStatus)
		{
		case SKILL_STATUS_BEGIN:
		{
			m_sUpdateStatus++;
		}
		break;
		case SKILL_STATUS_SHOOT_BEGIN:  //开始释放
		{
			cAnimMod.PlayAnimation((ACTION_INDEX)m_iAnimation);
			CEffectData info = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iStartEffect);
			// The effect is spawned only when its id is nonzero and the effect table has an entry
			// for it.
			if(info != null && m_iStartEffect != 0)
				SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iStartEffect,m_cSourceRole.GetPos(),m_cSourceRole.GetTrans().rotation);
			m_fCreateTime = GameTime.time;
			m_sUpdateStatus++;
		}
		break;
		case SKILL_STATUS_SHOOT_MIDDLE:  //释放动画不停
		// The enemy list is fetched on every frame in this state but used only on the frame the
		// buff pass runs.
		List<Role> npclist = SceneManager.RoleMan.GetNearestEnmitys(m_cSourceRole);
			// The delay is a fixed 0.5 s and does not use m_fBreakTime. With a stamp at 4.0, the
			// buff pass runs on the first frame after 4.5.
			if( (GameTime.time - m_fCreateTime >0.5)  && m_bIsBreak == false)
			{
				m_bIsBreak = true;
				foreach(Role item in npclist)
				{
					// Roles without a buff module are skipped.
					ModBuffProperty cBuffMod = (ModBuffProperty)item.GetModule(MODULE_TYPE.MT_BUFF);
					if(cBuffMod != null)
						cBuffMod.AddBuff(m_iBuffId);
				}
			}
			if (!(cAnimMod.IsPlaying((ACTION_INDEX)m_iAnimation)))
			{
				m_sUpdateStatus++;
			}
			break;
		case SKILL_STATUS_SHOOT_END:
			m_sUpdateStatus++;
			break;
		case SKILL_STATUS_END: //此状态之前玩家一直不完全在移动
			// Returning false reports completion to the caller.
			return false;
		}
		return true;      
	}
	
	public override void Destory()
	{
		base.Destory();
	}


}
