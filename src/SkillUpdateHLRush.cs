/*
 * A dash skill that attaches a hit collider to the caster, waits out a delay, then drives the
 * caster forward each frame. Monsters caught in a short capsule cast in front are pushed along at
 * the same speed unless they carry buff 116. After the move, the collider's hit check opens and
 * closes once, in a window measured from the same start time as the move. Hits are routed to
 * HitEnter, which damages monster-organization roles. Update reports false once the status chain
 * reaches SKILL_STATUS_END. Write, Read and TextRead must keep the same field order.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityUtility;

public class SkillUpdateHLRush : SkillPlayer
{
    const short SKILL_VALUE_COUNT   = 1;

    const short SKILL_STATUS_NONE   = 0;
    const short SKILL_STATUS_BEGIN  = 1;
    const short SKILL_STATUS_BEGIN1 = 2;
    const short SKILL_STATUS_SHOOT_BEGIN = 3;
    const short SKILL_STATUS_SHOOT_MIDDLE = 4;
    const short SKILL_STATUS_SHOOT_END = 5;
    const short SKILL_STATUS_END    = 6;

    /// <summary>
    /// Animation index handed to the per-cast PlayRoleAnimationOnce in Init.
    /// </summary>
    int m_iAnimation;
    /// <summary>
    /// Effect id both preloaded in GetRes and attached to the caster when the cast begins.
    /// </summary>
    int m_iEffectId;

    //移动延迟
    float m_fBreakTime;
    //移动时间
    float m_fHitTime;
    //移动速度
    float m_fSpeed;
    //命中动作
    int m_iHitAnimation;
    //技能伤害
    float m_fHurtValue;

    /// <summary>
    /// Start and end of the collider-check window, in seconds since m_fCreateTime, the same origin
    /// the break and move times use.
    /// </summary>
    float m_fStartTime;
    float m_fEndTime;

    Vector3 m_vecStartPos;

    /// <summary>
    /// One-shot guards so the collider is opened once and closed once per cast; both are reset in
    /// Init.
    /// </summary>
    bool m_bIsEffect;
    bool m_bIsClose;

    /// <summary>
    /// Runtime instance id of the attached effect, used to find the ColliderCheckObject inside it.
    /// </summary>
    int m_iNowEffectId;

    ColliderCheckObject m_collider;

    PlayRoleAnimationOnce play;

    /// <summary>
    /// The target type, range type and stop-animation values are fixed for this skill type and
    /// passed on through the copy constructor and serialization.
    /// </summary>
    public SkillUpdateHLRush()
    {
        m_sTargetType = 0;

        m_sRangeType = 3;

        m_sStopAnimateState = 4;
    }

    /// <summary>
    /// Copies only configuration; per-cast state such as play, m_collider and the guards is rebuilt
    /// by Init and Update.
    /// </summary>
    public SkillUpdateHLRush(SkillUpdateHLRush suhr)
        : base(suhr)
    {
        m_iAnimation = suhr.m_iAnimation;
        m_iEffectId = suhr.m_iEffectId;

        m_fBreakTime = suhr.m_fBreakTime;
        m_fHitTime = suhr.m_fHitTime;

        m_fSpeed = suhr.m_fSpeed;

        m_iHitAnimation = suhr.m_iHitAnimation;
        m_fHurtValue = suhr.m_fHurtValue;
        m_fStartTime = suhr.m_fStartTime;
        m_fEndTime = suhr.m_fEndTime;
    }

    /// <summary>
    /// Returns the base resources followed by those for m_iEffectId; a null list from either source
    /// is skipped, so the result may be empty but never null.
    /// </summary>
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> result = new List<KeyValuePair<string, System.Type>>();

        if (base.GetRes() != null)
        {
            result.AddRange(base.GetRes());
        }

        KeyValuePair<string, System.Type>[] effectny = UtilityRoleResource.GetEffectResPath(m_iEffectId);

        if (effectny != null)
        {
            result.AddRange(effectny);
        }

        return result.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateHLRush CloneSkillHLRush = new SkillUpdateHLRush(this);

        return CloneSkillHLRush;
    }

    /// <summary>
    /// Must run before Update, because Update dereferences play on every frame.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);

        Player.Instance.weaponManager.OpenWeapon();

        m_bIsEffect = false;
        m_bIsClose = false;

        m_iNowEffectId = 0;

        // A new player per cast, so animation time starts fresh for each cast.
        play = new PlayRoleAnimationOnce();
        play.SetActor(m_cSourceRole);
        play.AniINdex = m_iAnimation;
    }

    public override void Write(CSerializer cs)
    {
        base.Write(cs);

        cs.Write(m_iAnimation);
        cs.Write(m_iEffectId);

        cs.Write(m_fBreakTime);
        cs.Write(m_fHitTime);

        cs.Write(m_fSpeed);

        cs.Write(m_iHitAnimation);
        cs.Write(m_fHurtValue);
        cs.Write(m_fStartTime);
        cs.Write(m_fEndTime);
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        m_iAnimation = cs.ReadInt32();
        m_iEffectId = cs.ReadInt32();

        m_fBreakTime = cs.ReadFloat();
        m_fHitTime = cs.ReadFloat();

        m_fSpeed = cs.ReadFloat();

        m_iHitAnimation = cs.ReadInt32();
        m_fHurtValue = cs.ReadFloat();
        m_fStartTime = cs.ReadFloat();
        m_fEndTime = cs.ReadFloat();
    }

    /// <summary>
    /// Consumes nine entries after the base ones and advances index past them, in the same order as
    /// Read.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        this.m_iAnimation = Convert.ToInt32(infoList[index++]);
        this.m_iEffectId = Convert.ToInt32(infoList[index++]);

        this.m_fBreakTime = Convert.ToSingle(infoList[index++]);
        this.m_fHitTime = Convert.ToSingle(infoList[index++]);
        this.m_fSpeed = Convert.ToSingle(infoList[index++]);

        this.m_iHitAnimation = Convert.ToInt32(infoList[index++]);
        this.m_fHurtValue = Convert.ToSingle(infoList[index++]);

        this.m_fStartTime = Convert.ToSingle(infoList[index++]);
        this.m_fEndTime = Convert.ToSingle(infoList[index++]);
    }

    /// <summary>
    /// Returns true while the skill is still running and false once it is finished or the base
    /// update stops it.
    /// </summary>
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        if (play.Update() == false)
        {
            m_bCanChangeState = true;
        }


        // Marks the caster out of control once the remaining animation time is within backTime;
        // for example, length 1.2, current 1.0 and backTime 0.3 gives 0.2 ≤ 0.3.
        if (play.GetLength() - play.GetCurrentTime() <= this.backTime)
        {
            this.IsOutControl = true;
        }

        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                if (m_cTargetRole != null)
                {
                    m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                }

                // Binding to the caster's GameObject makes the effect and its collider follow the
                // dash.
                m_iNowEffectId = EffectManager.GetInstance().AddEffectBind(m_iEffectId, m_cSourceRole.GetTrans().gameObject);

                m_collider = ActorManager.GetInstance().GetObject(m_iNowEffectId).GetComponentInChildren<ColliderCheckObject>();

                // The check stays closed through the move and is opened only in the SHOOT_MIDDLE
                // window.
                m_collider.CloseCheck();

                m_fCreateTime = GameTime.time;
                
                m_sUpdateStatus++;
                break;
            // Restamps m_fCreateTime one frame later, so the break, move and collider timings all
            // count from this frame.
            case SKILL_STATUS_BEGIN1:
                m_fCreateTime = GameTime.time;

                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                // Nothing moves until m_fBreakTime has passed; after that the caster moves every
                // frame until break plus hit time has elapsed.
                if (GameTime.time - m_fCreateTime > m_fBreakTime)
                {
                    CharacterController ccSelf = m_cSourceRole.GetTrans().GetComponent<CharacterController>();

                    // Step length is speed times frame time; for example, speed 10 and deltaTime
                    // 0.02 gives 0.2 units.
                    ccSelf.Move(m_cSourceRole.GetTrans().forward * m_fSpeed * GameTime.deltaTime);

                    Vector3 center = ccSelf.transform.position + ccSelf.center;

                    // Top and bottom are the capsule's end centers; for example, a center of
                    // (0,1,0) and height 2 give (0,2,0) and (0,0,0).
                    Vector3 topPos = center + ccSelf.transform.up * ccSelf.height * 0.5f;
                    Vector3 bottomPos = center + ccSelf.transform.up * ccSelf.height * -0.5f;

                    // Sweeps the caster's own capsule one unit forward to find bodies just ahead
                    // of it.
                    RaycastHit[] hitInfo = Physics.CapsuleCastAll(topPos, bottomPos, ccSelf.radius, ccSelf.transform.forward, 1f);

                    foreach (RaycastHit hit in hitInfo)
                    {
                        GameObject go = hit.collider.gameObject;

                        Role r = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(go);

                        // Filters by role type here, while HitEnter filters by organization type.
                        if (r != null && r._roleType == ROLE_TYPE.RT_MONSTER)
                        {
                            ModBuffProperty buffM = r.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty;

                            if (!buffM.ContainBuff(116))
                            {
                                CharacterController ccTemp = r.GetTrans().GetComponent<CharacterController>();

                                // Moves the monster by the same displacement as the caster, so it
                                // is carried along in front of it.
                                ccTemp.Move(m_cSourceRole.GetTrans().forward * m_fSpeed * GameTime.deltaTime);
                            }
                        }
                    }

                    // For example, break 0.2 and hit 0.5 move the caster from 0.2 s to 0.7 s after
                    // the BEGIN1 frame.
                    if (GameTime.time - m_fCreateTime > m_fHitTime + m_fBreakTime)
                    {
                        m_sUpdateStatus++;
                    }
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                // If m_fStartTime is below break plus hit time, the window opens on the first
                // frame of this state, because the clock was not reset.
                if (GameTime.time - m_fCreateTime > m_fStartTime && !m_bIsEffect)
                {
                    m_bIsEffect = true;

                    // The handler is attached right before the check opens, so every hit in the
                    // window reaches HitEnter.
                    m_collider.OnHitEnter = HitEnter;
                    m_collider.OpenCheck();
                }

                if (GameTime.time - m_fCreateTime > m_fEndTime && !m_bIsClose)
                {
                    m_bIsClose = true;

                    m_collider.CloseCheck();
                }

                // Stays in this state until the animation player reports that it has finished, and
                // the collider window must fit before that.
                if (play.Update() == false)
                {
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_END:

                m_sUpdateStatus++;

                break;
            case SKILL_STATUS_END:
                return false;
        }

        return true;
    }

    public override void Destory()
    {
        base.Destory();
    }

    /// <summary>
    /// Called by the collider for each hit while the check is open; only roles whose organization
    /// is OT_MONSTER are hurt.
    /// </summary>
    private void HitEnter(object sender, HitEventArgs hea)
    {
        Collider c = hea.collider;

        Role r = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(c.gameObject);

        if (r != null)
        {
            ModOrganization mo = r.GetModule(MODULE_TYPE.MT_ORGANIZATION) as ModOrganization;

            if (mo.OrgType == ORG_TYPE.OT_MONSTER)
            {
                //伤害计算

                ModFight modfightM = (ModFight)r.GetModule(MODULE_TYPE.MT_FIGHT);

                FightInfo fi = new FightInfo();
                fi._role = m_cSourceRole;
                // Damage is passed as a negative amount; for example, a hurt value of 120 becomes
                // -120.
                fi._damage = m_fHurtValue * -1;
                fi._fightType = FightInfo.FightType.FT_MAG;
                fi.hurtBev = SkillHitID;
                fi.attackPoint = m_cSourceRole.GetPos();

                // Knockback uses the base skill's vertical and horizontal forces, with Y up and Z
                // forward.
                fi.attackForce = new Vector3(0, m_fVForce, m_fHForce);
                modfightM.Hurt(fi, ACTION_INDEX.AN_NONE);
            }
        }
    }
}
