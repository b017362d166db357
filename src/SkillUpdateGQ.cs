/*
 * Runs a skill that plays an animation on the caster, gives the target role a buff while that
 * animation plays, and then moves the caster to a point ten units below the target. The
 * configuration holds a list of part names whose length is stored in m_iBoneCount, and Write, Read
 * and TextRead keep that count ahead of the names. Update steps once per frame through its states
 * and returns false once the skill has finished.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityUtility;
using NS_RoleBaseFun;

public class SkillUpdateGQ : CSkillBase
  {
    private const short SKILL_VALUE_COUNT = 1;                                    //计算数值数量
    private const short SKILL_STATUS_NONE = 0;                                    //技能状态 无
    private const short SKILL_STATUS_BEGIN = SKILL_STATUS_NONE + 1;               //技能状态 开始
    private const short SKILL_STATUS_SHOOT_BEGIN = SKILL_STATUS_BEGIN + 1;        //技能状态 投射-开始
    private const short SKILL_STATUS_SHOOT_MIDDLE = SKILL_STATUS_SHOOT_BEGIN + 1; //技能状态 投射-中间
    private const short SKILL_STATUS_SHOOT_END = SKILL_STATUS_SHOOT_MIDDLE + 1;   //技能状态 投射-结束
    private const short SKILL_STATUS_END = SKILL_STATUS_SHOOT_END + 1;            //技能状态 结束

    private int m_iAnimation = 0;                                           //动作参数
    private int m_iEffectId = 0;                                            //特效参数
    private int m_iBuffId = 0;                                              //附加buff
    /// <summary>
    /// This count controls the copy constructor and every serializer loop; it must not exceed the
    /// number of entries in m_lisParts.
    /// </summary>
    private int m_iBoneCount = 0;                                           //指定部位个数
    private List<string> m_lisParts = new List<string>();                   //指定部位
    private List<Vector3> m_lisPos = new List<Vector3>();                   //保存坐标
    
    //---------------------------------------------------------------------------------------------------
    /// <summary>
    /// 实现空构造函数
    /// </summary>
    public SkillUpdateGQ()
    {
      // A role target with the RT_GEQ range; SHOOT_MIDDLE and SHOOT_END both read m_cTargetRole.
      m_sTargetType = SKILL_TARGET_TYPE.TT_ROLE;
      m_sRangeType = SKILL_RANGE_TYPE.RT_GEQ;
      m_sStopAnimateState = SKILL_STOP_ANIMATE_STATE.SSAS_ATK;
    }

    //---------------------------------------------------------------------------------------------------
    /// <summary>
    /// 拷贝构造函数 
    /// </summary>
    /// <param name="sugq">技能</param>
    public SkillUpdateGQ(SkillUpdateGQ sugq)
      : base(sugq)
    {
      m_iAnimation = sugq.m_iAnimation;                              //动作参数
      m_iEffectId = sugq.m_iEffectId;                                //特效参数
      m_iBuffId = sugq.m_iBuffId;                                    //附加buff
      m_iBoneCount = sugq.m_iBoneCount;                              //指定部位个数
      // The list is cleared and then refilled from the source's first m_iBoneCount names, so the
      // clone holds its own list instance.
      m_lisParts.Clear();
      for(int i = 0; i < m_iBoneCount; i ++ )
      {
        m_lisParts.Add(sugq.m_lisParts[i]);                          //指定部位
      }
    }

    //---------------------------------------------------------------------------------------------------
    /// <summary>
    /// 克隆 
    /// </summary>
    public override CSkillBase Clone()
    {
      SkillUpdateGQ cloneSkill = new SkillUpdateGQ(this);
      return cloneSkill;
    }

    //---------------------------------------------------------------------------------------------------
    /// <summary>
    /// 初始化 
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {     
      // Positions are cleared before the base initialisation so each cast starts with an empty
      // list.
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
      base.Write(cs);
      cs.Write(m_iAnimation);                                     //动作参数
      cs.Write(m_iEffectId);                                      //特效参数
      cs.Write(m_iBuffId);                                        //附加buff
      // The count is written before the names so Read and TextRead know how many strings follow.
      cs.Write(m_iBoneCount);                                     //指定部位个数
      for (int i = 0; i < m_iBoneCount; i++)
      {
        cs.Write(m_lisParts[i]);                                  //指定部位
      }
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
      m_iBuffId = cs.ReadInt32();                                 //附加buff
      m_iBoneCount = cs.ReadInt32();                              //指定部位个数
      // Clearing first makes a repeated Read replace the names instead of appending them.
      m_lisParts.Clear();
      for (int i = 0; i < m_iBoneCount; i++)
      {
        m_lisParts.Add(cs.ReadStr());                             //指定部位
      }
    }

    //---------------------------------------------------------------------------------------------------
    /// <summary>
    /// 读取文本 
    /// </summary>
    /// <param name="infoList">文本信息</param>
    /// <param name="index">查询位置</param>
    public override void TextRead(List<string> infoList, ref int index)
    {
      base.TextRead(infoList, ref index);
      m_iAnimation = Convert.ToInt32(infoList[index++]);           //动作参数
      m_iEffectId = Convert.ToInt32(infoList[index++]);            //特效参数
      m_iBuffId = Convert.ToInt32(infoList[index++]);              //附加buff
      // The count read here decides how many following entries are taken as part names; index ends
      // past the last name.
      m_iBoneCount = Convert.ToInt32(infoList[index++]);           //指定部位个数
      m_lisParts.Clear();
      for (int i = 0; i < m_iBoneCount; i++)
      {
        m_lisParts.Add(infoList[index++]);                         //指定部位
      }
    }
    //---------------------------------------------------------------------------------------------------
    /// <summary>
    /// 技能状态机
    /// 播放动作->给目标添加buff->移动到目标下方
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
            m_sUpdateStatus++;
          }
          break;
        //播放动作
        case SKILL_STATUS_SHOOT_BEGIN:
          {
            modAni.PlayAnimation((ACTION_INDEX)m_iAnimation);
            m_sUpdateStatus++;
          }
          break;
        case SKILL_STATUS_SHOOT_MIDDLE:
          {
            //给目标添加buff
            ModBuffProperty mTargetModBuff = (ModBuffProperty)m_cTargetRole.GetModule(MODULE_TYPE.MT_BUFF);
            if (mTargetModBuff != null)
            {
              mTargetModBuff.AddBuff(m_iBuffId);
            }
            // The state ends only when the motion module reports the animation has stopped.
            if (!modAni.IsPlaying((ACTION_INDEX)m_iAnimation))
            {
              m_sUpdateStatus++;
            }
          }
          break;
        case SKILL_STATUS_SHOOT_END:
          {
            Vector3 targetPos = m_cTargetRole.GetPos();
            // The caster is placed directly under the target by setting the transform position;
            // for a target at (3, 0, 5), it moves to (3, -10, 5).
            m_cSourceRole.GetTrans().position = new Vector3(targetPos.x,targetPos.y - 10,targetPos.z);
            m_sUpdateStatus++;
          }
          break;
        //结束
        case SKILL_STATUS_END:
          // The state after the move is the one that reports completion, so the relocation happens
          // on the frame before Update returns false.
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
