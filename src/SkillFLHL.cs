/*
 * Runs a self-centred skill that gathers nearby enemies and launches an effect that flies from
 * target to target, damaging each in turn. BEGIN fills RoleMonster and skips straight to cleanup
 * when it is empty. SHOOT_BEGIN turns the caster and plays a launch effect, and after m_fBreakTime
 * the flying effect is spawned. In SHOOT_MIDDLE, Update steers the effect and pulses its collider,
 * while EffectCallBack damages only the current target and moves MonsterNum on. The skill ends
 * once more than 10 hits have landed and 2 s have passed since launch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;
using NS_RoleBaseFun;
/// <summary>
/// 技能：飞轮轰炸
/// </summary>
public class SkillFLHL : CSkillBase
{
    //-----------------------------------------------------
    /* 成员变量 */
    private int m_iAnimation;	// 动作ID
    private int m_iEffectId;	// 受击特效ID
    /// <summary>
    /// Delay from the start of the animation before the flying effect is spawned.
    /// </summary>
    private float m_fBreakTime;	// 特效打断时间
    private float m_fHurtValue;
    private int m_iCount;
    private int m_iNowEffectId; //当前播放特效编号

    /// <summary>
    /// GameObject of the flying effect, moved directly each frame in SHOOT_MIDDLE.
    /// </summary>
    private GameObject effectGo;

    #region 私有变量
    /// <summary>
    /// Targets in the order returned by GetNearestEnmitys; BEGIN replaces this list with that
    /// call's result.
    /// </summary>
    private List<Role> RoleMonster = new List<Role>();
    /// <summary>
    /// Successful hits on the current target, counted across all rounds.
    /// </summary>
    private int HitCount;
    /// <summary>
    /// Index into RoleMonster of the role the effect currently chases and may damage.
    /// </summary>
    private int MonsterNum;
    /// <summary>
    /// True while the collider of the current pulse has been started.
    /// </summary>
    private bool m_bIsHit;

    /// <summary>
    /// Time the flying effect was spawned; unlike m_fCreateTime it is not reset per pulse.
    /// </summary>
    private float m_fCTime;
    #endregion

    //状态
    const short SKILL_STATUS_NONE = 0;  // 刚构造
    const short SKILL_STATUS_BEGIN = 1; // 初始化完成
    const short SKILL_STATUS_SHOOT_BEGIN = 2; // 开枪，准备飞子弹
    const short SKILL_STATUS_SHOOT_BEGIN_END = 3; // 飞子弹中，动作后期可以连接下个动作
    const short SKILL_STATUS_SHOOT_MIDDLE = 4; // 飞子弹中，动作后期可以连接下个动作
    const short SKILL_STATUS_SHOOT_END = 5; // 飞子弹结束
    const short SKILL_STATUS_END = 6; // 技能结束
    public SkillFLHL()
    {
        m_sTargetType = (short)XmlConfig.SkillTargetType.SELF;
        m_sRangeType = (short)XmlConfig.SkillRangeType.CIRCLE;
        m_sStopAnimateState = 4;
    }
    public SkillFLHL(SkillFLHL suhl)
        : base(suhl)
    {
        m_iAnimation = suhl.m_iAnimation;
        m_iEffectId = suhl.m_iEffectId;
        m_fBreakTime = suhl.m_fBreakTime;
        m_fHurtValue = suhl.m_fHurtValue;

        m_iCount = suhl.m_iCount;

    }
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> l = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            l.AddRange(base.GetRes());
        }
        KeyValuePair<string, Type>[] e2 = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (e2 != null)
        {
            l.AddRange(e2);
        }
        // The launch effect spawned in SHOOT_BEGIN uses fixed id 522, so its resources are
        // requested here as well.
        KeyValuePair<string, Type>[] e3 = UtilityRoleResource.GetEffectResPath(522);
        if (e3 != null)
        {
            l.AddRange(e3);
        }
        return l.ToArray();
    }


    public override CSkillBase Clone()
    {
        SkillFLHL gc = new SkillFLHL(this);
        return gc;
    }
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        // Per-cast state is reset so targets and counters from an earlier cast do not carry over.
        RoleMonster.Clear();
        
        m_iNowEffectId = 0;
        HitCount = 0;
        MonsterNum = 0;
        m_bIsHit = false;
    }

    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_iEffectId);
        cs.Write(m_fBreakTime);
        cs.Write(m_fHurtValue);
        // Order must match Read and TextRead.
        cs.Write(m_iCount);
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_iEffectId = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_fHurtValue = cs.ReadFloat();
        m_iCount = cs.ReadInt32();
    }
    //解析数据
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        
        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_iEffectId = Convert.ToInt32(infoList[index++]);
        m_fBreakTime = Convert.ToSingle(infoList[index++]);
        m_fHurtValue = Convert.ToSingle(infoList[index++]);
        // Text layout after the base fields: animation, effect, break time, hurt value, count. A
        // malformed numeric entry makes Convert throw.
        m_iCount = Convert.ToInt32(infoList[index++]);
    }
    public override void Destory()
    {
        ModColliderProperty colliderProperty = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (colliderProperty != null)
        {
            colliderProperty.Stop();
        }
        // The flying effect is deleted here as well as in SHOOT_END, so teardown while it is in
        // flight still removes it.
        SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);
        base.Destory();
    }
    // 每一帧调用
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        ModAnimation animation = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        switch (m_sUpdateStatus)
        {
            //第一次初始化
            case SKILL_STATUS_BEGIN:
                // With an empty result the status gains 4, jumping from BEGIN (1) to SHOOT_END
                // (5), so the skill ends without animation, flying effect or damage.
                RoleMonster = SceneManager.RoleMan.GetNearestEnmitys(m_cSourceRole, m_cSourceRole.GetPos(), 10);
                if (RoleMonster.Count != 0)
                {
                    m_sUpdateStatus++;
                }
                else
                {
                    m_sUpdateStatus += 4;
                }
                break;

            case SKILL_STATUS_SHOOT_BEGIN:
                if (m_cTargetRole != null)
                {
                    // Turns only around the vertical axis, because the target point takes the
                    // caster's own height.
                    m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                }
                animation.PlayAnimation((ACTION_INDEX)m_iAnimation);
                SingletonMono<EffectManager>.GetInstance().AddEffectFixure(522, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                m_fCreateTime = GameTime.time;
                m_sUpdateStatus++;
                break;

            case SKILL_STATUS_SHOOT_BEGIN_END:
                if (GameTime.time - m_fCreateTime > m_fBreakTime)
                {
                    // Spawned 1 unit above the caster. Both timers restart here: m_fCreateTime for
                    // the first collider pulse and m_fCTime for the end check.
                    m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, m_cSourceRole.GetPos()+new Vector3(0,1,0), m_cSourceRole.GetTrans().rotation);
                    effectGo = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId);
                    m_fCreateTime = GameTime.time;
                    m_fCTime = GameTime.time;


                    m_sUpdateStatus++;
                }

                // Checked only while waiting for the spawn; once the animation ends the stop state
                // drops to 3.
                if (!animation.IsPlaying((ACTION_INDEX)m_iAnimation))
                {   
                    m_sStopAnimateState = 3;
                }

                break;    

            case SKILL_STATUS_SHOOT_MIDDLE:

                // 20 units per second; at 60 frames per second each frame moves about 0.33 units.
                float dInstantSpeed = 20 * GameTime.deltaTime;
                // LookAt first points the effect's forward axis at the target's position raised by
                // 1, so Translate along local forward moves it straight toward that point.
                effectGo.transform.LookAt(RoleMonster[MonsterNum].GetPos() + new Vector3(0, 1, 0));
                effectGo.transform.Translate(Vector3.forward * dInstantSpeed);

                ModColliderProperty colliderProperty = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                float fNowAnimationTime = GameTime.time - m_fCreateTime;
                // Collider pulses repeat about every 0.25 s. The collider stays closed for the
                // first 0.15 s and is restarted every frame until 0.25 s, when it is stopped and
                // the pulse clock is reset.
                if (fNowAnimationTime >= 0.15f && fNowAnimationTime < 0.25f)
                {
                    if (colliderProperty != null)
                    {
                        EffectBase pEffectBase = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                        if (pEffectBase != null)
                        {
                            pEffectBase.ColliderProperty.SetCallBack(EffectCallBack);
                            pEffectBase.ColliderProperty.Start(null, 0);
                        }
                        m_bIsHit = true;
                    }
                }
                else if (fNowAnimationTime >= 0.25f)
                {
                    EffectBase pEffectBase = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                    if (pEffectBase != null && m_bIsHit)
                    {
                        pEffectBase.ColliderProperty.Stop();
                    }
                    m_bIsHit = false;
                    m_fCreateTime = GameTime.time;
                }
                // Needs HitCount of at least 11 and more than 2 s since launch; while no hits
                // land, the skill stays in this state.
                if (HitCount>10 && GameTime.time - m_fCTime>2)
                {
                    m_sUpdateStatus++;
                }
                break;

            case SKILL_STATUS_SHOOT_END://释放技能隐藏瞄准线
                // Also reached directly from BEGIN when no enemies were found.
                SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);
                m_sUpdateStatus++;
                break;

            // 已经结束
            case SKILL_STATUS_END:
                return false;

        }
        return true;
    }
    private void EffectCallBack(object arg, object arg1)//碰撞
    {
        Collider impactor = arg1 as Collider;
        Role hitedRole = RoleBaseFun.GetRoleScriptFromGo(impactor.gameObject);
        // Contacts with any role other than the current target are ignored, including other listed
        // enemies the effect passes through.
        if (hitedRole == RoleMonster[MonsterNum])
        {
            ModFight eFight = (ModFight)hitedRole.GetModule(MODULE_TYPE.MT_FIGHT);
            FightInfo fi = new FightInfo();
            fi._role = m_cSourceRole; //战斗来源
            // Damage is a constant 50 per hit.
            fi._damage = -50;  //战斗数值
            fi._fightType = (FightInfo.FightType)m_sDamageType; //战斗类型
            eFight.Hurt(fi, (ACTION_INDEX)385);
            // Round robin over the targets: with three targets MonsterNum goes 0, 1, 2, 0 and so
            // on, and each hit adds one to HitCount, so 11 hits means more than three full rounds.
            if ( MonsterNum >= RoleMonster.Count - 1)
            {
                MonsterNum = 0;
                HitCount++;
            }
            else if (MonsterNum < RoleMonster.Count - 1)
            {
                MonsterNum++;
                HitCount++;
            }
        }
    }
}
