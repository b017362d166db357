/*
 * Summons a set of clone monsters around the caster. It first picks the spawn points one per call,
 * then plays an animation. After a configured delay it removes earlier clones, spawns new ones
 * with an appear effect, and copies the caster's attributes onto them. Table fields are read by
 * Read or TextRead and written by Write in one shared order, and Clone gives each cast its own
 * copy. Init clears the picked points and the one-shot flag, and Update walks m_sUpdateStatus from
 * begin to end, returning false when finished.
 */
using UnityEngine;
using UnityUtility;
using NS_RoleBaseFun;
using System;
using System.Collections.Generic;

/// <summary>
/// 岑熙-空中拉坦比
/// </summary>
public class SkillUpdateHLCall : CSkillBase
{
    //配置表中的参数
    private int m_iAnimation;
    private int m_iEffectId;
    private float m_fBreakTime;                     //技能打断时间
    private int m_iMonsterId;
    private int m_iMonsterAppearEff;
    private float m_fRadius;                        //召唤范围的半径
    private int m_iCount;                           //召唤点的个数

    /// <summary>
    /// Spawn points chosen during the begin state, one per clone. The list fills to exactly
    /// m_iCount entries, which the spawn loop then indexes.
    /// </summary>
    private List<Vector3> m_lisPos = new List<Vector3>();
    /// <summary>
    /// Set once the clones have been spawned, so the spawn block runs at most once per cast.
    /// </summary>
    private bool m_IsBreak;

    const short SKILL_VALUE_COUNT = 1;        // 技能使用个各种数值的数量
    const short SKILL_STATUS_NONE = 0;        // 技能使用过程当中的不同状态 -- 无
    const short SKILL_STATUS_BEGIN = 1;        // 技能使用过程当中的不同状态 -- 开始
    const short SKILL_STATUS_SHOOT_BEGIN = 2;        // 技能使用过程当中的不同状态 -- 开始
    const short SKILL_STATUS_SHOOT_MIDDLE = 3;        // 技能使用过程当中的不同状态 -- 中
    const short SKILL_STATUS_SHOOT_END = 4;        // 技能使用过程当中的不同状态 -- 结束
    const short SKILL_STATUS_END = 5;


    public SkillUpdateHLCall()
    {
        m_sTargetType = 4;
        m_sRangeType = 4;
        m_sStopAnimateState = 4;
    }
    /// <summary>
    /// Copies only the table configuration; the point list and flag are reset in Init.
    /// </summary>
    public SkillUpdateHLCall(SkillUpdateHLCall suc) : base(suc)
    {
        this.m_iAnimation = suc.m_iAnimation;
        this.m_iEffectId = suc.m_iEffectId;
        this.m_fBreakTime = suc.m_fBreakTime;
        this.m_iMonsterId = suc.m_iMonsterId;
        this.m_iMonsterAppearEff = suc.m_iMonsterAppearEff;
        this.m_fRadius = suc.m_fRadius;
        this.m_iCount = suc.m_iCount;
    }

    #region 读表数据
    /// <summary>
    /// Preloads the base skill's resources plus the appear effect and the clone monster's assets,
    /// skipping any null lookup.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> lstTemp = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            lstTemp.AddRange(base.GetRes());
        }
        KeyValuePair<string, Type>[] ePath = UtilityRoleResource.GetEffectResPath(m_iMonsterAppearEff);
        if (ePath != null)
        {
            lstTemp.AddRange(ePath);
        }
        KeyValuePair<string, Type>[] mPath = UtilityRoleResource.GetMonsterRes(m_iMonsterId);
        if (mPath != null)
        {
            lstTemp.AddRange(mPath);
        }
        return lstTemp.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateHLCall pSkillBase = new SkillUpdateHLCall(this);
        return pSkillBase;
    }

    /// <summary>
    /// Per-cast state is cleared before base.Init runs.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        m_IsBreak = false;
        m_lisPos.Clear();
        base.Init(sourceRole, targetRole, targetPos);
    }

    /// <summary>
    /// Must stay in the same field order as Read and TextRead, which read by position.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_iEffectId);
        cs.Write(m_fBreakTime);
        cs.Write(m_iMonsterId);
        cs.Write(m_iMonsterAppearEff);
        cs.Write(m_fRadius);
        cs.Write(m_iCount);
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_iEffectId = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_iMonsterId = cs.ReadInt32();
        m_iMonsterAppearEff = cs.ReadInt32();
        m_fRadius = cs.ReadFloat();
        m_iCount = cs.ReadInt32();
    }

    /// <summary>
    /// Reads seven fields after the base ones and leaves index just past them.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_iEffectId = Convert.ToInt32(infoList[index++]);
        m_fBreakTime = Convert.ToSingle(infoList[index++]);
        m_iMonsterId = Convert.ToInt32(infoList[index++]);
        m_iMonsterAppearEff = Convert.ToInt32(infoList[index++]);
        m_fRadius = Convert.ToSingle(infoList[index++]);
        m_iCount = Convert.ToInt32(infoList[index++]);
    }
    #endregion

    #region 技能状态
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        //获得人物的动作组件接口
        ModAnimation pAnimation = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);

        float fTime = GameTime.time;
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {

                    // Adds one random point per Update call, at radius m_fRadius within -45 to 45
                    // degrees. With m_iCount 3, it takes three calls to collect the points and a
                    // fourth to advance. A count of zero or less advances at once and spawns no
                    // clones.
                    if (m_lisPos.Count < m_iCount)
                    {
                        m_lisPos.Add(RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), m_fRadius, m_cSourceRole, -45f, 45f));
                    }
                    else
                    {
                        m_sUpdateStatus++;
                    }
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    //播放人物动画
                    pAnimation.PlayAnimation((ACTION_INDEX)m_iAnimation);
                    // Start time of the animation, from which the spawn delay is measured.
                    m_fCreateTime = fTime;
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                {

                    // Waits until more than m_fBreakTime seconds have passed since the animation
                    // started.
                    if (fTime - m_fCreateTime > m_fBreakTime && !m_IsBreak)
                    {
                        m_IsBreak = true;
                        // Any party role within range 100 whose mesh index equals the clone
                        // monster id is removed first, so clones from an earlier cast are replaced
                        // instead of piling up.
                        List<Role> roles = SceneManager.RoleMan.GetNearestParty(m_cSourceRole, m_cSourceRole.GetPos(), 100);
                        foreach (Role temp in roles)
                        {
                            if (temp.GetMeshIdx() == m_iMonsterId)
                            {
                                //将影分身召回
                                SceneManager.RoleMan.DelRole(temp);
                            }
                        }
                        //每次都增加影分身
                        for (int i = 0; i < m_iCount; i++)
                        {
                            // Each clone spawns at its picked x and z, three units above the
                            // caster's height (1 plus 2 up), with the caster's rotation, on the
                            // player side and in the caster's spawn area.
                            SDM_SpawnMonster.SD_SpawnMonster sp = SDM_SpawnMonster.CreateSpawnData(m_iMonsterId, new Vector3(m_lisPos[i].x, m_cSourceRole.GetPos().y + 1, m_lisPos[i].z) + Vector3.up * 2, m_cSourceRole.GetTrans().rotation, GameObjSpawn.SpawnType.MONSTER, ORG_TYPE.OT_PLAYER, m_cSourceRole.SpawnInfo.areaName, m_cSourceRole);
                            GameData.Instance.ScrMan.Exec((int)SD_MODULE_TYPE.SDMT_SPAWN_MONSTER, sp);

                            //创建特效
                            SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iMonsterAppearEff, m_lisPos[i], Quaternion.identity);
                        }
                        //将生成的怪物继承静态属性
                        List<Role> castRole = SceneManager.RoleMan.GetNearestParty(m_cSourceRole, m_cSourceRole.GetPos(), 100);
                        foreach (Role temp in castRole)
                        {
                            if (temp.GetMeshIdx() == m_iMonsterId)
                            {
                                //拷贝本体的静态属性给分身
                                ModAttribute attr = m_cSourceRole.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
                                ModAttribute otherAttr = temp.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
                                if (attr != null && otherAttr != null)
                                {
                                    // The clone takes the caster's health, mana, attack, defence,
                                    // critical and element values (at full health and mana); its own
                                    // speeds and AI ranges stay.
                                    for (ATTRIBUTE_TYPE type = ATTRIBUTE_TYPE.ATT_HP; type <= ATTRIBUTE_TYPE.ATT_EARTH_ELEMENT; type++)
                                    {
                                        otherAttr.SetAttributeNum(type, attr.GetAttributeValue(type), true);
                                    }
                                }
                            }
                        }

                        // Advances right after spawning; the next state waits for the animation to
                        // finish before ending.
                        m_sUpdateStatus++;
                    }
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                {
                    // The skill stays in this state until the cast animation stops playing.
                    if (pAnimation.IsPlaying((ACTION_INDEX)m_iAnimation) == false)
                    {
                        m_sUpdateStatus++;
                    }
                }
                break;
            case SKILL_STATUS_END:
                {
                    return false;
                }
        }
        return true;
    }

    public override void Destory()
    {
        base.Destory();
    }
    #endregion
}
