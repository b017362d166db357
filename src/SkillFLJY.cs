/*
 * Runs a multi-hit skill driven by a configured list of hit windows. After one pass-through
 * update, it plays the cast animation at the configured speed, spawns the main effect slightly
 * above the caster and records the start time. In the middle state it may spawn a secondary effect
 * once. For each window whose range contains the elapsed time, it starts the current effect's
 * collider with EffectCallBack, and it stops the collider after the window ends. EffectCallBack
 * damages monsters using the hurt value of the window index stored by Update, and it adds a buff
 * while the first window is active; the middle state itself lasts five seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class SkillFLJY : CSkillBase
{
    //技能状态
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_END = 4;
    private const short SKILL_STATUS_END = 5;

    //技能数据
    private int m_iAnimation;       //释放动作
    private float m_fAnimationSpeed;    //播放动画速度
    private int m_iEffectId;        //持续过程中出现的特效
    private int m_iEffectIdi;       //间插播放特效
    private float m_fEffBreakTime;      //播放时间间插值

    private string m_strEffectPart;     //特效播放部位（防止特效播放位置有偏差添加制度）

    private int m_iHitAni;          //受击动作

    //撞击信息
    private int m_iHitCount;        //撞击次数
    /// <summary>
    /// The three per-hit lists are parallel, and each holds m_iHitCount entries after Read,
    /// TextRead or copying. Times are seconds after the main effect spawns.
    /// </summary>
    private List<float> m_lstHitTime = new List<float>();     //撞击时间
    private List<float> m_lstEndTime = new List<float>();     //撞击结束时间
    private List<float> m_lstHurtValue = new List<float>();    //撞击伤害

    private int m_iBuffId;          //受击方获得的BUFF
    private int m_iBuffIdi;          //受击方获得的BUFF
    /// <summary>
    /// Id of the effect whose collider is driven. Once the secondary effect spawns it replaces this
    /// id, so later Start and Stop calls and Destory target that effect.
    /// </summary>
    private int m_iNowEffectId = 0;     //当前特效id
    /// <summary>
    /// Index of the last window found open in the latest middle-state loop; if windows overlap, the
    /// highest open index wins.
    /// </summary>
    private int m_iNowHitIndex;
    private Vector3 m_vecPos;           //出现位置

    private bool m_bIsEffect = false;       //是否播放间插特效

    /// <summary>
    /// One flag per window, rebuilt to all false by Init. A flag is true from the first update its
    /// window is open until the first update after the window ends.
    /// </summary>
    private List<bool> m_lstIsHit = new List<bool>();               //是否击中

    public SkillFLJY()
    {
        this.m_sTargetType = 0;
        this.m_sRangeType = 3;
        this.m_sStopAnimateState = 4;
    }

    /// <summary>
    /// Copies the configuration element by element, so the source lists must hold at least
    /// m_iHitCount entries. m_lstIsHit stays empty until Init fills it.
    /// </summary>
    public SkillFLJY(SkillFLJY sufb)
        : base(sufb)
    {
        this.m_iAnimation = sufb.m_iAnimation;
        this.m_fAnimationSpeed = sufb.m_fAnimationSpeed;
        this.m_iEffectId = sufb.m_iEffectId;
        this.m_iEffectIdi = sufb.m_iEffectIdi;
        this.m_fEffBreakTime = sufb.m_fEffBreakTime;
        this.m_strEffectPart = sufb.m_strEffectPart;
        this.m_iHitAni = sufb.m_iHitAni;
        this.m_iHitCount = sufb.m_iHitCount;

        this.m_lstEndTime.Clear();
        this.m_lstHitTime.Clear();
        this.m_lstHurtValue.Clear();
        for (int i=0;i<this.m_iHitCount;++i)
        {
            this.m_lstHitTime.Add(sufb.m_lstHitTime[i]);
            this.m_lstEndTime.Add(sufb.m_lstEndTime[i]);
            this.m_lstHurtValue.Add(sufb.m_lstHurtValue[i]);
        }

        this.m_iBuffId = sufb.m_iBuffId;
        this.m_iBuffIdi = sufb.m_iBuffIdi;
    }

    /// <summary>
    /// Combines the base resources with both configured effects and with hit effect 291, which
    /// EffectCallBack spawns; null lookups are skipped.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> retList = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            retList.AddRange(base.GetRes());
        }

        KeyValuePair<string, Type>[] kvp = UtilityRoleResource.GetEffectResPath(this.m_iEffectId);
        if (kvp != null)
        {
            retList.AddRange(kvp);
        }
        KeyValuePair<string, Type>[] kvpi = UtilityRoleResource.GetEffectResPath(this.m_iEffectIdi);
        if (kvpi != null)
        {
            retList.AddRange(kvpi);
        }
        KeyValuePair<string, Type>[] kvpHit = UtilityRoleResource.GetEffectResPath(291);
        if (kvpHit != null)
        {
            retList.AddRange(kvpHit);
        }
        return retList.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillFLJY temp = new SkillFLJY(this);
        return temp;
    }
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);

        // 初始化 值
        m_iNowEffectId = 0;

        m_bIsEffect = false;

        // Rebuilding the flags here sizes them to the current m_iHitCount. Update and
        // EffectCallBack index them directly, so Init must run before the middle state.
        m_lstIsHit.Clear();
        for (int i = 0; i < m_iHitCount; ++i)
        {
            m_lstIsHit.Add(false);
        }
    }

    /// <summary>
    /// Layout is the scalar fields, then the hit count, then the hit time, end time and hurt value
    /// of each hit in turn, then both buff ids. Read and TextRead consume the same order.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(this.m_iAnimation);
        cs.Write(this.m_fAnimationSpeed);
        cs.Write(this.m_iEffectId);
        cs.Write(this.m_iEffectIdi);
        cs.Write(this.m_fEffBreakTime);
        cs.Write(this.m_strEffectPart);
        cs.Write(this.m_iHitAni);
        cs.Write(this.m_iHitCount);
        for (int i = 0; i < this.m_iHitCount; ++i)
        {
            cs.Write(this.m_lstHitTime[i]);
            cs.Write(this.m_lstEndTime[i]);
            cs.Write(this.m_lstHurtValue[i]);
        }
        cs.Write(this.m_iBuffId);
        cs.Write(this.m_iBuffIdi);
    }
    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        this.m_iAnimation = cs.ReadInt32();
        this.m_fAnimationSpeed = cs.ReadFloat();
        this.m_iEffectId = cs.ReadInt32();
        this.m_iEffectIdi = cs.ReadInt32();
        this.m_fEffBreakTime = cs.ReadFloat();
        this.m_strEffectPart = cs.ReadStr();
        this.m_iHitAni = cs.ReadInt32();
        this.m_iHitCount = cs.ReadInt32();
        this.m_lstHitTime.Clear();
        this.m_lstEndTime.Clear();
        this.m_lstHurtValue.Clear();
        for (int i = 0; i < this.m_iHitCount; ++i)
        {
            this.m_lstHitTime.Add(cs.ReadFloat());
            this.m_lstEndTime.Add(cs.ReadFloat());
            this.m_lstHurtValue.Add(cs.ReadFloat());
        }
        this.m_iBuffId = cs.ReadInt32();
        this.m_iBuffIdi = cs.ReadInt32();
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        this.m_iAnimation = Convert.ToInt32(infoList[index++]);
        this.m_fAnimationSpeed = Convert.ToSingle(infoList[index++]);
        this.m_iEffectId = Convert.ToInt32(infoList[index++]);
        this.m_iEffectIdi = Convert.ToInt32(infoList[index++]);
        this.m_fEffBreakTime = Convert.ToSingle(infoList[index++]);
        this.m_strEffectPart = infoList[index++];
        this.m_iHitAni = Convert.ToInt32(infoList[index++]);
        // With a hit count of 2, the next six entries are hit0, end0, hurt0, hit1, end1 and hurt1,
        // followed by the two buff ids; index ends just past the last entry read.
        this.m_iHitCount = Convert.ToInt32(infoList[index++]);
        this.m_lstHitTime.Clear();
        this.m_lstEndTime.Clear();
        this.m_lstHurtValue.Clear();
        for (int i = 0; i < this.m_iHitCount; ++i)
        {
            this.m_lstHitTime.Add(Convert.ToSingle(infoList[index++]));
            this.m_lstEndTime.Add(Convert.ToSingle(infoList[index++]));
            this.m_lstHurtValue.Add(Convert.ToSingle(infoList[index++]));
        }
        this.m_iBuffId = Convert.ToInt32(infoList[index++]);
        this.m_iBuffIdi = Convert.ToInt32(infoList[index++]);
    }

    public override void Destory()
    {
        // Stops both the caster's collider module and the current effect's collider before the
        // base cleanup runs.
        ModColliderProperty modCollider = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (modCollider != null)
        {
            modCollider.Stop();
        }
        EffectBase pEff = EffectManager.GetInstance().GetEffectById(m_iNowEffectId);
        if (pEff != null)
        {
            pEff.ColliderProperty.Stop();
        }
        base.Destory();
    }

    public override bool Update()
    {
        if (!base.Update())
            return false;

        ModAnimation animation = m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                ++m_sUpdateStatus;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                // The animation plays at the configured speed, and the main effect is placed 0.2
                // above the caster, facing the caster's rotation.
                animation.PlayAnimation((ACTION_INDEX)(this.m_iAnimation), m_fAnimationSpeed);
                m_iNowEffectId = EffectManager.GetInstance().AddEffectFixure(m_iEffectId, m_cSourceRole.GetPos() + new Vector3(0.0f, 0.2f, 0.0f), m_cSourceRole.GetTrans().rotation);
                // All hit windows and the break time are measured from this moment.
                m_fCreateTime = GameTime.time;
                ++m_sUpdateStatus;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                // The secondary effect spawns at most once per cast, and only when its id is
                // non-zero and more than m_fEffBreakTime seconds have passed.
                if ((GameTime.time - m_fCreateTime > this.m_fEffBreakTime) && !m_bIsEffect && m_iEffectIdi != 0)
                {
                    m_bIsEffect = true;
                    m_iNowEffectId = EffectManager.GetInstance().AddEffectFixure(m_iEffectIdi, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                }

                for (int i = 0; i < m_iHitCount;++i)
                {
                    ModColliderProperty modCollider = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                    // Example: for a window 0 from 0.3 to 0.6, elapsed 0.45 starts the collider
                    // and sets the index to 0; elapsed 0.61 stops it and clears the flag.
                    float fNow = GameTime.time - m_fCreateTime;
                    // Windows are half-open: a window is open while elapsed time is at least its
                    // hit time and below its end time. The collider is started again on every
                    // update inside the window.
                    if (fNow >= m_lstHitTime[i] && fNow < m_lstEndTime[i])
                    {
                        if (modCollider != null)
                        {
                            m_lstIsHit[i] = true;
                            EffectBase pEff = EffectManager.GetInstance().GetEffectById(m_iNowEffectId);
                            if (pEff != null)
                            {
                                FightInfo fightInfo = new FightInfo();
                                fightInfo._role = m_cSourceRole;
                                fightInfo._damage = m_lstHurtValue[i] * (-1.0f);
                                fightInfo._fightType = (FightInfo.FightType)m_sDamageType;
                                fightInfo.attackPoint = m_cSourceRole.GetPos();
                                fightInfo.attackForce = new UnityEngine.Vector3(0, m_fVForce, m_fHForce);
                                fightInfo.hurtBev = 3;

                                // The callback and Start are issued only when the current effect
                                // still exists; otherwise the flag is set but no collider runs.
                                pEff.ColliderProperty.SetCallBack(EffectCallBack);
                                pEff.ColliderProperty.Start();
                                m_iNowHitIndex = i;
                            }
                        }
                    }
                    else if(fNow > m_lstEndTime[i] && m_lstIsHit[i])
                    {
                        EffectBase pEff = EffectManager.GetInstance().GetEffectById(m_iNowEffectId);
                        if (pEff != null)
                        {
                            pEff.ColliderProperty.Stop();
                        }
                        m_lstIsHit[i] = false;
                        
                    }
                }
                // While the cast animation is not playing, every update in this state adds
                // m_iBuffId to the caster and sets m_sStopAnimateState to 3.
                if (!animation.IsPlaying((ACTION_INDEX)(this.m_iAnimation)))
                {
                    ModBuffProperty buffSetting = (ModBuffProperty)m_cSourceRole.GetModule(MODULE_TYPE.MT_BUFF);
                    if (buffSetting != null)
                    {
                        buffSetting.AddBuff(m_iBuffId);
                    }
                    m_sStopAnimateState = 3;
                }
                // The state ends five seconds after the start time, whatever the animation and
                // window times are; two more updates then pass through SHOOT_END and END.
                if (GameTime.time - m_fCreateTime > 5.0f)
                {
                    ++m_sUpdateStatus;
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                ++m_sUpdateStatus;
                break;
            case SKILL_STATUS_END:
                return false;
        }

        return true;
    }

    /// <summary>
    /// arg1 is cast to the touched Collider, and only roles whose organization type is monster are
    /// affected.
    /// </summary>
    void EffectCallBack(object arg, object arg1)
    {
        Collider collider = arg1 as Collider;
        Role role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(collider.gameObject);
        if (role != null)
        {
            ModOrganization org = role.GetModule(MODULE_TYPE.MT_ORGANIZATION) as ModOrganization;
            if (org.OrgType == ORG_TYPE.OT_MONSTER)     //对宠物无效
            {
                // Hit effect 291 spawns 1.2 above the target's position.
                EffectManager.GetInstance().AddEffectFixure(291, role.GetPos() + new Vector3(0.0f,1.2f,0.0f), Quaternion.identity);
                ModFight fight = (ModFight)role.GetModule(MODULE_TYPE.MT_FIGHT);
                FightInfo fightInfo = new FightInfo();
                fightInfo._role = m_cSourceRole;
                // Damage comes from the hit entry of the most recently opened window.
                fightInfo._damage = m_lstHurtValue[m_iNowHitIndex] * (-1.0f);
                fightInfo._fightType = (FightInfo.FightType)m_sDamageType;
                fightInfo.attackPoint = m_cSourceRole.GetPos();
                fightInfo.hurtBev = 3;
                // A positive configured hurt value becomes negative damage, so 120 becomes -120,
                // before Hurt plays the struck action.
                fight.Hurt(fightInfo, ACTION_INDEX.ACTION_STRUCK);

                // Effect 291 is also bound to the object found under the MobMesh/Bip001 bone path
                // of the target.
                GameObject mesh = GetMeshObjByBone(role, "MobMesh/Bip001").gameObject;
                EffectManager.GetInstance().AddEffectBind(291, mesh);

                // m_lstIsHit[0] is true only between the opening of the first window and the
                // update that stops it, so the buff applies only to hits in that span. ContainBuff
                // keeps the buff from being added twice.
                if (m_lstIsHit[0])       //如果是主击目标，加不动脉冲BUFF
                {
                    ModBuffProperty buffSetting = (ModBuffProperty)role.GetModule(MODULE_TYPE.MT_BUFF);
                    if (buffSetting != null && m_iBuffIdi != 0)
                    {
                        if (!buffSetting.ContainBuff(m_iBuffIdi))
                        {
                            buffSetting.AddBuff(m_iBuffIdi);
                        }
                    }
                }
            }
            
        }
    }
}
