/*
 * Runs a dash as a state machine that moves one step per Update call; Update returns false at END.
 * BEGIN applies a camera feature. SHOOT_BEGIN starts the cast animation and picks a random point
 * within 10 units of the target as the dash offset. 0.7 s later, SHOOT_MIDDLE spawns effect 581
 * above the caster, opens the caster's collision check and moves its CharacterController by that
 * offset in one Move call. HitEnter, installed by Init, reacts to any contact other than terrain:
 * it turns the caster toward the target, plays hit effect 147 and closes the check. SHOOT_END
 * waits for the animation to end, then restores the camera with m_iInitalId.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class SkillUpdateNYSB : CSkillBase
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
    /// <summary> 施法结束</summary>
    private const short SKILL_STATUS_SHOOT_END = 4;
    /// <summary> 施法结束</summary>
    private const short SKILL_STATUS_END = 5;

    /// <summary> 施法动作 </summary>
    private int m_iAnimation = 0;
    /// <summary> 停顿时间 </summary>
    private float m_fBreakTime = 0.0f;
    /// <summary> 施法特效 </summary>
    private int m_iEffectId = 0;

    /// <summary>区域ID</summary>
    private int m_iAreaId = 0;
    /// <summary>区域震动的摄像机振动设置</summary>
    private int m_iFaetureId = 0;
    /// <summary>区域整体的摄像机振动</summary>
    private int m_iInitalId = 0;


    /// <summary> 状态模块 </summary>
    private GameObject Go = null;


    /// <summary>
    /// Camera area fetched in BEGIN and reused in SHOOT_END. It is null when the area id is not
    /// found, and then only a warning is logged.
    /// </summary>
    private FightCameraArea fca = null;

    private Vector3 m_vecDirection = Vector3.zero;

    /// <summary>
    /// The cast animation. SHOOT_END polls it to know when the dash has finished.
    /// </summary>
    private PlayRoleAnimationOnce m_AnimationOnce = null;

    /// <summary>
    /// Sets the base-class targeting and hit-reaction values, which CSkillBase interprets.
    /// </summary>
    public SkillUpdateNYSB()
        : base()
    {
        m_sTargetType = 2;
        // 碰撞检测类型
        m_sRangeType = 3;
        // 受击等待动作
        m_sStopAnimateState = 4;
    }

    /// <summary>
    /// Copies only the configured values. Per-cast state is set by Init.
    /// </summary>
    public SkillUpdateNYSB(SkillUpdateNYSB sur) :
        base(sur)
    {
        m_iAnimation = sur.m_iAnimation;
        m_fBreakTime = sur.m_fBreakTime;
        m_iEffectId = sur.m_iEffectId;
        
        m_iAreaId = sur.m_iAreaId;
        m_iFaetureId = sur.m_iFaetureId;
        m_iInitalId = sur.m_iInitalId;
    }

    /// <summary>
    /// Gathers the base resources plus effect 581, spawned above the caster, and hit effect 147
    /// from HitEnter, so both can be loaded before use. Null lookups are skipped.
    /// </summary>
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> resList = new List<KeyValuePair<string, System.Type>>();

        if (base.GetRes() != null)
        {
            resList.AddRange(base.GetRes());
        }


        //变身烟雾
        KeyValuePair<string, System.Type>[] _buffResPath2 = UtilityRoleResource.GetEffectResPath(581);
        if (_buffResPath2 != null)
        {
            resList.AddRange(_buffResPath2);
        }

        KeyValuePair<string, System.Type>[] _hitEffect = UtilityRoleResource.GetEffectResPath(147);
        if (_hitEffect != null)
        {
            resList.AddRange(_hitEffect);
        }

        return resList.ToArray();
    }

    /// <summary>
    /// Writes the base data and then six values. Read must take them back in the same order and
    /// types, or every later field shifts.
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

        cs.Write(m_iAreaId);
        cs.Write(m_iFaetureId);
        cs.Write(m_iInitalId);
    }

    /// <summary>
    /// Reads back exactly what Write wrote: base data, then m_iAnimation, m_fBreakTime,
    /// m_iEffectId, m_iAreaId, m_iFaetureId and m_iInitalId.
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
        m_iAreaId = cs.ReadInt32();
        m_iFaetureId = cs.ReadInt32();
        m_iInitalId = cs.ReadInt32();
    }

    /// <summary>
    /// Parses the same six values from text entries in the same order, moving index forward by one
    /// per value. Convert throws on an entry that is not a number.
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
        m_iAreaId = System.Convert.ToInt32(infoList[index++]);
        m_iFaetureId = System.Convert.ToInt32(infoList[index++]);
        m_iInitalId = System.Convert.ToInt32(infoList[index++]);
    }

    public override CSkillBase Clone()
    {
        SkillUpdateNYSB sur = new SkillUpdateNYSB(this);
        return sur;
    }

    /// <summary>
    /// Limits effect 581 to one spawn per cast. Init resets it.
    /// </summary>
    bool m_bIsEffect = false;
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_bIsEffect = false;
        // Plain assignment installs HitEnter as the caster's hit handler and replaces any handler
        // that was set before.
        m_cSourceRole.roleGameObject.RoleColliderCheck.OnHitEnter =HitEnter;

    }
   
    public override bool Update()
    {
        if (!base.Update())
            return false;
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                // Applies camera feature m_iFaetureId. SHOOT_END later applies m_iInitalId to the
                // same area.
                fca = BroadcastManager.Instance.GetArea(this.m_iAreaId);
                if (fca != null)
                {
                    fca.ApplyFeature(this.m_iFaetureId, null);
                }
                else
                {
                    Debug.LogWarning("*****can't find  Camera  AreaId");
                }
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                m_AnimationOnce = new PlayRoleAnimationOnce();
                m_AnimationOnce.SetActor(m_cSourceRole);
                m_AnimationOnce.ResetPlay = true;
                m_AnimationOnce.FadeLength = 0.2f;
                m_AnimationOnce.AniINdex = m_iAnimation;
                m_AnimationOnce.Update();
                m_fCreateTime = GameTime.time;
                // The offset is measured once, from the caster's current position to a random
                // point within 10 units of the target. Later movement of the target does not
                // change it.
                Vector3 randomPos = NS_RoleBaseFun.RoleBaseFun.GetRandomPosInRadius(m_cTargetRole.GetPos(), 10f);
                dir = randomPos - m_cSourceRole.GetPos();
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                 // Runs once, 0.7 s after the animation started, and leaves SHOOT_MIDDLE in the
                 // same frame.
                 if (GameTime.time - m_fCreateTime > 0.7f)
                {
                     CharacterController cc = m_cSourceRole.GetTrans().GetComponent<CharacterController>();
                     if (m_bIsEffect == false)
                     {
                         m_bIsEffect = true;
                         SingletonMono<EffectManager>.GetInstance().AddEffectFixure(581, m_cSourceRole.GetPos() + new Vector3(0f, 2.5f, 0f), Quaternion.identity);
                     }
                     // Zeroing y keeps the dash horizontal and drops any height difference to the
                     // chosen point.
                     dir.y = 0;
                     // Collision checking opens before the move, and HitEnter closes it again.
                     m_cSourceRole.roleGameObject.RoleColliderCheck.OpenCheck();
                     // The whole offset goes into one Move call, so the controller's collisions
                     // along the way can shorten or deflect it.
                     cc.Move(dir);
                     m_sUpdateStatus = SKILL_STATUS_SHOOT_END;
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                // Waits for the cast animation to finish before restoring the camera and moving to
                // END.
                if (m_AnimationOnce.Update() == false)
                {
                    if (fca != null)
                    {
                        fca.ApplyFeature(m_iInitalId, null);
                    }
                    else
                    {
                        Debug.LogWarning("** FightCameraArea  is  Null**");
                    }

                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_END:
                // False tells the caller the skill is over.
                return false;
            default:
                break;
        }

        return true;
    }
    Vector3 pos;
    /// <summary>
    /// Offset from the caster to the random point, set in SHOOT_BEGIN and flattened before the
    /// move.
    /// </summary>
    Vector3 dir;
    private void HitEnter(object sender, HitEventArgs hea)
    {
        // A collider named "Terrain" is ignored. Any other collider during the dash advances the
        // state by one step.
        if (hea.collider.name != "Terrain")
        {
            // The turn toward the target is skipped when there is no target.
            if (m_cTargetRole != null)
            {
                m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
            }
            // Binds hit effect 147 to the caster's Bip001 bone at the moment of contact.
            GameObject hitEffectTrans = GetMeshObjByBone(m_cSourceRole, "MobMesh/Bip001").gameObject;
            SingletonMono<EffectManager>.GetInstance().AddEffectBind(147, hitEffectTrans);

            m_cSourceRole.roleGameObject.RoleColliderCheck.CloseCheck();
            // Only a hit during SHOOT_MIDDLE advances the state, so SHOOT_END always restores the
            // camera feature.
            if (m_sUpdateStatus == SKILL_STATUS_SHOOT_MIDDLE)
            {
                m_sUpdateStatus++;
            }
        }
    }

    public override void Destory()
    {
        base.Destory();
    }


}
