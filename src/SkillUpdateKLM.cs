/*
 * Runs a skill aimed at the caster's own range as a per-frame state machine, once base.Update
 * allows it. It plays a configured animation and an optional start effect at the caster. It then
 * applies a configured buff to the target role until that animation stops, and finally reports
 * completion. Configuration arrives through Read or TextRead, which take fields in the order Write
 * emits them, and Clone uses the copy constructor so each cast gets a separate instance with the
 * same configuration.
 */
#region

using System;
using System.Collections.Generic;
using UnityEngine;

#endregion

/// <summary>
///   通用被动技能
/// </summary>
public class SkillUpdateKLM : CSkillBase
{
#region Constants

  private const short SKILL_VALUE_COUNT = 1;
  private const short SKILL_STATUS_NONE = 0;
  /// <summary>
  /// Update moves between statuses with m_sUpdateStatus++, so these values must stay consecutive
  /// and in this order.
  /// </summary>
  private const short SKILL_STATUS_BEGIN = 1; //技能开始
  private const short SKILL_STATUS_SHOOT_BEGIN = 2; //技能初始 
  private const short SKILL_STATUS_SHOOT_MIDDLE = 3; //技能中间（逻辑）
  private const short SKILL_STATUS_SHOOT_END = 4; //技能结束处理
  private const short SKILL_STATUS_END = 5; //技能清理退出

#endregion

#region Fields

  private int m_iAnimation;
  private int m_iStartEffect;

  private float m_fBreakTime;
  private string m_strEffectPart;

  private int m_iBuffId;

  private int m_iMonsterCount = 0;

#endregion

#region Constructors and Destructors

  public SkillUpdateKLM()
  {
    //通用被动技能
    m_sTargetType = 4;
    m_sRangeType = (Int16) RANGE_TYPE.RANGE_SELF;

    m_sStopAnimateState = (Int16) STOP_ANIMATE_STATUS.STOP_SHOOTSTATUS;
  }

  /// <summary>
  /// Copies all six configuration fields this class serializes, so a clone matches the prototype it
  /// came from.
  /// </summary>
  public SkillUpdateKLM(SkillUpdateKLM sukm) : base(sukm)
  {
    m_iAnimation = sukm.m_iAnimation;
    m_iStartEffect = sukm.m_iStartEffect;
    m_fBreakTime = sukm.m_fBreakTime;
    m_strEffectPart = sukm.m_strEffectPart;
    m_iBuffId = sukm.m_iBuffId;
    m_iMonsterCount = sukm.m_iMonsterCount;
  }

#endregion

#region Public Methods and Operators

  /// <summary>
  /// Combines the base resources with the paths for m_iStartEffect. A null from either source is
  /// skipped, so the result can be empty but never null.
  /// </summary>
  public override KeyValuePair<string, Type>[] GetRes()
  {
    List<KeyValuePair<string, Type>> reslist = new List<KeyValuePair<string, Type>>();
    if (base.GetRes() != null)
    {
      reslist.AddRange(base.GetRes());
    }

    KeyValuePair<string, Type>[] start = UtilityRoleResource.GetEffectResPath(m_iStartEffect);
    if (start != null)
    {
      reslist.AddRange(start);
    }
    return reslist.ToArray();
  }

  public override CSkillBase Clone()
  {
    SkillUpdateKLM sukc = new SkillUpdateKLM(this);

    return sukc;
  }


  public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
  {
    base.Init(sourceRole, targetRole, targetPos);
  }

  public override void Write(UnityUtility.CSerializer cs)
  {
    base.Write(cs);

    // The field order here must match Read and TextRead exactly. Changing one without the others
    // shifts every later value.
    cs.Write(m_iAnimation);
    cs.Write(m_iStartEffect);
    cs.Write(m_fBreakTime);
    cs.Write(m_strEffectPart);

    cs.Write(m_iBuffId);
    cs.Write(m_iMonsterCount);
  }

  public override void Read(UnityUtility.CSerializer cs)
  {
    base.Read(cs);
    m_iAnimation = cs.ReadInt32();
    m_iStartEffect = cs.ReadInt32();
    m_fBreakTime = cs.ReadFloat();
    m_strEffectPart = cs.ReadStr();

    m_iBuffId = cs.ReadInt32();
    m_iMonsterCount = cs.ReadInt32();
  }

  public override void TextRead(List<string> infoList, ref int index)
  {
    base.TextRead(infoList, ref index);
    // Each Convert call takes one entry and advances the shared index, so the base class and this
    // class read consecutive slots. A missing entry or an entry that is not a number throws.
    m_iAnimation = Convert.ToInt32(infoList[index++]);

    m_iStartEffect = Convert.ToInt32(infoList[index++]);


    m_fBreakTime = Convert.ToSingle(infoList[index++]);
    m_strEffectPart = infoList[index++];


    m_iBuffId = Convert.ToInt32(infoList[index++]);

    m_iMonsterCount = Convert.ToInt32(infoList[index++]);
  }


  public override bool Update()
  {
    bool bResult = base.Update();
    if (!bResult)
    {
      return bResult;
    }
    var modAnimation = (ModAnimation) m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);

    // Status values outside 1 to 5 match no case, and the method returns true without changing
    // state.
    switch (m_sUpdateStatus)
    {
      case SKILL_STATUS_BEGIN:
      {
        m_sUpdateStatus++;
        break;
      }
      case SKILL_STATUS_SHOOT_BEGIN:
        // The effect is spawned only when the effect table knows the id and the id is nonzero. Its
        // position and rotation are taken from the caster at this moment.
        modAnimation.PlayAnimation((ACTION_INDEX) m_iAnimation);

        CEffectData effect = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iStartEffect);

        if (effect != null && m_iStartEffect != 0)
        {
          SingletonMono<EffectManager>.GetInstance().AddEffectFixure(
            m_iStartEffect,
            m_cSourceRole.GetPos(),
            m_cSourceRole.GetTrans().rotation);
        }

        m_fCreateTime = GameTime.time;

        m_sUpdateStatus++;
        break;
      case SKILL_STATUS_SHOOT_MIDDLE:
      {
        // AddBuff runs on every Update in this state, for as long as the animation plays, not just
        // once. A null target or a null buff module skips it.
        if (null != m_cTargetRole)
        {
          var buffProperty = (ModBuffProperty) m_cTargetRole.GetModule(MODULE_TYPE.MT_BUFF);

          if (null != buffProperty)
          {
            buffProperty.AddBuff(m_iBuffId);
          }
        }

        // If the animation has already stopped, the buff is still added once in this same call
        // before the state advances.
        if (!modAnimation.IsPlaying((ACTION_INDEX) m_iAnimation))
        {
          m_sUpdateStatus++;
        }
        break;
      }
      case SKILL_STATUS_SHOOT_END:
        m_sUpdateStatus++;
        break;
      case SKILL_STATUS_END:
        // This is the only state in which the method itself returns false.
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
