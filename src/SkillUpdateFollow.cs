/*
 * Runs a homing projectile skill. Update plays the caster's animation, waits for m_fBreakTime,
 * then creates one follow effect that flies from a bone position toward the target role. The
 * effect is set to ignore collisions with the caster, the caster's allies and the active terrain.
 * When the effect reaches a player role, EffCollisionEnter deletes it, spawns an explosion and
 * applies value slot 0 to that role. The skill finishes once the effect has been launched and the
 * animation has stopped. A single value entry and its scope are serialized before the skill's own
 * fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityUtility;
using NS_RoleBaseFun;

/// <summary>
/// 跟随类型
/// </summary>
public class SkillUpdateFollow : CSkillBase
{
  /// <summary>
  /// The number of value and scope entries that Write, Read and TextRead process; EffCollisionEnter
  /// uses entry 0.
  /// </summary>
  private const short SKILL_VALUE_COUNT = 1;                                    //计算数值数量
  private const short SKILL_STATUS_NONE = 0;                                    //技能状态 无
  private const short SKILL_STATUS_BEGIN = SKILL_STATUS_NONE + 1;                //技能状态 开始
  private const short SKILL_STATUS_SHOOT_BEGIN = SKILL_STATUS_BEGIN + 1;         //技能状态 投射-开始
  private const short SKILL_STATUS_SHOOT_MIDDLE = SKILL_STATUS_SHOOT_BEGIN + 1;  //技能状态 投射-中间
  private const short SKILL_STATUS_SHOOT_END = SKILL_STATUS_SHOOT_MIDDLE + 1;    //技能状态 投射-结束
  private const short SKILL_STATUS_END = SKILL_STATUS_SHOOT_END + 1;           //技能状态 结束

  private int m_iAnimation = 0;              //动作参数
  /// <summary>
  /// Seconds, compared against GameTime.time - m_fCreateTime in SHOOT_MIDDLE, before the effect is
  /// launched.
  /// </summary>
  private float m_fBreakTime = 0.0f;         //等待时间 
  private string m_strShootEffectPart;       //释放特效挂载部件
  /// <summary>
  /// This effect must be listed with type 3 in the effect table, or no projectile is created.
  /// </summary>
  private int m_iShootEffect = 0;            //释放特效
  private int m_iBoomEffect = 0;             //爆炸特效
  /// <summary>
  /// Passed to AddEffectFllow as the speed at which the effect follows the target.
  /// </summary>
  private float m_fFllowSpeed = 0.0f;        //特效跟随速度

  /// <summary>
  /// Set when the launch attempt is made, so the effect is created only once per cast; it also
  /// gates the state's exit.
  /// </summary>
  private bool m_bIsBreak;                   //休息
  private int m_iNowEffectId;                //启动的特效ID

  //---------------------------------------------------------------------------------------------------
  /// <summary>
  /// 实现空构造函数
  /// </summary>
  public SkillUpdateFollow()
  {
    m_sTargetType = SKILL_TARGET_TYPE.TT_POS;
    // A position target with a single-position range describes how this skill is aimed.
    m_sRangeType = SKILL_RANGE_TYPE.RT_POS_SINGLE;
    m_sStopAnimateState = SKILL_STOP_ANIMATE_STATE.SSAS_ATK;
  }

  //---------------------------------------------------------------------------------------------------
  /// <summary>
  /// 拷贝构造函数 
  /// </summary>
  /// <param name="suf">技能</param>
  public SkillUpdateFollow(SkillUpdateFollow suf)
    : base(suf)
  {
    // Only configuration fields are copied; m_bIsBreak and m_iNowEffectId are runtime values reset
    // by Init.
    m_iAnimation = suf.m_iAnimation;                                               //动作参数
    m_fBreakTime = suf.m_fBreakTime;                                               //等待时间 
    m_strShootEffectPart = suf.m_strShootEffectPart;                               //释放特效挂载部件
    m_iShootEffect = suf.m_iShootEffect;                                           //释放特效
    m_iBoomEffect = suf.m_iBoomEffect;                                             //爆炸特效
    m_fFllowSpeed = suf.m_fFllowSpeed;                                             //特效跟随速度                                 
  }

  //---------------------------------------------------------------------------------------------------
  /// <summary>
  /// 获取技能需要预先加载的资源
  /// </summary>
  public override KeyValuePair<string, Type>[] GetRes()
  {
    // Preloads both the launched effect and the explosion effect on top of the base resources,
    // because EffCollisionEnter creates the explosion later.
    List<KeyValuePair<string, Type>> lstRes = new List<KeyValuePair<string, Type>>();

    if (base.GetRes() != null)
      lstRes.AddRange(base.GetRes());

    KeyValuePair<string, Type>[] shootEffRes = UtilityRoleResource.GetEffectResPath(m_iShootEffect);
    if (shootEffRes != null)
      lstRes.AddRange(shootEffRes);

    KeyValuePair<string, Type>[] boomEffRes = UtilityRoleResource.GetEffectResPath(m_iBoomEffect);
    if (boomEffRes != null)
      lstRes.AddRange(boomEffRes);

    return lstRes.ToArray();
  }

  //---------------------------------------------------------------------------------------------------
  /// <summary>
  /// 写入二进制
  /// </summary>
  /// <param name="cs">序列化器</param>
  public override void Write(CSerializer cs)
  {
    // Writes each value entry as its scope followed by the string form from AnalyticalIntValue;
    // m_lstValue must hold SKILL_VALUE_COUNT entries here.
    base.Write(cs);
    for (int i = 0; i < SKILL_VALUE_COUNT; i++)
    {
      cs.Write(m_lstValueScope[i]);
      string str = UtilityFunction.AnalyticalIntValue(m_lstValue[i]);
      cs.Write(str);
    }
    cs.Write(m_iAnimation);                                         //动作参数
    cs.Write(m_fBreakTime);                                         //等待时间 
    cs.Write(m_strShootEffectPart);                                 //释放特效挂载部件
    cs.Write(m_iShootEffect);                                       //释放特效
    cs.Write(m_iBoomEffect);                                        //爆炸特效
    cs.Write(m_fFllowSpeed);                                        //特效跟随速度
  }

  //---------------------------------------------------------------------------------------------------
  /// <summary>
  /// 读取二进制
  /// </summary>
  /// <param name="cs">序列化器</param>
  public override void Read(CSerializer cs)
  {
    base.Read(cs);
    // Both lists are cleared before reading, so a repeated Read does not append to the previous
    // contents.
    m_lstValue.Clear();
    m_lstValueScope.Clear();
    for (int i = 0; i < SKILL_VALUE_COUNT; i++)
    {
      m_lstValueScope.Add(cs.ReadFloat());
      string str = cs.ReadStr();
      List<List<int>> value = UtilityFunction.AnalyticalStringValue(str);
      // A value string that parses to no entries adds nothing to m_lstValue, while its scope is
      // still added, so the two lists can differ in length.
      if (value.Count > 0)
        m_lstValue.Add(value);
    }
    m_iAnimation = cs.ReadInt32();                                         //动作参数
    m_fBreakTime = cs.ReadFloat();                                         //等待时间 
    m_strShootEffectPart = cs.ReadStr();                                   //释放特效挂载部件
    m_iShootEffect = cs.ReadInt32();                                       //释放特效
    m_iBoomEffect = cs.ReadInt32();                                        //爆炸特效
    m_fFllowSpeed = cs.ReadFloat();                                        //特效跟随速度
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
    m_lstValue.Clear();
    m_lstValueScope.Clear();
    // Reads the same layout as Read, one scope entry then one value string for each entry, and
    // advances index past both.
    for (int i = 0; i < SKILL_VALUE_COUNT; i++)
    {
      m_lstValueScope.Add(Convert.ToSingle(infoList[index++]));
      string str = infoList[index++];
      List<List<int>> value = UtilityFunction.AnalyticalStringValue(str);
      if (value.Count > 0)
        m_lstValue.Add(value);
    }
    m_iAnimation = Convert.ToInt32(infoList[index++]);             //动作参数
    m_fBreakTime = Convert.ToSingle(infoList[index++]);            //等待时间 
    m_strShootEffectPart = infoList[index++];                      //释放特效挂载部件
    m_iShootEffect = Convert.ToInt32(infoList[index++]);           //释放特效
    m_iBoomEffect = Convert.ToInt32(infoList[index++]);            //爆炸特效 
    m_fFllowSpeed = Convert.ToSingle(infoList[index++]);           //特效跟随速度
  }

  //---------------------------------------------------------------------------------------------------
  /// <summary>
  /// 克隆 
  /// </summary>
  public override CSkillBase Clone()
  {
    SkillUpdateFollow cloneSkill = new SkillUpdateFollow(this);
    return cloneSkill;
  }

  //---------------------------------------------------------------------------------------------------
  /// <summary>
  /// 初始化 
  /// </summary>
  public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
  {
    base.Init(sourceRole, targetRole, targetPos);
    // Reset so each cast launches its effect again.
    m_bIsBreak = false;
    m_iNowEffectId = 0;
  }

  //---------------------------------------------------------------------------------------------------
  /// <summary>
  /// 描述:动作->间隔->创建跟随特效->碰撞(玩家)->播放爆炸特效->对目标计算伤害
  /// </summary>
  public override bool Update()
  {
    if (!base.Update())
      return false;

    switch (m_sUpdateStatus)
    {
      case SKILL_STATUS_BEGIN:
        {
          // There is no setup, so the first frame only moves on to the animation state.
          m_sUpdateStatus++;
        }
        break;
      case SKILL_STATUS_SHOOT_BEGIN:
        {
          //播放动作
          if (m_cSourceRole != null)
          {
            ModAnimation modAni = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
            modAni.PlayAnimation((ACTION_INDEX)m_iAnimation);
          }
          m_sUpdateStatus++;
        }
        break;
      case SKILL_STATUS_SHOOT_MIDDLE:
        {
          ModAnimation modAni = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
          // The guard on m_bIsBreak makes this block run once; it is set before the type check, so
          // a bad effect id logs once instead of every frame.
          if (GameTime.time - m_fCreateTime > m_fBreakTime && !m_bIsBreak)
          {
            m_bIsBreak = true;
            CEffectData eData = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iShootEffect);

            if (eData != null && eData.Type == 3)
            {
              Vector3 shootPos = GetMeshPosByBone(m_cSourceRole, m_strShootEffectPart);

              //创建特效
              m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFllow(m_iShootEffect, shootPos, Quaternion.identity, m_cTargetRole.GetTrans().gameObject, m_fFllowSpeed);
              //赋予特效控制脚本中设置碰撞器
              SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId).GetComponent<EffectFllow>().SetCallBackFun(EffCollisionEnter);
              // The collider is looked up through ActorManager with the effect id.
              Collider effCollider = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponent<Collider>();
              //与同组不碰撞
              List<Role> ally = SceneManager.RoleMan.GetAllyRole(m_cSourceRole);
              // Collisions with the caster and its allies are turned off, so EffCollisionEnter
              // only sees other objects.
              Physics.IgnoreCollision(effCollider, m_cSourceRole.GetTrans().GetComponent<Collider>());
              foreach (Role _ally in ally)
              {
                Collider groupCollider = _ally.GetTrans().GetComponent<Collider>();
                Physics.IgnoreCollision(effCollider, groupCollider);
              }
              //不与地面碰
              Physics.IgnoreCollision(effCollider, Terrain.activeTerrain.GetComponent<Collider>());

            }else
            {
              Debug.LogError("The Effect type is Error or there is no Effect.");
            }
          }
          //到休息时间先播放完动作再结束技能
          if (!modAni.IsPlaying((ACTION_INDEX)m_iAnimation) && m_bIsBreak)
          {
            m_sUpdateStatus++;
          }
        }
        break;
      case SKILL_STATUS_SHOOT_END:
        // A pass-through state that adds one frame before the skill ends.
        m_sUpdateStatus++;
        break;
      case SKILL_STATUS_END:
        return false;
    }
    return true;
  }

  //---------------------------------------------------------------------------------------------------
  /// <summary>
  /// 跟随特效碰撞事件
  /// </summary>
  private void EffCollisionEnter(int id, GameObject go, ContactPoint[] contactPoints)
  {
    Role mTarget = RoleBaseFun.GetRoleScriptFromGo(go);
    if (mTarget != null && mTarget._roleType == ROLE_TYPE.RT_PLAYER)
    {
      //碰撞以后删掉特效
      SingletonMono<EffectManager>.GetInstance().Delete(id);
      //爆炸特效   
      SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iBoomEffect, contactPoints[0].point, Quaternion.identity);
      //计算
      CalculationValue(0, m_cSourceRole, mTarget, contactPoints[0].point);
    }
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
