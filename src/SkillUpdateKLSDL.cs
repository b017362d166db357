/*
 * Drives a timed skill between the caster and its target as a per-frame state machine that also
 * switches a camera area feature for its duration. On start it applies one camera feature and
 * plays an animation. After m_fBreakTime it spawns an effect whose LightingCombine links the
 * caster's and the target's transforms. It then hurts the target every 1.5 seconds until the two
 * are within m_fDelDis of each other or the caster dies, and then restores the camera with
 * m_iInitalId. The fields fca, m_bIsBreak and m_iNowEffectId carry state from Update to Destory,
 * which undoes the effect and the camera feature if the skill is torn down partway through.
 */
#region

using System;
using System.Collections.Generic;
using UnityEngine;
using Object = System.Object;

#endregion

/// <summary>
///   气海雷
/// </summary>
public class SkillUpdateKLSDL : CSkillBase
{
#region Constants

  private const short SKILL_VALUE_COUNT = 1;

  private const short SKILL_STATUS_NONE = 0;
  private const short SKILL_STATUS_BEGIN = 1; //技能开始
  private const short SKILL_STATUS_SHOOT_BEGIN = 2; //技能初始 
  private const short SKILL_STATUS_SHOOT_MIDDLE = 3; //技能中间（逻辑）
  private const short SKILL_STATUS_SHOOT_END = 4; //技能结束处理
  /// <summary>
  /// An extra state after SHOOT_END that restores the camera. Statuses advance by increment, so the
  /// numbering must stay consecutive.
  /// </summary>
  private const short SKILL_STATUS_SHOOT_END_END = 5; //技能结束处理
  private const short SKILL_STATUS_END = 6; //技能清理退出

#endregion

#region Fields

  private int m_iAnimation;

  private int m_iEffectId;

  /// <summary>
  /// Seconds after the animation starts before the linking effect is spawned.
  /// </summary>
  private float m_fBreakTime;

  //距离自己有多远
  private float m_fDelDis;

  /// <summary>
  /// Stored as a positive amount; Update negates it when filling FightInfo._damage.
  /// </summary>
  private float m_fHitValue;

  private int m_iAreaId;
  private int m_iFaetureId;

  private int m_iInitalId;
  private int m_iNowEffectId;

  /// <summary>
  /// Set once the effect has been spawned. Both the exit from SHOOT_MIDDLE and the cleanup in
  /// Destory depend on it.
  /// </summary>
  private bool m_bIsBreak;

  /// <summary>
  /// Camera area looked up in the begin state. It is kept so that Update or Destory can later
  /// restore the initial feature.
  /// </summary>
  private FightCameraArea fca;

#endregion

#region Constructors and Destructors

  public SkillUpdateKLSDL()
  {
    m_sTargetType = (Int16) TARGET_TYPE.TT_FRIEND;
    m_sRangeType = (Int16) RANGE_TYPE.RANGE_HALF_SPHERE;

    m_sStopAnimateState = (Int16) STOP_ANIMATE_STATUS.STOP_SHOOTSTATUS;
  }

  /// <summary>
  /// Copies the eight configuration fields. Init resets m_bIsBreak and m_iNowEffectId, and Update
  /// sets fca.
  /// </summary>
  public SkillUpdateKLSDL(SkillUpdateKLSDL susdl) : base(susdl)
  {
    m_iAnimation = susdl.m_iAnimation;
    m_iEffectId = susdl.m_iEffectId;
    m_fBreakTime = susdl.m_fBreakTime;
    m_fDelDis = susdl.m_fDelDis;
    m_fHitValue = susdl.m_fHitValue;
    m_iAreaId = susdl.m_iAreaId;
    m_iFaetureId = susdl.m_iFaetureId;
    m_iInitalId = susdl.m_iInitalId;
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

    // Preloads the effect configured in m_iEffectId and two fixed effect ids.
    KeyValuePair<string, Type>[] effectCfg = UtilityRoleResource.GetEffectResPath(m_iEffectId);
    if (effectCfg != null)
    {
      reslist.AddRange(effectCfg);
    }

    KeyValuePair<string, Type>[] effect219 = UtilityRoleResource.GetEffectResPath(279);
    if (effect219 != null)
    {
      reslist.AddRange(effect219);
    }

    KeyValuePair<string, Type>[] effect220 = UtilityRoleResource.GetEffectResPath(280); 
    if (effect220 != null)
    {
      reslist.AddRange(effect220);
    }

    return reslist.ToArray();
  }

  public override CSkillBase Clone()
  {
    SkillUpdateKLSDL sukc = new SkillUpdateKLSDL(this);

    return sukc;
  }

  public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
  {
    base.Init(sourceRole, targetRole, targetPos);
    m_iNowEffectId = 0;
    m_bIsBreak = false;
  }

  public override void Write(UnityUtility.CSerializer cs)
  {
    // The field order must match Read and TextRead.
    base.Write(cs);
    cs.Write(m_iAnimation);
    cs.Write(m_iEffectId);
    cs.Write(m_fBreakTime);
    cs.Write(m_fDelDis);
    cs.Write(m_fHitValue);
    cs.Write(m_iAreaId);
    cs.Write(m_iFaetureId);
    cs.Write(m_iInitalId);
  }

  public override void Read(UnityUtility.CSerializer cs)
  {
    base.Read(cs);
    m_iAnimation = cs.ReadInt32();

    m_iEffectId = cs.ReadInt32();
    m_fBreakTime = cs.ReadFloat();
    m_fDelDis = cs.ReadFloat();
    m_fHitValue = cs.ReadFloat();
    m_iAreaId = cs.ReadInt32();
    m_iFaetureId = cs.ReadInt32();
    m_iInitalId = cs.ReadInt32();
  }

  public override void TextRead(List<string> infoList, ref int index)
  {
    base.TextRead(infoList, ref index);

    m_iAnimation = Convert.ToInt32(infoList[index++]); ;

    m_iEffectId = Convert.ToInt32(infoList[index++]);
    m_fBreakTime = Convert.ToSingle(infoList[index++]);
    
    m_fDelDis = Convert.ToSingle(infoList[index++]);
    m_fHitValue = Convert.ToSingle(infoList[index++]);
    m_iAreaId = Convert.ToInt32(infoList[index++]);
    m_iFaetureId = Convert.ToInt32(infoList[index++]);
    m_iInitalId = Convert.ToInt32(infoList[index++]);
  }

  public override void Destory()
  {
    // The effect is deleted here only if it was spawned and the skill has not moved past
    // SHOOT_END. Leaving SHOOT_END already deletes the effect and moves on to status 5, so this
    // check prevents a second delete of the same handle.
    if (m_bIsBreak && m_iNowEffectId != 0 && m_sUpdateStatus <= SKILL_STATUS_SHOOT_END)
    {
      SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);
    }
    // Statuses 2 to 5 cover exactly the span after BEGIN applied the camera feature and before
    // SHOOT_END_END restored it. The initial feature is therefore reapplied here only when the
    // skill is cut off within that span.
    if (fca != null && m_sUpdateStatus > SKILL_STATUS_BEGIN && m_sUpdateStatus < SKILL_STATUS_END)
    {
      fca.ApplyFeature(m_iInitalId, null);
    }
    base.Destory();
  }

  public override bool Update()
  {
    var bResult = base.Update();

    if (!bResult)
    {
      return bResult;
    }

    var modAnimation = (ModAnimation) m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);


    switch (m_sUpdateStatus)
    {
      case SKILL_STATUS_BEGIN:

        // If the area is missing, only a warning is logged and the skill still proceeds. Later,
        // Destory skips the restore and SHOOT_END_END warns.
        fca = BroadcastManager.Instance.GetArea(m_iAreaId);
        if (fca != null)
        {
          fca.ApplyFeature(m_iFaetureId, null);
        }
        else
        {
          Debug.LogWarning("*****can't find  Camera  AreaId");
        }


        m_sUpdateStatus++;
        break;

      case SKILL_STATUS_SHOOT_BEGIN:
        modAnimation.PlayAnimation((ACTION_INDEX)m_iAnimation);

        m_fCreateTime = GameTime.time;
        m_sUpdateStatus++;
        break;


      case SKILL_STATUS_SHOOT_MIDDLE:

        // Spawns the effect once, on the first Update at least m_fBreakTime seconds after the
        // animation began. For example, with m_fBreakTime 0.5 and frames every 0.2 s, this is the
        // frame at 0.6 s.
        if (GameTime.time - m_fCreateTime >= m_fBreakTime && m_bIsBreak == false)
        {
          m_bIsBreak = true;

          m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(
               m_iEffectId,
               m_cSourceRole.GetPos(),
               m_cSourceRole.GetTrans().rotation);
          // The spawned object must carry a LightingCombine, and the target role must be set,
          // because none of these results are null-checked.
          var lightCombine = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponent<LightingCombine>();
          lightCombine.StartTrans = m_cSourceRole.GetTrans();
          lightCombine.EndTrans = m_cTargetRole.GetTrans();
        }

        // Leaving this state needs both a stopped animation and a spawned effect, so a short
        // animation still waits for the break time. The timestamp is reset here, so the first hit
        // lands 1.5 s later.
        if (!modAnimation.IsPlaying((ACTION_INDEX)m_iAnimation) && m_bIsBreak)
        {
          m_fCreateTime = GameTime.time;
          m_sUpdateStatus++;
        }
        break;

      case SKILL_STATUS_SHOOT_END:
        // The distance is measured before the hit, and this same value decides the exit below.
        float dis = Vector3.Distance(m_cSourceRole.GetPos(), m_cTargetRole.GetPos());


        // One hit every 1.5 s, counted from the last reset. With m_fHitValue 100, each hit carries
        // _damage -100.
        if (GameTime.time - m_fCreateTime >= 1.5f)
        {
          m_fCreateTime = GameTime.time;
          var fight = (ModFight)m_cTargetRole.GetModule(MODULE_TYPE.MT_FIGHT);

          FightInfo fi = new FightInfo();
          fi._role = m_cSourceRole;
          fi._damage = m_fHitValue * -1f;
          fi._fightType = FightInfo.FightType.FT_MAG;
          fi.attackPoint = m_cSourceRole.GetPos();
          fi.timeScaleID = 1;
          fight.Hurt(fi, ACTION_INDEX.AN_NONE);
        }


        // Ends when the caster is within m_fDelDis of the target or is dead, deleting the effect
        // before advancing.
        if (dis <= m_fDelDis || m_cSourceRole.IsDead())
        {
          SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);
          m_sUpdateStatus++;
        }
        break;

      case SKILL_STATUS_SHOOT_END_END:
        // Restores the camera feature m_iInitalId when the skill completes normally.
        if (fca != null)
        {
          fca.ApplyFeature(m_iInitalId, null);
        }
        else
        {
          Debug.LogWarning("** FightCameraArea  is  Null**");
        }
        m_sUpdateStatus++;

        break;

      case SKILL_STATUS_END:
        return false;

      default:
        break;
    }

    return true;
  }

#endregion
}
