/*
 * Plays the caster's animation and, once more than 0.2 seconds have passed, spawns the start
 * effect at the caster once and adds the buff to every enemy returned within 12 units of it. The
 * state moves on when the animation stops playing, and Update returns false at the end state. The
 * one-shot guard is reset in Init, so each cast triggers once. Write, Read and TextRead share one
 * field order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class SkillFLMT : CSkillBase
{
	private const short SKILL_VALUE_COUNT = 1;

	private const short SKILL_STATUS_NONE = 0;

	private const short SKILL_STATUS_BEGIN = 1;

	private const short SKILL_STATUS_SHOOT_BEGIN = 2;

	private const short SKILL_STATUS_SHOOT_MIDDLE = 3;

	private const short SKILL_STATUS_SHOOT_END = 4;

	private const short SKILL_STATUS_END = 5;

	private int m_iAnimation;

	private int m_iStartEffect;

	private float m_fBreakTime;

	private string m_strEffectPart;

	private int m_iBuffId;

	/// <summary>
	/// Set when the 0.2-second trigger fires, so it runs once per cast. It is cleared in Init
	/// before the base setup.
	/// </summary>
	private bool m_bIsBreak;

	public SkillFLMT()
	{
		this.m_sTargetType = 4;
		this.m_sRangeType = 4;
		this.m_sStopAnimateState = 4;
	}

	/// <summary>
	/// Copies only configured values; the trigger guard belongs to one cast and is reset by Init.
	/// </summary>
	public SkillFLMT(SkillFLMT sumt) : base(sumt)
	{
		this.m_iAnimation = sumt.m_iAnimation;
		this.m_iStartEffect = sumt.m_iStartEffect;
		this.m_fBreakTime = sumt.m_fBreakTime;
		this.m_strEffectPart = sumt.m_strEffectPart;
		this.m_iBuffId = sumt.m_iBuffId;
	}

	/// <summary>
	/// Collects the base resources plus those of the start effect, skipping null results.
	/// </summary>
	public override KeyValuePair<string, Type>[] GetRes()
	{
		List<KeyValuePair<string, Type>> list = new List<KeyValuePair<string, Type>>();
		if (base.GetRes() != null)
		{
			list.AddRange(base.GetRes());
		}
		KeyValuePair<string, Type>[] effectResPath = UtilityRoleResource.GetEffectResPath(this.m_iStartEffect);
		if (effectResPath != null)
		{
			list.AddRange(effectResPath);
		}
		return list.ToArray();
	}

	public override CSkillBase Clone()
	{
		return new SkillFLMT(this);
	}

	public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
	{
		this.m_bIsBreak = false;
		base.Init(sourceRole, targetRole, targetPos);
	}

	public override void Write(CSerializer cs)
	{
		base.Write(cs);
		cs.Write(this.m_iAnimation);
		cs.Write(this.m_iStartEffect);
		cs.Write(this.m_fBreakTime);
		cs.Write(this.m_strEffectPart);
		cs.Write(this.m_iBuffId);
	}

	public override void Read(CSerializer cs)
	{
		base.Read(cs);
		this.m_iAnimation = cs.ReadInt32();
		this.m_iStartEffect = cs.ReadInt32();
		this.m_fBreakTime = cs.ReadFloat();
		this.m_strEffectPart = cs.ReadStr();
		this.m_iBuffId = cs.ReadInt32();
	}

	public override void TextRead(List<string> infoList, ref int index)
	{
		base.TextRead(infoList, ref index);
		this.m_iAnimation = Convert.ToInt32(infoList[index++]);
		this.m_iStartEffect = Convert.ToInt32(infoList[index++]);
		this.m_fBreakTime = Convert.ToSingle(infoList[index++]);
		this.m_strEffectPart = infoList[index++];
		this.m_iBuffId = Convert.ToInt32(infoList[index++]);
	}

	public override bool Update()
	{
		if (!base.Update())
		{
			return false;
		}
		ModAnimation modAnimation = (ModAnimation)this.m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
		switch (this.m_sUpdateStatus)
		{
		case SKILL_STATUS_BEGIN:
			this.m_sUpdateStatus += 1;
			break;
		case SKILL_STATUS_SHOOT_BEGIN:
			modAnimation.PlayAnimation((ACTION_INDEX)this.m_iAnimation);
			this.m_fCreateTime = GameTime.time;
			this.m_sUpdateStatus += 1;
			break;
		case SKILL_STATUS_SHOOT_MIDDLE:
		{
			// Queried on every update of this state, though the list is used only on the update
			// that fires the trigger.
			List<Role> nearestEnmitys = SceneManager.RoleMan.GetNearestEnmitys(this.m_cSourceRole, this.m_cSourceRole.GetPos(), 12f);
			if ((double)(GameTime.time - this.m_fCreateTime) > 0.2 && !this.m_bIsBreak)
			{
				this.m_bIsBreak = true;
				CEffectData effectInfo = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(this.m_iStartEffect);
				// The effect is spawned only for a nonzero id with a table entry; the buffs are
				// applied either way.
				if (effectInfo != null && this.m_iStartEffect != 0)
				{
					SingletonMono<EffectManager>.GetInstance().AddEffectFixure(this.m_iStartEffect, this.m_cSourceRole.GetPos(), this.m_cSourceRole.GetTrans().rotation);
				}
				foreach (Role enemy in nearestEnmitys)
				{
					// Enemies without a buff module are skipped.
					ModBuffProperty modBuffProperty = (ModBuffProperty)enemy.GetModule(MODULE_TYPE.MT_BUFF);
					if (modBuffProperty != null)
					{
						modBuffProperty.AddBuff(this.m_iBuffId);
					}
				}
			}
			// If the animation stops before 0.2 seconds have passed, the state moves on and the
			// trigger never fires for this cast.
			if (!modAnimation.IsPlaying((ACTION_INDEX)this.m_iAnimation))
			{
				this.m_sUpdateStatus += 1;
			}
			break;
		}
		// Passes in one update, so the next update returns false.
		case SKILL_STATUS_SHOOT_END:
			this.m_sUpdateStatus += 1;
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
