/*
 * This skill plays its configured animation and places an area effect at the caster, then deals
 * one CalculationValue hit 1.5 seconds later. In the next phase it binds a monster effect to a
 * named bone of each enemy that GetNearestEnmitys returns for the caster, and gives each one a
 * buff. The skill finishes once the animation stops. m_bIsBuff keeps the buff step to once per
 * cast, and Init resets it along with the list of bound effect ids. Config carries two effect ids,
 * a bone name, a buff id and a hit time after the shared value entries, and Write, Read and
 * TextRead must keep that order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using UnityUtility;

public class SkillUpdateKLLD : CSkillBase
{
    const short SKILL_VALUE_COUNT = 1;

    /// <summary>
    /// SHOOT_END is 4 here and holds the buff and animation wait; the values must stay consecutive
    /// because Update steps by ++.
    /// </summary>
    const short SKILL_STATUS_NONE = 0;
    const short SKILL_STATUS_BEGIN = 1;
    const short SKILL_STATUS_SHOOT_BEGIN = 2;
    const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    const short SKILL_STATUS_SHOOT_END = 4;
    const short SKILL_STATUS_SHOOT_END_END = 5;
    const short SKILL_STATUS_END = 6;

    int m_iAnimation;
    /// <summary>
    /// Area effect spawned at the caster in BEGIN; its id is not kept.
    /// </summary>
    int m_iEffectId;
    int m_iMonsterEffectId;
    /// <summary>
    /// Bone name passed to GetMeshObjByBone to find where the monster effect is attached on each
    /// enemy.
    /// </summary>
    string m_strMonsterEffectPart;
    int m_iBuffId;
    float m_fHitTime;

    float m_fHitStartTime;
    /// <summary>
    /// Set when buffs are handed out; SHOOT_END runs every frame until the animation ends, and this
    /// flag keeps the buffs to once per cast.
    /// </summary>
    bool m_bIsBuff;

    /// <summary>
    /// Ids of the monster effects bound in SHOOT_END, one per buffed enemy; each instance gets its
    /// own list from this initializer, and Init clears it for the next cast.
    /// </summary>
    List<int> m_lstNowEffectId = new List<int> ();

    #region 对象池

    public SkillUpdateKLLD()
    {
        m_sTargetType = 3;
        m_sRangeType = 3;

        m_sStopAnimateState = 4;
    }

    //拷贝构造函数  
    public SkillUpdateKLLD(SkillUpdateKLLD suld)
        : base(suld)
    {
        // Every configured field is copied so a clone matches the template; m_bIsBuff stays at its
        // default until Init sets it.
        m_iAnimation = suld.m_iAnimation;
        m_iEffectId = suld.m_iEffectId;
        m_iMonsterEffectId = suld.m_iMonsterEffectId;
        m_strMonsterEffectPart = suld.m_strMonsterEffectPart;
        m_iBuffId = suld.m_iBuffId;
        m_fHitTime = suld.m_fHitTime;
    }

    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> lstRes = new List<KeyValuePair<string, System.Type>>();

        if (base.GetRes() != null)
        {
            lstRes.AddRange(base.GetRes());
        }

        KeyValuePair<string, System.Type>[] arrrytRes = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (arrrytRes != null)
        {
            lstRes.AddRange(arrrytRes);
        }

        // Both the area effect and the per-monster effect are preloaded, since Update spawns both.
        arrrytRes = UtilityRoleResource.GetEffectResPath (m_iMonsterEffectId);
        if (arrrytRes != null)
        {
            lstRes.AddRange (arrrytRes);
        }
        return lstRes.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateKLLD rSkill = new SkillUpdateKLLD(this);

        return rSkill;
    }

    #endregion

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);

        // Without these resets a reused instance would skip the buff step and keep ids from the
        // previous cast.
        m_lstNowEffectId.Clear();

        m_bIsBuff = false;
    }

    #region 读取配置
    /// <summary>
    /// 写入配置信息
    /// </summary>
    public override void Write(CSerializer cs)
    {
		base.Write (cs);
        // Field order here is the contract with Read and TextRead: value entries, animation, two
        // effect ids, bone name, buff id, hit time.
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            cs.Write(m_lstValueScope[i]);
            string strSkillInfo = UnityUtility.UtilityFunction.AnalyticalIntValue(m_lstValue[i]);
            cs.Write(strSkillInfo);
        }

        cs.Write(m_iAnimation);
        cs.Write(m_iEffectId);
        cs.Write(m_iMonsterEffectId);
        cs.Write (m_strMonsterEffectPart);
        cs.Write(m_iBuffId);
        cs.Write(m_fHitTime);
    }

    /// <summary>
    /// 读取配置信息
    /// </summary>
    public override void Read(CSerializer cs)
    {
		base.Read (cs);

        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            m_lstValueScope.Add(cs.ReadFloat());
            string strSkillInfo = cs.ReadStr();
            List<List<int>> skillInfo = UnityUtility.UtilityFunction.AnalyticalStringValue(strSkillInfo);
            // Only a non-empty parse is added, so m_lstValue can end up shorter than
            // m_lstValueScope.
            if (skillInfo.Count > 0)
            {
                m_lstValue.Add(skillInfo);
            }
        }

        m_iAnimation = cs.ReadInt32();
        m_iEffectId = cs.ReadInt32();
        m_iMonsterEffectId = cs.ReadInt32();
        // The bone name is a raw string in both formats, read between the monster effect id and
        // the buff id.
        m_strMonsterEffectPart = cs.ReadStr();
        m_iBuffId = cs.ReadInt32();
        m_fHitTime = cs.ReadFloat();
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
		// After the base fields, this consumes eight entries (scope, value string, animation, two
		// effect ids, bone name, buff id, hit time) and leaves the shared index past them.
		base.TextRead (infoList, ref index);

        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            m_lstValueScope.Add(Convert.ToSingle(infoList[index++]));
            string strSkillInfo = infoList[index++];
            List<List<int>> skillInfo = UnityUtility.UtilityFunction.AnalyticalStringValue(strSkillInfo);
            if (skillInfo.Count > 0)
            {
                m_lstValue.Add(skillInfo);
            }
        }

        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_iEffectId = Convert.ToInt32(infoList[index++]);
        m_iMonsterEffectId = Convert.ToInt32(infoList[index++]);
        m_strMonsterEffectPart = infoList[index++];
        m_iBuffId = Convert.ToInt32(infoList[index++]);
        m_fHitTime = Convert.ToSingle(infoList[index++]);
    }

    #endregion

    #region 逻辑相关
    public override void Destory()
    {
        base.Destory();
    }

    public override bool Update()
    {
        if (!base.Update())
            return false;

        // Fetched every frame; BEGIN starts the animation and SHOOT_END polls whether it is still
        // playing.
        ModAnimation animate = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);

        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {

                    animate.PlayAnimation((ACTION_INDEX)m_iAnimation);

                    // The area effect takes the caster's position and facing at cast start and is
                    // not tracked afterwards.
                    EffectManager.GetInstance().AddEffectFixure(m_iEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    // Both timers start together; SHOOT_MIDDLE waits on m_fHitStartTime and
                    // SHOOT_END on m_fCreateTime.
                    m_fCreateTime = GameTime.time;
                    m_fHitStartTime = GameTime.time;
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                {

                    // A single hit: the phase advances right after CalculationValue, so with
                    // SHOOT_BEGIN at t=10 it fires once, on the first frame at or after t=11.5.
                    if (GameTime.time - m_fHitStartTime >= 1.5f)
                    {
                        m_fHitStartTime = GameTime.time;
                        CalculationValue(0, m_cSourceRole, m_cTargetRole, m_vecTargetPos);
                        m_sUpdateStatus++;
                    }
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                {
                    // The enemy list is fetched every frame in this phase but is used only on the
                    // frame that hands out buffs.
                    List<Role> cMonsters = SceneManager.RoleMan.GetNearestEnmitys(m_cSourceRole);

                    // m_fCreateTime was set together with m_fHitStartTime, and SHOOT_MIDDLE
                    // already waited 1.5 seconds, so this passes on the first SHOOT_END frame as
                    // long as GameTime.time has not moved backwards.
                    if (GameTime.time - m_fCreateTime >= 1.5 && !m_bIsBuff)
                    {
                        m_bIsBuff = true;
                        foreach (Role role in cMonsters)
                        {
                            // The effect is attached to the mesh object of the configured bone, so
                            // it moves with that part of the monster.
                            GameObject skillBindEffect = GetMeshObjByBone(role, m_strMonsterEffectPart).gameObject;

                            m_lstNowEffectId.Add(EffectManager.GetInstance().AddEffectBind(m_iMonsterEffectId, skillBindEffect));

                            //角色状态切换
                            ModBuffProperty cModBuff = (ModBuffProperty)role.GetModule(MODULE_TYPE.MT_BUFF);
                            // Roles without a buff module still get the bound effect but no buff.
                            if (cModBuff != null)
                            {
                                cModBuff.AddBuff(m_iBuffId);
                            }
                        }
                    }

                    // The skill stays in this phase until the configured animation has stopped, so
                    // a long animation extends the skill past the buff step.
                    if (!animate.IsPlaying((ACTION_INDEX)m_iAnimation))
                    {
                        m_sUpdateStatus++;
                    }
                }
                break;
            // One empty frame before END returns false.
            case SKILL_STATUS_SHOOT_END_END:
                {
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_END:
                {
                    return false;
                }
        }
        return true;
    }

    #endregion
}
