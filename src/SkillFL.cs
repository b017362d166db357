/*
 * Runs a caster self-buff as a per-frame state machine that steps m_sUpdateStatus from BEGIN to
 * END. BEGIN starts the animation and start effect and stamps m_fCreateTime. SHOOT_BEGIN adds the
 * buffs to the caster once m_fBreakTime has passed since that stamp. SHOOT_MIDDLE waits for the
 * animation to stop, and END returns false to report completion. Read or TextRead load the
 * configuration, Clone carries it to new instances, and Init resets the one-shot flag for each
 * cast.
 */
using UnityEngine;
using System.Collections.Generic;
using XmlConfig;

public class SkillFL : CSkillBase 
{
    //常量定义
    const short SKILL_VALUE_COUNT = 1;

    const short SKILL_STATUS_NONE = 0;      //空闲状态
    const short SKILL_STATUS_BEGIN = 1;			//开始
    const short SKILL_STATUS_SHOOT_BEGIN = 2;   //释放开始
	const short SKILL_STATUS_SHOOT_MIDDLE = 3;	//释放结束
    const short SKILL_STATUS_SHOOT_END = 4;		//结束
	const short SKILL_STATUS_END = 5;		    //清除


	int m_iBuffId;
	int m_iSecondBuffId;
	int m_iAnimation;
	int m_iStartEffect;
	float m_fBreakTime;
	string m_strEffectPart;
	
	/// <summary>
	/// Makes SHOOT_BEGIN add the buffs only once per cast.
	/// </summary>
	bool m_bIsBreak;

	public SkillFL()
    {
		m_sTargetType = (int)SkillTargetType.TARGET_TYPE_INVALID;
		m_sRangeType = (int)RangeKind.RGN_INVALID;
		// Target and range stay invalid because the buffs go to the caster itself.
		m_sStopAnimateState = (int)SKILL_STATUS_SHOOT_END;
    }

    /// <summary>
    /// Copies configuration only; Init sets m_bIsBreak.
    /// </summary>
    public SkillFL( SkillFL sufl )
        : base( sufl )
    {
        m_iBuffId = sufl.m_iBuffId;
		m_iSecondBuffId= sufl.m_iSecondBuffId;
        m_iAnimation = sufl.m_iAnimation;
		m_iStartEffect = sufl.m_iStartEffect;
        m_fBreakTime = sufl.m_fBreakTime;
        m_strEffectPart = sufl.m_strEffectPart;
    }

    /// <summary>
    /// Null results from the base or from the start effect are skipped, so the returned array may
    /// be empty but is never null.
    /// </summary>
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        //资源
        List<KeyValuePair<string, System.Type>> RetList = new List<KeyValuePair<string, System.Type>>();
        if (base.GetRes() != null)
        {
            RetList.AddRange(base.GetRes());
        }

        KeyValuePair<string, System.Type>[] effResPath = UtilityRoleResource.GetEffectResPath(m_iStartEffect);
        if (effResPath != null)
        {
            RetList.AddRange(effResPath);
        }
        return RetList.ToArray();
    }

    //分配
    public override CSkillBase Clone()
    {
        SkillFL skill = new SkillFL(this);
        return skill;
    }

    //初始化
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
		m_bIsBreak = false;
    }

    /// <summary>
    /// After the base fields, Read and TextRead must use this same order: buff, second buff,
    /// animation, start effect, break time, effect part.
    /// </summary>
    public override void Write( UnityUtility.CSerializer cs )
	{
        base.Write(cs);
        cs.Write(m_iBuffId);
		cs.Write(m_iSecondBuffId);
        cs.Write(m_iAnimation);
		cs.Write(m_iStartEffect);
        cs.Write(m_fBreakTime);
        cs.Write(m_strEffectPart);
	}
	
	public override void Read( UnityUtility.CSerializer cs )
	{
		base.Read(cs);
		m_iBuffId = cs.ReadInt32();
		m_iSecondBuffId = cs.ReadInt32();
		m_iAnimation = cs.ReadInt32();
		m_iStartEffect = cs.ReadInt32();
		m_fBreakTime = cs.ReadFloat();
		m_strEffectPart = cs.ReadStr();
	}

	/// <summary>
	/// Consumes six entries after the base fields and leaves index on the next unread entry.
	/// </summary>
	public override void TextRead(List<string> infoList, ref int index)
	{
		base.TextRead(infoList, ref index);
		m_iBuffId = System.Convert.ToInt32(infoList[index++]);
        m_iSecondBuffId = System.Convert.ToInt32(infoList[index++]);
		m_iAnimation = System.Convert.ToInt32(infoList[index++]);
		m_iStartEffect = System.Convert.ToInt32(infoList[index++]);
        m_fBreakTime = System.Convert.ToSingle(infoList[index++]);
		m_strEffectPart = infoList[index++];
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
				    // A zero id skips the animation or the effect. The effect is placed at the
				    // caster's position and rotation.
				    if(m_iAnimation != 0)
					    cAnimMod.PlayAnimation((ACTION_INDEX)m_iAnimation);
				    if(m_iStartEffect != 0)
					    SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iStartEffect,m_cSourceRole.GetPos(),m_cSourceRole.GetTrans().rotation);
				    m_fCreateTime = GameTime.time;
				    m_sUpdateStatus++;
			    }
                break;
		    case SKILL_STATUS_SHOOT_BEGIN:  //开始释放
			    // With m_fCreateTime 10.0 and m_fBreakTime 0.3, the buffs are added on the first
			    // frame after 10.3.
			    if( (GameTime.time - m_fCreateTime > m_fBreakTime) && m_bIsBreak == false)
			    {
					m_bIsBreak = true;
				    ModBuffProperty cBuffMod = (ModBuffProperty)m_cSourceRole.GetModule(MODULE_TYPE.MT_BUFF);
				    cBuffMod.AddBuff(m_iBuffId);
				    if(m_iSecondBuffId != 0)
					    cBuffMod.AddBuff(m_iSecondBuffId);
				    
				    m_sUpdateStatus++;
			    }
                break;

            case SKILL_STATUS_SHOOT_MIDDLE: //释放动画不停
                // Stays in this state until the animation from BEGIN stops playing.
                if (!(cAnimMod.IsPlaying((ACTION_INDEX)m_iAnimation)))
			    {
				    m_sUpdateStatus++;
			    }
                break;
            case SKILL_STATUS_SHOOT_END:
			    m_sUpdateStatus++;
                break;
		    case SKILL_STATUS_END:
                // Returning false tells the caller the skill has finished. All other states return
                // true.
                return false;
        }
        return true;      
    }

    public override void Destory()
    {
        base.Destory();
    }
}
