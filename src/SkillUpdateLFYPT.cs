/*
 * Implements a skill that turns the caster toward its target, plays one animation, and after a
 * delay spawns one effect bound to the caster whose child collider gathers hit targets into a
 * shared HarmOnce. Update is a per-frame state machine on m_sUpdateStatus. It starts at
 * SKILL_STATUS_BEGIN, waits for the effect and then the collision window, holds until the
 * animation stops, and passes two one-frame states before returning false at the end state. Init
 * must run before Update because it resets the once-only flags and gives the HarmOnce its
 * FightInfo. HitEnter is only attached to the collider once the collision window opens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using XmlConfig;
using UnityEngine;
using UnityUtility;

/// <summary>
/// 陆风扬的盖地三连拍技能
/// </summary>
public class SkillUpdateLFYPT : CSkillBase
{
    /// <summary>
    /// 技能参数个数
    /// </summary>
    private const short SKILL_VALUE_COUNT = 1;

    /// <summary>
    /// 技能状态_无状态
    /// </summary>
    private const short SKILL_STATUS_NONE = 0;
    /// <summary>
    /// 技能状态_开始
    /// </summary>
    private const short SKILL_STATUS_BEGIN = 1;
    /// <summary>
    /// 技能状态_开始结束
    /// </summary>
    private const short SKILL_STATUS_BEGIN_END = 2;
    /// <summary>
    /// 技能状态_开始射击
    /// </summary>
    private const short SKILL_STATUS_SHOOT_BEGIN = 3;
    /// <summary>
    /// 技能状态_正在射击
    /// </summary>
    private const short SKILL_STATUS_SHOOT_MIDDLE = 4;
    /// <summary>
    /// 技能状态_射击结束
    /// </summary>
    private const short SKILL_STATUS_SHOOT_END = 5;
    /// <summary>
    /// 技能状态_结束
    /// </summary>
    private const short SKILL_STATUS_END = 6;

    /// <summary>
    /// Configuration fields are filled by Read or TextRead and copied by the copy constructor. The
    /// per-cast state follows after them.
    /// </summary>
    int m_iAnimation; //技能动画
    /// <summary>
    /// Seconds after the begin state before the effect is spawned, compared against GameTime.time
    /// minus m_fCreateTime.
    /// </summary>
    float m_fBreakTime;//从先始到释放技能的时间
    int m_iEffID;//效果ID
    /// <summary>
    /// Also measured from the begin state. If it is not larger than m_fBreakTime, the collider
    /// opens on the same frame the effect appears.
    /// </summary>
    float m_fColTime;//开启碰撞时间
    /// <summary>
    /// Counted from the moment collision opens, because m_fCreateTime is reset at that point rather
    /// than kept from the cast start.
    /// </summary>
    float m_fEndTime;//碰撞结束时间
    /// <summary>
    /// A single damage value despite the list-style name. Init negates it into FightInfo._damage.
    /// </summary>
    float m_lstHurtValue;//伤害值
    int m_iHitAnimation;//受击动作

    private bool m_bEff;//用于控制释放一次技能
    private int m_iNowEffectId;
    private bool m_bIsColl; //用于控制碰撞只运行一次
    /// <summary>
    /// The child ColliderCheckObject of the spawned effect. The null checks let the skill run its
    /// states when no effect has been spawned.
    /// </summary>
    private ColliderCheckObject m_collider;
    /// <summary>
    /// One HarmOnce per skill instance. Init refreshes its FightInfo and HitEnter adds targets to
    /// it.
    /// </summary>
    private HarmOnce m_harm = new HarmOnce();

    FightCameraArea fca;

    public SkillUpdateLFYPT()
        : base()
    {
        this.m_sTargetType = (short)XmlConfig.SkillTargetType.NONE;
        this.m_sRangeType = (short)XmlConfig.SkillRangeType.CIRCLE;
        this.m_sStopAnimateState = (short)CharactorAnimationState.SKILL;        
    }

    /// <summary>
    /// Copies only configuration fields. The per-cast flags, collider and HarmOnce are left at
    /// their defaults and prepared in Init.
    /// </summary>
    public SkillUpdateLFYPT(SkillUpdateLFYPT suc)
        : base(suc)
    {
        this.m_iAnimation = suc.m_iAnimation;
        this.m_fBreakTime = suc.m_fBreakTime;
        this.m_iEffID = suc.m_iEffID;
        this.m_fColTime = suc.m_fColTime;
        this.m_fEndTime = suc.m_fEndTime;
        this.m_lstHurtValue = suc.m_lstHurtValue;
        this.m_iHitAnimation = suc.m_iHitAnimation;
    }
    //脚本需要的资源路径
    public override KeyValuePair<string, Type>[] GetRes()
    {
        // Merges the base resources with the resource paths of m_iEffID, skipping either part when
        // it is null.
        List<KeyValuePair<string, Type>> list = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            list.AddRange(base.GetRes());
        }

        KeyValuePair<string, Type>[] res1 = UtilityRoleResource.GetEffectResPath(m_iEffID);
        if (res1 != null)
        {
            list.AddRange(res1);
        }

        return list.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateLFYPT skillSuc = new SkillUpdateLFYPT(this);
        return skillSuc;
    }

    /// <summary>
    /// Resets the per-cast flags and builds the FightInfo that every target added to m_harm will
    /// share.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);

        this.m_bEff = false;

        this.m_bIsColl = false;
        this.m_iNowEffectId = 0;


        FightInfo info = new FightInfo();
        info._role = this.m_cSourceRole;
        // Damage is stored as a negative number, e.g. a configured 150 becomes -150.
        info._damage = m_lstHurtValue * -1;
        info.hurtBev = m_iHitAnimation;
        info._fightType = (FightInfo.FightType)m_sDamageType;
        info.hurtBev = m_iHitAnimation;


        m_harm.SetHarmInfo(info); //弄一个公共的Harm
    }
    /// <summary>
    /// Field order here must match Read and TextRead exactly, after the base fields.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iAnimation);

        cs.Write(m_fBreakTime);

        cs.Write(m_iEffID);
        cs.Write(m_fColTime);
        cs.Write(m_fEndTime);
        cs.Write(m_lstHurtValue);
        cs.Write(m_iHitAnimation);
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();

        m_fBreakTime = cs.ReadFloat();

        m_iEffID = cs.ReadInt32();
        m_fColTime = cs.ReadFloat();
        m_fEndTime = cs.ReadFloat();
        m_lstHurtValue = cs.ReadFloat();
        m_iHitAnimation = cs.ReadInt32();
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iAnimation = Convert.ToInt32(infoList[index++]);

        m_fBreakTime = Convert.ToSingle(infoList[index++]);

        m_iEffID = Convert.ToInt32(infoList[index++]);
        m_fColTime = Convert.ToSingle(infoList[index++]);
        m_fEndTime = Convert.ToSingle(infoList[index++]);
        m_lstHurtValue = Convert.ToSingle(infoList[index++]);
        m_iHitAnimation = Convert.ToInt32(infoList[index++]);

    }

    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        ModAnimation modAnimation = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                // Faces the target on the horizontal plane only: using the caster's own y keeps it
                // upright.
                this.m_cSourceRole.GetTrans().LookAt(new Vector3(this.m_cTargetRole.GetPos().x,
                                                                    this.m_cSourceRole.GetPos().y,
                                                                    this.m_cTargetRole.GetPos().z));
                modAnimation.PlayAnimation((ACTION_INDEX)this.m_iAnimation);
                // Starts the timer for both the break and collision delays.
                this.m_fCreateTime = GameTime.time;
                ++m_sUpdateStatus;

                break;
            case SKILL_STATUS_BEGIN_END://射击前造成效果
                // Runs at most once per cast, guarded by m_bEff. With m_iEffID 0, no effect is
                // created.
                if (GameTime.time - m_fCreateTime > this.m_fBreakTime && !m_bEff && m_iEffID != 0)
                {
                    this.m_bEff = true;
                    this.m_iNowEffectId = EffectManager.GetInstance().AddEffectBind(m_iEffID, this.m_cSourceRole.gameObject);
                    // The effect takes the caster's rotation with its yaw reduced by 30 degrees.
                    ActorManager.GetInstance().GetObject(this.m_iNowEffectId).transform.rotation =
                           Quaternion.Euler(this.m_cSourceRole.GetTrans().localEulerAngles.x, this.m_cSourceRole.GetTrans().localEulerAngles.y - 30, this.m_cSourceRole.GetTrans().localEulerAngles.z);
                    m_collider = ActorManager.GetInstance().GetObject(this.m_iNowEffectId).GetComponentInChildren<ColliderCheckObject>();
                    // The collider starts closed, so contacts before the collision time are
                    // ignored.
                    m_collider.CloseCheck();


                }
                // Also allowed when m_iEffID is 0, so the state still advances with no effect.
                // E.g. breakTime 0.2 and colTime 0.5: the effect appears after 0.2 s and collision
                // opens after 0.5 s.
                if (GameTime.time - m_fCreateTime > this.m_fColTime && !m_bIsColl && (m_bEff || m_iEffID == 0))
                {
                    this.m_bIsColl = true;
                    if (m_collider != null)
                    {
                        m_collider.OnHitEnter = HitEnter;
                        m_collider.OpenCheck();
                    }
                    // Restarting the timer makes m_fEndTime count from the opening of collision.
                    this.m_fCreateTime = GameTime.time;
                    m_sUpdateStatus++;
                  
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                // Closes collision once m_fEndTime has passed. Clearing m_bIsColl keeps this
                // branch from running again.
                if (GameTime.time - m_fCreateTime > this.m_fEndTime && m_bIsColl)
                {
                    m_bIsColl = false;
                    if (m_collider != null)
                    {
                        m_collider.CloseCheck();
                    }

                }
                // The state ends when the animation stops, and the collider is closed again in
                // case m_fEndTime had not yet passed.
                if (!modAnimation.IsPlaying((ACTION_INDEX)m_iAnimation))
                {
                    if (m_collider != null)
                    {
                        m_collider.CloseCheck();
                    }  
                    ++m_sUpdateStatus;
                }

                break;
            // Two pass-through states of one frame each, before the end state makes Update return
            // false.
            case SKILL_STATUS_SHOOT_MIDDLE:
                this.m_sUpdateStatus ++;
                break;
            case SKILL_STATUS_SHOOT_END:
                this.m_sUpdateStatus ++;
                break;
            case SKILL_STATUS_END:
                return false;
            default:
                break;
        }

        return true;
    }

    public override void Destory()
    {
        base.Destory();
    }

    /// <summary>
    /// Ignores the terrain and any collider whose name contains the fixed boss name. Any other
    /// collider carrying a HurtGameObject is added to m_harm, which handles repeated hits.
    /// </summary>
    void HitEnter(object sender, HitEventArgs hea)
    {
        Collider col = hea.collider;

        if (col.name != "Terrain" && !col.name.Contains("陆风扬（BOSS）"))
        {
            HurtGameObject hurtObj = col.GetComponent<HurtGameObject>();
            if (hurtObj != null)
            {

                m_harm.AddTarget(hurtObj);
            }
        }
    }
}
