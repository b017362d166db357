/*
 * Runs a summoning skill. Over the first frames it collects m_iCount random positions in a
 * 90-degree arc around the caster, raised six units. After m_fBreakTime it spawns that many
 * monsters of m_iMonsterId, one at each position, through the script manager. The skill then waits
 * for the caster's animation to stop before finishing. Init clears the positions and the spawn
 * guard, so each cast rolls new positions.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityUtility;
using NS_RoleBaseFun;

public class SkillUpdateGQCall : CSkillBase
{
  private const short SKILL_VALUE_COUNT = 1;                                    //计算数值数量
  private const short SKILL_STATUS_NONE = 0;                                    //技能状态 无
  private const short SKILL_STATUS_BEGIN = SKILL_STATUS_NONE + 1;               //技能状态 开始
  private const short SKILL_STATUS_SHOOT_BEGIN = SKILL_STATUS_BEGIN + 1;        //技能状态 投射-开始
  private const short SKILL_STATUS_SHOOT_MIDDLE = SKILL_STATUS_SHOOT_BEGIN + 1; //技能状态 投射-中间
  private const short SKILL_STATUS_SHOOT_END = SKILL_STATUS_SHOOT_MIDDLE + 1;   //技能状态 投射-结束
  private const short SKILL_STATUS_END = SKILL_STATUS_SHOOT_END + 1;            //技能状态 结束

  private int m_iAnimation = 0;                                              //动作参数
  private int m_iEffectId = 0;                                               //特效参数
  private float m_fBreakTime = 0.0f;                                         //等待时间
  private int m_iMonsterId = 0;                                              //怪的ID
  private int m_iMonsterAppearEff = 0;                                       //怪的出现特效
  private float m_fRadius = 0.0f;                                            //召唤怪的距离
  private int m_iCount = 0;                                                  //召唤出怪的数量
  /// <summary>
  /// Filled in SKILL_STATUS_BEGIN and read by index in SHOOT_MIDDLE, which needs m_iCount entries
  /// by then.
  /// </summary>
  private List<Vector3> m_lisPos = new List<Vector3>();                      //储存的坐标

  /// <summary>
  /// Set when the monsters are spawned, so the spawn loop runs once per cast.
  /// </summary>
  private bool m_IsBreak;                                                    //等待
  //---------------------------------------------------------------------------------------------------
  /// <summary>
  /// 实现空构造函数
  /// </summary>
  public SkillUpdateGQCall()
  {
    m_sTargetType = SKILL_TARGET_TYPE.TT_ROLE;
    m_sRangeType = SKILL_RANGE_TYPE.RT_GEQ;
    m_sStopAnimateState = SKILL_STOP_ANIMATE_STATE.SSAS_ATK;
  }

  //---------------------------------------------------------------------------------------------------
  /// <summary>
  /// 拷贝构造函数 
  /// </summary>
  /// <param name="sugqc">技能</param>
  public SkillUpdateGQCall(SkillUpdateGQCall sugqc)
    : base(sugqc)
  {
    // Only configuration is copied; m_lisPos and m_IsBreak are runtime state reset by Init.
    m_iAnimation = sugqc.m_iAnimation;                                                       //动作参数
    m_iEffectId = sugqc.m_iEffectId;                                                         //特效参数
    m_fBreakTime = sugqc.m_fBreakTime;                                                       //等待时间
    m_iMonsterId = sugqc.m_iMonsterId;                                                       //怪的ID
    m_iMonsterAppearEff = sugqc.m_iMonsterAppearEff;                                         //怪的出现特效
    m_fRadius = sugqc.m_fRadius;                                                             //召唤怪的距离
    m_iCount = sugqc.m_iCount;                                                               //召唤出怪的数量
  }

  //---------------------------------------------------------------------------------------------------
  /// <summary>
  /// 克隆 
  /// </summary>
  public override CSkillBase Clone()
  {
    SkillUpdateGQCall cloneSkill = new SkillUpdateGQCall(this);
    return cloneSkill;
  }

  //---------------------------------------------------------------------------------------------------
  /// <summary>
  /// 初始化 
  /// </summary>
  public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
  {
    m_IsBreak = false;
    m_lisPos.Clear();
    base.Init(sourceRole, targetRole, targetPos);
  }

  //---------------------------------------------------------------------------------------------------
  /// <summary>
  /// 写入二进制
  /// </summary>
  /// <param name="cs">序列化器</param>
  public override void Write(CSerializer cs)
  {
    // Field order must match Read and TextRead, which read positionally after the base fields.
    base.Write(cs);
    cs.Write(m_iAnimation);                                     //动作参数
    cs.Write(m_iEffectId);                                      //特效参数
    cs.Write(m_fBreakTime);                                     //等待时间 
    cs.Write(m_iMonsterId);                                     //怪的ID
    cs.Write(m_iMonsterAppearEff);                              //怪的出现特效
    cs.Write(m_fRadius);                                        //召唤怪的距离
    cs.Write(m_iCount);                                         //召唤出怪的数量

  }

  //---------------------------------------------------------------------------------------------------
  /// <summary>
  /// 读取二进制
  /// </summary>
  /// <param name="cs">序列化器</param>
  public override void Read(CSerializer cs)
  {
    base.Read(cs);
    m_iAnimation = cs.ReadInt32();                              //动作参数
    m_iEffectId = cs.ReadInt32();                               //特效参数
    m_fBreakTime = cs.ReadFloat();                              //等待时间
    m_iMonsterId = cs.ReadInt32();                              //怪的ID
    m_iMonsterAppearEff = cs.ReadInt32();                       //怪的出现特效
    m_fRadius = cs.ReadFloat();                                 //召唤怪的距离
    m_iCount = cs.ReadInt32();                                  //召唤出怪的数量
  }

  //---------------------------------------------------------------------------------------------------
  /// <summary>
  /// 读取文本 
  /// </summary>
  /// <param name="infoList">文本信息</param>
  /// <param name="index">查询位置</param>
  public override void TextRead(List<string> infoList, ref int index)
  {
    // Consumes seven entries after the base entries; non-numeric text makes Convert throw.
    base.TextRead(infoList, ref index);
    m_iAnimation = Convert.ToInt32(infoList[index++]);           //动作参数
    m_iEffectId = Convert.ToInt32(infoList[index++]);            //特效参数
    m_fBreakTime = Convert.ToSingle(infoList[index++]);          //等待时间 
    m_iMonsterId = Convert.ToInt32(infoList[index++]);           //怪的ID
    m_iMonsterAppearEff = Convert.ToInt32(infoList[index++]);    //怪的出现特效
    m_fRadius = Convert.ToSingle(infoList[index++]);             //召唤怪的距离
    m_iCount = Convert.ToInt32(infoList[index++]);               //召唤出怪的数量
  }
  //---------------------------------------------------------------------------------------------------
  /// <summary>
  /// 技能状态机
  /// 在前方扇形范围内计算随机坐标->等待->召唤怪->等待动作结束
  /// </summary>
  public override bool Update()
  {
    if (!base.Update())
      return false;

    ModAnimation modAni = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
    switch (m_sUpdateStatus)
    {
      //准备阶段
      case SKILL_STATUS_BEGIN:
        {
          // One position is added per frame; with m_iCount of 3, frames one to three add positions
          // and frame four advances, while a count of 0 advances at once.
          Vector3 pos = m_cSourceRole.GetPos();
          //如果列表的长度小于传进来的数量
          if (m_lisPos.Count < m_iCount)
          {
            //在随机坐标上增加
            m_lisPos.Add(RoleBaseFun.GetRandomPosOnAngleRadius(new Vector3(pos.x, pos.y + 6, pos.z), m_fRadius, m_cSourceRole, -45, 45));
          }
          else
          {
            m_sUpdateStatus++;
          }
        }
        break;
      //记录开始时间
      case SKILL_STATUS_SHOOT_BEGIN:
        {
          // The wait starts here, after every position has been collected.
          m_fCreateTime = GameTime.time;
          m_sUpdateStatus++;
        }
        break;
      case SKILL_STATUS_SHOOT_MIDDLE:
        {
          //等待间隔时间后生成多个怪
          if (GameTime.time - m_fCreateTime > m_fBreakTime && !m_IsBreak)
          {
            m_IsBreak = true;
            //循环生成给定数量的怪
            for (int i = 0; i < m_iCount; i++)
            {
              //创建信息数据块
              SDM_SpawnMonster.SD_SpawnMonster data = SDM_SpawnMonster.CreateSpawnData(m_iMonsterId, m_lisPos[i], m_cSourceRole.GetTrans().rotation, GameObjSpawn.SpawnType.MONSTER, ORG_TYPE.OT_PLAYER,m_cSourceRole.SpawnInfo.areaName, m_cSourceRole);
              //刷出
              GameData.Instance.ScrMan.Exec((int)SD_MODULE_TYPE.SDMT_SPAWN_MONSTER, (SD_Base)data);
            }
            // The state advances in the same frame as the spawn, so the wait check does not run
            // again.
            m_sUpdateStatus++;
          }
        }
        break;
      case SKILL_STATUS_SHOOT_END:
        {
          // This state does not start the animation itself; it only waits until the motion module
          // reports it is not playing.
          if (!modAni.IsPlaying((ACTION_INDEX)m_iAnimation))
          {
            m_sUpdateStatus++;
          }
        }
        break;
      //结束
      case SKILL_STATUS_END:
        // Returning false tells the caller that the skill has finished.
        return false;
    }
    return true;
  }
  //---------------------------------------------------------------------------------------------------
  /// <summary>
  /// 销毁方法 
  /// </summary>
  public override void Destory()
  {
    base.Destory();
  }
}
