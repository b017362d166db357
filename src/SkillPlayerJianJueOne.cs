/*
 * Runs a timed strike skill: when Update reaches the shoot phase it turns the caster toward the
 * target point, arms a one-shot animation, spawns an optional ready effect and the strike effect
 * near the caster, and stamps m_fCreateTime. Each later frame compares the elapsed time with the
 * configured hit windows. It starts the strike effect's collider inside a window and stops it once
 * the window has passed. Collider contacts arrive in EffectCallBack, which damages and buffs only
 * monster roles. Configuration comes from Read or TextRead and is copied by Clone, and Init must
 * run before Update to rebuild per-cast state.
 */
using UnityEngine;
using System.Collections.Generic;
using NS_RoleBaseFun;
using UnityUtility;

public class SkillPlayerJianJueOne : SkillPlayer 
{
    //技能阶段
    private const short SKILL_STATUS_NONE = 0;
    /// <summary>
    /// Local phase numbering stored in m_sUpdateStatus; it runs from 1 to 5 and is independent of
    /// the SKILL_STATUS values in SkillConfig.
    /// </summary>
    private const short SKILL_STATUS_BEGIN = 1;          //开始阶段
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;    //攻击开始（转向目标）
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;   //攻击中
    private const short SKILL_STATUS_SHOOT_END = 4;      //攻击结束
    private const short SKILL_STATUS_END = 5;

    private int m_iAnimation;                    //施法动作
    //技能动画速度
    private float m_fAnimationSpeed;
    //准备特效
    private int m_iReadyEffectId;
    //技能特效
    private int m_iEffectId;
    //特效打断时间
    private float m_fEffBreakTime;
    //特效绑定位置
    private string m_strEffectPart;
    //击中目标时，是否镜头震动
    private bool m_bIsShakeCamera;
    //镜头震动参数
    private Vector3 m_vecSCPosition;
    private float m_fSCTime;
    //技能打断时间
    private float m_fBreakTime;
    private int m_iHitAnimation;        //伤害目标动作
    private int m_iHitCount;           //伤害连击数
    /// <summary>
    /// Parallel per-window lists, each holding m_iHitCount entries: window i is open while the
    /// seconds elapsed since m_fCreateTime are at least m_lstHitTime[i] and below m_lstEndTime[i].
    /// </summary>
    private List<float> m_lstHitTime = new List<float>();
    private List<float> m_lstEndTime = new List<float>();
    private List<float> m_lstHurtValue = new List<float>();
    /// <summary>
    /// Runtime flag per window, set when its collider was started so that the stop branch runs once
    /// after the window closes; it is not serialized or copied, and Init rebuilds it.
    /// </summary>
    private List<bool> m_lstIsHit = new List<bool>();
    /// <summary>
    /// The window whose collider was started last; its hurt value is dealt in EffectCallBack.
    /// </summary>
    private int m_iNowHitIndex;

    /// <summary>
    /// Id returned by EffectManager for this cast's strike effect; it is reset to 0 in Init and
    /// looked up each frame to reach the effect's collider.
    /// </summary>
    private int m_iNowEffectId;//技能特效
    /// <summary>
    /// Strike effect position, captured on each frame a window is open and handed to every
    /// FightInfo built in EffectCallBack.
    /// </summary>
    private Vector3 attackPoint;//受击点
    
    private PlayRoleAnimationOnce play;

    public SkillPlayerJianJueOne()
    {
        m_sTargetType = SkillConfig.SKILL_TARGET_TYPE_NONE;
        m_sRangeType = SkillConfig.SKILL_RANGE_TYPE_SCOPE_ENEMY;
        // 4 equals this class's SKILL_STATUS_SHOOT_END value.
        m_sStopAnimateState = 4;
    }
    /// <summary>
    /// Copy used by Clone; it copies configuration only and reads m_iHitCount entries from each
    /// source list, so the source lists must hold at least that many.
    /// </summary>
    public SkillPlayerJianJueOne(SkillPlayerJianJueOne sujza) : base(sujza) 
    {
        m_iAnimation = sujza.m_iAnimation;
        m_fAnimationSpeed = sujza.m_fAnimationSpeed;
        m_iReadyEffectId = sujza.m_iReadyEffectId;
        m_iEffectId = sujza.m_iEffectId;
        m_fEffBreakTime = sujza.m_fEffBreakTime;
        m_strEffectPart = sujza.m_strEffectPart;
        m_bIsShakeCamera = sujza.m_bIsShakeCamera;
        m_vecSCPosition = sujza.m_vecSCPosition;
        m_fSCTime = sujza.m_fSCTime;
        m_fBreakTime = sujza.m_fBreakTime;
        m_iHitAnimation = sujza.m_iHitAnimation;
        m_iHitCount = sujza.m_iHitCount;

        m_lstEndTime.Clear();
        m_lstHitTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(sujza.m_lstHitTime[i]);
            m_lstEndTime.Add(sujza.m_lstEndTime[i]);
            m_lstHurtValue.Add(sujza.m_lstHurtValue[i]);
        }
    }
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        // Combines the base resources with the resource paths of the ready and strike effects; a
        // null array is skipped, so an effect id with no resources adds nothing.
        List<KeyValuePair<string, System.Type>> list = new List<KeyValuePair<string, System.Type>>();
        if (base.GetRes() != null)
            list.AddRange(base.GetRes());

        KeyValuePair<string, System.Type>[] arrKV = UtilityRoleResource.GetEffectResPath(m_iReadyEffectId);
        if (arrKV != null)
            list.AddRange(arrKV);

        KeyValuePair<string, System.Type>[] arrKV1 = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (arrKV1 != null)
            list.AddRange(arrKV1);

        return list.ToArray();
    }
    public override CSkillBase Clone() 
    {
        SkillPlayerJianJueOne crush = new SkillPlayerJianJueOne(this);

        return crush;
    }
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        // Resets per-cast state, so a reused instance starts with no effect id, every window
        // closed and a fresh animation player.
        m_iNowEffectId = 0;
        m_lstIsHit.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstIsHit.Add(false);
        }

        play = new PlayRoleAnimationOnce();
    }
    public override void Write(UnityUtility.CSerializer cs)
    {
        // Field order here must match Read exactly; the hit windows follow m_iHitCount as
        // interleaved triples of hit time, end time and hurt value.
        base.Write(cs);

        cs.Write(m_iAnimation);
        cs.Write(m_fAnimationSpeed);
        cs.Write(m_iReadyEffectId);
        cs.Write(m_iEffectId);
        cs.Write(m_fEffBreakTime);
        cs.Write(m_strEffectPart);
        cs.Write(m_bIsShakeCamera);
        cs.Write(m_vecSCPosition);
        cs.Write(m_fSCTime);
        cs.Write(m_fBreakTime);
        cs.Write(m_iHitAnimation);
        cs.Write(m_iHitCount);
        for (int i = 0; i < m_iHitCount; i++)
        {
            cs.Write(m_lstHitTime[i]);
            cs.Write(m_lstEndTime[i]);
            cs.Write(m_lstHurtValue[i]);
        }
    }
    public override void Read(UnityUtility.CSerializer cs) 
    {
        // Mirrors Write; the lists are cleared first so that reading into a used instance does not
        // append to old windows.
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_fAnimationSpeed = cs.ReadFloat();
        m_iReadyEffectId = cs.ReadInt32();
        m_iEffectId = cs.ReadInt32();
        m_fEffBreakTime = cs.ReadFloat();
        m_strEffectPart = cs.ReadStr();
        m_bIsShakeCamera = cs.ReadBool();
        m_vecSCPosition = cs.ReadVector3();
        m_fSCTime = cs.ReadFloat();
        m_fBreakTime = cs.ReadFloat();
        m_iHitAnimation = cs.ReadInt32();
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

    public override void TextRead(List<string> infoList, ref int index)
    {
        // Reads the same fields as Read from consecutive text entries and advances index past each
        // one; the vector takes three entries, so the fixed part uses 14 entries plus 3 per
        // window, which makes 20 for two windows.
        base.TextRead(infoList, ref index);

        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_fAnimationSpeed = System.Convert.ToSingle(infoList[index++]);
        m_iReadyEffectId = System.Convert.ToInt32(infoList[index++]);
        m_iEffectId = System.Convert.ToInt32(infoList[index++]);
        m_fEffBreakTime = System.Convert.ToSingle(infoList[index++]);
        m_strEffectPart = infoList[index++];
        m_bIsShakeCamera = System.Convert.ToBoolean(infoList[index++]);
        float x = System.Convert.ToSingle(infoList[index++]);
        float y = System.Convert.ToSingle(infoList[index++]);
        float z = System.Convert.ToSingle(infoList[index++]);
        m_vecSCPosition = new Vector3(x, y, z);
        m_fSCTime = System.Convert.ToSingle(infoList[index++]);
        m_fBreakTime = System.Convert.ToSingle(infoList[index++]);
        m_iHitAnimation = System.Convert.ToInt32(infoList[index++]);
        
        m_iHitCount = System.Convert.ToInt32(infoList[index++]);
        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(System.Convert.ToSingle(infoList[index++]));
            m_lstEndTime.Add(System.Convert.ToSingle(infoList[index++]));
            m_lstHurtValue.Add(System.Convert.ToSingle(infoList[index++]));
        }
    }

    public override void Destory()
    {
        // Stops the caster's own collider module before the base cleanup runs.
        ModColliderProperty ZPC = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (ZPC != null)
        {
            ZPC.Stop();
        }
        EffectBase effect = EffectManager.GetInstance().GetEffectById(m_iNowEffectId);
        if (effect != null)
        {
            effect.ColliderProperty.Stop();
        }
        base.Destory();
    }

    public override bool Update()
    {
        // Nothing in this skill runs once the base update reports false.
        if (!base.Update())
            return false;

        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {
                    // The begin phase only advances, so the shoot setup runs on the next frame.
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN:    //攻击开始
                {
                    Vector3 v1 = GetTargetPos();
                    // A zero vector is treated as no target position and leaves the caster's
                    // facing unchanged.
                    if (v1 != Vector3.zero)
                    {
                        m_cSourceRole.GetTrans().LookAt(v1);
                    }

                    play.SetActor(m_cSourceRole);
                    play.AniINdex = m_iAnimation;

                    if (m_iReadyEffectId != 0)
                    {
                        EffectManager.GetInstance().AddEffectFixure(m_iReadyEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                    }

                    // The strike effect is placed at a position computed from the caster's
                    // position with radius argument 4, and it takes the caster's rotation.
                    Vector3 v = NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), 4, m_cSourceRole, 0, 0);
                    m_iNowEffectId = EffectManager.GetInstance().AddEffectFixure(m_iEffectId, v, m_cSourceRole.GetTrans().rotation);

                    // All hit windows and the 0.2 s release check measure time from this moment.
                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus++;
                } break;
            case SKILL_STATUS_SHOOT_MIDDLE:    //攻击中
                {
                    // Example: with a window from 0.3 to 0.5, an elapsed time of 0.4 sets the
                    // callback, starts the collider and marks the window; at 0.6 the flag sends
                    // the window to the stop branch, which stops the collider once and clears the
                    // flag.
                    for (int i = 0; i < m_iHitCount; i++)
                    {
                        ModColliderProperty ZPC = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                        float currTime = GameTime.time - m_fCreateTime;
                        if (currTime >= m_lstHitTime[i] && currTime < m_lstEndTime[i])
                        {
                            // Start is repeated on every frame inside the window, and a window is
                            // only marked when both the caster's collider module and the strike
                            // effect exist.
                            if (ZPC != null)
                            {
                                EffectBase effect = EffectManager.GetInstance().GetEffectById(m_iNowEffectId);
                                if (effect != null)
                                {
                                    attackPoint = effect.transform.position;
                                    effect.ColliderProperty.SetCallBack(this.EffectCallBack);
                                    effect.ColliderProperty.Start();
                                    m_lstIsHit[i] = true;
                                    m_iNowHitIndex = i;
                                }
                            }
                        }
                        else if (currTime > m_lstEndTime[i] && m_lstIsHit[i])
                        {
                            EffectBase effect = EffectManager.GetInstance().GetEffectById(m_iNowEffectId);
                            if (effect != null)
                            {
                                effect.ColliderProperty.Stop();
                            }
                            m_lstIsHit[i] = false;
                        }
                    }
                    // This case never advances m_sUpdateStatus itself; it only raises
                    // m_bCanChangeState when the animation finishes and IsOutControl when either
                    // release condition holds.
                    if (!play.Update())
                    {
                        m_bCanChangeState = true;
                    }
                    //角色动作即将结束时，可释放新技能
                    if (play.GetLength() - play.GetCurrentTime() <= backTime)
                    {
                        IsOutControl = true;
                    }
                    //技能释放时间结束状态为可释放新技能
                    if (GameTime.time - m_fCreateTime > m_lstEndTime[m_iHitCount - 1] + 0.2f)//最后一次伤害后0.2s
                    {
                        // Example: if the last window ends at 0.8, control is released once more
                        // than 1.0 s has passed; this reads the last entry, so at least one window
                        // is required.
                        IsOutControl = true;
                    }
                } break;
            case SKILL_STATUS_SHOOT_END:    //攻击结束（不做处理）
                {
                    m_sUpdateStatus++;
                } break;
            case SKILL_STATUS_END:
                // Only this phase returns false from the switch.
                return false;
        }

        return true;
    }

    /// <summary>
    /// Receives collider contacts from the strike effect; the second argument is taken as the
    /// touched Collider, and only roles whose organization type is monster are hurt.
    /// </summary>
    private void EffectCallBack(object arg, object arg1)
    {
        Collider colitem = arg1 as Collider;
        Role roleTarget = RoleBaseFun.GetRoleScriptFromGo(colitem.gameObject);
        if (roleTarget != null)
        {
            ModOrganization mOrg = roleTarget.GetModule(MODULE_TYPE.MT_ORGANIZATION) as ModOrganization;
            if (mOrg.OrgType == ORG_TYPE.OT_MONSTER)
            {
                ModFight hr = (ModFight)roleTarget.GetModule(MODULE_TYPE.MT_FIGHT);
                FightInfo info = CreatFightInfo();
                info._role = m_cSourceRole;
                // Damage uses the hurt value of the open window, with its sign flipped.
                info._damage = m_lstHurtValue[m_iNowHitIndex] * -1;
                info._fightType = (FightInfo.FightType)m_sDamageType;
                info.hurtBev = m_iHitAnimation;
                info.attackPoint = attackPoint;
                info.screenShakeID = 1;
                info.skillID = ID;
                // The force vector carries m_fVForce on y and m_fHForce on z.
                info.attackForce = new Vector3(0 ,m_fVForce,m_fHForce);
                hr.Hurt(info, ACTION_INDEX.SECOND_FORM_ATTACK);
                ModBuffProperty Mbp = (ModBuffProperty)roleTarget.GetModule(MODULE_TYPE.MT_BUFF);
                // Each contact also adds buff 280 to the monster, so every callback during an open
                // window both hurts and buffs again.
                Mbp.AddBuff(280);//击中增加Buff
            }
        }
    }
}
