/*
 * Runs a charging strike with camera control as a per-frame state machine. The first state applies
 * a camera feature from area m_iAreaId, faces the target, plays the animation and binds effect
 * m_iEffectId to the caster. The charge state moves the caster forward, and the hit state turns
 * the bound effect's collider on and off by time so it deals m_fHurtValue as damage. The closing
 * state restores camera feature m_iInitalId and deletes the effect, while Destory stops its
 * collider if it still exists. m_iNowEffectId and fca carry the effect and the camera area from
 * the first state to the later ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class SkillUpdateEYCJ : CSkillBase
{
    const short SKILL_VALUE_COUNT = 1;

    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_BEGIN1 = 2;
    private const short SKILL_STATUS_SHOOT_BEGIN = 3;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 4;
    private const short SKILL_STATUS_SHOOT_END = 5;
    private const short SKILL_STATUS_END = 6;

    private int m_iAnimation;
    private int m_iEffectId;
    private float m_fHitTime;
    private float m_fSpeed;
    private int m_iHitAnimation;
    private float m_fHurtValue;
    /// <summary>
    /// Delays measured from the start of the hit state: the collider starts after m_fStartTime and
    /// is stopped after m_fEndTime.
    /// </summary>
    private float m_fStartTime;
    private float m_fEndTime;
    private int m_iAreaId;
    private int m_iFaetureId;
    private int m_iInitalId;
    private Vector3 m_vecStartPos;
    /// <summary>
    /// Whether the effect's collider has been started, so it starts at most once until it is
    /// stopped again.
    /// </summary>
    private bool m_bIsEffect = false;
    /// <summary>
    /// Effect-manager id of the bound effect, used by the hit state, the closing state and Destory;
    /// Init resets it to 0.
    /// </summary>
    private int m_iNowEffectId;

    /// <summary>
    /// Camera area found in the first state and reused to restore the camera at the end; null when
    /// the lookup fails.
    /// </summary>
    FightCameraArea fca;

    public SkillUpdateEYCJ()
    {
        m_sTargetType = ((Int16)TARGET_TYPE.TT_ENEMY);
        m_sRangeType = ((Int16)TargetRangeType.SINGLE);
        m_sStopAnimateState = ((int)ACTION_INDEX.ACTION_DIE);
    }
    /// <summary>
    /// Copies the configured values only; the per-cast effect state is set by Init.
    /// </summary>
    public SkillUpdateEYCJ(SkillUpdateEYCJ suhr)
        : base(suhr)
    {
        m_iAnimation = suhr.m_iAnimation;
        m_iEffectId = suhr.m_iEffectId;
        m_fHitTime = suhr.m_fHitTime;
        m_fSpeed = suhr.m_fSpeed;
        m_iHitAnimation = suhr.m_iHitAnimation;
        m_fHurtValue = suhr.m_fHurtValue;
        m_fStartTime = suhr.m_fStartTime;
        m_fEndTime = suhr.m_fEndTime;
        m_iAreaId = suhr.m_iAreaId;
        m_iFaetureId = suhr.m_iFaetureId;
        m_iInitalId = suhr.m_iInitalId;
    }
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> tree = new List<KeyValuePair<string, System.Type>>();
        if (base.GetRes() != null)
        {
            tree.AddRange(base.GetRes());
        }
        KeyValuePair<string, System.Type>[] strarr1 = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (strarr1 != null)
        {
            tree.AddRange(strarr1);
        }
        return tree.ToArray();
    }
    public override CSkillBase Clone()
    {
        SkillUpdateEYCJ tmpS = new SkillUpdateEYCJ(this);
        return tmpS;
    }
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_bIsEffect = false;
        m_iNowEffectId = 0;
    }

    /// <summary>
    /// Base fields first, then eleven fields in the order Read and TextRead read them back; the
    /// three orders must stay identical.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_iEffectId);
        cs.Write(m_fHitTime);
        cs.Write(m_fSpeed);
        cs.Write(m_iHitAnimation);
        cs.Write(m_fHurtValue);
        cs.Write(m_fStartTime);
        cs.Write(m_fEndTime);
        cs.Write(m_iAreaId);
        cs.Write(m_iFaetureId);
        cs.Write(m_iInitalId);
    }
    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        m_iAnimation = cs.ReadInt32();
        m_iEffectId = cs.ReadInt32();
        m_fHitTime = cs.ReadFloat();
        m_fSpeed = cs.ReadFloat();
        m_iHitAnimation = cs.ReadInt32();
        m_fHurtValue = cs.ReadFloat();
        m_fStartTime = cs.ReadFloat();
        m_fEndTime = cs.ReadFloat();
        m_iAreaId = cs.ReadInt32();
        m_iFaetureId = cs.ReadInt32();
        m_iInitalId = cs.ReadInt32();
    }
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_iEffectId = Convert.ToInt32(infoList[index++]);
        m_fHitTime = Convert.ToSingle(infoList[index++]);
        m_fSpeed = Convert.ToSingle(infoList[index++]);
        m_iHitAnimation = Convert.ToInt32(infoList[index++]);
        m_fHurtValue = Convert.ToSingle(infoList[index++]);
        m_fStartTime = Convert.ToSingle(infoList[index++]);
        m_fEndTime = Convert.ToSingle(infoList[index++]);
        m_iAreaId = Convert.ToInt32(infoList[index++]);
        m_iFaetureId = Convert.ToInt32(infoList[index++]);
        m_iInitalId = Convert.ToInt32(infoList[index++]);
    }
    public override bool Update()
    {
        if (!base.Update())
            return false;

        ModAnimation motionModule = ((ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION));
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {
                    // A missing area only logs a warning, and the skill still runs without the
                    // camera feature.
                    fca = BroadcastManager.Instance.GetArea(m_iAreaId);

                    if (fca != null)
                    {
                        fca.ApplyFeature(m_iFaetureId, null);
                    }
                    else
                    {
                        Debug.LogWarning("*****can't find  Camera  AreaId");
                    }
                    // Faces the target on the horizontal plane; this dereferences m_cTargetRole,
                    // so the skill needs a target when it starts.
                    m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                    motionModule.PlayAnimation((ACTION_INDEX)m_iAnimation);
                    // The effect follows the caster's object, and its id is kept for the collider
                    // and cleanup steps.
                    m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectBind(m_iEffectId, m_cSourceRole.GetTrans().gameObject);
                    m_fCreateTime = GameTime.time;
                    // Moves to BEGIN1, which only advances again, so the charge starts one frame
                    // later.
                    ++m_sUpdateStatus;
                    break;
                }

            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    // After 0.85 s the caster is pushed down one unit and forward by m_fSpeed
                    // times the frame time on each frame; with m_fHitTime 1.2 the charge lasts
                    // from 0.85 to 1.2 s, and with m_fHitTime below 0.85 there is no charge
                    // movement.
                    if (GameTime.time - m_fCreateTime > 0.85f)
                    {
                        CharacterController cc = m_cSourceRole.GetTrans().GetComponent<CharacterController>();
                        cc.Move(Vector3.up * -1.0f);
                        cc.Move(m_cSourceRole.GetTrans().forward * m_fSpeed * GameTime.deltaTime);
                    }
                    if (GameTime.time - m_fCreateTime > m_fHitTime)
                    {
                        // Resetting the timer makes the hit-state delays count from this point.
                        m_fCreateTime = GameTime.time;
                        ++m_sUpdateStatus;
                    }

                    break;
                }
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    // Builds the damage record once: the damage is m_fHurtValue negated, the type
                    // comes from m_sDamageType and the attack point is the target position; the
                    // flag is set only if the effect is still found.
                    if (GameTime.time - m_fCreateTime > m_fStartTime && !m_bIsEffect)
                    {
                        FightInfo fightInfo = new FightInfo();
                        fightInfo._role = m_cSourceRole;
                        fightInfo._damage = m_fHurtValue * -1;
                        fightInfo._fightType = (FightInfo.FightType)m_sDamageType;
                        fightInfo.hurtBev = 2;
                        fightInfo.attackPoint = m_vecTargetPos;
                        fightInfo.screenShakeID = 1;
                        fightInfo.timeScaleID = 1;
                        fightInfo.skillID = ID;

                        EffectBase eb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                        if (eb != null)
                        {
                            eb.ColliderProperty.Start(fightInfo, m_iHitAnimation);
                            m_bIsEffect = true;
                        }
                    }
                    // After m_fEndTime the collider is stopped on each frame while the effect
                    // exists; with start 0.2 and end 0.6, it is active from 0.2 to 0.6 s into this
                    // state.
                    if (GameTime.time - m_fCreateTime > m_fEndTime)
                    {
                        EffectBase eb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                        if (eb != null)
                        {
                            eb.ColliderProperty.Stop();
                            m_bIsEffect = false;
                        }
                    }
                    // The hit state lasts until the cast animation stops, whatever the two delays
                    // are.
                    if (!motionModule.IsPlaying((ACTION_INDEX)m_iAnimation))
                    {
                        ++m_sUpdateStatus;
                    }
                    break;
                }
            case SKILL_STATUS_SHOOT_END:
                {
                    // Restores the camera with feature m_iInitalId and removes the bound effect
                    // before the final state.
                    if (fca != null)
                    {
                        fca.ApplyFeature(m_iInitalId, null);
                    }
                    else
                    {
                        Debug.LogWarning("** FightCameraArea  is  Null**");
                    }
                    SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);
                    ++m_sUpdateStatus;
                    break;
                }
            case SKILL_STATUS_BEGIN1:
                {
                    ++m_sUpdateStatus;
                    break;
                }
            case SKILL_STATUS_END:
                {
                    return false;
                }
        }
        return true;
    }

    /// <summary>
    /// Stops the bound effect's collider if the effect still exists, which applies when teardown
    /// comes before the closing state has deleted the effect.
    /// </summary>
    public override void Destory()
    {
        EffectBase eb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
        if (eb != null)
        {
            eb.ColliderProperty.Stop();
        }
        base.Destory();
    }

}
