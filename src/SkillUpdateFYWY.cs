/*
 * Runs a dash skill as a per-frame state machine driven by Update. The role turns toward a random
 * point near the target, plays its animation and binds an effect. After a wait it moves forward
 * each frame until its capsule touches an enemy role or a collider with no role, or until it has
 * covered the configured distance. Then it deletes the bound effect and finishes. Configuration
 * comes from Read or TextRead, and Clone copies it. Init clears the runtime effect id before each
 * cast.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityUtility;
using NS_RoleBaseFun;

/// <summary>
/// 冲刺类型
/// </summary>
public class SkillUpdateFYWY : CSkillBase
  {
    private   const   short      SKILL_VALUE_COUNT                           = 1;                                    //计算数值数量
    /// <summary>
    /// Each state is defined as the previous one plus one, so Update can step through them with
    /// m_sUpdateStatus++; a state inserted into the chain shifts every later value and is reached
    /// in order.
    /// </summary>
    private   const   short      SKILL_STATUS_NONE                           = 0;                                    //技能状态 无
    private   const   short      SKILL_STATUS_BEGIN                          = SKILL_STATUS_NONE + 1;                //技能状态 开始
    private   const   short      SKILL_STATUS_SHOOT_BEGIN                    = SKILL_STATUS_BEGIN + 1;               //技能状态 投射-开始
    private   const   short      SKILL_STATUS_SHOOT_MIDDLE                   = SKILL_STATUS_SHOOT_BEGIN + 1;         //技能状态 投射-中间
    private   const   short      SKILL_STATUS_SHOOT_MIDDLE_MIDDLE            = SKILL_STATUS_SHOOT_MIDDLE + 1;        //技能状态 投射-中间-中间
    private   const   short      SKILL_STATUS_SHOOT_MIDDLE_MIDDLE_END        = SKILL_STATUS_SHOOT_MIDDLE_MIDDLE + 1; //技能状态 投射-中间-中间-结束
    private   const   short      SKILL_STATUS_SHOOT_END                      = SKILL_STATUS_SHOOT_MIDDLE_MIDDLE_END+ 1;        //技能状态 投射-结束
    private   const   short      SKILL_STATUS_END                            = SKILL_STATUS_SHOOT_END + 1;           //技能状态 结束

    private   int                m_iAnimation                                = 0;                                    //动作参数
    private   int                m_iEffectId                                 = 0;                                    //特效参数
    private   string             m_strEffectPart;                                                                    //挂接部件
    /// <summary>
    /// Seconds to wait after SHOOT_BEGIN, measured as GameTime.time - m_fCreateTime, before the
    /// dash starts moving.
    /// </summary>
    private   float              m_fBreakTime                                = 0.0f;                                 //间隔时间
    /// <summary>
    /// Used twice: as the radius around the target where the aim point is picked, and as the
    /// largest straight-line distance from m_vecStartPos the dash may cover.
    /// </summary>
    private   float              m_fDistence                                 = 0.0f;                                 //飞行距离
    /// <summary>
    /// Forward speed per second; it is multiplied by GameTime.deltaTime each frame, so at 10 and a
    /// 0.02 s frame the role moves 0.2 units.
    /// </summary>
    private   float              m_fSpeed                                    = 0.0f;                                 //飞行速度

    /// <summary>
    /// Runtime handle returned by EffectManager when the effect is bound; it is deleted in
    /// SKILL_STATUS_SHOOT_MIDDLE_MIDDLE_END.
    /// </summary>
    private   int                m_iNowEffectId;                                                                     //启动的特效ID
    /// <summary>
    /// Position recorded when the animation starts; the distance limit is measured from here, not
    /// from where the role stood in SKILL_STATUS_BEGIN.
    /// </summary>
    private   Vector3            m_vecStartPos;                                                                        //起始位置


    //---------------------------------------------------------------------------------------------------
    /// <summary>
    /// 实现空构造函数
    /// </summary>
    public SkillUpdateFYWY()
    {
      // A position target and a ray-line range describe how this skill is aimed.
      m_sTargetType = SKILL_TARGET_TYPE.TT_POS;
      m_sRangeType = SKILL_RANGE_TYPE.RT_RAY_LINE;
      m_sStopAnimateState = SKILL_STOP_ANIMATE_STATE.SSAS_ATK;
    }

    //---------------------------------------------------------------------------------------------------
    /// <summary>
    /// 拷贝构造函数 
    /// </summary>
    /// <param name="suwy">技能</param>
    public SkillUpdateFYWY(SkillUpdateFYWY suwy)
      : base(suwy)
    {
      // Only the configuration fields are copied; m_iNowEffectId and m_vecStartPos keep their
      // defaults and are set during a cast.
      m_iAnimation = suwy.m_iAnimation;                                                       //动作参数
      m_iEffectId = suwy.m_iEffectId;                                                         //特效参数
      m_strEffectPart = suwy.m_strEffectPart;                                                 //挂接部件
      m_fBreakTime = suwy.m_fBreakTime;                                                       //间隔时间
      m_fDistence = suwy.m_fDistence;                                                         //飞行距离
      m_fSpeed = suwy.m_fSpeed;                                                               //飞行速度
    }

    //---------------------------------------------------------------------------------------------------
    /// <summary>
    /// 获取技能需要预先加载的资源
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
      // Collects the base resources first, then the paths for m_iEffectId, so preloading covers
      // the effect bound in SHOOT_BEGIN.
      List<KeyValuePair<string, Type>> lstRes = new List<KeyValuePair<string, Type>>();

      if (base.GetRes() != null)
        lstRes.AddRange(base.GetRes());

      KeyValuePair<string, Type>[] effRes = UtilityRoleResource.GetEffectResPath(m_iEffectId);
      if (effRes != null)
        lstRes.AddRange(effRes);

      return lstRes.ToArray();
    }

    //---------------------------------------------------------------------------------------------------
    /// <summary>
    /// 写入二进制
    /// </summary>
    /// <param name="cs">序列化器</param>
    public override void Write(CSerializer cs)
    {
      // The field order here must match Read and TextRead exactly, because each reader consumes
      // values positionally after the base fields.
      base.Write(cs);
      cs.Write(m_iAnimation);                                       //动作参数
      cs.Write(m_iEffectId);                                        //特效参数
      cs.Write(m_strEffectPart);                                    //挂接部件
      cs.Write(m_fBreakTime);                                       //间隔时间
      cs.Write(m_fDistence);                                        //飞行距离
      cs.Write(m_fSpeed);                                           //飞行速度
    }

    //---------------------------------------------------------------------------------------------------
    /// <summary>
    /// 读取二进制
    /// </summary>
    /// <param name="cs">序列化器</param>
    public override void Read(CSerializer cs)
    {
      base.Read(cs);
      m_iAnimation = cs.ReadInt32();                                //动作参数
      m_iEffectId = cs.ReadInt32();                                 //特效参数
      m_strEffectPart = cs.ReadStr();                               //挂接部件
      m_fBreakTime = cs.ReadFloat();                                //间隔时间
      m_fDistence = cs.ReadFloat();                                 //飞行距离
      m_fSpeed = cs.ReadFloat();                                    //飞行速度
    }

    //---------------------------------------------------------------------------------------------------
    /// <summary>
    /// 读取文本 
    /// </summary>
    /// <param name="infoList">文本信息</param>
    /// <param name="index">查询位置</param>
    public override void TextRead(List<string> infoList, ref int index)
    {
      // Consumes six entries after the base entries and leaves index on the first entry after
      // them; a non-numeric entry makes Convert throw.
      base.TextRead(infoList, ref index);
      m_iAnimation = Convert.ToInt32(infoList[index++]);            //动作参数
      m_iEffectId = Convert.ToInt32(infoList[index++]);             //特效参数
      m_strEffectPart = infoList[index++];                          //挂接部件
      m_fBreakTime = Convert.ToSingle(infoList[index++]);           //间隔时间
      m_fDistence = Convert.ToSingle(infoList[index++]);            //飞行距离
      m_fSpeed = Convert.ToSingle(infoList[index++]);               //飞行速度
    }

    //---------------------------------------------------------------------------------------------------
    /// <summary>
    /// 克隆 
    /// </summary>
    public override CSkillBase Clone()
    {
      SkillUpdateFYWY cloneSkill = new SkillUpdateFYWY(this);
      return cloneSkill;
    }



    //---------------------------------------------------------------------------------------------------
    /// <summary>
    /// 初始化 
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
      base.Init(sourceRole, targetRole, targetPos);
      // Clears the effect handle so a reused instance does not carry the previous cast's id.
      m_iNowEffectId = 0;
    }

    //---------------------------------------------------------------------------------------------------
    /// <summary>
    /// 描述:转向目标附近的随机位置后向前冲刺
    /// 转向->动作,绑定特效->间隔->前移->碰撞(敌方或地形)或达到距离->转向目标->删除特效
    /// </summary>
    public override bool Update()
    {
      // When the base update reports the skill is no longer running, this returns false without
      // touching the state machine.
      if (!base.Update())
        return false;


      // Fetched once per frame because SHOOT_BEGIN plays the animation and SHOOT_MIDDLE checks
      // whether it is still playing.
      ModAnimation modAni = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);

      switch (m_sUpdateStatus)
      {
        case SKILL_STATUS_BEGIN:
          {
            //准备
            Vector3 pos = m_cTargetRole != null ? m_cTargetRole.GetPos() : m_vecTargetPos;
            // The aim point uses the source role's own height, so LookAt turns the role only
            // horizontally.
            Vector3 targetPos = new Vector3(pos.x, m_cSourceRole.GetPos().y, pos.z);
            // The random point lies within m_fDistence of the target; with a distance of 5, the
            // role faces some point up to 5 units around the target rather than the target itself.
            Vector3 randPos = RoleBaseFun.GetRandomPosInRadius(targetPos, m_fDistence);
            m_cSourceRole.GetTrans().LookAt(randPos);
            m_sUpdateStatus++;
          }
          break;
        case SKILL_STATUS_SHOOT_BEGIN:
          {
            if (m_cSourceRole != null)
            {
              // The animation start and the start position are taken in the same frame, so the
              // distance check and the animation-end check share one starting moment.
              modAni.PlayAnimation((ACTION_INDEX)m_iAnimation);
              m_vecStartPos = m_cSourceRole.GetPos();
            }

            // Only an exact empty string binds the effect to the role's root object; any other
            // value, including null, goes to the bone lookup.
            if (m_strEffectPart == string.Empty)
            {
              //作用者绑定一个特效
              Transform trans = m_cSourceRole.GetTrans();
              m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectBind(m_iEffectId, trans.gameObject);
            }
            else
            {
               GameObject effPos = GetMeshObjByBone(m_cSourceRole, m_strEffectPart).gameObject;
               m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectBind(m_iEffectId, effPos);
            }
          
            // Restarts the timer here, so m_fBreakTime counts from the moment the effect is bound.
            m_fCreateTime = GameTime.time;
            m_sUpdateStatus++;
          }
          break;
        case SKILL_STATUS_SHOOT_MIDDLE:
          {
            // The dash moves through the CharacterController, not by setting the transform, so the
            // controller's own collision handling applies to each step.
            CharacterController  mCharController = m_cSourceRole.GetTrans().GetComponent<CharacterController>();

            //等待间隔时间
            if (GameTime.time - m_fCreateTime > m_fBreakTime)
            {
              // Nothing moves, and no hit or distance test runs, until the wait has passed.
              mCharController.Move(m_cSourceRole.GetTrans().forward * m_fSpeed * GameTime.deltaTime);
              // The controller's centre is local, so it is added to the world position to get the
              // capsule's world centre.
              Vector3 center = mCharController.transform.position + mCharController.center;
              //假胶囊碰撞体两个相距高度
              Vector3 up = center + mCharController.transform.up * (mCharController.height * 0.5f - mCharController.radius);
              // The cast points sit half the height minus the radius above and below the centre,
              // so the capsule covers the controller's full height and no more.
              Vector3 down = center + mCharController.transform.up * (mCharController.height * -0.5f + mCharController.radius);
              //获取碰撞到的所有物体
              RaycastHit[] hits = Physics.CapsuleCastAll(up, down, mCharController.radius, mCharController.transform.forward, 0.0f);
              // A cast distance of zero makes this an overlap test at the current position; every
              // collider touching the capsule is listed.
              foreach (RaycastHit hit in hits)
              {
                //获取GameObjece
                GameObject go = hit.collider.gameObject;
                // A collider with a role attached is judged by faction; a collider without one
                // ends the dash.
                Role mTarget = RoleBaseFun.GetRoleScriptFromGo(go);
                if (mTarget != null)
                {
                  //判断碰撞到的怪的阵营
                  ModOrganization mTargetModOrganization = (ModOrganization)mTarget.GetModule(MODULE_TYPE.MT_ORGANIZATION);
                  ModOrganization mSourceModOrganization = (ModOrganization)m_cSourceRole.GetModule(MODULE_TYPE.MT_ORGANIZATION);
                  // A role that is not hostile is ignored, and the loop goes on to the next hit.
                  if (mTargetModOrganization.IsEnmity(mSourceModOrganization))
                  {
                    //如果目标为带Role脚本的
                    if (m_cTargetRole != null)
                    {                     
                      // Before ending, the role turns to face the target role on the horizontal
                      // plane; with a position target it keeps its dash heading.
                      m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                    }
                    m_sUpdateStatus++;
                    // This break leaves only the foreach, so the state advances at most once per
                    // frame.
                    break;
                  }
                }
                else//如果是地形时结束技能
                {
                  // Any collider with no role attached, such as terrain, ends the dash at once.
                  m_sUpdateStatus++;
                  break;
                }
              }
              // This check only runs when no collision has already advanced the state this frame.
              if (m_sUpdateStatus == SKILL_STATUS_SHOOT_MIDDLE && (m_cSourceRole.GetPos() - m_vecStartPos).magnitude >= m_fDistence)
              {
                //如果目标为带Role脚本的
                if (m_cTargetRole != null)
                {
                  m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                }
                m_sUpdateStatus ++;
              }
            }
            // If the animation has stopped while the dash is still in this state, the dash ends
            // here, even when the wait has not yet passed or the distance is not yet covered.
            if (m_sUpdateStatus == SKILL_STATUS_SHOOT_MIDDLE && !modAni.IsPlaying((ACTION_INDEX)m_iAnimation))
            {
              m_sUpdateStatus++;
            }
          }
          break;
        case SKILL_STATUS_SHOOT_MIDDLE_MIDDLE:
          {
            // A pass-through state that delays deleting the effect by one frame.
            m_sUpdateStatus++;
          }
          break;
        case SKILL_STATUS_SHOOT_MIDDLE_MIDDLE_END:
          {
            //删除特效
            SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);
            // The effect is removed in its own state, so it is deleted once, whichever of the hit,
            // distance or animation conditions ended the dash.
            m_sUpdateStatus++;
          }
          break;
        case SKILL_STATUS_SHOOT_END:
          m_sUpdateStatus++;
          break;
        case SKILL_STATUS_END:
          // Returning false is the only way this Update reports that the skill has finished.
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
