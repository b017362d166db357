/*
 * Runs a friendly-targeted skill in which the casting role shows an effect, can summon one monster
 * and grant one buff, and then removes itself from the scene. Its three settings are the effect
 * id, the monster id and the buff id. Read and TextRead load them in the same order that Write
 * emits them, and Clone copies them through the copy constructor. Update walks a short state
 * machine: it places the effect, spawns and buffs, deletes the caster and then returns false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;



public class SkillUpdateMHQ : CSkillBase
{
    /// <summary>
    /// Update states. Each Update call handles the current state and moves ahead at most one step,
    /// so a full cast needs one call per state.
    /// </summary>
    private const short SKILL_STATUS_NONE         = 0;
    private const short SKILL_STATUS_BEGIN        = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN  = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_END    = 4;
    private const short SKILL_STATUS_END          = 5;

    private int m_iEffectId;                //特效
    private int m_iMonsterID;               //召唤怪物ID
    private int m_iBuffId;                  //获得buffid
    private Vector3 m_vecPos;


    public SkillUpdateMHQ()
    {
        m_sTargetType = (short)UpdateTargetType.UPDATE_TARGET_FRIEND;
        m_sRangeType = (short)UpdateRangeType.RANGE_CIRCLE_SECTOR;
        m_sStopAnimateState = (int)RoleState.ROLE_STATE_ATTACK;
    }

    /// <summary>
    /// Copies the three configured ids on top of the base copy, which gives Clone a separate skill
    /// instance.
    /// </summary>
    public SkillUpdateMHQ(SkillUpdateMHQ sumhq)
        : base(sumhq)
    {

        m_iEffectId = sumhq.m_iEffectId;
        m_iMonsterID = sumhq.m_iMonsterID;
        m_iBuffId = sumhq.m_iBuffId;


    }
    /// <summary>
    /// Gathers preload resources: the base skill resources first, then the effect's, then the
    /// monster's. Any lookup that returns null is left out.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> resList = new List<KeyValuePair<string, Type>>();

        //技能资源
        if (base.GetRes() != null)
        {
            resList.AddRange(base.GetRes());
        }

        //特效资源
        KeyValuePair<string, Type>[] effectRes = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (effectRes != null)
        {
            resList.AddRange(effectRes);
        }
        //怪数据
        KeyValuePair<string, Type>[] monsterRes = UtilityRoleResource.GetMonsterRes(m_iMonsterID);
        if (monsterRes != null)
        {
            resList.AddRange(monsterRes);
        }

        return resList.ToArray();

    }

    public override CSkillBase Clone()
    {
        SkillUpdateMHQ skillMHQ = new SkillUpdateMHQ(this);

        return skillMHQ;
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
    }

    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iEffectId);
        cs.Write(m_iMonsterID);
        cs.Write(m_iBuffId);

    }

    /// <summary>
    /// The field order must match Write exactly, because each value is read by position from the
    /// stream.
    /// </summary>
    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        m_iEffectId = cs.ReadInt32();
        m_iMonsterID = cs.ReadInt32();
        m_iBuffId = cs.ReadInt32();

    }

    /// <summary>
    /// Takes three entries in a row after the base fields and leaves index on the next unread
    /// entry. A non-numeric entry makes Convert.ToInt32 throw.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iEffectId = Convert.ToInt32(infoList[index++]);
        m_iMonsterID = Convert.ToInt32(infoList[index++]);
        m_iBuffId = Convert.ToInt32(infoList[index++]);
    }

    /// <summary>
    /// Stops the caster's collider module before the base cleanup. The as-cast leaves mcp null when
    /// the module is missing or is of another type.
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
        if (!base.Update())
            return false;

        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {
                    m_sUpdateStatus++;
                    break;
                }
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    // Places the effect at the x and z of the caster's MobMesh/GameObject child,
                    // at a fixed height of 0.8, turned to the caster's rotation.
                    Vector3 vect = m_cSourceRole.GetTrans().FindChild("MobMesh/GameObject").position;
                    SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, new Vector3(vect.x, 0.8f, vect.z), m_cSourceRole.GetTrans().rotation);
                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus++;
                    break;
                }
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    // An id of 0 means no monster. The spawn request uses the caster's position,
                    // rotation and spawn area, and passes the caster as its last argument.
                    if (m_iMonsterID != 0)
                    {
                        SDM_SpawnMonster.SD_SpawnMonster smd_Monster = SDM_SpawnMonster.CreateSpawnData(m_iMonsterID, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation, GameObjSpawn.SpawnType.MONSTER, ORG_TYPE.OT_MONSTER, m_cSourceRole.SpawnInfo.areaName, m_cSourceRole);
                        GameData.Instance.ScrMan.Exec((int)SD_MODULE_TYPE.SDMT_SPAWN_MONSTER, smd_Monster);

                    }

                    // An id of 0 also skips the buff. The buff goes to the role returned by
                    // GetRole(1), not to the caster.
                    if (m_iBuffId != 0)
                    {
                        Role role = SceneManager.RoleMan.GetRole(1);
                        ModBuffProperty buff = (ModBuffProperty)role.GetModule(MODULE_TYPE.MT_BUFF);
                        if (buff != null)
                        {
                            buff.AddBuff(m_iBuffId);
                        }

                    }

                    m_sUpdateStatus++;

                    break;
                }
            case SKILL_STATUS_SHOOT_END:
                {
                    // The casting role is deleted from the role manager only after the summon and
                    // buff have been issued.
                    SceneManager.RoleMan.DelRole(m_cSourceRole);
                    m_sUpdateStatus++;
                    break;
                }
            case SKILL_STATUS_END:
                {
                    return false;
                }
        }
        return true;
    }
}
