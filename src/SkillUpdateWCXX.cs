/*
 * Runs a pull-and-drain skill through a frame-by-frame state machine in Update. After a wind-up
 * animation, the source faces the target and drags it closer for m_fCTime seconds. Reaching within
 * 2 units counts as a catch: it buffs the target, moves a share of the target's maximum HP from
 * target to source and deals a hit. A pull that times out farther away instead plays a 10-second
 * looping stage. Both paths end by restoring the camera feature. Configuration is loaded by Read
 * or TextRead in Write's order, and Destory cleans up the collider module and any effect still
 * attached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class SkillUpdateWCXX : CSkillBase
{

    private const short SKILL_STATUS_NONE = 0; //起始状态
    private const short SKILL_STATUS_BEGIN = 1; //开始
    private const short SKILL_STATUS_SHOOT_BEGIN = 2; //出手  第一段动作
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3; //出手  第二阶段动作
    private const short SKILL_STATUS_SHOOT_MIDDLE_END = 4; //出手  第二阶段动作结束
    private const short SKILL_STATUS_SHOOT_END_BEGIN = 5; //出手  第三段动作
    private const short SKILL_STATUS_SHOOT_END = 6; //出手  第三段动作

    private const short SKILL_STATUS_END = 7; //收招完成状态

    private int m_iAnimation;             //动作ID
    private float m_fSpeed;               //移动的速度
    private float m_fCTime;               //碰撞检测的时间
    private float m_fHitValue;             //扣的血量
    private int m_iHitAnimation;          //播放的被击动画
    private float m_fdelHp;           //扣血的值
    private int m_iAreaId;        //照相机效果ID
    private int m_iFaetureId;     //相机区域的特征索引Id
    private int m_iInitalId;      //相机开始的特征值索引

    private int m_iNowEffectId = 0;
    private bool m_bIsEffect = false;

    /// <summary>
    /// Camera area found in stage 1; stage 6 uses it to restore the initial feature.
    /// </summary>
    private FightCameraArea fca;
    private Vector3 pos;
    private Vector3 dir;
    private float speed;
    /// <summary>
    /// Set when stage 4 first runs, so that stage's animation and timer start only once.
    /// </summary>
    private bool m_IsAni = false;

    /// <summary>
    /// Makes the HP transfer and hit in stage 5 happen only once.
    /// </summary>
    private bool m_bIsHit = false;
    public SkillUpdateWCXX()
    {
        m_sTargetType = 0;
        m_sRangeType = 3;
        m_sStopAnimateState = 4;
    }

    /// <summary>
    /// Copies only configured values; Init clears the runtime flags on the new instance.
    /// </summary>
    public SkillUpdateWCXX(SkillUpdateWCXX suec)
        : base(suec)
    {
        this.m_iAnimation = suec.m_iAnimation;
        this.m_fSpeed = suec.m_fSpeed;
        this.m_fCTime = suec.m_fCTime;
        this.m_fHitValue = suec.m_fHitValue;
        this.m_iHitAnimation = suec.m_iHitAnimation;
        this.m_fdelHp = suec.m_fdelHp;
        this.m_iAreaId = suec.m_iAreaId;
        this.m_iFaetureId = suec.m_iFaetureId;
        this.m_iInitalId = suec.m_iInitalId;

    }


    /// <summary>
    /// Adds effect 636, which stage 3 binds to the source, so it can be loaded before use.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> kList = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
            kList.AddRange(base.GetRes());

        KeyValuePair<string, Type>[] kRes0 = UtilityRoleResource.GetEffectResPath(636);
        if (kRes0 != null)
            kList.AddRange(kRes0);
        return kList.ToArray();
    }

    public override CSkillBase Clone()
    {
        // New configured fields must also be copied in the copy constructor, or clones lose them.
        SkillUpdateWCXX suec = new SkillUpdateWCXX(this);
        return suec;
    }

    /// <summary>
    /// m_fSpeed is not restored here, so a speed changed during a roll stays on this instance.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_iNowEffectId = 0;
        m_bIsEffect = false;
        m_IsAni = false;
        m_bIsHit = false;
    }

    public override void Write(CSerializer cs)
    {
        // Field order must match Read, because the stream carries no field tags.
        base.Write(cs);

        cs.Write(m_iAnimation);
        cs.Write(m_fSpeed);
        cs.Write(m_fCTime);
        cs.Write(m_fHitValue);
        cs.Write(m_iHitAnimation);
        cs.Write(m_fdelHp);
        cs.Write(m_iAreaId);
        cs.Write(m_iFaetureId);
        cs.Write(m_iInitalId);

    }

    public override void Read(CSerializer cs)
    {
        // Reads the 9 fields in Write's order after the base fields.
        base.Read(cs);

        this.m_iAnimation = cs.ReadInt32();
        this.m_fSpeed = cs.ReadFloat();
        this.m_fCTime = cs.ReadFloat();
        this.m_fHitValue = cs.ReadFloat();
        this.m_iHitAnimation = cs.ReadInt32();
        this.m_fdelHp = cs.ReadFloat();
        this.m_iAreaId = cs.ReadInt32();
        this.m_iFaetureId = cs.ReadInt32();
        this.m_iInitalId = cs.ReadInt32();

    }

    //--数据填写格式，按照填写顺序
    public override void TextRead(List<string> infoList, ref int index)
    {
        // Consumes 9 entries after the base ones and leaves index on the next unread entry.
        base.TextRead(infoList, ref index);

        this.m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        this.m_fSpeed = System.Convert.ToSingle(infoList[index++]);
        this.m_fCTime = System.Convert.ToSingle(infoList[index++]);
        this.m_fHitValue = System.Convert.ToSingle(infoList[index++]);
        this.m_iHitAnimation = System.Convert.ToInt32(infoList[index++]);
        this.m_fdelHp = System.Convert.ToSingle(infoList[index++]);
        this.m_iAreaId = System.Convert.ToInt32(infoList[index++]);
        this.m_iFaetureId = System.Convert.ToInt32(infoList[index++]);
        this.m_iInitalId = System.Convert.ToInt32(infoList[index++]);
    }

    public override void Destory()
    {
        // Stops the source's collider module whichever stage the skill ends in.
        ModColliderProperty col = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (col != null)
            col.Stop();
        // The effect is deleted only if the skill ends during the pull stage; every normal exit
        // from that stage has already deleted it.
        if (m_bIsEffect && m_sUpdateStatus == SKILL_STATUS_SHOOT_MIDDLE)
            EffectManager.GetInstance().Delete(m_iNowEffectId);
        base.Destory();
    }

    /// <summary>
    /// Each call runs one stage and returns true while the skill is active. It returns false once
    /// the base stops or stage 7 is reached. m_fCreateTime times the current stage.
    /// </summary>
    public override bool Update()
    {
        if (!base.Update()) return false;

        ModAnimation rvGaSAnim = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);



        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {
                    fca = BroadcastManager.Instance.GetArea(m_iAreaId);

                    if (fca != null)
                    {
                        fca.ApplyFeature(m_iFaetureId, null);
                    }
                    else
                        Debug.LogWarning("*****can't find  Camera  AreaId");

                    // The wind-up animation starts here, and stage 2 waits for it to finish.
                    rvGaSAnim.PlayAnimation((ACTION_INDEX)806);
                    ++m_sUpdateStatus;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                    if (!rvGaSAnim.IsPlaying((ACTION_INDEX)806))
                    {
                        // The looping animation and the pull timer both start here, when the
                        // wind-up ends.
                        rvGaSAnim.PlayAnimation((ACTION_INDEX)(807), WrapMode.Loop);
                        m_fCreateTime = GameTime.time;
                        m_sUpdateStatus++;
                    }
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                    // Points from the target toward the source, so moving the target along it
                    // pulls the target in.
                    dir = m_cSourceRole.GetPos() - m_cTargetRole.GetPos();
                    if (!m_bIsEffect)
                    {
                        m_bIsEffect = true;

                        m_iNowEffectId = EffectManager.GetInstance().AddEffectBind(636, m_cSourceRole.GetTrans().gameObject);
                    }
                    // The vector is not normalized, so the pull slows as the gap closes. For
                    // example, at distance 6 with m_fSpeed 0.5 and a frame of 0.02 s, the target
                    // moves 6 * 0.5 * 0.02 = 0.06 units. The downward move of 1 unit each frame
                    // presses the target onto the ground.
                    if ((GameTime.time - m_fCreateTime) < m_fCTime)
                    {
                        CharacterController combo = m_cTargetRole.GetTrans().GetComponent<CharacterController>();
                        combo.Move(Vector3.up * -1f);
                        combo.Move(dir * m_fSpeed * GameTime.deltaTime);
                    }
                    else if ((m_cSourceRole.GetPos() - m_cTargetRole.GetPos()).magnitude >= 2f)
                    {
                        EffectManager.GetInstance().Delete(m_iNowEffectId);
                        rvGaSAnim.PlayAnimation((ACTION_INDEX)809);
                        ++m_sUpdateStatus;

                    }
                    // This check runs after the timeout branch; in a frame where both hold, the
                    // timeout branch is skipped and the catch wins, jumping two stages to the
                    // hit stage.
                    if ((m_cSourceRole.GetPos() - m_cTargetRole.GetPos()).magnitude < 2f)
                    {
                        EffectManager.GetInstance().Delete(m_iNowEffectId);
                        rvGaSAnim.PlayAnimation((ACTION_INDEX)808);
                        ModBuffProperty sWBUMB = m_cTargetRole.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty;
                        sWBUMB.AddBuff(268);
                        // Jumps over stage 4 straight to the hit stage, and restarts the timer
                        // that stage 5 uses for its 0.6-second delay.
                        m_sUpdateStatus += 2;
                        m_fCreateTime = GameTime.time;
                    }

                    ModControlMFS controlmfs = m_cTargetRole.GetModule(MODULE_TYPE.MT_CONTROL_MFS) as ModControlMFS;
                    // This check still runs in frames where the stage has just changed. A rolling
                    // target raises the pull speed to 10 and is switched to another control state.
                    if (controlmfs.GetCurrentStateId() == CONTROL_STATE.ROLL)
                    {
                        m_fSpeed = 10f;
                        controlmfs.ChangeState(new ControlEventBuff(false, 100));
                    }
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE_END:
                {
                    if (!m_IsAni)
                    {
                        m_IsAni = true;
                        m_fCreateTime = GameTime.time;
                        rvGaSAnim.PlayAnimation((ACTION_INDEX)810, WrapMode.Loop);
                    }
                    // After 10 seconds of the loop, this jumps over stage 5, so no damage is dealt
                    // on this path.
                    if ((GameTime.time - m_fCreateTime > 10) && m_IsAni)
                    {
                        m_sUpdateStatus += 2;
                    }

                }
                break;
            case SKILL_STATUS_SHOOT_END_BEGIN:
                {
                    // The hit check runs before the animation check. If animation 808 ends before
                    // 0.6 seconds have passed, the stage advances and the hit never lands.
                    if ((GameTime.time - m_fCreateTime > 0.6f) && !m_bIsHit)
                    {
                        m_bIsHit = true;
                        ModAttribute maat = m_cTargetRole.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
                        float maxHp = maat.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MAXHP);
                        // Both amounts come from the target's maximum HP. For example, with max HP
                        // 1000 and m_fdelHp 0.1, the target changes by -100 and the source by
                        // +100.
                        float del = -1 * maxHp * m_fdelHp;



                        maat.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_HP, del, true);

                        ModAttribute maat1 = m_cSourceRole.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
                        float del1 = maxHp * m_fdelHp;
                        maat1.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_HP, del1, true);

                        ModFight mfight = m_cTargetRole.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;
                        
                        FightInfo fightInfo = new FightInfo();
                        fightInfo._role = m_cSourceRole;
                        // Separately from the HP transfer, the configured hit value is negated and
                        // applied as a normal hit originating at the source's position.
                        fightInfo._damage = m_fHitValue * -1f;
                        fightInfo.hurtBev = m_iHitAnimation;
                        fightInfo._fightType = (FightInfo.FightType)m_sDamageType;
                        fightInfo.attackPoint = m_cSourceRole.GetPos();
                        mfight.Hurt(fightInfo, ACTION_INDEX.AN_NONE);

                    }
                    if (!rvGaSAnim.IsPlaying((ACTION_INDEX)808))
                    {
                        ++m_sUpdateStatus;
                    }
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                {
                    // Restores the camera area's initial feature whichever path led here.
                    if (fca != null)
                    {
                        fca.ApplyFeature(m_iInitalId, null);
                    }
                    else
                    {
                        Debug.LogWarning("** FightCameraArea  is  Null**");
                    }
                    ++m_sUpdateStatus;
                }
                break;
            case SKILL_STATUS_END:
                {
                    return false;
                }
        }

        return true;

    }
}
