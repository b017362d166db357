/*
 * Runs a staged skill for a source role. Update moves m_sUpdateStatus forward one step each time a
 * stage's condition is met: BEGIN, then a wait of m_fEffBreakTime, then a phase where timed hit
 * windows switch a spawned effect's collider on and off, then END. Configuration comes from Read
 * or TextRead, or is copied by the copy constructor that Clone uses. Init must run before Update
 * so that m_lstIsHit holds one flag per hit. EffectCallBack hurts player roles with the damage of
 * the window opened last, and Destory stops the source role's collider module.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;
using NS_RoleBaseFun;


public class SkillUpdateLFYLB : CSkillBase
{
    //烈风万里斩
    private const Int16 SKILL_STATUS_NONE = 0;
    private const Int16 SKILL_STATUS_BEGIN = 1;
    private const Int16 SKILL_STATUS_SHOOT_BEGIN = 2;
    private const Int16 SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const Int16 SKILL_STATUS_SHOOT_END = 4;
    private const Int16 SKILL_STATUS_END = 5;

    private int m_iAnimation;
    private int m_iReadyEffectId;
    private int m_iEffectId;
    private float m_fEffBreakTime;
    private string m_strEffectPart;
    private float m_fContiueTime;
    private float m_fSpaceTime;
    /// <summary>
    /// Parallel lists with one entry per hit: start time, end time (both in seconds since
    /// SHOOT_BEGIN restarts the timer) and damage. Index i in each list describes the same window.
    /// </summary>
    private int m_iHitCount;
    private List<float> m_lstHitTime = new List<float>();
    private List<float> m_lstEndTime = new List<float>();
    private List<float> m_lstHurtValue = new List<float>();
    /// <summary>
    /// Id returned by EffectManager for the effect spawned at SHOOT_BEGIN. The hit-window logic
    /// fetches that effect by this id to drive its collider.
    /// </summary>
    private int m_iNowEffectId;
    /// <summary>
    /// Index of the window whose collider was started last. EffectCallBack reads the damage from
    /// m_lstHurtValue at this index.
    /// </summary>
    private int m_iNowHitIndex;
    /// <summary>
    /// Set when a window's collider starts and cleared once it has been stopped, so each window is
    /// stopped only once. Init rebuilds this list; the copy constructor does not copy it.
    /// </summary>
    private List<bool> m_lstIsHit = new List<bool>();
    private float m_fHitStartTime;
    /// <summary>
    /// Point where the main effect is placed. It is captured at BEGIN from the target, or is a copy
    /// of the source position when there is no target.
    /// </summary>
    private Vector3 pos;
    public SkillUpdateLFYLB()
    {
        // These defaults are set only by the parameterless constructor; the copy constructor hands
        // them to base(sulb) instead.
        m_sTargetType = (short)TARGET_TYPE.TAT_ENEMY;
        m_sRangeType = (short)ATTACK_RANGE.AR_SPHERE;
        m_sStopAnimateState = (short)ACTION_INDEX.BOSS11_SKILL05;
    }

    public SkillUpdateLFYLB(SkillUpdateLFYLB sulb)
        : base(sulb)
    {
        m_iAnimation = sulb.m_iAnimation;
        m_iReadyEffectId = sulb.m_iReadyEffectId;
        m_iEffectId = sulb.m_iEffectId;
        m_fEffBreakTime = sulb.m_fEffBreakTime;
        m_strEffectPart = sulb.m_strEffectPart;
        m_fContiueTime = sulb.m_fContiueTime;
        m_fSpaceTime = sulb.m_fSpaceTime;
        m_iHitCount = sulb.m_iHitCount;
        // The lists are cleared and refilled item by item so the copy owns separate lists. The
        // loop reads the first m_iHitCount entries of each source list, so every source list must
        // hold at least that many.
        m_lstEndTime.Clear();
        m_lstHitTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(sulb.m_lstHitTime[i]);
            m_lstEndTime.Add(sulb.m_lstEndTime[i]);
            m_lstHurtValue.Add(sulb.m_lstHurtValue[i]);
        }
    }

    /// <summary>
    /// Collects resource paths to preload: the base resources, then the main effect and the ready
    /// effect. A null result from GetEffectResPath is skipped.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> resList = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            resList.AddRange(base.GetRes());
        }

        KeyValuePair<string, Type>[] effectArgs = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (effectArgs != null)
        {
            resList.AddRange(effectArgs);
        }

        KeyValuePair<string, Type>[] readyEffectArgs = UtilityRoleResource.GetEffectResPath(m_iReadyEffectId);
        if (readyEffectArgs != null)
        {
            resList.AddRange(readyEffectArgs);
        }
        
        return resList.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateLFYLB skill = new SkillUpdateLFYLB(this);
        return skill;
    }

    /// <summary>
    /// Gives m_lstIsHit one false entry per hit so each use starts fresh. Update indexes
    /// m_lstIsHit[i], so this must run first.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_lstIsHit.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstIsHit.Add(false);
        }
    }

    /// <summary>
    /// The field order must match Read exactly: eight scalar fields, then one triple per hit. With
    /// m_iHitCount 2 the tail is hit0, end0, damage0, hit1, end1, damage1.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);

        cs.Write(m_iAnimation);
        cs.Write(m_iReadyEffectId);
        cs.Write(m_iEffectId);
        cs.Write(m_fEffBreakTime);
        cs.Write(m_strEffectPart);
        cs.Write(m_fContiueTime);
        cs.Write(m_fSpaceTime);
        cs.Write(m_iHitCount);
        for (int i = 0; i < m_iHitCount; i++)
        {
            cs.Write(m_lstHitTime[i]);
            cs.Write(m_lstEndTime[i]);
            cs.Write(m_lstHurtValue[i]);
        }
    }

    /// <summary>
    /// Mirror of Write. The lists are cleared before refilling so a second Read does not append to
    /// old entries.
    /// </summary>
    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        m_iAnimation = cs.ReadInt32();
        m_iReadyEffectId = cs.ReadInt32();
        m_iEffectId = cs.ReadInt32();
        m_fEffBreakTime = cs.ReadFloat();
        m_strEffectPart = cs.ReadStr();
        m_fContiueTime = cs.ReadFloat();
        m_fSpaceTime = cs.ReadFloat();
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
    }

    /// <summary>
    /// Consumes consecutive strings starting at index and leaves index past them, so the caller can
    /// go on reading. With 2 hits this reads 8 + 6 = 14 entries after the base fields.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_iReadyEffectId = Convert.ToInt32(infoList[index++]);
        m_iEffectId = Convert.ToInt32(infoList[index++]);
        m_fEffBreakTime = Convert.ToSingle(infoList[index++]);
        m_strEffectPart = infoList[index++];
        m_fContiueTime = Convert.ToSingle(infoList[index++]);
        m_fSpaceTime = Convert.ToSingle(infoList[index++]);
        m_iHitCount = Convert.ToInt32(infoList[index++]);
        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(Convert.ToSingle(infoList[index++]));
            m_lstEndTime.Add(Convert.ToSingle(infoList[index++]));
            m_lstHurtValue.Add(Convert.ToSingle(infoList[index++]));
        }
    }

    public override void Destory()
    {
        ModColliderProperty myColliderProperty = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (myColliderProperty != null)
        {
            myColliderProperty.Stop();
        }
        base.Destory();
    }

    /// <summary>
    /// Returns false once base.Update reports the skill is over or the state reaches END. Otherwise
    /// it returns true to keep the skill running for another frame.
    /// </summary>
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        ModAnimation cMotion = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);

        switch (m_sUpdateStatus)
        {
            // Captures the effect position, plays the cast animation, adds the ready effect only
            // when its id is nonzero, and starts the timer that SHOOT_BEGIN compares with
            // m_fEffBreakTime.
            case SKILL_STATUS_BEGIN:

                if (m_cTargetRole != null)
                {
                    pos = m_cTargetRole.GetPos();
                }
                else
                {
                    pos = new Vector3(m_cSourceRole.GetPos().x , m_cSourceRole.GetPos().y , m_cSourceRole.GetPos().z );
                }
                

                cMotion.PlayAnimation((ACTION_INDEX)m_iAnimation);
                if (m_iReadyEffectId != 0)
                {
                    SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iReadyEffectId, m_cSourceRole.GetPos(), Quaternion.identity);
                }
                m_fCreateTime = GameTime.time;
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                // The wait must be strictly longer than m_fEffBreakTime: with 0.5, the effect
                // appears on the first frame more than 0.5 s after BEGIN. The main effect needs a
                // target and a nonzero id, but the state advances either way.
                if (GameTime.time - m_fCreateTime > m_fEffBreakTime)
                {
                    if (m_cTargetRole != null && m_iEffectId != 0)
                    {
                        m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, pos, Quaternion.identity);
                    }

                    // The timer restarts here, so the hit windows and m_fContiueTime are both
                    // measured from this moment.
                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                // Scans the windows in order on each frame. Inside [hit, end) the effect collider
                // starts with EffectCallBack and the camera shakes, on every frame the window is
                // open. Past the end, a flagged window is stopped once. With windows [0.2,0.4) and
                // [0.6,0.8): at 0.3 s window 0 starts, at 0.5 s it is stopped, and at 0.7 s window
                // 1 starts. At exactly the end time neither branch runs.
                for (int i = 0; i < m_iHitCount; i++)
                {

                    ModColliderProperty myColliderProperty = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                    float nowTime = GameTime.time - m_fCreateTime;
                    if (nowTime >= m_lstHitTime[i] && nowTime < m_lstEndTime[i])
                    {
                        if (myColliderProperty != null)
                        {
                            EffectBase effectBase = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                            if (effectBase != null)
                            {
                                effectBase.ColliderProperty.SetCallBack(EffectCallBack);
                                effectBase.ColliderProperty.Start(null, 0);
                                Player.Instance.m_cModCamera.ShakeCameraPosition(new Vector3(0, 1.2f, 0), 0.2f);
                                m_lstIsHit[i] = true;
                                m_iNowHitIndex = i;
                            }
                            // Leaves the scan once a window matches and the source has a collider
                            // module, even if the effect lookup failed, so later windows wait for
                            // the next frame.
                            break;
                        }
                    }
                    else if (nowTime > m_lstEndTime[i] && m_lstIsHit[i])
                    {
                        EffectBase effectBase = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                        if (effectBase != null)
                        {
                            effectBase.ColliderProperty.Stop();
                        }
                        m_lstIsHit[i] = false;
                    }
                }
                // The phase ends when the elapsed time exceeds m_fContiueTime, whether or not
                // every window has been stopped. Destory later stops the source collider module.
                if (GameTime.time - m_fCreateTime > m_fContiueTime)
                {
                    m_sUpdateStatus++;
                }
                break;
            // SHOOT_END adds one frame before END, where Update returns false.
            case SKILL_STATUS_SHOOT_END:
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_END:
                return false;
        }
        return true;
    }

    /// <summary>
    /// Collider hit callback: arg1 is cast to the Collider that was touched. Only roles of type
    /// RT_PLAYER take damage and get the buff.
    /// </summary>
    private void EffectCallBack(object arg, object arg1)
    {
        Collider collider = arg1 as Collider;
        Role iRole = RoleBaseFun.GetRoleScriptFromGo(collider.gameObject);
        if (iRole != null)
        {
            if (iRole._roleType == ROLE_TYPE.RT_PLAYER)
            {
                ModFight modFight = (ModFight)iRole.GetModule(MODULE_TYPE.MT_FIGHT);
                FightInfo fightInfo = new FightInfo();
                fightInfo._role = m_cSourceRole;
                // Uses the damage of the most recently opened window; damage is
                // negated before being passed to Hurt, so a value of 50 becomes -50.
                fightInfo._damage = m_lstHurtValue[m_iNowHitIndex] * -1;
                fightInfo._fightType = (FightInfo.FightType)m_sDamageType;
                fightInfo.hurtBev = SkillHitID;
                fightInfo.attackPoint = m_cSourceRole.GetPos();
                fightInfo.screenShakeID = 1;
                fightInfo.timeScaleID = 1;
                fightInfo.skillID = ID;
                modFight.Hurt(fightInfo, ACTION_INDEX.CITYHALLBOSS_K18);

				// The buff is added only when the player has a buff module.
				ModBuffProperty buffProperty = (ModBuffProperty)iRole.GetModule(MODULE_TYPE.MT_BUFF);
				if (buffProperty != null)
				{
					buffProperty.AddBuff(231);
                }
            }
        }
    }
}
