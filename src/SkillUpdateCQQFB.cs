/*
 * Casts an effect-based attack: it plays one animation at a configured speed, spawns an effect at
 * the caster and, after a delay, optionally a second one, then during each hit window turns on the
 * collider of the current effect. Hits reported by that collider reach EffectCallBack, which
 * damages and buffs roles whose role type differs from the caster's. Update and the callback share
 * m_iNowEffectId, naming the effect whose collider is used, and m_iNowHitIndex, choosing the hurt
 * value. The hit stage ends on a fixed elapsed time rather than on the animation.
 */
using UnityEngine;
using NS_RoleBaseFun;
using System.Collections.Generic;
using System;
using UnityUtility;

public class SkillUpdateCQQFB : CSkillBase 
{
	private const Int16 SKILL_STATUS_NONE = 0;
	private const Int16 SKILL_STATUS_BEGIN = 1;
	private const Int16 SKILL_STATUS_SHOOT_BEGIN = 2;
	private const Int16 SKILL_STATUS_SHOOT_MIDDLE = 3;
	private const Int16 SKILL_STATUS_SHOOT_END = 4;
	private const Int16 SKILL_STATUS_END = 5;
	
	private Int32 m_iAnimation;
	private float m_fAnimationSpeed;
	private Int32 m_iEffectId;
	private Int32 m_iEffectIdi;
	private float m_fEffBreakTime;
	private string m_strEffectPart;
	//伤害判定
	private int m_iHitAni;
	private List<float> m_lstHitTime = new List<float>();
	private List<float> m_lstEndTime = new List<float>();
	private List<float> m_lstHurtValue = new List<float>();
	private int m_iHitCount;
	private Int32 m_iBuffId;
	private Int32 m_iBuffIdi;
	/// <summary>
	/// Id returned by EffectManager for the most recently spawned effect; the second effect
	/// replaces the first here, so later windows drive the second effect's collider.
	/// </summary>
	private Int32 m_iNowEffectId;
	/// <summary>
	/// Set by Update when a window opens and read by EffectCallBack to pick the hurt value.
	/// </summary>
	private Int32 m_iNowHitIndex;

	private Vector3 m_vecPos;
	/// <summary>
	/// Keeps the delayed second effect to at most one spawn per cast; Init clears it.
	/// </summary>
	private bool m_bIsEffect;
	
	public SkillUpdateCQQFB()
	{
		m_sTargetType = (Int16)eTargetType.TT_NONE;
		m_sRangeType = (Int16)SKILL_RANGE.SR_SMALL_CIRCLE;
        m_sStopAnimateState = (Int16)SKILL_UPDATE_BUFF.SUB_END;
	}
	
	/// <summary>
	/// Copies configuration only; per-cast state such as m_iNowEffectId and m_bIsEffect is left for
	/// Init to reset.
	/// </summary>
	public SkillUpdateCQQFB(SkillUpdateCQQFB sufb):base(sufb)
	{
		this.m_iAnimation = sufb.m_iAnimation;
		this.m_fAnimationSpeed = sufb.m_fAnimationSpeed;
		this.m_iEffectId = sufb.m_iEffectId;
		this.m_iEffectIdi = sufb.m_iEffectIdi;
		this.m_fEffBreakTime = sufb.m_fEffBreakTime;
		this.m_strEffectPart = sufb.m_strEffectPart;
		this.m_iHitAni = sufb.m_iHitAni;
		this.m_iHitCount = sufb.m_iHitCount;
		this.m_lstEndTime.Clear();
		this.m_lstHitTime.Clear();
		this.m_lstHurtValue.Clear();
		for (int i = 0; i < this.m_iHitCount; i ++)
		{
			this.m_lstHitTime.Add(sufb.m_lstHitTime[i]);
			this.m_lstEndTime.Add(sufb.m_lstEndTime[i]);
			this.m_lstHurtValue.Add(sufb.m_lstHurtValue[i]);
		}

		this.m_iBuffId = sufb.m_iBuffId;
        this.m_iBuffIdi = sufb.m_iBuffIdi;
	}

	public override KeyValuePair<string, Type>[] GetRes()
	{
		// 加载资源信息
		List<KeyValuePair<string, Type>> result = new List<KeyValuePair<string, Type>>();

		// base.GetRes() is called twice, once to test for null and once to copy; resources for the
		// second effect id are listed before those of the first.
		if(base.GetRes() != null)
			result.AddRange(base.GetRes());

		var fx = UtilityRoleResource.GetEffectResPath(m_iEffectIdi);
		if (fx != null)
			result.AddRange(fx);

		var fx2 = UtilityRoleResource.GetEffectResPath(m_iEffectId);
		if (fx2 != null)
			result.AddRange(fx2);

		return result.ToArray();
	}

	public override CSkillBase Clone()
	{
		SkillUpdateCQQFB kReturn = new SkillUpdateCQQFB(this);
		return kReturn;
	}

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole,targetPos);
        // Resetting these per cast lets the delayed second effect spawn again on the next use.
        m_iNowEffectId = 0;
        m_bIsEffect = false;
    }

    /// <summary>
    /// Order must match Read and TextRead exactly: the hit triples sit between the hit count and
    /// the two buff ids.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cw)
    {
        base.Write(cw);
        cw.Write(m_iAnimation);
        cw.Write(m_fAnimationSpeed);
        cw.Write(m_iEffectId);
        cw.Write(m_iEffectIdi);
        cw.Write(m_fEffBreakTime);
        cw.Write(m_strEffectPart);  
        cw.Write(m_iHitAni);
        cw.Write(m_iHitCount);

        for (int i = 0; i < this.m_iHitCount; i++)
        {
            cw.Write(this.m_lstHitTime[i]);
            cw.Write(this.m_lstEndTime[i]);
            cw.Write(this.m_lstHurtValue[i]);
        }
        cw.Write(this.m_iBuffId);
        cw.Write(this.m_iBuffIdi);
    }

    public override void Read(UnityUtility.CSerializer cr)
    {
        base.Read(cr);
        m_iAnimation = cr.ReadInt32();
        m_fAnimationSpeed = cr.ReadFloat();
        m_iEffectId = cr.ReadInt32();
        m_iEffectIdi = cr.ReadInt32();
        m_fEffBreakTime = cr.ReadFloat();
        m_strEffectPart = cr.ReadStr();
        m_iHitAni = cr.ReadInt32();
        m_iHitCount = cr.ReadInt32();
        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < this.m_iHitCount; i++)
        {
            this.m_lstHitTime.Add(cr.ReadFloat());
            this.m_lstEndTime.Add(cr.ReadFloat());
            this.m_lstHurtValue.Add(cr.ReadFloat());
        }

        m_iBuffId = cr.ReadInt32();
        m_iBuffIdi = cr.ReadInt32();

    }

    /// <summary>
    /// Consumes ten entries plus three per hit window after the base fields; a count of 1 uses 13.
    /// The effect part string is stored as given.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_fAnimationSpeed = Convert.ToSingle(infoList[index++]);
        m_iEffectId = Convert.ToInt32(infoList[index++]);
        m_iEffectIdi = Convert.ToInt32(infoList[index++]);
        m_fEffBreakTime = Convert.ToSingle(infoList[index++]);
        m_strEffectPart = infoList[index++];
        m_iHitAni = Convert.ToInt32(infoList[index++]);
        m_iHitCount = Convert.ToInt32(infoList[index++]);
        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < this.m_iHitCount; i++)
        {
            this.m_lstHitTime.Add(Convert.ToSingle(infoList[index++]));
            this.m_lstEndTime.Add(Convert.ToSingle(infoList[index++]));
            this.m_lstHurtValue.Add(Convert.ToSingle(infoList[index++]));
        }

        m_iBuffId = Convert.ToInt32(infoList[index++]);
        m_iBuffIdi = Convert.ToInt32(infoList[index++]);
    }

    public override void Destory()
    {
        // Stops the caster's collider module, if it has one, before base teardown.
        ModColliderProperty sourceRoleColliderProperty = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (sourceRoleColliderProperty != null)
        {
            sourceRoleColliderProperty.Stop();
        }

        base.Destory();
        
    }
	
	public override bool Update()
	{
		if(!base.Update())
		{
			return false;	
		}
		
		ModAnimation ani = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
		switch (m_sUpdateStatus)
		{
		case SKILL_STATUS_NONE:
			break;
		case SKILL_STATUS_BEGIN:
                // This skill has no ready animation, so BEGIN advances at once.
                ++m_sUpdateStatus;
			break;
		case SKILL_STATUS_SHOOT_BEGIN:

                ani.PlayAnimation((ACTION_INDEX)m_iAnimation, m_fAnimationSpeed);
                // The effect takes the caster's position and rotation at this moment.
                m_iNowEffectId = EffectManager.GetInstance().AddEffectFixure(m_iEffectId, m_cSourceRole.GetPos(),m_cSourceRole.GetTrans().rotation);
                m_fCreateTime = GameTime.time;
                ++m_sUpdateStatus;

			break;
		case SKILL_STATUS_SHOOT_MIDDLE:
            // 特效          
            if (GameTime.time - m_fCreateTime > m_fEffBreakTime && !m_bIsEffect && m_iEffectIdi != 0)
            {
                // With m_fEffBreakTime 0.5, the first Update after 0.5 has elapsed spawns the
                // second effect; an m_iEffectIdi of 0 turns this off.
                m_bIsEffect = true;
                m_iNowEffectId = EffectManager.GetInstance().AddEffectFixure(m_iEffectIdi, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
            }


            // 攻击判定
            for (int i = 0; i < m_iHitCount; i++)
            {
              // The caster's collider module is only checked for presence; the collider actually
              // started and stopped is the one on the current effect.
              ModColliderProperty prop = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER)
                    as ModColliderProperty;

              if ((GameTime.time - m_fCreateTime) >= m_lstHitTime[i]
                  && (GameTime.time - m_fCreateTime) < m_lstEndTime[i])
              {
                  if (prop != null)
                  {
                      // Setting the callback and starting the collider repeat on every Update
                      // while the window holds, and the first open window in list order wins. If
                      // the effect is no longer found, nothing is started.
                      EffectBase effectBase = EffectManager.GetInstance().GetEffectById(m_iNowEffectId);
                      if (effectBase != null)
                      {
                          effectBase.ColliderProperty.SetCallBack(EffectCallBack);
                          effectBase.ColliderProperty.Start(null, 0);
                          m_iNowHitIndex = i;
                      }

                      break;
                  }
              }
              //关掉攻击判定
              else if ((GameTime.time - m_fCreateTime) > m_lstEndTime[i])
              {
                  EffectBase effectBase = EffectManager.GetInstance().GetEffectById(m_iNowEffectId);
                  if (effectBase != null)
                  {
                      effectBase.ColliderProperty.Stop();
                  }
              }
            }

            // 当动作结束时停止
            if (!ani.IsPlaying((ACTION_INDEX)m_iAnimation))
            {
                // The animation ending only sets the stop state; it does not advance the stage.
                m_sStopAnimateState = 3;
            }

            // The stage ends once more than 4 GameTime units have passed since m_fCreateTime; at
            // 4.01 it moves to SHOOT_END, the next call moves to END, and the call after returns
            // false.
            if (GameTime.time - m_fCreateTime > 4)
            {
                ++m_sUpdateStatus;
            }

            break;
		case SKILL_STATUS_SHOOT_END:
                ++m_sUpdateStatus;
			break;
		case SKILL_STATUS_END:
				return false;
		}
		
		return true;
	}
    /// <summary>
    /// Collider hit handler registered in Update; arg1 is the other collider. Roles of the caster's
    /// own role type are ignored.
    /// </summary>
    private void EffectCallBack(object arg, object arg1)
    {
        Collider other = arg1 as Collider;
        Role fightRole = RoleBaseFun.GetRoleScriptFromGo(other.gameObject);
        if (fightRole != null && fightRole._roleType != m_cSourceRole._roleType)
        {
            // For the skill whose ID is 1490 an extra effect is spawned 1.2 units above the struck
            // role.
            if (ID == 1490)
            {
                EffectManager.GetInstance().AddEffectFixure(159, fightRole.GetPos() + new Vector3(0, 1.2f, 0), Quaternion.identity);
            }
            ModFight rolefight = (ModFight)fightRole.GetModule(MODULE_TYPE.MT_FIGHT);
            FightInfo info = new FightInfo();
            info._role = m_cSourceRole;
            // Uses the hurt value of the most recently opened window.
            info._damage = m_lstHurtValue[m_iNowHitIndex] * -1;
            info._fightType = (FightInfo.FightType)m_sDamageType;
            info.hurtBev = 3;
            info.attackPoint = m_cSourceRole.GetPos();
            info.hurtEffectInfo = new FightInfo.HurtEffectInfo(FightInfo.HURT_EFFECT_TYPE.POSITION, 159);
            // Damage is applied only if the struck role has a fight module; buffs are added
            // independently of that.
            if (rolefight != null)
            {
                rolefight.Hurt(info, (ACTION_INDEX)385);
            }
            ModBuffProperty buff = null;
            if (fightRole != null)
            {
                buff = (ModBuffProperty)fightRole.GetModule(MODULE_TYPE.MT_BUFF);
            }
            if (buff != null)
            {
                buff.AddBuff(m_iBuffId);
                // The primary buff is always added when the role has a buff module; the second
                // only when its id is non-zero.
                if (m_iBuffIdi != 0)
                {
                    buff.AddBuff(m_iBuffIdi);
                }
            }
        }
    }
}
