/*
 * Runs a skill that, once cast, creates one NPC role for each configured id at its paired
 * position, keeps them for a little over eight seconds and then deletes them. Update drives a
 * state machine that advances one step per frame after base.Update lets it run. Its steps are
 * begin, a pass-through frame, spawn, wait, and end. The id and position lists are filled by Read,
 * TextRead or the copy constructor, and GetRes and Update rely on them. Both lists are indexed
 * together up to m_iCount, so both must hold at least that many entries.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityUtility;

/// <summary>
/// 升级灵气技能
/// </summary>
public class SkillUpdateXXZZSJ : CSkillBase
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
 
    //怪物数量
    private int m_iCount=0;
    /// <summary>
    /// Ids and positions are paired by index: entry i of m_lisPos is where the role with entry i of
    /// m_lisId is created.
    /// </summary>
    List<Int32> m_lisId = new List<Int32>();
    List<Vector3> m_lisPos = new List<Vector3>();
  
    public SkillUpdateXXZZSJ()
    {
        m_sTargetType = 4;
        m_sRangeType = 4;
        // The stop-animation state is the waiting step, the one in which the spawned roles are
        // alive.
        m_sStopAnimateState = SKILL_STATUS_SHOOT_END;
    }
    //拷贝构造函数
    public SkillUpdateXXZZSJ(SkillUpdateXXZZSJ suxzsj)
        : base(suxzsj)
    {
        //怪物数量
        m_iCount = suxzsj.m_iCount;
        // The copy rebuilds both lists entry by entry from the source, reading indexes 0 to
        // m_iCount-1, so the source lists must be at least that long.
        m_lisId.Clear();
        m_lisPos.Clear();
        for (int i=0;i<m_iCount;++i)
        {
            m_lisId.Add(suxzsj.m_lisId[i]);
            m_lisPos.Add(suxzsj.m_lisPos[i]);
        }

    }

    //获得资源
    public override KeyValuePair<string, Type>[] GetRes()
    {
        // The base resources come first, followed by the monster resources for each of the
        // m_iCount ids; ids with no resources add nothing.
        List<KeyValuePair<string, Type>> lisTemp = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            lisTemp.AddRange(base.GetRes());
        }
        // Resources are gathered for every configured summon id.
        for (int i = 0; i < m_iCount; ++i)
        {
            if (UtilityRoleResource.GetMonsterRes(m_lisId[i]) != null)
            {
                lisTemp.AddRange(UtilityRoleResource.GetMonsterRes(m_lisId[i]));
            }
        }



        return lisTemp.ToArray();
    }

    //Clone
    public override CSkillBase Clone()
    {
        SkillUpdateXXZZSJ cSkill = new SkillUpdateXXZZSJ(this);
        return cSkill;
    }

    //技能的初始化
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);

    }

    //序列化
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        // The count is written before the id/position pairs so that Read knows how many pairs
        // follow; Read must keep this exact order.
        cs.Write(this.m_iCount);
        for (int i = 0; i < m_iCount; ++i)
        {
            cs.Write(this.m_lisId[i]);
            cs.Write(this.m_lisPos[i]);
        }
    }

    //反序列化
    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        m_iCount = cs.ReadInt32();
        m_lisId.Clear();
        m_lisPos.Clear();
        for (int i = 0; i < m_iCount; ++i)
        {
            m_lisId.Add(cs.ReadInt32());
            m_lisPos.Add(cs.ReadVector3());
        }
    }
    public override void TextRead(List<String> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
     
        // Each entry takes four strings: an id, then x, y and z. With a count of 2, this method
        // consumes 1 + 2*4 = 9 strings after the base fields.
        m_iCount = Convert.ToInt32(infoList[index++]);
        m_lisId.Clear();
        m_lisPos.Clear();
        for (int i=0;i<m_iCount;++i)
        {
            m_lisId.Add(Convert.ToInt32(infoList[index++]));
            float posX = Convert.ToSingle(infoList[index++]);
            float posY = Convert.ToSingle(infoList[index++]);
            float posZ = Convert.ToSingle(infoList[index++]);
            m_lisPos.Add(new UnityEngine.Vector3(posX, posY, posZ));
        }



   }

   
    //帧更新
    public override bool Update()
    {
        
        // When the base update reports false, the state machine is not advanced and the skill
        // reports it is finished.
        if (!base.Update())
        {
            return false;
        }
      

        switch (m_sUpdateStatus)
        {
                //技能开始
            case SKILL_STATUS_BEGIN:
               
                // A script command is run once, with fixed arguments, in the begin state before
                // the skill moves on.
                GameData.Instance.ScrMan.Exec(44, 1001501);
                //释放技能
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                //动作开始
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
              
                for(int i=0;i<m_iCount;++i)
                {
                    // Each role is created with the source role's current rotation and area name,
                    // with the source role passed along, as an NPC.
                    SDM_SpawnMonster.SD_SpawnMonster sdkind = SDM_SpawnMonster.CreateSpawnData(m_lisId[i], m_lisPos[i], m_cSourceRole.GetTrans().rotation, GameObjSpawn.SpawnType.NPC, ORG_TYPE.OT_NPC, m_cSourceRole.SpawnInfo.areaName, m_cSourceRole);
                    Role role = SceneManager.RoleMan.CreateRoleGO(sdkind.Info, true);
                    if(role != null)
                    {
                        SJMonsters.Add(role);
                    }
                }
                

                // The spawn time is recorded here and the wait state measures its eight seconds
                // from it.
                m_fCreateTime = GameTime.time;
                m_sUpdateStatus++;

                break;
            case SKILL_STATUS_SHOOT_END:
                //动作持续时间
                if (GameTime.time - m_fCreateTime > 8.0f)
                {
                    //技能结束

                    foreach (Role role in SJMonsters)
                    {
                        // Every role collected in SJMonsters is removed through the role manager
                        // once more than 8.0 seconds have passed since spawning.
                        SceneManager.RoleMan.DelRole(role);
                    }

                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_END:
                // Returning false tells the caller the skill is over; every earlier state returns
                // true.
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
