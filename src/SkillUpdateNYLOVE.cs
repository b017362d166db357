/*
 * Runs a leap attack as a state machine that moves one step per Update call, through BEGIN,
 * SHOOT_BEGIN, SHOOT_MIDDLE, SHOOT_MIDDLE_END and SHOOT_END to END, where Update returns false.
 * BEGIN applies a camera feature and binds effect 566 to the caster. The caster then plays its
 * cast animation; 1.25 s into each play it jumps to a point beside the target, and between 1.7 s
 * and 2 s the bound effect's collider is open. A hit on an enemy, reported through EffectCallBack,
 * sets m_bIsLove and ends the loop early. Without a hit, the animation repeats m_iCount more times
 * and a weakness animation follows. SHOOT_END restores the camera and deletes the bound effect,
 * and Destory stops that effect's collider if the effect still exists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

/// <summary>
/// 技能名字：衣衣转圈还有爱
/// </summary>
public class SkillUpdateNYLOVE : CSkillBase
{
    /// <summary> 引导值的数量 </summary>
    private const short SKILL_VALUE_COUNT = 1;
    /// <summary> 无效状态 </summary>
    private const short SKILL_STATUS_NONE = 0;
    /// <summary>施法创建 </summary>
    private const short SKILL_STATUS_BEGIN = 1;
    /// <summary> 施法播放动作 </summary>
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    /// <summary> 施法特效播放 </summary>
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    /// <summary> 施法中间等待特效结束 </summary>
    private const short SKILL_STATUS_SHOOT_MIDDLE_END = 4;
    /// <summary> 施法中间等待动作结束 </summary>
    private const short SKILL_STATUS_SHOOT_END = 5;
    /// <summary> 施法结束</summary>
    private const short SKILL_STATUS_END = 6;

    /// <summary> 施法动作 </summary>
    private int m_iAnimation = 0;
    /// <summary> 停顿时间 </summary>
    private float m_fBreakTime = 0.0f;
    /// <summary> 施法特效 </summary>
    private int m_iEffectId = 0;
    /// <summary> 跳动的次数 </summary>
    private int m_iCount = 0;

    /// <summary>区域ID</summary>
    private int m_iAreaId = 0;
    /// <summary>区域震动的摄像机振动设置</summary>
    private int m_iFaetureId = 0;
    /// <summary>区域整体的摄像机振动</summary>
    private int m_iInitalId = 0;

    /// <summary>
    /// Handle returned by EffectManager for bound effect 566. It is used to find the effect's
    /// collider, to delete the effect in SHOOT_END and to stop the collider in Destory. Init resets
    /// it to 0.
    /// </summary>
    private int m_iNowEffectId = 0;

    /// <summary> 状态模块 </summary>
    private GameObject Go = null;

    /// <summary>
    /// True once the effect collider has been started in the 1.7–2 s window, so the stop after 2 s
    /// runs only once per play.
    /// </summary>
    private bool m_bIsHit = false;

    /// <summary>
    /// Camera area fetched in BEGIN and reused in SHOOT_END to apply m_iInitalId. It is null when
    /// the area id is not found, and then only a warning is logged.
    /// </summary>
    private FightCameraArea fca = null;

    private Vector3 m_vecDirection = Vector3.zero;

    /// <summary>
    /// Plays m_iAnimation. It is created anew at each SHOOT_BEGIN, including every repeat.
    /// </summary>
    private PlayRoleAnimationOnce m_AnimationOnce = null;
    /// <summary>
    /// Weakness animation 453, created only when the loop ends without a hit. SHOOT_MIDDLE_END
    /// waits for it to finish.
    /// </summary>
    private PlayRoleAnimationOnce m_AnimationXuRuo = null;

    /// <summary>
    /// Set by EffectCallBack when an enemy is hit. When the current play ends, this sends the skill
    /// straight to SHOOT_END and skips the weakness animation.
    /// </summary>
    private bool m_bIsLove = false;
    /// <summary>
    /// Repeats already done. It is compared with m_iCount each time a play ends.
    /// </summary>
    private int count = 0;
    /// <summary>
    /// Limits the 1.25 s jump to once per play. It is cleared when a repeat starts.
    /// </summary>
    bool m_bIsJump = false;

    /// <summary>
    /// Sets the base-class targeting and hit-reaction values, which CSkillBase interprets.
    /// </summary>
    public SkillUpdateNYLOVE()
        : base()
    {
        m_sTargetType = 2;
        // 碰撞检测类型
        m_sRangeType = 3;
        // 受击等待动作
        m_sStopAnimateState = 4;
    }

    /// <summary>
    /// Copies only the configured values. Per-cast state such as count and the flags stays at its
    /// defaults, and Init resets it.
    /// </summary>
    public SkillUpdateNYLOVE(SkillUpdateNYLOVE sur) :
        base(sur)
    {
        m_iAnimation = sur.m_iAnimation;
        m_fBreakTime = sur.m_fBreakTime;
        m_iEffectId = sur.m_iEffectId;
        m_iCount = sur.m_iCount;
        m_iAreaId = sur.m_iAreaId;
        m_iFaetureId = sur.m_iFaetureId;
        m_iInitalId = sur.m_iInitalId;
    }

    /// <summary>
    /// Gathers the base resources plus effects 566, 572 and 147, so they can be loaded before the
    /// skill runs. These are the bound effect, the effect spawned on a hit in EffectCallBack, and
    /// the jump effect. Null lookups are skipped.
    /// </summary>
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> resList = new List<KeyValuePair<string, System.Type>>();

        if (base.GetRes() != null)
        {
            resList.AddRange(base.GetRes());
        }


        //变身烟雾
        KeyValuePair<string, System.Type>[] _buffResPath2 = UtilityRoleResource.GetEffectResPath(566);
        if (_buffResPath2 != null)
        {
            resList.AddRange(_buffResPath2);
        }

        //虚弱
        KeyValuePair<string, System.Type>[] _buffResPath3 = UtilityRoleResource.GetEffectResPath(572);
        if (_buffResPath3 != null)
        {
            resList.AddRange(_buffResPath3);
        }


        KeyValuePair<string, System.Type>[] _hitEffect = UtilityRoleResource.GetEffectResPath(147);
        if (_hitEffect != null)
        {
            resList.AddRange(_hitEffect);
        }

        return resList.ToArray();
    }

    /// <summary>
    /// Writes the base data and then seven values in a fixed order. Read must take them back in the
    /// same order and types, or every later field shifts.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        // 施法动作
        cs.Write(m_iAnimation);
        // 停顿时间
        cs.Write(m_fBreakTime);
        // 施法特效
        cs.Write(m_iEffectId);

        cs.Write(m_iCount);
        cs.Write(m_iAreaId);
        cs.Write(m_iFaetureId);
        cs.Write(m_iInitalId);     
    }

    /// <summary>
    /// Reads back exactly what Write wrote: base data, then m_iAnimation, m_fBreakTime,
    /// m_iEffectId, m_iCount, m_iAreaId, m_iFaetureId and m_iInitalId.
    /// </summary>
    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        // 施法动作
        m_iAnimation = cs.ReadInt32();
        // 停顿时间
        m_fBreakTime = cs.ReadFloat();
        // 施法特效
        m_iEffectId = cs.ReadInt32();
        m_iCount = cs.ReadInt32();
        m_iAreaId = cs.ReadInt32();
        m_iFaetureId = cs.ReadInt32();
        m_iInitalId = cs.ReadInt32();      
    }

    /// <summary>
    /// Parses the same seven values from text entries in the same order, moving index forward by
    /// one per value. Convert throws on an entry that is not a number.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        // 施法动作
        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        // 停顿时间
        m_fBreakTime = System.Convert.ToSingle(infoList[index++]);
        // 施法特效
        m_iEffectId = System.Convert.ToInt32(infoList[index++]);
        m_iCount = System.Convert.ToInt32(infoList[index++]);
        m_iAreaId = System.Convert.ToInt32(infoList[index++]);
        m_iFaetureId = System.Convert.ToInt32(infoList[index++]);
        m_iInitalId = System.Convert.ToInt32(infoList[index++]);
    }

    public override CSkillBase Clone()
    {
        SkillUpdateNYLOVE sur = new SkillUpdateNYLOVE(this);
        return sur;
    }

    /// <summary>
    /// Clears per-cast state, so a reused instance starts with no hit, no repeats, no jump and no
    /// effect handle.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_iNowEffectId = 0;
        m_bIsHit = false;
        m_bIsLove = false;
        count = 0;
        m_bIsJump = false;

    }

    public override bool Update()
    {
        if (!base.Update())
            return false;
        switch (m_sUpdateStatus)
        {
            // Applies camera feature m_iFaetureId and binds effect 566 to the caster. Its handle
            // is kept for the collider and for cleanup.
            case SKILL_STATUS_BEGIN:
                fca = BroadcastManager.Instance.GetArea(this.m_iAreaId);
                if (fca != null)
                {
                    fca.ApplyFeature(this.m_iFaetureId, null);
                }
                else
                {
                    Debug.LogWarning("*****can't find  Camera  AreaId");
                }

                m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectBind(566, m_cSourceRole.GetTrans().gameObject);
                
                m_sUpdateStatus++;
                break;
            // Starts the cast animation and records the time that every timing check in
            // SHOOT_MIDDLE measures from. A repeat returns here, so the timing restarts with each
            // play.
            case SKILL_STATUS_SHOOT_BEGIN:
                m_AnimationOnce = new PlayRoleAnimationOnce();
                m_AnimationOnce.SetActor(m_cSourceRole);
                m_AnimationOnce.ResetPlay = true;
                m_AnimationOnce.FadeLength = 0.2f;
                m_AnimationOnce.AniINdex = m_iAnimation;
                m_AnimationOnce.Update();
                m_fCreateTime = GameTime.time;
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                // At 1.25 s, hit effect 147 is bound to the caster's Bip001 bone and the caster is
                // placed at a random spot 1.01 units around the target.
                if (GameTime.time - m_fCreateTime > 1.25f && m_bIsJump == false)
                {
                    m_bIsJump = true;
                    GameObject hitEffectTrans = GetMeshObjByBone(m_cSourceRole, "MobMesh/Bip001").gameObject;
                    SingletonMono<EffectManager>.GetInstance().AddEffectBind(147, hitEffectTrans);
                    Vector3 vec = NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnAngleRadius(m_cTargetRole.GetPos(), 1.01f, m_cTargetRole, 180, 180);
                    m_cSourceRole.GetTrans().position = vec;
                    // Uses the target's x and z with the caster's own y, so the caster turns
                    // without tilting.
                    m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                }

                ModColliderProperty mdColliderProperty = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                float fTime = GameTime.time - m_fCreateTime;
                // Collision window: on each frame from 1.7 s up to 2 s, the bound effect's
                // collider is given EffectCallBack and started, but only if the caster has a
                // collider module. For example, a frame at 1.8 s starts it and the first frame
                // after 2 s stops it.
                if (fTime >= 1.7f && fTime < 2f)
                {
                    if (mdColliderProperty != null)
                    {
                        EffectBase effectBase = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                        if (effectBase != null)
                        {
                            effectBase.ColliderProperty.SetCallBack(this.EffectCallBack);
                            effectBase.ColliderProperty.Start(null, 0);
                        }
                        m_bIsHit = true;
                    }
                }
                else if (fTime > 2f)
                {
                    // Stops the collider once after the window. A frame at exactly 2.0 s matches
                    // neither branch.
                    if (m_bIsHit)
                    {
                        EffectBase effectBase = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                        if (effectBase != null)
                        {
                            effectBase.ColliderProperty.Stop();
                        }
                        m_bIsHit = false;
                    }
                }

                // When a play ends, a hit leads to SHOOT_END. Without a hit, while count <
                // m_iCount the status steps back to SHOOT_BEGIN for another play; after that, the
                // weakness animation starts. For example, m_iCount = 2 with no hit gives plays at
                // count 0, 1 and 2, then weakness.
                if (m_AnimationOnce.Update() == false)
                {
                    if (m_bIsLove == true)
                    {
                        m_sUpdateStatus = SKILL_STATUS_SHOOT_END;
                    }
                    if (m_bIsLove == false && count >= m_iCount)
                    {
                        m_AnimationXuRuo = new PlayRoleAnimationOnce();
                        m_AnimationXuRuo.SetActor(m_cSourceRole);
                        m_AnimationXuRuo.ResetPlay = true;
                        m_AnimationXuRuo.FadeLength = 0.2f;
                        m_AnimationXuRuo.AniINdex = 453;
                        m_AnimationXuRuo.Update();
                        m_sUpdateStatus++;
                    }

                    if (m_bIsLove == false && count < m_iCount)
                    {
                        m_sUpdateStatus--;
                        count++;       
                         m_bIsJump = false;
                    }
                    
                }

                break;
            case SKILL_STATUS_SHOOT_MIDDLE_END:
                // The camera is restored only after the weakness animation finishes.
                if (m_AnimationXuRuo.Update() == false)
                {
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                // Reached either after a hit or after the weakness animation. The camera is
                // restored with m_iInitalId before the bound effect is deleted.
                if (fca != null)
                {
                    fca.ApplyFeature(m_iInitalId, null);
                }
                else
                {
                    Debug.LogWarning("** FightCameraArea  is  Null**");
                }

                SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_END:
                // False tells the caller the skill is over.
                return false;
            default:
                break;
        }

        return true;
    }

    /// <summary>
    /// Called by the effect collider with the touched collider in arg1. Only roles whose
    /// organization is OT_ENEMY are affected. For them, effect 572 spawns at the caster, buff 262
    /// is added, and 10% of their max HP and max MP is taken away. The caster regains 10% of its
    /// own max values. For example, a target with max HP 800 loses 80 HP, and a caster with max HP
    /// 500 gains 50.
    /// </summary>
    void EffectCallBack(object arg, object arg1)
    {
        Collider col = arg1 as Collider;
        Role dynamicRole = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(col.gameObject);
        if (dynamicRole != null)
        {
            ModOrganization m = dynamicRole.GetModule(MODULE_TYPE.MT_ORGANIZATION) as ModOrganization;
            if (m.OrgType == ORGANIZATION_TYPE.OT_ENEMY)
            {
                SingletonMono<EffectManager>.GetInstance().AddEffectFixure(572, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);

                ModBuffProperty buffMod = (ModBuffProperty)dynamicRole.GetModule(MODULE_TYPE.MT_BUFF);
                if (buffMod != null)
                {
                    buffMod.AddBuff(262);
                }
                ModAttribute attributeM1 = dynamicRole.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
                float subHP = attributeM1.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MAXHP) * 0.1f;
                float subMP = attributeM1.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MAXMP) * 0.1f;

                attributeM1.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_HP, -1f * subHP, true);
                attributeM1.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_MP, -1f * subMP, true);

                ModAttribute attributeM = m_cSourceRole.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;

                float subHP1 = attributeM.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MAXHP) * 0.1f;
                float subMP1 = attributeM.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MAXMP) * 0.1f;

                attributeM.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_HP, 1f * subHP1, true);
                attributeM.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_MP, 1f * subMP1, true);

                // Ends the repeat loop when the current animation ends in Update.
                m_bIsLove = true;
            }
        }
       

    }

    /// <summary>
    /// Stops the bound effect's collider if the effect still exists, so it is stopped even when the
    /// skill ends before SHOOT_END deletes the effect.
    /// </summary>
    public override void Destory()
    {
        EffectBase effectBase = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
        if (effectBase != null)
        {
            effectBase.ColliderProperty.Stop();
        }
        base.Destory();
    }


}
