/*
 * Runs a skill as a per-frame state machine. It first deletes every role held in
 * CSkillBase.SJMonsters from the scene, then spawns an effect at the caster and moves it onto the
 * caster every frame. While active, it removes buff 208 from enemies returned by a 5-unit query
 * around the caster, and it stays active until a 25-unit query returns none; two pass-through
 * states then lead to completion. Besides the animation and effect ids, one value scope and one
 * value set are serialized, and Write, Read and TextRead keep the same field order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// 冲锋击
/// </summary>
public class SkillUpdateKLSC : CSkillBase
{
#region Constants

  private const short SKILL_VALUE_COUNT = 1;
  private const short SKILL_STATUS_NONE = 0;
  private const short SKILL_STATUS_BEGIN = 1; //技能开始
  private const short SKILL_STATUS_SHOOT_BEGIN = 2; //技能初始 
  private const short SKILL_STATUS_SHOOT_MIDDLE = 3; //技能中间（逻辑）
  /// <summary>
  /// Update steps between statuses by increment, so states run 3, 4, 5, 6 in order. The order of
  /// the case labels in the switch does not matter.
  /// </summary>
  private const short SKILL_STATUS_SHOOT_MIDDLE_END = 4;
  private const short SKILL_STATUS_SHOOT_END = 5; //技能结束处理
  private const short SKILL_STATUS_END = 6; //技能清理退出

#endregion

#region Fields

  private int m_iAnimation;
  private int m_iEffect;

  /// <summary>
  /// Handle returned by AddEffectFixure, used each frame to look up the spawned effect object. Init
  /// resets it to 0.
  /// </summary>
  private int m_iNowEffectId;
  private Vector3 m_vecShootTarget;


  /// <summary>
  /// The role the effect follows and around which enemies are queried. It is set to the caster when
  /// the shot begins.
  /// </summary>
  private Role m_cRole;

#endregion

#region Constructors and Destructors

  public SkillUpdateKLSC()
  {
    m_sTargetType = (Int16) TARGET_TYPE.TT_ENEMY;
    m_sRangeType = (Int16) RANGE_TYPE.RANGE_HALF_SPHERE;

    m_sStopAnimateState = (Int16) STOP_ANIMATE_STATUS.STOP_SHOOTSTATUS;
  }

  /// <summary>
  /// Copies only the animation and effect ids. This constructor does not copy the value lists or
  /// the runtime fields.
  /// </summary>
  public SkillUpdateKLSC(SkillUpdateKLSC susc) : base(susc)
  {
    m_iAnimation = susc.m_iAnimation;
    m_iEffect = susc.m_iEffect;
  }

#endregion

#region Public Methods and Operators

  public override KeyValuePair<string, Type>[] GetRes()
  {
    List<KeyValuePair<string, Type>> reslist = new List<KeyValuePair<string, Type>>();
    if (base.GetRes() != null)
    {
      reslist.AddRange(base.GetRes());
    }


    KeyValuePair<string, Type>[] effect = UtilityRoleResource.GetEffectResPath(m_iEffect);
    if (effect != null)
    {
      reslist.AddRange(effect);
    }

    return reslist.ToArray();
  }

  public override void Write(UnityUtility.CSerializer cs)
  {
    base.Write(cs);

    // SKILL_VALUE_COUNT is 1, so one scope float and one value string are written. If m_lstValue
    // has no entry at that index, string.Empty is written in its place.
    for (int index = 0; index < SKILL_VALUE_COUNT; index++)
    {
      cs.Write(m_lstValueScope[index]);
      string strInfo = index < m_lstValue.Count ? UnityUtility.UtilityFunction.AnalyticalIntValue(m_lstValue[index]) : string.Empty;
      cs.Write(strInfo);
    }

    cs.Write(m_iAnimation);
    cs.Write(m_iEffect);
  }

  public override void Read(UnityUtility.CSerializer cs)
  {
    base.Read(cs);

    // Both lists are cleared first, so reading into a reused instance does not append to old data.
    m_lstValue.Clear();
    m_lstValueScope.Clear();

    for (int i = 0; i < SKILL_VALUE_COUNT; i++)
    {
      m_lstValueScope.Add(cs.ReadFloat());
      string strvalue = cs.ReadStr();
      List<List<int>> sValue = UnityUtility.UtilityFunction.AnalyticalStringValue(strvalue);
      // A value string that parses to no entries is skipped, so m_lstValue can end up shorter than
      // m_lstValueScope. Write allows for this by checking the count.
      if (sValue.Count > 0)
      {
        m_lstValue.Add(sValue);
      }
    }

    m_iAnimation = cs.ReadInt32();
    m_iEffect = cs.ReadInt32();
  }

  public override void TextRead(List<string> infoList, ref int index)
  {
    base.TextRead(infoList, ref index);

    m_lstValue.Clear();
    m_lstValueScope.Clear();

    for (var i = 0; i < SKILL_VALUE_COUNT; i++)
    {
      m_lstValueScope.Add(Convert.ToSingle(infoList[index++]));
      string strvalue = infoList[index++];
      List<List<int>> sValue = UnityUtility.UtilityFunction.AnalyticalStringValue(strvalue);
      if (sValue.Count > 0)
      {
        m_lstValue.Add(sValue);
      }
    }

    m_iAnimation = Convert.ToInt32(infoList[index++]); ;

    m_iEffect = Convert.ToInt32(infoList[index++]);
  }


  public override CSkillBase Clone()
  {
    SkillUpdateKLSC sukc = new SkillUpdateKLSC(this);

    return sukc;
  }


  public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
  {
    base.Init(sourceRole, targetRole, targetPos);
    m_iNowEffectId = 0;
  }

  public override bool Update()
  {
    bool bResult = base.Update();
    if (!bResult)
    {
      return bResult;
    }


    switch (m_sUpdateStatus)
    {

      case SKILL_STATUS_BEGIN:
        {
          // Deletes every role in the shared SJMonsters collection. This runs only once, because
          // the state advances immediately.
          foreach (var monster in CSkillBase.SJMonsters)
            SceneManager.RoleMan.DelRole(monster);
          m_sUpdateStatus++;
          break;
        }
      case SKILL_STATUS_SHOOT_BEGIN:
        {
          // The target position is pinned to where the caster stands now, and the effect is
          // spawned there with identity rotation.
          m_vecTargetPos = m_cSourceRole.GetPos();
          m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffect, m_cSourceRole.GetPos(), Quaternion.identity);
          m_cRole = m_cSourceRole;
          m_fCreateTime = GameTime.time;
          m_sUpdateStatus++;
        }

        break;
      case SKILL_STATUS_SHOOT_MIDDLE:
        {
          // The effect object is looked up through its handle every frame and moved onto the role.
          // GetObject must find it, because its result is used without a null check.
          var effect = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId);
          effect.transform.position = m_cRole.GetPos();

          // Each frame, every enemy the 5-unit query returns loses buff 208 if it has it. The buff
          // module is cast without a null check.
          List<Role> monsters = SceneManager.RoleMan.GetNearestEnmitys(m_cRole, m_cRole.GetPos(), 5f);
          foreach (var monster in monsters)
          {
            ModBuffProperty modBuff = (ModBuffProperty) monster.GetModule(MODULE_TYPE.MT_BUFF);
            if (modBuff.ContainBuff(208))
              modBuff.DelBuff(208);
          }

          // The skill advances only when the 25-unit query around the caster returns no roles.
          List<Role> monstersN = SceneManager.RoleMan.GetNearestEnmitys(m_cSourceRole, m_cSourceRole.GetPos(), 25f);
          if (monstersN.Count == 0)
            m_sUpdateStatus++;
        }


        break;
      case SKILL_STATUS_SHOOT_END:
        m_sUpdateStatus++;

        break;
      case SKILL_STATUS_SHOOT_MIDDLE_END:
        m_sUpdateStatus++;
        break;
      // This is the only state in which the method itself returns false.
      case SKILL_STATUS_END:
        return false;
    }

    return true;
  }

  public override void Destory()
  {
    base.Destory();
  }

#endregion
}
