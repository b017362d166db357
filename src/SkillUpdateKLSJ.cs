/*
 * Runs a timed skill in which the caster plays its death animation and shows an effect. For eight
 * seconds the target gets a buff while the two are within m_fDis of each other and loses it
 * otherwise. When time is up, the skill deletes the effect, strips the buff, sets the caster's HP
 * percent to zero and makes it die, then finishes. The per-hit lists of times and hurt values are
 * read, written and copied in step with m_iHitCount, and Destory stops the caster's collider
 * module if it has one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 被剑阵圈定在场内的敌人, 会不断受到伤害, 直到自己或敌人离开剑阵. 
/// </summary>
public class SkillUpdateKLSJ : CSkillBase
{
#region Constants

  private const short SKILL_STATUS_NONE = 0;
  private const short SKILL_STATUS_BEGIN = 1; //技能开始
  private const short SKILL_STATUS_SHOOT_BEGIN = 2; //技能初始 
  private const short SKILL_STATUS_SHOOT_MIDDLE = 3; //技能中间（逻辑）
  private const short SKILL_STATUS_SHOOT_END = 4; //技能结束处理
  private const short SKILL_STATUS_END = 5; //技能清理退出

#endregion

#region Fields

  private int m_iEffectId;
  /// <summary>
  /// Number of entries in each of the three hit lists. Read, TextRead and the copy constructor use
  /// it to size the lists, so the lists and this count must agree.
  /// </summary>
  private int m_iHitCount;
  private int m_iBuffId;

  private float m_fDis;
  private int m_iNowEffectId;
  /// <summary>
  /// Ensures the effect is spawned at most once per Init.
  /// </summary>
  private bool m_bIsEffect;
  private Vector3 m_vecPos;


  /// <summary>
  /// Parallel lists indexed by hit: entry i of each list belongs to the same hit.
  /// </summary>
  private List<float> m_lstHitTime = new List<float>();
  private List<float> m_lstEndTime = new List<float>();
  private List<float> m_lstHurtValue = new List<float>();

#endregion

#region Constructors and Destructors

  public SkillUpdateKLSJ()
  {
    m_sTargetType = (Int16) TARGET_TYPE.TT_NONE;
    m_sRangeType = (Int16) RANGE_TYPE.RANGE_HALF_SPHERE;

    m_sStopAnimateState = (Int16) STOP_ANIMATE_STATUS.STOP_SHOOTSTATUS;
  }

  /// <summary>
  /// Reads indices 0 to m_iHitCount-1 of the source lists, so each list must hold at least that
  /// many entries or indexing throws.
  /// </summary>
  public SkillUpdateKLSJ(SkillUpdateKLSJ susj) : base(susj)
  {
    m_iEffectId = susj.m_iEffectId;

    m_iHitCount = susj.m_iHitCount;


    m_lstEndTime.Clear();
    m_lstHitTime.Clear();
    m_lstHurtValue.Clear();
    for (int i = 0; i < m_iHitCount; i++)
    {
      m_lstHitTime.Add(susj.m_lstHitTime[i]);
      m_lstEndTime.Add(susj.m_lstEndTime[i]);
      m_lstHurtValue.Add(susj.m_lstHurtValue[i]);
    }


    m_iBuffId = susj.m_iBuffId;
    m_fDis = susj.m_fDis;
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

    KeyValuePair<string, Type>[] effect = UtilityRoleResource.GetEffectResPath(m_iEffectId);
    if (effect != null)
    {
      reslist.AddRange(effect);
    }

    return reslist.ToArray();
  }

  public override CSkillBase Clone()
  {
    SkillUpdateKLSJ sut = new SkillUpdateKLSJ(this);

    return sut;
  }

  public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
  {
    base.Init(sourceRole, targetRole, targetPos);
    m_iNowEffectId = 0;
    m_bIsEffect = false;
  }

  public override void Write(UnityUtility.CSerializer cs)
  {
    base.Write(cs);

    cs.Write(m_iEffectId);

    cs.Write(m_iHitCount);
    // Each hit is written as an interleaved triple, not list by list. For m_iHitCount 2 the stream
    // is count, t0, e0, v0, t1, e1, v1, and Read and TextRead expect that layout.
    for (int i = 0; i < m_iHitCount; i++)
    {
      cs.Write(m_lstHitTime[i]);
      cs.Write(m_lstEndTime[i]);
      cs.Write(m_lstHurtValue[i]);
    }

    cs.Write(m_iBuffId);

    cs.Write(m_fDis);
  }

  public override void Read(UnityUtility.CSerializer cs)
  {
    base.Read(cs);

    m_iEffectId = cs.ReadInt32();

    m_iHitCount = cs.ReadInt32();

    m_lstHitTime.Clear();
    m_lstEndTime.Clear();
    m_lstHurtValue.Clear();
    for (int i = 0; i < m_iHitCount; i++)
    {
      m_lstHitTime.Add(cs.ReadFloat());
      m_lstEndTime.Add(cs.ReadFloat());
      m_lstHurtValue.Add(cs.ReadFloat());
    }

    m_iBuffId = cs.ReadInt32();
    m_fDis = cs.ReadFloat();
  }

  public override void TextRead(List<string> infoList, ref int index)
  {
    base.TextRead(infoList, ref index);

    m_iEffectId = Convert.ToInt32(infoList[index++]);

    m_iHitCount = Convert.ToInt32(infoList[index++]);

    m_lstHitTime.Clear();
    m_lstEndTime.Clear();
    m_lstHurtValue.Clear();
    // A count of zero or below reads no triples and leaves all three lists empty.
    for (int i = 0; i < m_iHitCount; i++)
    {
      m_lstHitTime.Add(Convert.ToSingle(infoList[index++]));
      m_lstEndTime.Add(Convert.ToSingle(infoList[index++]));
      m_lstHurtValue.Add(Convert.ToSingle(infoList[index++]));
    }

    m_iBuffId = Convert.ToInt32(infoList[index++]);
    m_fDis = Convert.ToSingle(infoList[index++]);
  }

  public override void Destory()
  {
    // The as-cast gives null when the caster has no collider module of this type, and then nothing
    // is stopped.
    ModColliderProperty modCollider = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
    if (null != modCollider)
    {
      modCollider.Stop();
    }
    base.Destory();
  }

  public override bool Update()
  {
    bool bResult = base.Update();
    if (!bResult)
    {
      return bResult;
    }
    var modAnimation = (ModAnimation) m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);

    switch (m_sUpdateStatus)
    {
      case SKILL_STATUS_BEGIN:
        m_sUpdateStatus++;
        break;
      case SKILL_STATUS_SHOOT_BEGIN:
        // The caster plays its death animation once, without looping, at the start of the shot.
        modAnimation.PlayAnimation(ACTION_INDEX.AN_DIE, WrapMode.Once);

        // The effect spawns only for a nonzero id and at most once per Init, at the caster's
        // position and rotation.
        if (!m_bIsEffect && m_iEffectId != 0)
        {
          m_bIsEffect = true;
          m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
        }
        m_fCreateTime = GameTime.time;
        m_sUpdateStatus++;

        break;
      case SKILL_STATUS_SHOOT_MIDDLE:
         ModBuffProperty buffproperty = (ModBuffProperty) m_cTargetRole.GetModule(MODULE_TYPE.MT_BUFF);
         // Distance is measured every frame. Within m_fDis the buff is added and beyond it
         // removed: with m_fDis 5, a target at 4 gains the buff and one at 6 loses it, while
         // exactly 5 counts as inside.
         float fDis = Vector3.Distance(m_cSourceRole.GetPos(), m_cTargetRole.GetPos());

        if (fDis <= m_fDis && buffproperty != null)
        {
          buffproperty.AddBuff(m_iBuffId);
        }
        if (fDis > m_fDis && buffproperty != null)
        {
          buffproperty.DelBuff(m_iBuffId);
        }

        // The end comes on the first frame more than 8 s after SHOOT_BEGIN stored m_fCreateTime,
        // whatever the distance.
        if ((GameTime.time - m_fCreateTime) > 8)
        {
          SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);

          ModBuffProperty modBuff = m_cTargetRole.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty;
          if (modBuff != null && modBuff.ContainBuff(m_iBuffId))
          {
            modBuff.DelBuff(m_iBuffId);
          }

          // The caster must be a Monster here. Its HP percent is set to 0 before Die(false) is
          // called.
          Monster monster = m_cSourceRole as Monster;
          ModAttribute modAttribute = monster.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
          modAttribute.UpdateAttributePercent(ATTRIBUTE_TYPE.ATT_HP, 0, false);

          monster.Die(false);
          m_sUpdateStatus++;
        }

        break;
      case SKILL_STATUS_SHOOT_END:
        m_sUpdateStatus++;
        break;

      // This is the only state in which the method itself returns false.
      case SKILL_STATUS_END:
        return false;
    }

    return true;
  }

#endregion
}
