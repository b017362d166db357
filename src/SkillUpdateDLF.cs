/*
 * Runs a timed skill as a per-frame state machine in which Update moves m_sUpdateStatus from BEGIN
 * through the shoot states to END, returning false at END or whenever the base update fails. After
 * playing the configured animation and placing effect m_iEffectId at the caster, it spawns effect
 * 484 two seconds later and effect 485 three seconds later. It hooks the colliders of both effects
 * to EffectCallBack, which adds buff m_iBuffId to non-player roles they touch. Init must run
 * before Update so the spawn and hook flags start cleared, and Write, Read and TextRead share one
 * field order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;
using NS_RoleBaseFun;

public class SkillUpdateDLF: CSkillBase
{
    private const  Int16 SKILL_STATUS_NONE              = 0;
    private const  Int16 SKILL_STATUS_BEGIN             = 1;   
    private const  Int16 SKILL_STATUS_SHOOT_BEGIN       = 2;
    private const  Int16 SKILL_STATUS_SHOOT_MIDDLE      = 3;
    private const  Int16 SKILL_STATUS_SHOOT_END         = 4;
    private const  Int16 SKILL_STATUS_END               = 5;

    private int     m_iAnimation;
    private int     m_iEffectId;
    private float   m_fBreakTime;
    private int     m_iBuffId;
    private float   m_fTime;
    /// <summary>
    /// Set once effect 484 has been spawned, so it is spawned at most once per cast; Init clears
    /// it.
    /// </summary>
    private bool    m_bIsLeft = false;
    /// <summary>
    /// Set once effect 485 has been spawned, so it too is spawned at most once per cast.
    /// </summary>
    private bool    m_bIsRight = false;
    /// <summary>
    /// Effect-manager id of the spawned 484 effect, kept so it can be looked up on later frames
    /// until its collider is hooked.
    /// </summary>
    private int     m_iLeftEffectId;
    /// <summary>
    /// Set once the 484 effect's collider has the callback and has been started; until then the
    /// lookup is retried on every frame of the middle state.
    /// </summary>
    private bool    m_bLeftHooked = false;
    public SkillUpdateDLF()
    {
        m_sTargetType = ((Int16)TARGET_TYPE.TT_ENEMY);
        m_sRangeType = ((Int16)TargetRangeType.SINGLE);
        m_sStopAnimateState = ((int)ACTION_INDEX.ACTION_DIE);
    }
    /// <summary>
    /// Copies only the configured values; the per-cast flags and effect id are not copied, and Init
    /// resets the flags before each cast.
    /// </summary>
    public SkillUpdateDLF(SkillUpdateDLF suec):base(suec)
    {
        m_iAnimation = suec.m_iAnimation;
        m_iEffectId = suec.m_iEffectId;
        m_fBreakTime = suec.m_fBreakTime;
        m_iBuffId = suec.m_iBuffId;
        m_fTime = suec.m_fTime;
    }
    /// <summary>
    /// Gathers resource paths from the base skill and from effects m_iEffectId, 484 and 485, the
    /// three effects Update creates; a null path array is skipped.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> tree = new List<KeyValuePair<string, System.Type>>();
        if (base.GetRes()!=null)
        {
            tree.AddRange(base.GetRes());
        }
        KeyValuePair<string, System.Type>[] strarr1 = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (strarr1!=null)
        {
            tree.AddRange(strarr1);
        }
        KeyValuePair<string, System.Type>[] strarr2 = UtilityRoleResource.GetEffectResPath(484);
        if (strarr2 != null)
        {
            tree.AddRange(strarr2);
        }
        KeyValuePair<string, System.Type>[] strarr3 = UtilityRoleResource.GetEffectResPath(485);
        if (strarr3 != null)
        {
            tree.AddRange(strarr3);
        }
        return tree.ToArray();
    }
    public override CSkillBase Clone()
    {
        SkillUpdateDLF tmpS = new SkillUpdateDLF(this);
        return tmpS;
    }
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole,targetRole,targetPos);
        m_bIsLeft = false;
        m_bIsRight = false;
        m_bLeftHooked = false;
    }

    /// <summary>
    /// Base fields go first, then these five in the order Read and TextRead consume them; changing
    /// one order without the others misaligns every later value.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_iEffectId);
        cs.Write(m_fBreakTime);
        cs.Write(m_iBuffId);
        cs.Write(m_fTime);
    }
    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        m_iAnimation = cs.ReadInt32();
        m_iEffectId = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_iBuffId = cs.ReadInt32();
        m_fTime = cs.ReadFloat();
    }
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_iEffectId = Convert.ToInt32(infoList[index++]);
        m_fBreakTime = Convert.ToSingle(infoList[index++]);
        m_iBuffId = Convert.ToInt32(infoList[index++]);
        m_fTime = Convert.ToSingle(infoList[index++]);
    }

    /// <summary>
    /// Stops the caster's collider module, when it has one, before the base teardown.
    /// </summary>
    public override void Destory()
    {
        ModColliderProperty colliderProperty = (m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty);
        if(colliderProperty!=null)
            colliderProperty.Stop();
        base.Destory();
    }
    public override bool Update()
    {
        if (!base.Update())
            return false;

        ModAnimation motionModule = ((ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION));
        // The switch runs once per call and most states advance by one, so reaching END takes at
        // least one frame per state.
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {

                    ++m_sUpdateStatus;

                    break;
                }
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    // Plays the cast animation, places the main effect at the caster's position
                    // and rotation, and starts the timer that both side effects are measured from.
                    motionModule.PlayAnimation((ACTION_INDEX)m_iAnimation);
                    SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                    m_fCreateTime = GameTime.time;

                    ++m_sUpdateStatus;
                    break;
                }
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    // More than 2 seconds after the shoot started, effect 484 is spawned once; its
                    // id is kept so the hook step below can find it on this and later frames.
                    if (GameTime.time - m_fCreateTime > 2.0f && !m_bIsLeft)
                    {
                        m_iLeftEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(484, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                        m_bIsLeft = true;

                    }
                    if (m_bIsLeft && !m_bLeftHooked)
                    {
                        EffectBase tmpEb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iLeftEffectId);
                        if (tmpEb != null)
                        {
                            // Effect 484 gets its collision callback on the first frame that
                            // GetEffectById finds it.
                            tmpEb.ColliderProperty.SetCallBack(new EffectColliderProperty.ColliderCallBack(EffectCallBack));
                            tmpEb.ColliderProperty.Start(null, 0);
                            m_bLeftHooked = true;
                        }
                    }
                    // More than 3 seconds after the shoot started, effect 485 is spawned once; its
                    // collider is hooked only if the lookup succeeds on the spawn frame, because
                    // m_bIsRight is set either way.
                    if (GameTime.time - m_fCreateTime > 3.0f && !m_bIsRight)
                    {
                        int tmpid = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(485, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                        EffectBase tmpEb = SingletonMono<EffectManager>.GetInstance().GetEffectById(tmpid);
                        if (tmpEb != null)
                        {
                            tmpEb.ColliderProperty.SetCallBack(new EffectColliderProperty.ColliderCallBack(EffectCallBack));
                            tmpEb.ColliderProperty.Start(null, 0);
                        }
                        m_bIsRight = true;
                    }

                    // The middle state ends with the cast animation, so if the animation stops
                    // before 2 or 3 seconds, the matching side effect is never spawned.
                    if (!motionModule.IsPlaying((ACTION_INDEX)m_iAnimation))
                    {
                        ++m_sUpdateStatus;
                    }
                    break;
                }
            case SKILL_STATUS_SHOOT_END:
                {
                    ++m_sUpdateStatus;
                    break;
                }
            // END returns false on every call, the same result as a failed base update.
            case SKILL_STATUS_END:
                {
                    return false;
                }
        }
        return true;
    }

    /// <summary>
    /// Collision callback for both side effects: arg1 is taken as the touched Collider, and if it
    /// belongs to a role that is not a player and has a buff module, buff m_iBuffId is added; every
    /// call adds it again.
    /// </summary>
    private void EffectCallBack(object arg, object arg1)
    {
        Collider tmpCc = arg1 as Collider;
        Role tmpRole = RoleBaseFun.GetRoleScriptFromGo(tmpCc.gameObject);
        if (tmpRole != null && tmpRole._roleType != ROLE_TYPE.RT_PLAYER)
        {
            ModBuffProperty tmpMbpeb = (ModBuffProperty)tmpRole.GetModule(MODULE_TYPE.MT_BUFF);
            if (tmpMbpeb != null)
            {
                tmpMbpeb.AddBuff(m_iBuffId);
            }
        }
    }
}
