/*
 * Implements a skill that faces the target, plays an animation with a ready effect, and then for a
 * set duration drops effects at the target's position, opening each drop's collider in timed
 * damage segments. Configuration holds parallel lists of hit start times, end times and damage
 * values, one entry per segment. Write, Read, TextRead and the copy constructor each walk these
 * lists m_iHitCount times. Every spawned effect id goes into m_lisNowEffectId, so Update finds the
 * latest drop at index m_iCount-1 and Destory can stop all of their colliders. The loop ends after
 * m_fContiueTime or when the static CSkillBase.BossStopLoop is set; Init clears that flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using XmlConfig;
using UnityEngine;
using UnityUtility;

/// <summary>
/// 陆枫扬-召石
/// </summary>
public class SkillUpdateLFYZS : CSkillBase
{
    /// <summary>
    /// 技能状态_无状态
    /// </summary>
    private const short SKILL_STATUS_NONE = 0;
    /// <summary>
    /// 技能状态_开始
    /// </summary>
    private const short SKILL_STATUS_BEGIN = 1;
    /// <summary>
    /// 技能状态_开始射击
    /// </summary>
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    /// <summary>
    /// 技能状态_正在射击
    /// </summary>
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    /// <summary>
    /// 技能状态_射击结束
    /// </summary>
    private const short SKILL_STATUS_SHOOT_END = 4;
    /// <summary>
    /// 技能状态_结束
    /// </summary>
    private const short SKILL_STATUS_END = 5;

    int m_iAnimation; //技能动画
    int m_iReadyEffectId;//准备效果ID
    int m_iEffectId;//效果ID
    float m_fEffBreakTime;//播放准备动画的时间
    string m_strEffectPart;//特效手绑点

    /// <summary>
    /// Total length of the drop loop in seconds, counted from the animation start.
    /// </summary>
    float m_fContiueTime;//持久时间
    /// <summary>
    /// Minimum gap between drops. The first drop also waits this long, because m_fEffectTime is set
    /// when the animation starts.
    /// </summary>
    float m_fSpaceTime;//释放特效的间隔时间
    /// <summary>
    /// Number of damage segments. Each of the three lists below must hold at least this many
    /// entries.
    /// </summary>
    int m_iHitCount;//受击段数
    /// <summary>
    /// Seconds after a drop when each segment's collider opens, paired by index with m_lstEndTime
    /// and m_lstHurtValue.
    /// </summary>
    List<float> m_lstHitTime = new List<float>();
    List<float> m_lstEndTime = new List<float>();
    List<float> m_lstHurtValue = new List<float>();

    /// <summary>
    /// Drops made this cast. Update caps it at 4 and uses m_iCount-1 as the index of the latest
    /// drop's effect id.
    /// </summary>
    int m_iCount;
    int m_iNowEffectId;

    List<int> m_lisNowEffectId = new List<int>();

    /// <summary>
    /// Time of the latest drop. Segment times are measured from it.
    /// </summary>
    float m_fHitStartTime; //碰撞开始时间
    float m_fEffectTime;

    //用于计算伤害
    bool m_bIsHit;

    

    public SkillUpdateLFYZS()
        : base()
    {
        this.m_sTargetType = (short)XmlConfig.SkillTargetType.FORWARD;
        this.m_sRangeType = (short)XmlConfig.SkillRangeType.TERRAIN;
        this.m_sStopAnimateState = (short)CharactorAnimationState.SKILL;
    }

    /// <summary>
    /// Copies the segment lists element by element into this instance's own lists, so a clone does
    /// not share them with its source.
    /// </summary>
    public SkillUpdateLFYZS(SkillUpdateLFYZS suzs)
        : base(suzs)
    {
        this.m_iAnimation = suzs.m_iAnimation;
        this.m_iReadyEffectId = suzs.m_iReadyEffectId;
        this.m_iEffectId = suzs.m_iEffectId;
        this.m_fEffBreakTime = suzs.m_fEffBreakTime;
        this.m_strEffectPart = suzs.m_strEffectPart;

        this.m_fContiueTime = suzs.m_fContiueTime;
        this.m_fSpaceTime = suzs.m_fSpaceTime;
        this.m_iHitCount = suzs.m_iHitCount;

        m_lstEndTime.Clear();
        m_lstHitTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(suzs.m_lstHitTime[i]);
            m_lstEndTime.Add(suzs.m_lstEndTime[i]);
            m_lstHurtValue.Add(suzs.m_lstHurtValue[i]);
        }
    }
    //脚本需要的资源路径
    public override KeyValuePair<string, Type>[] GetRes()
    {
        // Adds the drop effect, the ready effect and effect 456, which Update binds to the hand
        // bone, to the base resources.
        List<KeyValuePair<string, Type>> list = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            list.AddRange(base.GetRes());
        }

        KeyValuePair<string, Type>[] res1 = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (res1 != null)
        {
            list.AddRange(res1);
        }

        KeyValuePair<string, Type>[] res2 = UtilityRoleResource.GetEffectResPath(m_iReadyEffectId);
        if (res2 != null)
        {
            list.AddRange(res2);
        }

        KeyValuePair<string, Type>[] res3 = UtilityRoleResource.GetEffectResPath(456);
        if (res3 != null)
        {
            list.AddRange(res3);
        }

        return list.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateLFYZS skillSuc = new SkillUpdateLFYZS(this);
        return skillSuc;
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);

        // Clears the static stop flag, so a stop requested during an earlier cast does not end
        // this one at once.
        m_iCount = 0;
        m_bIsHit = false;
        m_lisNowEffectId.Clear();
        CSkillBase.BossStopLoop = false;
    }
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

        // Segments are written interleaved per index (hit, end, damage); Read and TextRead expect
        // this exact order.
        for (int i = 0; i < m_iHitCount; i++)
        {
            cs.Write(m_lstHitTime[i]);
            cs.Write(m_lstEndTime[i]);
            cs.Write(m_lstHurtValue[i]);
        }
    }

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
            m_lstHitTime.Add( cs.ReadFloat());
            m_lstEndTime.Add(cs.ReadFloat());
            m_lstHurtValue.Add(cs.ReadFloat());
        }
    }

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

    /// <summary>
    /// Stops the caster's collider module and the collider of every drop effect still found by id,
    /// then runs the base cleanup.
    /// </summary>
    public override void Destory()
    {
        ModColliderProperty mCol = this.m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (mCol != null)
        {
            mCol.Stop();
        }
        for (int i = 0; i < m_lisNowEffectId.Count; i++)
        {
            EffectBase effectObj = EffectManager.GetInstance().GetEffectById(m_lisNowEffectId[i]);
            if (null != effectObj)
            {
                effectObj.ColliderProperty.Stop();
            }
        }
        base.Destory();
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
                // Faces the target horizontally, keeping the caster's own height.
                this.m_cSourceRole.GetTrans().LookAt(new Vector3(this.m_cTargetRole.GetPos().x,
                                                                    this.m_cSourceRole.GetPos().y,
                                                                    this.m_cTargetRole.GetPos().z));
                ++m_sUpdateStatus;               
                break;
            // SKILL_STATUS_BEGIN + 1 equals SKILL_STATUS_SHOOT_BEGIN, so advancing from here lands
            // directly in SKILL_STATUS_SHOOT_MIDDLE.
            case SKILL_STATUS_BEGIN + 1:
                modAnimation.PlayAnimation((ACTION_INDEX)this.m_iAnimation);

                // The ready effect is placed at the caster, and the hand effect is only added when
                // a ready effect is configured.
                if (m_iReadyEffectId != 0)
                {
                    EffectManager.GetInstance().AddEffectFixure(m_iReadyEffectId, this.m_cSourceRole.GetPos(),
                                                              this.m_cSourceRole.GetTrans().rotation);

                    // Follows a fixed bone path under the mesh down to the right-hand finger bone,
                    // so effect 456 moves with that hand.
                    GameObject gameobj = GetMeshObjByBone(m_cSourceRole, "MobMesh/Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/Bip001 R Finger2").gameObject;
                    EffectManager.GetInstance().AddEffectBind(456, gameobj);
                }

                // Both timers start here: m_fCreateTime bounds the whole loop and m_fEffectTime
                // spaces the drops.
                this.m_fCreateTime = GameTime.time;
                this.m_fEffectTime = GameTime.time;//赋值
                ++m_sUpdateStatus;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                // Keeps turning toward the target every frame while dropping.
                this.m_cSourceRole.GetTrans().LookAt(new Vector3(this.m_cTargetRole.GetPos().x,
                                                                    this.m_cSourceRole.GetPos().y,
                                                                    this.m_cTargetRole.GetPos().z));

                // E.g. m_fSpaceTime 1 and m_fContiueTime 5: drops come just after 1, 2, 3 and 4 s,
                // and the cap of 4 then stops any more.
                if (GameTime.time - m_fEffectTime > m_fSpaceTime && m_iCount < 4)
                {
                    m_fEffectTime = GameTime.time;//赋值
                    if (m_cTargetRole != null)
                    {
                        m_lisNowEffectId.Add(EffectManager.GetInstance().AddEffectFixure(m_iEffectId, m_cTargetRole.GetPos(), Quaternion.identity));
                    }

                    // Segment timing restarts from each new drop.
                    m_fHitStartTime = GameTime.time;
                    m_iCount++;
                    m_bIsHit = true;
                }

                if (m_bIsHit)
                {
                    // Segments are checked in index order within one frame.
                    for (int i = 0; i < m_iHitCount; i++)
                    {
                        ModColliderProperty mCol = this.m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;

                        float eclipseTime = GameTime.time - m_fHitStartTime;

                        // A segment is active while the elapsed time lies in [hit, end). E.g. hit
                        // 0.3 and end 0.6 make it active from 0.3 s up to 0.6 s after the drop.
                        if (eclipseTime >= m_lstHitTime[i] && eclipseTime < m_lstEndTime[i])
                        {
                            if (mCol != null)
                            {
                                // A fresh FightInfo is built on every frame the segment is active.
                                FightInfo info = new FightInfo();
                                info._role = this.m_cSourceRole;
                                // Damage is stored negative, as in the other skills.
                                info._damage = m_lstHurtValue[i] * -1;
                                info._fightType = (FightInfo.FightType)m_sDamageType;
                                info.hurtBev = 2;
                                info.attackPoint = this.m_cSourceRole.GetPos();
                                info.screenShakeID = 1;
                                info.timeScaleID = 1;
                                info.skillID = this.ID;

                                // Only the latest drop's collider is started; earlier drops are
                                // not touched here.
                                EffectBase effectObj = EffectManager.GetInstance().GetEffectById(m_lisNowEffectId[m_iCount-1]);

                                if (null != effectObj)
                                {
                                    // Segments at index 2 and above pass 386 to Start, while the
                                    // first two pass 380.
                                    if (i > 1)
                                    {
                                        effectObj.ColliderProperty.Start(info, 386);
                                    }
                                    else
                                    {
                                        effectObj.ColliderProperty.Start(info, 380);
                                    }   
                                    // Shakes the player's camera on every frame that starts the
                                    // drop's collider.
                                    Player.Instance.m_cModCamera.ShakeCameraPosition(new Vector3(0, 1.2f, 0), 0.5f);

                                }

                                // Leaves the segment loop, so segments after the first active one
                                // are not checked that frame.
                                break;
                            }
                        }
                        else if (eclipseTime > m_lstEndTime[i])
                        {
                            // A segment whose end has passed stops the latest drop's collider. An
                            // elapsed time exactly equal to the end matches neither branch.
                            EffectBase effectObj = EffectManager.GetInstance().GetEffectById(m_lisNowEffectId[m_iCount-1]);
                            if (null != effectObj)
                            {
                                effectObj.ColliderProperty.Stop();
                            }
                        }
                    }
                   
                }



                // Loop time is measured from the animation start, not from the last drop.
                if (GameTime.time - m_fCreateTime > this.m_fContiueTime)
                {
                    ++m_sUpdateStatus;
                    
                }
                // If the duration also expired this frame, both increments apply and the state
                // skips SKILL_STATUS_SHOOT_END straight to SKILL_STATUS_END.
                if (CSkillBase.BossStopLoop)
                {
                    ++m_sUpdateStatus;
                }
                break;
            // A one-frame pass-through before the end state makes Update return false.
            case SKILL_STATUS_SHOOT_END:
                ++m_sUpdateStatus;
                break;
            case SKILL_STATUS_END:
                return false;
            default:
                break;
        }

        return true;
    }
}
