/*
 * Casts a skill that summons monsters in timed waves around a fixed point. Update steps a state
 * machine one state per frame once base.Update allows it, and the summoning state can span many
 * frames. Wave number m_iInt summons m_lisA..m_lisD[m_iInt] copies of monster ids 0..3. All copies
 * in a wave share one random point within m_fRadius of m_vecPos and use a yaw of Euler degrees.
 * Waves are m_fTime seconds apart, and the state moves on after m_iCount waves. Configuration
 * comes from Read, TextRead or the copy constructor. Init must run before Update so that m_iInt
 * starts at zero.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityUtility;

/// <summary>
/// 升级灵气技能
/// </summary>
public class SkillUpdateXZL : CSkillBase
{
    //技能参数个数
    private const short SKILL_VALUE_COUNT = 1;
    //状态
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_END = 4;
    private const short SKILL_STATUS_END = 5;
 
    //生成的位置
    private Vector3 m_vecPos = new Vector3();
    //生成的范围
    private float m_fRadius = 0.0f;
    //方向
    private float Euler = 0.0f;
    //生成岩石的时间间隔
    private float m_fTime = 0.0f;
    //怪物数量
    private int m_iMonsterCount = 0;
    /// <summary>
    /// Monster type ids. Update and GetRes use at most indexes 0 to 3, one for each of the four
    /// per-wave count lists.
    /// </summary>
    List<Int32> m_lisMonsterId = new List<Int32>();
    //每个怪物的生成数量
    private int m_iCount = 0;
    /// <summary>
    /// m_lisA through m_lisD hold one entry per wave. Entry i in each list is how many of monster
    /// id 0, 1, 2 or 3 wave i summons, and zero skips that type.
    /// </summary>
    List<Int32> m_lisA = new List<Int32>();
    List<Int32> m_lisB = new List<Int32>();
    List<Int32> m_lisC = new List<Int32>();
    List<Int32> m_lisD = new List<Int32>();
    /// <summary>
    /// Index of the next wave to summon. It is reset by Init and compared against m_iCount in
    /// Update.
    /// </summary>
    private int m_iInt = 0;

    public SkillUpdateXZL()
    {
        m_sTargetType = 4;
        m_sRangeType = 4;
        // The stop-animation state is the step that follows the last wave.
        m_sStopAnimateState = SKILL_STATUS_SHOOT_END;
    }
    //拷贝构造函数
    public SkillUpdateXZL(SkillUpdateXZL suxzl)
        : base(suxzl)
    {
        
        //编辑器参数
        m_vecPos = suxzl.m_vecPos;
        m_fRadius = suxzl.m_fRadius;
        Euler = suxzl.Euler;
        m_fTime = suxzl.m_fTime;
        //怪物数量
        m_iMonsterCount = suxzl.m_iMonsterCount;
        m_lisMonsterId.Clear();//为什么这里要clear，因为这些是列表每调用一次需要重新赋值否则会错乱
        // Copies exactly m_iMonsterCount ids from the source, so the source list must be at least
        // that long.
        for (int i = 0; i < m_iMonsterCount; ++i)
        {
            m_lisMonsterId.Add(suxzl.m_lisMonsterId[i]);
        }
        //每个怪物的生成数量
        m_iCount = suxzl.m_iCount;
        m_lisA.Clear();
        m_lisB.Clear();
        m_lisC.Clear();
        m_lisD.Clear();
        // The four count lists are copied in step, index by index, up to m_iCount, so each source
        // list needs at least m_iCount entries.
        for (int i = 0; i < m_iCount; ++i)
        {
            m_lisA.Add(suxzl.m_lisA[i]);
            m_lisB.Add(suxzl.m_lisB[i]);
            m_lisC.Add(suxzl.m_lisC[i]);
            m_lisD.Add(suxzl.m_lisD[i]);
        }
    }

    //获得资源
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> lisTemp = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            lisTemp.AddRange(base.GetRes());
        }
        // Indexes 0 to 3 are read only when the id list holds them, so fewer than four ids is
        // allowed here.
        if (m_lisMonsterId.Count > 0 && UtilityRoleResource.GetMonsterRes(m_lisMonsterId[0]) != null)
        {
            // Only resources for the first four ids are gathered, matching the four count lists
            // that Update uses.
            lisTemp.AddRange(UtilityRoleResource.GetMonsterRes(m_lisMonsterId[0]));
        }

        if (m_lisMonsterId.Count > 1 && UtilityRoleResource.GetMonsterRes(m_lisMonsterId[1]) != null)
        {
            lisTemp.AddRange(UtilityRoleResource.GetMonsterRes(m_lisMonsterId[1]));
        }

        if (m_lisMonsterId.Count > 2 && UtilityRoleResource.GetMonsterRes(m_lisMonsterId[2]) != null)
        {
            lisTemp.AddRange(UtilityRoleResource.GetMonsterRes(m_lisMonsterId[2]));
        }
        if (m_lisMonsterId.Count > 3 && UtilityRoleResource.GetMonsterRes(m_lisMonsterId[3]) != null)
        {
            lisTemp.AddRange(UtilityRoleResource.GetMonsterRes(m_lisMonsterId[3]));
        }

        // Base resources come first in the returned array, followed by those of monsters 0 to 3
        // that have resources.
        return lisTemp.ToArray();
    }

    //Clone
    public override CSkillBase Clone()
    {
        SkillUpdateXZL cSkill = new SkillUpdateXZL(this);
        return cSkill;
    }

    //技能的初始化
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        // Clearing the wave index lets a reused or cloned instance start again from the first
        // wave.
        m_iInt = 0;
    }

    //序列化
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        //生成的位置
        cs.Write(this.m_vecPos);
        //生成的范围
        cs.Write(this.m_fRadius);
        //方向
        cs.Write(this.Euler);
        //生成岩石的时间间隔
        cs.Write(this.m_fTime);
        //怪物数量
        cs.Write(this.m_iMonsterCount);
        // Ids are written after their count so that Read can size its loop; the order here must
        // match Read and TextRead.
        for (int i = 0; i < m_iMonsterCount; ++i)
        {
            cs.Write(this.m_lisMonsterId[i]);
        }
        //每个怪物的生成数量
        cs.Write(this.m_iCount);
        // Each wave is written as four consecutive ints in A, B, C, D order.
        for (int i = 0; i < m_iCount; ++i)
        {
            cs.Write(this.m_lisA[i]);
            cs.Write(this.m_lisB[i]);
            cs.Write(this.m_lisC[i]);
            cs.Write(this.m_lisD[i]);
        }

    }

    //反序列化
    public override void Read(CSerializer cs)
    {
        // Fields are read in the same order Write produced them: position, radius, yaw, interval,
        // the id count with its ids, then the wave count with four ints per wave.
        base.Read(cs);
        //生成的位置
        m_vecPos = cs.ReadVector3();
        //生成的范围
        m_fRadius = cs.ReadFloat();
        //方向
        Euler = cs.ReadFloat();
        //生成岩石的时间间隔
        m_fTime = cs.ReadFloat();
        //怪物数量
        m_iMonsterCount = cs.ReadInt32();
        m_lisMonsterId.Clear();
        for (int i = 0; i < m_iMonsterCount; ++i)
        {
            m_lisMonsterId.Add(cs.ReadInt32());
        }
        //每个怪物的生成数量
        m_iCount = cs.ReadInt32();
        m_lisA.Clear();
        m_lisB.Clear();
        m_lisC.Clear();
        m_lisD.Clear();
        for (int i = 0; i < m_iCount; ++i)
        {
            m_lisA.Add(cs.ReadInt32());
            m_lisB.Add(cs.ReadInt32());
            m_lisC.Add(cs.ReadInt32());
            m_lisD.Add(cs.ReadInt32());
        }
    }
    public override void TextRead(List<String> infoList, ref int index)
    {
        // The text layout follows the binary order. For example, 4 ids and 2 waves consume 3 + 1 +
        // 1 + 1 + 1 + 4 + 1 + 2*4 = 20 strings after the base fields.
        base.TextRead(infoList, ref index);
        //生成的位置
        float posX = Convert.ToSingle(infoList[index++]);
        float posY = Convert.ToSingle(infoList[index++]);
        float posZ = Convert.ToSingle(infoList[index++]);
        m_vecPos = new UnityEngine.Vector3(posX, posY, posZ);

        //生成的范围
        m_fRadius = Convert.ToSingle(infoList[index++]);
        //方向
        Euler = Convert.ToSingle(infoList[index++]);
        //生成岩石的时间间隔
        m_fTime = Convert.ToSingle(infoList[index++]);
        //怪物数量
        m_iMonsterCount = Convert.ToInt32(infoList[index++]);
        m_lisMonsterId.Clear();
        for (int i = 0; i < m_iMonsterCount; ++i)
        {
            m_lisMonsterId.Add(Convert.ToInt32(infoList[index++]));
        }
        //每个怪物的生成数量
        m_iCount = Convert.ToInt32(infoList[index++]);
        m_lisA.Clear();
        m_lisB.Clear();
        m_lisC.Clear();
        m_lisD.Clear();
        // Each wave reads four strings in A, B, C, D order, matching the layout Write uses.
        for (int i = 0; i < m_iCount; ++i)
        {
            m_lisA.Add(Convert.ToInt32(infoList[index++]));
            m_lisB.Add(Convert.ToInt32(infoList[index++]));
            m_lisC.Add(Convert.ToInt32(infoList[index++]));
            m_lisD.Add(Convert.ToInt32(infoList[index++]));
        }
    }

   
    //帧更新
    public override bool Update()
    {
        
        if (!base.Update())
        {
            return false;
        }
      

        switch (m_sUpdateStatus)
        {
                //技能开始
            case SKILL_STATUS_BEGIN:
               
                //释放技能
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                //动作开始
                m_fCreateTime = GameTime.time;
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                // A new wave fires only after more than m_fTime seconds have passed. For example,
                // with m_fTime 2 and three waves, the waves fire on the first frames past about 2,
                // 4 and 6 seconds after this state began.
                if (GameTime.time - m_fCreateTime > m_fTime)
                {
                    if (m_iInt < m_iCount)
                    {
                        // Resetting the timer at each wave measures the interval from the previous
                        // wave rather than from the start.
                        m_fCreateTime = GameTime.time;
                        // One random point is drawn per wave, and all four monster groups in that
                        // wave spawn at it.
                        Vector3 vecPos = NS_RoleBaseFun.RoleBaseFun.GetRandomPosInRadius(m_vecPos, m_fRadius);
                        if (m_lisA[m_iInt] != 0)
                        {
                            for (int i = 0; i < m_lisA[m_iInt]; ++i)
                            {
                                // Rotation is a pure yaw of Euler degrees around the vertical
                                // axis; the source role supplies the area name and is passed
                                // along.
                                SDM_SpawnMonster.SD_SpawnMonster sdkind = SDM_SpawnMonster.CreateSpawnData(m_lisMonsterId[0], vecPos, Quaternion.Euler(new Vector3(0, Euler, 0)), GameObjSpawn.SpawnType.MONSTER, ORG_TYPE.OT_MONSTER, m_cSourceRole.SpawnInfo.areaName, m_cSourceRole);
                                // Each monster's spawn data is passed to the script manager with a
                                // fixed command number, once for each copy.
                                GameData.Instance.ScrMan.Exec(12, sdkind);
                            }
                        }
                        if (m_lisB[m_iInt] != 0)
                        {
                            for (int i = 0; i < m_lisB[m_iInt]; ++i)
                            {
                                SDM_SpawnMonster.SD_SpawnMonster sdkind = SDM_SpawnMonster.CreateSpawnData(m_lisMonsterId[1], vecPos, Quaternion.Euler(new Vector3(0, Euler, 0)), GameObjSpawn.SpawnType.MONSTER, ORG_TYPE.OT_MONSTER, m_cSourceRole.SpawnInfo.areaName, m_cSourceRole);
                                GameData.Instance.ScrMan.Exec(12, sdkind);
                            }
                        }
                        if (m_lisC[m_iInt] != 0)
                        {
                            for (int i = 0; i < m_lisC[m_iInt]; ++i)
                            {
                                SDM_SpawnMonster.SD_SpawnMonster sdkind = SDM_SpawnMonster.CreateSpawnData(m_lisMonsterId[2], vecPos, Quaternion.Euler(new Vector3(0, Euler, 0)), GameObjSpawn.SpawnType.MONSTER, ORG_TYPE.OT_MONSTER, m_cSourceRole.SpawnInfo.areaName, m_cSourceRole);
                                GameData.Instance.ScrMan.Exec(12, sdkind);
                            }
                        }
                        if (m_lisD[m_iInt] != 0)
                        {
                            for (int i = 0; i < m_lisD[m_iInt]; ++i)
                            {
                                SDM_SpawnMonster.SD_SpawnMonster sdkind = SDM_SpawnMonster.CreateSpawnData(m_lisMonsterId[3], vecPos, Quaternion.Euler(new Vector3(0, Euler, 0)), GameObjSpawn.SpawnType.MONSTER, ORG_TYPE.OT_MONSTER, m_cSourceRole.SpawnInfo.areaName, m_cSourceRole);
                                GameData.Instance.ScrMan.Exec(12, sdkind);
                            }
                        }
                        // Advancing the index here is what ends the loop of waves.
                        m_iInt++;
                    }
                    
                }
                // This check runs on every frame, so the state advances on the same frame as the
                // last wave. With m_iCount 0 it advances on the first frame, without summoning
                // anything.
                if (m_iInt >= m_iCount)
                {
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                // This step passes straight through to the end state on the next frame.
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_END:
                // Returning false marks the skill finished; all other states return true.
                return false;
        }
        return true;
    }
    //结束
    public override void Destory()
    {
        base.Destory();
    }


}
