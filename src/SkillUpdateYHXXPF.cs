/*
 * Drives a timed area skill as a step-by-step state machine. Update applies a camera-area feature,
 * then plays the cast animation and, after set delays, spawns an effect at the caster. It switches
 * on the effect's collider checks, feeds every hit object that can take damage into m_harm, and at
 * the end restores the camera feature and closes the checks. Init must run before Update, because
 * it resets the per-cast flags and builds the damage info that HitEnter's targets receive. Write,
 * Read and TextRead share one field order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class SkillUpdateYHXXPF : CSkillBase 
{
    /// <summary>
    /// Update moves through these steps in order, 1 through 5, each one raising m_sUpdateStatus by
    /// one. NONE (0) falls to the default case, so Update keeps returning true without acting while
    /// the status stays there.
    /// </summary>
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = SKILL_STATUS_NONE + 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = SKILL_STATUS_BEGIN + 1;
    private const short SKILL_STATUS_SHOOT_MIDDLE = SKILL_STATUS_SHOOT_BEGIN+1;
    private const short SKILL_STATUS_SHOOT_END = SKILL_STATUS_SHOOT_MIDDLE + 1;
    private const short SKILL_STATUS_END = SKILL_STATUS_SHOOT_END + 1;

    private int m_iAnimation;
    private float m_fAnimationSpeed;
    private int m_iShakeId;
    private int m_iEffectId;
    private float m_fEffBreakTime;
    private string m_strEffectPart;
    private bool m_bIsShakeCamera;
    private float m_fSCTime;
    private float m_fBreakTime;
    private float m_fHitTime;
    private float m_fEndTime;
    private float m_fHurtValue;
    private int m_iHitAnimation;
    /// <summary>
    /// m_iAreaId selects the camera area. m_iFaetureId is applied to it at the start of the skill
    /// and m_iInitalId at the end.
    /// </summary>
    private int m_iAreaId;
    private int m_iFaetureId;
    private int m_iInitalId;

    public SkillUpdateYHXXPF()
    {
        this.m_sTargetType = (short)MAGIC_TARGETTYPE.TYPE_POINT;
        this.m_sRangeType = (short)SKILL_RANGE_TYPE.RANGE_RANGE;
        m_sStopAnimateState =4;
    }
    /// <summary>
    /// Copies only the configured values. The per-cast fields below run their own initializers, so
    /// each copy gets its own m_harm and list.
    /// </summary>
    public SkillUpdateYHXXPF(SkillUpdateYHXXPF suec)
        : base(suec)
    {
        this.m_iAnimation = suec.m_iAnimation;
        this.m_fAnimationSpeed = suec.m_fAnimationSpeed;
        this.m_iEffectId = suec.m_iEffectId;
        this.m_fEffBreakTime = suec.m_fEffBreakTime;
        this.m_strEffectPart = suec.m_strEffectPart;
        this.m_bIsShakeCamera = suec.m_bIsShakeCamera;
        this.m_iShakeId = suec.m_iShakeId;
        this.m_fHitTime = suec.m_fHitTime;
        this.m_fEndTime = suec.m_fEndTime;
        this.m_fHurtValue = suec.m_fHurtValue;
        this.m_iHitAnimation = suec.m_iHitAnimation;
        this.m_iAreaId = suec.m_iAreaId;
        this.m_iFaetureId = suec.m_iFaetureId;
        this.m_iInitalId = suec.m_iInitalId;
    }
    /// <summary>
    /// Joins the base resources with the effect's resource paths and skips either source when it is
    /// null. If both are null the result is an empty array.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> reslist = new List<KeyValuePair<string, Type>>();
        KeyValuePair<string, Type>[] preslist = base.GetRes();
        if (preslist != null)
        {
            reslist.AddRange(preslist);
        }
        KeyValuePair<string, Type>[] cur = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (cur != null)
        {
            reslist.AddRange(cur);
        }

        return reslist.ToArray();

    }
    public override CSkillBase Clone()
    {
        // Clone goes through the copy constructor, so a clone has the configuration but no
        // per-cast state.
        SkillUpdateYHXXPF c = new SkillUpdateYHXXPF(this);
        return c;
    }
    private List<Vector3> listEffPos = new List<Vector3>();
    private bool m_bIsEffect = false;
    private bool m_bIsColl = false;
    ColliderCheckObject[] m_colliders;
    
    /// <summary>
    /// Collects the targets hit during one cast. Init gives it the FightInfo that the damage uses.
    /// </summary>
    private HarmOnce m_harm = new HarmOnce();
    /// <summary>
    /// Kept from the first step so the last step restores the feature on the same area.
    /// </summary>
    FightCameraArea fca;


    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);

        m_bIsEffect = false;
        m_bIsColl = false;
        // Starts empty, so with m_iEffectId 0 the collider loops in Update do nothing and the
        // skill can still finish.
        m_colliders = new ColliderCheckObject[0];
        this.listEffPos.Clear();

        FightInfo m_info = new FightInfo();
        m_info._role = m_cSourceRole;
        // The configured value is negated, so a hurt value of 30 becomes a damage of -30.
        m_info._damage = m_fHurtValue*-1;
        m_info.hurtBev = m_iHitAnimation;
        m_info._fightType = (FightInfo.FightType)this.m_sDamageType;
        m_info.hurtBev = this.m_iHitAnimation;
        m_harm.SetHarmInfo(m_info);
    }

    /// <summary>
    /// Read and TextRead must take these values in this same order after the base fields, or every
    /// later field is shifted.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(this.m_iAnimation);
        cs.Write(this.m_fAnimationSpeed);
        cs.Write(this.m_iEffectId);
        cs.Write(this.m_fEffBreakTime);
        cs.Write(this.m_strEffectPart);
        cs.Write(this.m_bIsShakeCamera);
        cs.Write(this.m_iShakeId);
        cs.Write(this.m_fHitTime);
        cs.Write(this.m_fEndTime);
        cs.Write(this.m_fHurtValue);
        cs.Write(this.m_iHitAnimation);
        cs.Write(this.m_iAreaId);
        cs.Write(this.m_iFaetureId);
        cs.Write(this.m_iInitalId);
        
    }
    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        this.m_iAnimation = cs.ReadInt32();
        this.m_fAnimationSpeed = cs.ReadFloat();
        this.m_iEffectId = cs.ReadInt32();
        this.m_fEffBreakTime = cs.ReadFloat();
        this.m_strEffectPart = cs.ReadStr();
        this.m_bIsShakeCamera = cs.ReadBool();
        this.m_iShakeId = cs.ReadInt32();
        this.m_fHitTime = cs.ReadFloat();
        this.m_fEndTime = cs.ReadFloat();
        this.m_fHurtValue = cs.ReadFloat();
        this.m_iHitAnimation = cs.ReadInt32();
        this.m_iAreaId = cs.ReadInt32();
        this.m_iFaetureId = cs.ReadInt32();
        this.m_iInitalId = cs.ReadInt32();
    }
    /// <summary>
    /// Uses fourteen entries after the base ones and leaves index on the next unread entry.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        this.m_iAnimation = Convert.ToInt32(infoList[index++]);
        this.m_fAnimationSpeed = Convert.ToSingle(infoList[index++]);
        this.m_iEffectId = Convert.ToInt32(infoList[index++]);
        this.m_fEffBreakTime = Convert.ToSingle(infoList[index++]);
        this.m_strEffectPart = infoList[index++];
        this.m_bIsShakeCamera = Convert.ToBoolean(infoList[index++]);
        this.m_iShakeId = Convert.ToInt32(infoList[index++]);
        this.m_fHitTime = Convert.ToSingle(infoList[index++]);
        this.m_fEndTime = Convert.ToSingle(infoList[index++]);
        this.m_fHurtValue = Convert.ToSingle(infoList[index++]);
        this.m_iHitAnimation = Convert.ToInt32(infoList[index++]);
        this.m_iAreaId = Convert.ToInt32(infoList[index++]);
        this.m_iFaetureId = Convert.ToInt32(infoList[index++]);
        this.m_iInitalId = Convert.ToInt32(infoList[index++]);
        
    }
    public override void Destory()
    {    
        // Stops the caster's collider module first, then runs the base teardown.
        ModColliderProperty mcp = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (mcp != null)
        {
           mcp.Stop();
        }
        base.Destory();
    }


    public override bool Update()
    {
        // When the base update ends the skill, none of the steps below run.
        if (!base.Update())
            return false;

        ModAnimation man = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);

        switch(m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                // A missing area only logs a warning. The skill still advances, and the final step
                // logs again instead of restoring.
                fca = BroadcastManager.Instance.GetArea(m_iAreaId);
                if (fca != null)
                {
                  
                    fca.ApplyFeature(m_iFaetureId, null);
                }
                else
                {
                    Debug.LogWarning("*****can't find  Camera  AreaId");
                }
                this.m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                man.PlayAnimation((ACTION_INDEX)m_iAnimation);
                // Both m_fEffBreakTime and m_fHitTime count from this moment. With 0.2 and 0.5,
                // the effect appears after 0.2 s and hits register from 0.5 s.
                this.m_fCreateTime = GameTime.time;
                this.m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                // The checks use a strict >, so at exactly m_fEffBreakTime the effect does not
                // spawn yet. m_bIsEffect keeps it to one spawn per cast.
                if (GameTime.time - this.m_fCreateTime > this.m_fEffBreakTime && !m_bIsEffect && this.m_iEffectId != 0)
                {

                    this.listEffPos.Clear();


                    m_bIsEffect = true;
                    int effectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                    // Takes the first ColliderCheckObject under the spawned effect, then every
                    // ColliderCheckObject under that one, the first included.
                    m_colliders=Singleton<ActorManager>.GetInstance().GetObject(effectId).GetComponentInChildren<ColliderCheckObject>().GetComponentsInChildren<ColliderCheckObject>();
                    // Checks are closed right after spawning so nothing registers before
                    // m_fHitTime.
                    foreach (ColliderCheckObject col in m_colliders)
                    {
                        col.CloseCheck();
                    }
                    if (m_bIsShakeCamera)
                    {
                        SingletonMono<ScreenShockController>.GetInstance().Shock(m_iShakeId);
                    }
                    
                }
                // The hit window waits for the effect even when m_fHitTime is the shorter delay.
                // With break 0.5 and hit 0.2, checks open on the first frame after 0.5 s.
                if (GameTime.time - this.m_fCreateTime > this.m_fHitTime && !m_bIsColl && (m_bIsEffect || this.m_iEffectId == 0))  
                {
                    foreach (ColliderCheckObject col in m_colliders)
                    {
                        // Assigns the handler rather than adding it, so each collider reports only
                        // to this skill's HitEnter.
                        col.OnHitEnter = HitEnter;
                        col.OpenCheck();
                    }
                    m_bIsColl = true;
                    
                }

                // The skill leaves this step only once the animation has stopped and the hit
                // window has opened. A short animation therefore still waits for m_fHitTime.
                if (!man.IsPlaying((ACTION_INDEX)m_iAnimation) && this.m_bIsColl)
                {
                    this.m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                // Puts the camera area back by applying m_iInitalId.
                if (fca != null)
                {
                    fca.ApplyFeature(m_iInitalId, null);
                }
                else
                {
                    Debug.LogWarning("** FightCameraArea  is  Null**");
                }

                

                // The null test skips colliders that compare equal to null, as destroyed Unity
                // objects do.
                foreach (ColliderCheckObject col in m_colliders)
                {
                    if (col != null)
                    {
                        col.CloseCheck();
                    }
                }
                this.m_sUpdateStatus++;
                break;
            // Returning false tells the caller the skill has finished.
            case SKILL_STATUS_END:
                return false;
            default:
                break;
        }
        
        return true;
    }

    void HitEnter(object sender, HitEventArgs hea)
    {
        Collider collider = hea.collider;
        // Hits on an object named "Terrain" are ignored. Others count only if the collider's
        // object has a HurtGameObject component.
        if (collider.name!="Terrain")
        {
            HurtGameObject hurt = collider.GetComponent<HurtGameObject>();
            if (hurt != null)
            {
                m_harm.AddTarget(hurt);
            }
        }
    }
}
