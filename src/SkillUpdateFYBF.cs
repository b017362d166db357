/*
 * Plays a single-cast skill that applies a buff. Update steps through a state machine that plays
 * the source role's animation and start effect. Once m_fBreakTime has passed, it adds m_iBuffId to
 * player-type roles returned by the nearby enemy query, and it ends when the animation stops.
 * m_bIsBreak keeps the buff from being applied more than once per cast and is reset in Init.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//互殴
public class SkillUpdateFYBF : CSkillBase
{
    const short SKILL_VALUE_COUNT = 1;

    //SKILL STATUS
    const short SKILL_STATUS_NONE = 0;
    /// <summary>
    /// Update moves through these codes with ++ only, at most one step per frame.
    /// </summary>
    const short SKILL_STATUS_BEGIN = 1;
    const short SKILL_STATUS_SHOOT_BEGIN = 2;
    const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    const short SKILL_STATUS_SHOOT_END = 4;
    const short SKILL_STATUS_END = 5;

    //SourceRole动作信息
    int m_iAnimation;

    //SourceRole特效信息
    int m_iStartEffect;
    float m_fBreakTime;
    string m_strEffectPart;
	
    //动力词条值
    int m_iBuffId;

    /// <summary>
    /// Set once the buff pass has run this cast; Init clears it.
    /// </summary>
    bool m_bIsBreak;


    public SkillUpdateFYBF()
    {
        m_sTargetType = 4;
        m_sRangeType = 4;
        m_sStopAnimateState = 4;
    }
    /// <summary>
    /// Copies the configured fields; m_bIsBreak is left to Init.
    /// </summary>
    public SkillUpdateFYBF(SkillUpdateFYBF subf) : base(subf)
    {
        m_iAnimation = subf.m_iAnimation;
        m_iStartEffect = subf.m_iStartEffect;
        m_fBreakTime = subf.m_fBreakTime;
        m_strEffectPart = subf.m_strEffectPart;
        m_iBuffId = subf.m_iBuffId;
    }
	
	/// <summary>
	/// Base resources, when not null, come first, followed by those of m_iStartEffect; a null
	/// effect lookup adds nothing.
	/// </summary>
	public override KeyValuePair<string, Type>[] GetRes()
	{
		List<KeyValuePair<string, Type>> reses = new List<KeyValuePair<string, Type>>();
		if(base.GetRes() != null)
		reses.AddRange(base.GetRes());
		
		KeyValuePair<string, Type>[] list = UtilityRoleResource.GetEffectResPath(m_iStartEffect);
		if (list != null)
		{
			reses.AddRange(list);
		}

		return reses.ToArray();
	}
	
	public override CSkillBase Clone()
	{
		SkillUpdateFYBF skillPlayer = new SkillUpdateFYBF(this);
		return skillPlayer;
	}
	
	public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
	{
		m_bIsBreak = false;
		base.Init(sourceRole, targetRole, targetPos);
	}

    /// <summary>
    /// Write, Read and TextRead share this field order after the base fields, so a change to one
    /// must be made in all three.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);

        cs.Write(m_iAnimation);
        cs.Write(m_iStartEffect);
        cs.Write(m_fBreakTime);
        cs.Write(m_strEffectPart);
        cs.Write(m_iBuffId);
    }

    public override void Read(UnityUtility.CSerializer cs)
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

        m_iAnimation = Convert.ToInt32(infoList[index++]);

        m_iStartEffect = Convert.ToInt32(infoList[index++]);
        m_fBreakTime = Convert.ToSingle(infoList[index++]);
        m_strEffectPart = infoList[index++];
        m_iBuffId = Convert.ToInt32(infoList[index++]);
    }
	
    /// <summary>
    /// Returns false when the base update fails or END is reached; otherwise true.
    /// </summary>
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        ModAnimation ani = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        switch (m_sUpdateStatus)
        {
        case SKILL_STATUS_BEGIN:
            m_sUpdateStatus++;
            break;
        case SKILL_STATUS_SHOOT_BEGIN:
            //主角释放技能动作			
            ani.PlayAnimation((ACTION_INDEX)m_iAnimation);
			EffectTableManager table = Singleton<EffectTableManager>.GetInstance();
            CEffectData ceft = table.GetEffectInfo(m_iStartEffect);
			// The effect spawns only when its table entry exists and the id is not 0, at the
			// source's position and rotation.
			if(ceft != null && m_iStartEffect != 0)
            {	
                SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iStartEffect, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
            }
            // Start time for the m_fBreakTime delay checked in SHOOT_MIDDLE.
            m_fCreateTime = GameTime.time;
            m_sUpdateStatus ++;
            break;
        case SKILL_STATUS_SHOOT_MIDDLE:
			
            // The query runs on every frame of this state with the argument 30, but its result is
            // used only on the frame the delay first passes.
            List<Role> myEnmitys = SceneManager.RoleMan.GetNearestEnmitys(m_cSourceRole,m_cSourceRole.GetPos(),30);
            //TIMER
            if((GameTime.time - m_fCreateTime > m_fBreakTime) && !m_bIsBreak)
            {
				m_bIsBreak = true;
				// Only RT_PLAYER roles with a buff module receive the buff; an empty list applies
				// nothing but the guard stays set.
				foreach(Role role in myEnmitys)
				{
					ModBuffProperty mod = (ModBuffProperty)role.GetModule(MODULE_TYPE.MT_BUFF);
					if(role._roleType ==ROLE_TYPE.RT_PLAYER && mod != null)
					{
						mod.AddBuff(m_iBuffId);
					}
				}
			}

            // The state leaves once the animation finishes, so a break time longer than the
            // animation means the buff is never applied.
            if (!ani.IsPlaying((ACTION_INDEX)m_iAnimation))
            {
                m_sUpdateStatus++;
            }
            break;

        // SHOOT_END has no work and moves straight on to END, where Update returns false.
        case SKILL_STATUS_SHOOT_END:
            m_sUpdateStatus ++;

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
