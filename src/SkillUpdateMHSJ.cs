/*
 * Spawns waves of one monster type in up to three rings around a fixed configured point. The
 * configuration is the point, radius, interval, monster id list and per-wave count list. Write
 * stores it and Read or TextRead load it back in one shared order, with each list preceded by its
 * count. Update stamps a start time, then in SHOOT_MIDDLE spawns one wave each time more than
 * m_fTime seconds pass, until m_iCount waves have run. Init resets the wave counter, so a cloned
 * skill starts from zero.
 */
using System;
using System.Collections.Generic;
using NS_RoleBaseFun;
using UnityEngine;
using UnityUtility;


public class SkillUpdateMHSJ : CSkillBase
{
    private const short SKILL_VALUE_COUNT = 1;

    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_END = 4;
    private const short SKILL_STATUS_END = 5;

    private Vector3 m_vecPos;                                           //召唤点位置
    private float m_fRadius;                                            //出小兵半径
    private float m_fTime;                                              //时间
    private int m_iMonsterCount;                                        //出怪的数量
    private List<int> m_lisMonsterId = new List<int>();                 //出怪的id
    private int m_iCount;                                               //次数最大值
    private List<int> m_lisA = new List<int>();                         //三个环每个出小怪数量
    /// <summary>
    /// Scratch position, reused for each spawn in a wave.
    /// </summary>
    private Vector3 pos;
    /// <summary>
    /// Number of waves already spawned. Init resets it, and Update compares it with m_iCount.
    /// </summary>
    private int m_iInt;
    public SkillUpdateMHSJ()
    {
        m_sTargetType = (short)UpdateTargetType.UPDATE_TARGET_ENEMY;
        m_sRangeType = (short)UpdateRangeType.RANGE_RADIUS_CIRCLE;
        m_sStopAnimateState = (int)RoleState.ROLE_STATE_ATTACK;
    }

    /// <summary>
    /// Rebuilds each list element by element so the copy does not share lists with the source. Each
    /// count must not be larger than the matching source list, or the indexing throws.
    /// </summary>
    public SkillUpdateMHSJ(SkillUpdateMHSJ sumhs)
        : base(sumhs)
    {
        m_vecPos = sumhs.m_vecPos;
        m_fRadius = sumhs.m_fRadius;
        m_fTime = sumhs.m_fTime;
        m_iMonsterCount = sumhs.m_iMonsterCount;
        m_lisMonsterId.Clear();
        for (int i = 0; i < m_iMonsterCount; i++)
        {
            m_lisMonsterId.Add(sumhs.m_lisMonsterId[i]);
        }
        m_iCount = sumhs.m_iCount;
        m_lisA.Clear();
        for (int i = 0; i < m_iCount; i++)
        {
            m_lisA.Add(sumhs.m_lisA[i]);
        }
    }
    /// <summary>
    /// Preloads only the first monster id's resources, matching Update, which spawns only
    /// m_lisMonsterId[0]. The list needs at least one entry here.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> resList = new List<KeyValuePair<string, Type>>();

        //技能资源
        if (base.GetRes() != null)
        {
            resList.AddRange(base.GetRes());
        }
        KeyValuePair<string, Type>[] monsterId = UtilityRoleResource.GetMonsterRes(m_lisMonsterId[0]);
        if (monsterId != null)
        {
            resList.AddRange(monsterId);
        }
        return resList.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateMHSJ skillMHSJ = new SkillUpdateMHSJ(this);
        return skillMHSJ;
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_iInt = 0;
    }

    /// <summary>
    /// Each list is written as its count followed by that many ints, the layout that Read and
    /// TextRead expect.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_vecPos);
        cs.Write(m_fRadius);
        cs.Write(m_fTime);
        cs.Write(m_iMonsterCount);
        for (int i = 0; i < m_iMonsterCount; i++)
        {
            cs.Write(m_lisMonsterId[i]);
        }
        cs.Write(m_iCount);
        for (int i = 0; i < m_iCount; i++)
        {
            cs.Write(m_lisA[i]);
        }


    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        m_vecPos = cs.ReadVector3();
        m_fRadius = cs.ReadFloat();
        m_fTime = cs.ReadFloat();
        m_iMonsterCount = cs.ReadInt32();
        m_lisMonsterId.Clear();
        for (int i = 0; i < m_iMonsterCount; i++)
        {
            m_lisMonsterId.Add(cs.ReadInt32());
        }
        m_iCount = cs.ReadInt32();
        m_lisA.Clear();
        for (int i = 0; i < m_iCount; i++)
        {
            m_lisA.Add(cs.ReadInt32());
        }
    }

    /// <summary>
    /// The text form uses the same order as the binary one, but the position is split into separate
    /// x, y and z entries.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        float m_vecPos_x = Convert.ToSingle(infoList[index++]);
        float m_vecPos_y = Convert.ToSingle(infoList[index++]);
        float m_vecPos_z = Convert.ToSingle(infoList[index++]);
        m_vecPos = new Vector3(m_vecPos_x, m_vecPos_y, m_vecPos_z);
        m_fRadius = Convert.ToSingle(infoList[index++]);
        m_fTime = Convert.ToSingle(infoList[index++]);
        m_iMonsterCount = Convert.ToInt32(infoList[index++]);
        m_lisMonsterId.Clear();
        for (int i = 0; i < m_iMonsterCount; i++)
        {
            m_lisMonsterId.Add(Convert.ToInt32(infoList[index++]));
        }
        m_iCount = Convert.ToInt32(infoList[index++]);
        m_lisA.Clear();
        for (int i = 0; i < m_iCount; i++)
        {
            m_lisA.Add(Convert.ToInt32(infoList[index++]));
        }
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
                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus++;
                    break;
                }
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    // A wave fires only when more than m_fTime seconds have passed since the last
                    // stamp and waves remain, and the stamp is then reset. For example, m_fTime 2
                    // and m_iCount 3 give waves about 2, 4 and 6 seconds after SHOOT_BEGIN, one in
                    // each Update that crosses the threshold.
                    if ((GameTime.time - m_fCreateTime) > m_fTime && m_iInt < m_iCount)
                    {
                        m_fCreateTime = GameTime.time;
                        // Only m_lisA[0] sets the monster count of every wave. With an empty list
                        // the wave still counts toward m_iCount but spawns nothing.
                        if (m_lisA.Count != 0)
                        {
                            for (int n = 0; n < m_lisA[0]; n++)
                            {
                                // Inner ring: up to 8 monsters at radius 5, 45 degrees apart, each
                                // turned -3*n degrees about Y.
                                if (n < 8)
                                {
                                    pos = RoleBaseFun.GetPosOnAngleRadius(m_vecPos, 5f, 45.0f * n);
                                    SDM_SpawnMonster.SD_SpawnMonster smd_Monster = SDM_SpawnMonster.CreateSpawnData(m_lisMonsterId[0], pos, Quaternion.Euler(0, -3f * n, 0), GameObjSpawn.SpawnType.MONSTER, ORG_TYPE.OT_MONSTER, m_cSourceRole.SpawnInfo.areaName, m_cSourceRole);
                                    GameData.Instance.ScrMan.Exec((int)SD_MODULE_TYPE.SDMT_SPAWN_MONSTER, smd_Monster);

                                }


                                // Middle ring: indices 8 to 19 at radius 9, 30 degrees apart,
                                // which gives 12 slots. For example, m_lisA[0] = 10 puts 8
                                // monsters on the inner ring and two here, at 0 and 30 degrees.
                                if (n < 20 && n >= 8)
                                {
                                    pos = RoleBaseFun.GetPosOnAngleRadius(m_vecPos, 9f, 30 * (n - 8));
                                    SDM_SpawnMonster.SD_SpawnMonster smd_Monster = SDM_SpawnMonster.CreateSpawnData(m_lisMonsterId[0], pos, Quaternion.Euler(0, -3f * n, 0), GameObjSpawn.SpawnType.MONSTER, ORG_TYPE.OT_MONSTER, m_cSourceRole.SpawnInfo.areaName, m_cSourceRole);
                                    GameData.Instance.ScrMan.Exec((int)SD_MODULE_TYPE.SDMT_SPAWN_MONSTER, smd_Monster);

                                }
                                else if (n >= 20)
                                {
                                    // Outer ring: indices from 20 upward at radius 13, 30 degrees
                                    // apart. After 12 outer monsters the angles wrap onto
                                    // positions already used, so n = 32 lands where n = 20 did.
                                    pos = RoleBaseFun.GetPosOnAngleRadius(m_vecPos, 13f, 30f * (n - 20));
                                    SDM_SpawnMonster.SD_SpawnMonster smd_Monster = SDM_SpawnMonster.CreateSpawnData(m_lisMonsterId[0], pos, Quaternion.Euler(0, -3f * n, 0), GameObjSpawn.SpawnType.MONSTER, ORG_TYPE.OT_MONSTER, m_cSourceRole.SpawnInfo.areaName, m_cSourceRole);
                                    GameData.Instance.ScrMan.Exec((int)SD_MODULE_TYPE.SDMT_SPAWN_MONSTER, smd_Monster);

                                }
                            }

                        }
                        m_iInt++;
                    }
                    // This check runs on every call, so an m_iCount of 0 leaves the state on the
                    // first pass without spawning.
                    if (m_iInt >= m_iCount)
                    {
                        m_sUpdateStatus++;
                    }
                    break;
                }
            case SKILL_STATUS_SHOOT_END:
                {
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


    public override void Destory()
    {
        base.Destory();
    }

}
