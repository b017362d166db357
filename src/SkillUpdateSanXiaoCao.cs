/*
 * Runs a monster skill as a per-frame state machine. The skill buffs the caster, plays an
 * animation and places a fixed effect at the caster, then opens the effect's collider during timed
 * hit windows so that EffectCallBack damages whatever it touches. Once the animation has finished,
 * it spawns a configured number of monsters around the caster, sets the caster's health to zero
 * and removes it from the scene. Configuration comes from Read or TextRead and is copied by Clone;
 * Init resets the per-cast state before Update is driven each frame, and Destory stops both
 * colliders.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityUtility;
using NS_RoleBaseFun;

public class SkillUpdateSanXiaoCao : CSkillBase
{
    /// <summary>
    /// Stage values held in m_sUpdateStatus; Update moves to the next stage by incrementing it, so
    /// the numeric order of these values is the order in which the stages run.
    /// </summary>
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;           
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;          
    private const short SKILL_STATUS_SHOOT_END = 4;             
    private const short SKILL_STATUS_END = 5;                   

    private int m_iAnimation;
    private int m_iEffectId;
    private float m_fBreakTime;
    private int m_iHitCount;

    /// <summary>
    /// Parallel lists with one entry per hit window, each m_iHitCount long: start time and end time
    /// in seconds after m_fCreateTime, and a damage magnitude that is negated before it is applied.
    /// </summary>
    private List<float> m_lstHitTime = new List<float>();
    private List<float> m_lstEndTime = new List<float>();
    private List<float> m_lstHurtValue = new List<float>();

    /// <summary>
    /// Number of monsters spawned at the end of the cast and the id they are spawned with; GetRes
    /// also uses that id to collect the monster's resources.
    /// </summary>
    int m_iCount;
    int m_iMonsterId;
    /// <summary>
    /// Handle returned by EffectManager for the effect placed in the current cast; Init sets it
    /// back to 0.
    /// </summary>
    int m_iNowEffectId;
    /// <summary>
    /// Index of the hit window whose damage EffectCallBack applies; written in the middle stage.
    /// </summary>
    int m_iNowHitIndex;
    Vector3 m_vecPos;

    List<Role> m_lstRoles = new List<Role>();

    /// <summary>
    /// The default configuration targets the caster itself with a self range.
    /// </summary>
    public SkillUpdateSanXiaoCao()
    {
        this.m_sTargetType = (short)AttackTargetType.ATT_SOURCE;
        this.m_sRangeType = (short)AttackRangeType.ART_SELF;
        this.m_sStopAnimateState = (short)ACTION_INDEX.AN_SKILL_02;
    }

    /// <summary>
    /// Copies the configured values and hit-window lists entry by entry up to m_iHitCount, so the
    /// source lists must hold at least that many entries; the per-cast fields keep their defaults
    /// until Init runs.
    /// </summary>
    public SkillUpdateSanXiaoCao(SkillUpdateSanXiaoCao suzb)
        : base(suzb)
    {
        m_iAnimation = suzb.m_iAnimation;
        m_iEffectId = suzb.m_iEffectId;
        m_fBreakTime = suzb.m_fBreakTime;
        m_iHitCount = suzb.m_iHitCount;

        m_lstEndTime.Clear();
        m_lstHitTime.Clear();
        m_lstHurtValue.Clear();

        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(suzb.m_lstHitTime[i]);
            m_lstEndTime.Add(suzb.m_lstEndTime[i]);
            m_lstHurtValue.Add(suzb.m_lstHurtValue[i]);
        }
        m_iCount = suzb.m_iCount;
        m_iMonsterId = suzb.m_iMonsterId;
    }
    /// <summary>
    /// Collects the base resources plus those of the effect and of the spawned monster, skipping
    /// any lookup that returns null.
    /// </summary>
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> resources = new List<KeyValuePair<string, System.Type>>();
        if (base.GetRes() != null)
            resources.AddRange(base.GetRes());
        KeyValuePair<string, System.Type>[] effectResources = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (effectResources != null)
            resources.AddRange(effectResources);
        KeyValuePair<string, System.Type>[] monsterResources = UtilityRoleResource.GetMonsterRes(m_iMonsterId);
        if (monsterResources != null)
            resources.AddRange(monsterResources);

        return resources.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateSanXiaoCao skillSlowly = new SkillUpdateSanXiaoCao(this);
        return skillSlowly;
    }

    /// <summary>
    /// Clears the effect handle and the role list so that a reused instance does not act on the
    /// previous cast's effect.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_iNowEffectId = 0;
        m_lstRoles.Clear();
    }

    /// <summary>
    /// Field order must match Read and TextRead: three scalars, the hit count, one start/end/damage
    /// triple per window, then the monster count and id. With two windows the floats run hit0,
    /// end0, hurt0, hit1, end1, hurt1.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_iEffectId);
        cs.Write(m_fBreakTime);

        cs.Write(m_iHitCount);
        for (int i = 0; i < m_iHitCount; i++)
        {
            cs.Write(m_lstHitTime[i]);
            cs.Write(m_lstEndTime[i]);
            cs.Write(m_lstHurtValue[i]);
        }
        cs.Write(m_iCount);
        cs.Write(m_iMonsterId);
    }

    /// <summary>
    /// Clears the three lists before refilling them, so afterwards each list is exactly m_iHitCount
    /// long.
    /// </summary>
    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_iEffectId = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();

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
        m_iCount = cs.ReadInt32();
        m_iMonsterId = cs.ReadInt32();
    }
    /// <summary>
    /// Uses the same field order as Write, taking one string from infoList per value and leaving
    /// index just past the last one consumed; a string that is not a valid number throws from
    /// Convert.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)                           //txt读取方法
    {
        base.TextRead(infoList, ref index);

        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_iEffectId = System.Convert.ToInt32(infoList[index++]);
        m_fBreakTime = System.Convert.ToSingle(infoList[index++]);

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
        m_iCount = System.Convert.ToInt32(infoList[index++]);
        m_iMonsterId = System.Convert.ToInt32(infoList[index++]);
    }

    /// <summary>
    /// Stops the caster's collider module and the current effect's collider so that collisions no
    /// longer drive EffectCallBack once the skill is torn down.
    /// </summary>
    public override void Destory()
    {
        ModColliderProperty property = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (property != null)
        {
            property.Stop();
        }
        EffectBase effect = EffectManager.GetInstance().GetEffectById(m_iNowEffectId);
        if (effect != null)
        {
            effect.ColliderProperty.Stop();
        }
        base.Destory();
    }

    /// <summary>
    /// Returns false when the base refuses the update or the final stage is reached; any other
    /// status, including none, keeps the skill running.
    /// </summary>
    public override bool Update()
    {
        if (!base.Update())
            return false;

        ModAnimation animationModule = m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {
                    ModBuffProperty buffModule = m_cSourceRole.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty;
                    // Applied to the caster once, in the first stage.
                    buffModule.AddBuff(213);
                    m_sUpdateStatus++;
                    break;
                }
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    animationModule.PlayAnimation((ACTION_INDEX)m_iAnimation);
                    // The effect keeps the caster's position and rotation from this moment, and
                    // m_fCreateTime becomes the zero point for every hit-window time.
                    m_iNowEffectId = EffectManager.GetInstance().AddEffectFixure(m_iEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus++;
                    break;
                }
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    // Every window is checked in order on every frame. With windows [0.2, 0.5) and
                    // [0.4, 0.8) at 0.6 s elapsed, window 0 stops the collider and window 1 starts
                    // it again, ending with index 1. At exactly a window's end time, neither
                    // branch runs for that window.
                    for (int i = 0; i < m_iHitCount; ++i)
                    {
                        ModColliderProperty property = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                        float fCurTime = GameTime.time - m_fCreateTime;
                        if (fCurTime >= m_lstHitTime[i] && fCurTime < m_lstEndTime[i])
                        {
                            // The effect's collider is started only when the caster has a collider
                            // module.
                            if (property != null)
                            {
                                FightInfo fightInfo = new FightInfo();
                                fightInfo._role = m_cSourceRole;
                                fightInfo._damage = (float)(m_lstHurtValue[i]) * -1;
                                fightInfo._fightType = (FightInfo.FightType)(m_sDamageType);
                                fightInfo.hurtBev = SkillHitID;
                                
                                EffectBase effect = EffectManager.GetInstance().GetEffectById(m_iNowEffectId);
                                if (effect != null)
                                {
                                    effect.ColliderProperty.SetCallBack(EffectCallBack);
                                    effect.ColliderProperty.Start();
                                    m_iNowHitIndex = i;
                                }
                            }
                        }
                        else if (fCurTime > m_lstEndTime[i])
                        {
                            EffectBase effect = EffectManager.GetInstance().GetEffectById(m_iNowEffectId);
                            if (effect != null)
                            {
                                effect.ColliderProperty.Stop();
                            }
                        }
                    }

                    // This reads m_lstEndTime[0], so at least one window must be configured.
                    // Spawning waits until the animation has stopped and more than 0.1 s has
                    // passed after the first window's end.
                    if (animationModule.IsPlaying((ACTION_INDEX)m_iAnimation) == false && (GameTime.time - m_fCreateTime) > m_lstEndTime[0] + 0.1f)
                    {
                        for (int i = 0; i < m_iCount; i++)
                        {
                            // Each monster gets its own random point within radius 4 of the
                            // caster, 0.5 above the caster's height, in the caster's area, with
                            // the caster passed as the last spawn argument.
                            Vector3 pos = RoleBaseFun.GetRandomPosInRadius(m_cSourceRole.GetPos(), 4);
                            SDM_SpawnMonster.SD_SpawnMonster spMInfo = SDM_SpawnMonster.CreateSpawnData(m_iMonsterId, new Vector3(pos.x, m_cSourceRole.GetPos().y + 0.5f, pos.z), Quaternion.identity,
                                                      GameObjSpawn.SpawnType.MONSTER, ORG_TYPE.OT_MONSTER, m_cSourceRole.SpawnInfo.areaName, m_cSourceRole);
                            GameData.Instance.ScrMan.Exec((int)SD_MODULE_TYPE.SDMT_SPAWN_MONSTER, spMInfo);
                        }

                        m_sUpdateStatus++;
                    }
                    break;
                }
            case SKILL_STATUS_SHOOT_END:
                {
                    // The caster must be a Monster for this cast to yield a role. Its HP
                    // percentage is set to 0 and it is removed from the scene, so the skill ends
                    // by consuming its caster.
                    Monster cMonster = m_cSourceRole as Monster;
                    ModAttribute attribute = cMonster.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
                    attribute.UpdateAttributePercent(ATTRIBUTE_TYPE.ATT_HP, 0);
                    SceneManager.RoleMan.DelRole(m_cSourceRole);
                    m_sUpdateStatus++;
                    break;
                }
            case SKILL_STATUS_END:
                {
                    return false;
                }
            default:
                break;
        }

        return true;
    }

    /// <summary>
    /// Collider hit callback. Damage uses the value of the most recently opened window. Players
    /// take damage credited to the source role. Monsters take damage credited to
    /// m_cTargetRole. Both use hurt behaviour 9001 and screen-shake and time-scale id 1.
    /// </summary>
    void EffectCallBack(object arg, object arg1)
    {
        Collider collider = arg1 as Collider;
        // Maps the touched collider back to its role, and only players and monsters are damaged.
        // The damage index is read at call time, so it reflects the window last matched in Update.
        Role targetRole = RoleBaseFun.GetRoleScriptFromGo(collider.gameObject);
        ModFight modFight = targetRole.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;
        if (targetRole._roleType == ROLE_TYPE.RT_PLAYER)
        {
            FightInfo fightInfo = new FightInfo();
            fightInfo._role = m_cSourceRole;
            fightInfo._damage = (float)(m_lstHurtValue[m_iNowHitIndex]) * -1;
            fightInfo._fightType = (FightInfo.FightType)(m_sDamageType);
            fightInfo.attackPoint = m_cSourceRole.GetPos();
            fightInfo.hurtBev = 9001;
            fightInfo.screenShakeID = 1;
            fightInfo.timeScaleID = 1;
            fightInfo.skillID = ID;
            modFight.Hurt(fightInfo, ACTION_INDEX.AN_NONE);
        }
        if (targetRole._roleType == ROLE_TYPE.RT_MONSTER)
        {
            FightInfo fightInfo = new FightInfo();
            fightInfo._role = m_cTargetRole;
            fightInfo._damage = (float)(m_lstHurtValue[m_iNowHitIndex]) * -1;
            fightInfo._fightType = (FightInfo.FightType)(m_sDamageType);
            fightInfo.attackPoint = m_cSourceRole.GetPos();
            fightInfo.hurtBev = 9001;
            fightInfo.screenShakeID = 1;
            fightInfo.timeScaleID = 1;
            fightInfo.skillID = ID;
            modFight.Hurt(fightInfo, ACTION_INDEX.AN_NONE);
        }
    }
}
