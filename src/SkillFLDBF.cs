/*
 * Plays a cast animation, then when it ends binds effect 646 to the caster. It then spawns eight
 * waves, about one per second, of three m_iEffectId effects at random positions chosen around the
 * caster. Each spawned effect gets a SkillAutoOpenCheck component set up with the caster,
 * m_fHitValue and m_iHitAni. Two seconds after the last wave the 646 effect is deleted and the
 * next update returns false. m_fCreateTime is reused as the timer for each phase.
 */
using System.Collections.Generic;
using UnityEngine;
using NS_RoleBaseFun;
using UnityUtility;

public class SkillFLDBF : CSkillBase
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
    private int m_iEffectId;              //特效
    private float m_fHitValue;             //伤害
    private int m_iHitAni;          //受击动作

    /// <summary>
    /// Id of the effect 646 bound to the caster, kept so SHOOT_END and Destory can delete it.
    /// </summary>
    private int m_iSFEffId;
    /// <summary>
    /// Id of the most recently spawned wave effect, used at once to fetch its object.
    /// </summary>
    private int m_iNowEffectId;
    int[] lstEffectID;
    float[] m_lstEffectBoomTime;
    /// <summary>
    /// Number of waves spawned so far, from 0 to 8.
    /// </summary>
    int count;

    public SkillFLDBF()
    {
        m_sTargetType = (short)eTargetType.ENEMY;
        m_sRangeType = (short)eRangeType.SELF;
        m_sStopAnimateState = (short)4;
    }

    /// <summary>
    /// Copies only the configured values; per-cast ids and the wave count are reset by Init.
    /// </summary>
    public SkillFLDBF(SkillFLDBF subz)
        : base(subz)
    {
        m_iAnimation = subz.m_iAnimation;
        m_iEffectId = subz.m_iEffectId;
        m_fHitValue = subz.m_fHitValue;
        m_iHitAni = subz.m_iHitAni;
    }

    /// <summary>
    /// Lists the base resources plus caster effect 646 and the wave effect m_iEffectId.
    /// </summary>
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> res = new List<KeyValuePair<string, System.Type>>();
        if (base.GetRes() != null)
            res.AddRange(base.GetRes());
        KeyValuePair<string, System.Type>[] EffectList = UtilityRoleResource.GetEffectResPath(646);
        if (EffectList != null)
        {
            res.AddRange(EffectList);
        }
        EffectList = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (EffectList != null)
        {
            res.AddRange(EffectList);
        }
        return res.ToArray();

    }

    public override CSkillBase Clone()
    {
        SkillFLDBF skill = new SkillFLDBF(this);
        return skill;
    }

    
	public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
	{
        // Resets the wave count and the effect ids after base.Init so a reused instance starts
        // clean.
        base.Init(sourceRole, targetRole, targetPos);
        count = 0;
        m_iNowEffectId = 0;
        m_iSFEffId = 0;
	}

    /// <summary>
    /// Fields follow the base data in a fixed order that Read must mirror exactly.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_iEffectId);
        cs.Write(m_fHitValue);
        cs.Write(m_iHitAni);

    }

    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_iEffectId = cs.ReadInt32();
        m_fHitValue = cs.ReadFloat();
        m_iHitAni = cs.ReadInt32();
    }

    /// <summary>
    /// Consumes four entries after the base entries, in the same order as Read.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_iEffectId = System.Convert.ToInt32(infoList[index++]);
        m_fHitValue = System.Convert.ToSingle(infoList[index++]);
        m_iHitAni = System.Convert.ToInt32(infoList[index++]);
    }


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
                //丢雷    
                modAni.PlayAnimation((ACTION_INDEX)m_iAnimation);
                m_sUpdateStatus++;

                break;
            //播放阶段
            case SKILL_STATUS_SHOOT_BEGIN:
                // Waits for the cast animation to finish before binding 646 and starting the wave
                // timer.
                if(!modAni.IsPlaying((ACTION_INDEX)m_iAnimation))
                {
                    m_iSFEffId = SingletonMono<EffectManager>.GetInstance().AddEffectBind(646, m_cSourceRole.GetTrans().gameObject);
                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus++ ;
                }
                
                break;
            //创建乱火
            case SKILL_STATUS_SHOOT_MIDDLE:
                // Example: if the phase starts at t=5, waves fire just after 6, 7, ..., 13, giving
                // 8 * 3 = 24 effects.
                if (GameTime.time - m_fCreateTime > 1f && count < 8)
                {
                    m_fCreateTime = GameTime.time;

                    for (int i = 0; i < 3; i++)
                    {
                        // Each position comes from GetRandomPosOnAngleRadius with the caster's
                        // position, radius argument 3, the caster and the bounds 90 and 270.
                        Vector3 pos = RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), 3, m_cSourceRole, 90, 270);

                        m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, pos, Quaternion.identity);
                        // Adds the component to the object ActorManager returns for the new effect
                        // id, passing the spawn time, 3, the caster, the damage, the hit animation
                        // and 285.
                        SkillAutoOpenCheck script = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).AddComponent<SkillAutoOpenCheck>();
                        script.Init(GameTime.time, 3, m_cSourceRole, m_fHitValue, m_iHitAni, 285);
                    }


                    count++;
                }
                // The eighth wave sets count to 8, so the phase advances in that same frame and
                // the timer restarts for the 2 s wait.
                if(count >= 8)
                {
                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus++;
                }
                break;
            //消失阶段
            case SKILL_STATUS_SHOOT_END:

                // After 2 s the caster effect is removed and the next update reaches END.
                if (GameTime.time - m_fCreateTime > 2)
                {
                    SingletonMono<EffectManager>.GetInstance().Delete(m_iSFEffId);
                    m_sUpdateStatus++;
                }  
                break;
            case SKILL_STATUS_END:
                return false;
        }

        return true;
    }

    /// <summary>
    /// Deletes the caster effect again in case the skill ends early; if it was never created,
    /// m_iSFEffId still holds the 0 set by Init.
    /// </summary>
    public override void Destory()
    {
        SingletonMono<EffectManager>.GetInstance().Delete(m_iSFEffId);
        base.Destory();
    }
}
