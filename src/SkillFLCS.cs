/*
 * Marks nearby foes while the cast animation plays. Each frame it takes the role returned by
 * GetNearestEnmity and checks three things: it is not a Boss or Elite monster, it is not already
 * marked, and fewer than m_iMonsterCount foes have been buffed. A foe that passes gets effect 309
 * bound to one of its child transforms and buff m_iBuffId; only the first such foe also takes a
 * fixed hit. Update moves m_sUpdateStatus from BEGIN to END, leaving the middle phase when the
 * animation stops. Init must reset the counter, hit flag and marked list before each cast.
 */
using System.Collections.Generic;
using UnityEngine;
using NS_RoleBaseFun;
using UnityUtility;

public class SkillFLCS : CSkillBase
{
    //多少技能数值
    const short SKILL_VALUE_COUNT = 1;

    const short SKILL_STATUS_NONE = 0;
    const short SKILL_STATUS_BEGIN = 1;
    const short SKILL_STATUS_SHOOT_BEGIN = 2;
    const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    const short SKILL_STATUS_SHOOT_END = 4;
    const short SKILL_STATUS_END = 5;

    private int m_iAnimation;                 //动作
    private int m_iStartEffect;              //起始特效
    private float m_fBreakTime;             //持续时间
    private string m_strEffectPart;          //特效挂点
    private int m_iBuffId;                    //buff
    private int m_iMonsterCount;              //怪物数量
	private int m_iHitId;               //伤害类型
    /// <summary>
    /// Number of foes that actually received the buff in this cast, compared against
    /// m_iMonsterCount.
    /// </summary>
    private int i;
    /// <summary>
    /// Set once the single damage hit of this cast has been dealt.
    /// </summary>
    private bool IsHit;
    /// <summary>
    /// Foes already marked in this cast.
    /// </summary>
    private List<Role> m_lstMarked = new List<Role>();
	 
    public SkillFLCS()
    {
        m_sTargetType = (short)eTargetType.ENEMY;
        m_sRangeType = (short)eRangeType.SELF;
        m_sStopAnimateState = (short)4;
    }

    /// <summary>
    /// Copies only the configured values; the per-cast counter, flag and marked list are reset by
    /// Init.
    /// </summary>
    public SkillFLCS(SkillFLCS sucs)
        : base(sucs)
    {
        m_iAnimation = sucs.m_iAnimation;
        m_iStartEffect = sucs.m_iStartEffect;
        m_fBreakTime = sucs.m_fBreakTime;
        m_strEffectPart = sucs.m_strEffectPart;
        m_iBuffId = sucs.m_iBuffId;
        m_iMonsterCount = sucs.m_iMonsterCount;
        m_iHitId = sucs.m_iHitId;
    }

    /// <summary>
    /// Lists the base resources plus the start effect and mark effect 309, which Update binds to
    /// each marked foe.
    /// </summary>
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> res = new List<KeyValuePair<string, System.Type>>();
        if (base.GetRes() != null)
            res.AddRange(base.GetRes());
        KeyValuePair<string, System.Type>[] EffectList = UtilityRoleResource.GetEffectResPath(m_iStartEffect);
        if (EffectList != null)
        {
            res.AddRange(EffectList);
        }
        EffectList = UtilityRoleResource.GetEffectResPath(309);
        if (EffectList != null)
        {
            res.AddRange(EffectList);
        }
        return res.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillFLCS skill = new SkillFLCS(this);
        return skill;
    }

	/// <summary>
	/// The per-cast state is reset after base.Init so a reused instance starts with no marks and no
	/// hit.
	/// </summary>
	public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
	{
		base.Init(sourceRole, targetRole, targetPos);
        i = 0;
        IsHit = false;
        m_lstMarked.Clear();
	}
    /// <summary>
    /// Fields follow the base data in a fixed order that Read must mirror exactly.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_iStartEffect);
        cs.Write(m_fBreakTime);
        cs.Write(m_strEffectPart);
        cs.Write(m_iBuffId);
        cs.Write(m_iMonsterCount);
        cs.Write(m_iHitId);

    }

     public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_iStartEffect = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_strEffectPart = cs.ReadStr();
        m_iBuffId = cs.ReadInt32(); 
        m_iMonsterCount = cs.ReadInt32();
        m_iHitId = cs.ReadInt32();
    }

     /// <summary>
     /// Consumes seven entries after the base entries, in the same order as Read.
     /// </summary>
     public override void TextRead(List<string> infoList, ref int index)
     {
         base.TextRead(infoList, ref index);
         m_iAnimation = System.Convert.ToInt32(infoList[index++]);
         m_iStartEffect = System.Convert.ToInt32(infoList[index++]);
         m_fBreakTime = System.Convert.ToSingle(infoList[index++]);
         m_strEffectPart = infoList[index++];
         m_iBuffId = System.Convert.ToInt32(infoList[index++]);
         m_iMonsterCount = System.Convert.ToInt32(infoList[index++]);
		 m_iHitId = System.Convert.ToInt32(infoList[index++]);
     }


    /// <summary>
    /// Returns false when the base update fails or the END phase is reached.
    /// </summary>
    public override bool Update()
    {
        if (base.Update() == false)
        {
            return false;
        }

        ModAnimation modAni = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);

        switch (m_sUpdateStatus)
        {
            //第一帧初始化
            case SKILL_STATUS_BEGIN:
                m_sUpdateStatus++;
                break;
            //开始
            case SKILL_STATUS_SHOOT_BEGIN:
                //丢雷    
                modAni.PlayAnimation((ACTION_INDEX)m_iAnimation);

                CEffectData eD = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iStartEffect);
                if (eD != null && m_iStartEffect != 0)
                {
                    SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iStartEffect, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                }
                // m_fCreateTime is set here, but the middle phase ends on the animation, not on
                // this time.
                m_fCreateTime = GameTime.time;

                m_sUpdateStatus++;
                break;
            //持续发光
            case SKILL_STATUS_SHOOT_MIDDLE:
                // Runs every frame while the animation plays; a foe already marked in this cast
                // is skipped.
                Role role = SceneManager.RoleMan.GetNearestEnmity(m_cSourceRole);
                if (role != null)
                {
                    Monster monster = role as Monster;
                    // Roles that are not Monster pass the rank test. Example: with m_iMonsterCount
                    // 3, at most three foes are buffed, and only one role is looked at per frame.
                    if ((monster == null || (monster.Identity() != IdentityType.Boss && monster.Identity() != IdentityType.Elite)) && i < m_iMonsterCount && !m_lstMarked.Contains(role))
                    {
                        // The role is marked before the later steps, so one that lacks the child
                        // transform or buff module is not tried again this cast.
                        m_lstMarked.Add(role);
                        // If no child named m_strEffectPart exists, no effect is bound, but the
                        // buff and hit steps still run.
                        Transform tran = role.GetTrans().FindChild(m_strEffectPart);
                        if (tran != null)
                        {
                            GameObject obj = tran.gameObject;
                            SingletonMono<EffectManager>.GetInstance().AddEffectBind(309, obj);
                        }
                        ModBuffProperty buffModule = (ModBuffProperty)role.GetModule(MODULE_TYPE.MT_BUFF);
                        if (buffModule != null)
                        {
                            buffModule.AddBuff(m_iBuffId);
                            // Only a successful buff counts toward the cap; a role without a buff
                            // module is marked but leaves i unchanged.
                            i++;
                        }
                        // Only the first foe that passes the checks takes this hit: -10 damage,
                        // type from m_sDamageType, hurt behaviour m_iHitId, no hurt animation.
                        if (!IsHit)
                        {
                            IsHit = true;
                            ModFight fight = (ModFight)role.GetModule(MODULE_TYPE.MT_FIGHT);
                            FightInfo info = new FightInfo();
                            info._role = m_cSourceRole;
                            info._damage = -10;
                            info._fightType = (FightInfo.FightType)m_sDamageType;
                            info.hurtBev = m_iHitId;
                            fight.Hurt(info, ACTION_INDEX.AN_NONE);
                        }

                    }
                }


                // Marking continues every frame until the cast animation stops, then the skill
                // moves on to end.
                if (!modAni.IsPlaying((ACTION_INDEX)m_iAnimation))
                {
                    m_sUpdateStatus++;
                }
                break;
            //结束
            case SKILL_STATUS_SHOOT_END:
                m_sUpdateStatus++;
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
