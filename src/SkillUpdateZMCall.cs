/*
 * Summons a set number of monsters around a fixed point as a phased skill driven by Update. The
 * first phase caps the count by how many party members are already nearby, or skips spawning when
 * there are too many. Later phases place spawn points evenly on a circle and spawn one monster
 * near each point. Spawn points are kept per cast in m_lstPos, which Init clears.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using UnityUtility;
using NS_RoleBaseFun;

/// <summary>
/// 召唤僵尸
/// </summary>
public class SkillUpdateZMCall : CSkillBase
{
    private const short SKILL_VALUE_COUNT = 1;

    /// <summary>
    /// The begin phase may jump ahead by 3, from BEGIN to SHOOT_END, so the spacing of these values
    /// matters.
    /// </summary>
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_END = 4;
    private const short SKILL_STATUS_END = 5;

    private int m_iMonsterId;
    /// <summary>
    /// Centre of the spawn circle; m_fRadius below is its radius.
    /// </summary>
    private Vector3 m_vecPos;
    private float m_fRadius;
    /// <summary>
    /// 召唤怪物数量
    /// </summary>
    private int m_iCount;

    /// <summary>
    /// One point per monster for the current cast; it is filled in the shoot-begin phase and read
    /// by index in the middle phase.
    /// </summary>
    List<Vector3> m_lstPos = new List<Vector3>();

    private bool m_IsBreak = false;
    
    public SkillUpdateZMCall ()
    {
        m_sTargetType = (short)SKILL_TARGET_TYPE.ST_POINT;
        m_sRangeType = (short)SKILL_RANGE_TYPE.SRT_WORLD;
        m_sStopAnimateState = (short)ACTION_INDEX.AC_STAND;
    }

    /// <summary>
    /// Copies configuration only; m_lstPos starts empty in the new instance.
    /// </summary>
    public SkillUpdateZMCall (SkillUpdateZMCall suc)
        :base(suc)
    {
        m_iMonsterId = suc.m_iMonsterId;
        m_vecPos = suc.m_vecPos;
        m_fRadius = suc.m_fRadius;
        m_iCount = suc.m_iCount;
    }

    public override KeyValuePair<string, Type>[] GetRes ()
    {
        List<KeyValuePair<string, Type>> res = new List<KeyValuePair<string, Type>>();

        if (base.GetRes() != null)
        {
            res.AddRange(base.GetRes());
        }

        KeyValuePair<string, Type>[] monsterRes = UtilityRoleResource.GetMonsterRes(m_iMonsterId);
        if (monsterRes != null)
        {
            res.AddRange(monsterRes);
        }

        return res.ToArray();
    }

    public override CSkillBase Clone ()
    {
        CSkillBase clone = new SkillUpdateZMCall(this);
        return clone;
    }

    /// <summary>
    /// Clears the previous cast's points before the base init runs.
    /// </summary>
    public override void Init (Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        m_lstPos.Clear();
        base.Init(sourceRole, targetRole, targetPos);
    }

    /// <summary>
    /// Field order must match Read and TextRead.
    /// </summary>
    public override void Write (CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iMonsterId);
        cs.Write(m_vecPos);
        cs.Write(m_fRadius);
        cs.Write(m_iCount);
    }

    public override void Read (CSerializer cs)
    {
        base.Read(cs);
        m_iMonsterId = cs.ReadInt32();
        m_vecPos = cs.ReadVector3();
        m_fRadius = cs.ReadFloat();
        m_iCount = cs.ReadInt32();
    }

    /// <summary>
    /// Reads six tokens after the base ones: monster id, x, y, z, radius, count.
    /// </summary>
    public override void TextRead (List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iMonsterId = Convert.ToInt32(infoList[index++]);
        float x = Convert.ToSingle(infoList[index++]);
        float y = Convert.ToSingle(infoList[index++]);
        float z = Convert.ToSingle(infoList[index++]);
        m_vecPos = new Vector3(x, y, z);
        m_fRadius = Convert.ToSingle(infoList[index++]);
        m_iCount = Convert.ToInt32(infoList[index++]);
    }

    public override bool Update ()
    {
        if (!base.Update())
        {
            return false;
        }

        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {
                    // Counts the caster's party within 50 units to cap the total at 27.
                    List<Role> TeamRoleList = SceneManager.RoleMan.GetNearestParty(m_cSourceRole, m_cSourceRole.GetPos(), 50f);

                    if (TeamRoleList.Count < 27)
                    {
                        // For example, with 20 nearby and a count of 10, the count becomes 7; note
                        // this changes m_iCount on the instance itself.
                        if (m_iCount > 27 - TeamRoleList.Count)
                        {
                            m_iCount = 27 - TeamRoleList.Count;
                        }
                        m_sUpdateStatus++;
                    }
                    else
                    {
                        // Too many nearby, so the skill goes straight to SHOOT_END and spawns
                        // nothing.
                        m_sUpdateStatus += 3;
                    }
                }
                break;

            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    // Integer division spaces the angles: a count of 4 gives 0, 90, 180 and 270,
                    // and a count of 7 gives steps of 51.
                    for (int i = 0;i < m_iCount;i++)
                       m_lstPos.Add(RoleBaseFun.GetPosOnAngleRadius(m_vecPos, m_fRadius, 360 / m_iCount * i));
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    for (int i = 0; i < m_iCount ; i++)
                    {
                        // Each monster is spawned at a random spot within 5 units of its point,
                        // with the caster's rotation and area name, and the caster is passed as
                        // the spawner.
                        Vector3 vecBirthPoint = RoleBaseFun.GetRandomPosInRadius(m_lstPos[i],5f);
                        SDM_SpawnMonster.SD_SpawnMonster spawnData = SDM_SpawnMonster.CreateSpawnData(m_iMonsterId, vecBirthPoint, m_cSourceRole.GetTrans().rotation, GameObjSpawn.SpawnType.MONSTER, ORG_TYPE.OT_MONSTER, m_cSourceRole.SpawnInfo.areaName, m_cSourceRole);

                        GameData.Instance.ScrMan.Exec((int)SD_MODULE_TYPE.SDMT_SPAWN_MONSTER, spawnData);
                    }
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_END:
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

    public override void Destory ()
    {
        base.Destory();
    }


}
