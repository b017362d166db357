/*
 * Implements a summoning skill that picks random positions around a configured point, shows an
 * effect at each one, and after a delay spawns a monster at every position through the script
 * manager. Update is a per-frame state machine. The first state adds one random position per frame
 * until m_iCount are held, and the next plays the animation and places the effects. The middle
 * state waits m_fBreakTime and then issues all the spawns once. Init clears the position list and
 * the delay flag before each cast.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using XmlConfig;
using UnityEngine;
using UnityUtility;

/// <summary>
/// 陆天呼 
/// </summary>
public class SkillUpdateLTCALL : CSkillBase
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

    int m_iEffectId;//效果ID

    /// <summary>
    /// Delay in seconds between the effects appearing and the monsters spawning.
    /// </summary>
    float m_fBreakTime;//持久时间

    /// <summary>
    /// Fixed centre of the summon area taken from configuration; it does not follow the caster.
    /// </summary>
    Vector3 m_vecPos; //召唤小怪位置

    int m_iCount; //召唤昆虫数量

    int m_iMonsterID; //召唤怪ID

    float m_fRadius; //召唤怪物半径

    /// <summary>
    /// Guards the spawn step so it runs only once per cast.
    /// </summary>
    bool m_IsBreak; //延迟

    /// <summary>
    /// Positions chosen this cast. The effect step and the spawn step both read it, so each monster
    /// appears where its effect was shown.
    /// </summary>
    List<Vector3> m_lisPos = new List<Vector3>();

    public SkillUpdateLTCALL()
        : base()
    {
        this.m_sTargetType = (short)XmlConfig.SkillTargetType.FORWARD;
        this.m_sRangeType = (short)XmlConfig.SkillRangeType.TERRAIN;
        this.m_sStopAnimateState = (short)CharactorAnimationState.SKILL;
    }

    /// <summary>
    /// Copies configuration only. The position list and m_IsBreak belong to each instance and are
    /// reset in Init.
    /// </summary>
    public SkillUpdateLTCALL(SkillUpdateLTCALL suhb)
        : base(suhb)
    {
        this.m_iAnimation = suhb.m_iAnimation;
        this.m_iEffectId = suhb.m_iEffectId;

        this.m_fBreakTime = suhb.m_fBreakTime;

        this.m_vecPos = suhb.m_vecPos;

        this.m_iCount = suhb.m_iCount;

        this.m_iMonsterID = suhb.m_iMonsterID;

        this.m_fRadius = suhb.m_fRadius;
    }
    //脚本需要的资源路径
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> list = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            list.AddRange(base.GetRes());
        }

        // Preloads effect 332, which Update places at every summon position.
        KeyValuePair<string, Type>[] res2 = UtilityRoleResource.GetEffectResPath(332);
        if (res2 != null)
        {
            list.AddRange(res2);
        }



        return list.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateLTCALL skillSuc = new SkillUpdateLTCALL(this);
        return skillSuc;
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_lisPos.Clear();
        m_IsBreak = false;
    }
    /// <summary>
    /// Field order here must match Read exactly, after the base fields.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_iEffectId);
        cs.Write(m_fBreakTime);
        cs.Write(m_vecPos);
        cs.Write(m_iCount);
        cs.Write(m_iMonsterID);
        cs.Write(m_fRadius);
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_iEffectId = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_vecPos = cs.ReadVector3();
        m_iCount = cs.ReadInt32();
        m_iMonsterID = cs.ReadInt32();
        m_fRadius = cs.ReadFloat();
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_iEffectId = Convert.ToInt32(infoList[index++]);
        m_fBreakTime = Convert.ToSingle(infoList[index++]);

        // The position is read as three separate text entries (x, y, z), while Write and Read
        // handle it as one Vector3.
        float posX = Convert.ToSingle(infoList[index++]);
        float posY = Convert.ToSingle(infoList[index++]);
        float posZ = Convert.ToSingle(infoList[index++]);

        m_vecPos = new Vector3(posX, posY, posZ);

        m_iCount = Convert.ToInt32(infoList[index++]);
        m_iMonsterID = Convert.ToInt32(infoList[index++]);
        m_fRadius = Convert.ToSingle(infoList[index++]);

    }

    /// <summary>
    /// Stops the caster's collider module before the base cleanup.
    /// </summary>
    public override void Destory()
    {
        ModColliderProperty mCol = this.m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (mCol != null)
        {
            mCol.Stop();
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
                // Adds one position per frame. E.g. m_iCount 3 fills over three frames and
                // advances on the fourth, while m_iCount 0 advances at once.
                if (m_lisPos.Count < m_iCount)
                {
                    m_lisPos.Add(NS_RoleBaseFun.RoleBaseFun.GetRandomPosInRadius(m_vecPos, m_fRadius));

                }
                else
                    ++m_sUpdateStatus;

                break;
            // SKILL_STATUS_BEGIN + 1 equals SKILL_STATUS_SHOOT_BEGIN, so advancing from here lands
            // directly in SKILL_STATUS_SHOOT_MIDDLE.
            case SKILL_STATUS_BEGIN + 1:
                modAnimation.PlayAnimation((ACTION_INDEX)this.m_iAnimation);

                // Reads the first m_iCount positions, which the previous state guaranteed exist.
                for (int i = 0; i < m_iCount; i++)
                {
                    EffectManager.GetInstance().AddEffectFixure(332, m_lisPos[i], Quaternion.identity);
                }

                // Starts the summon delay when the effects appear.
                this.m_fCreateTime = GameTime.time;
                ++m_sUpdateStatus;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                // E.g. m_fBreakTime 1.5: the monsters are spawned on the first frame more than 1.5
                // s after the effects.
                if (GameTime.time - m_fCreateTime > m_fBreakTime && !m_IsBreak)
                {
                    m_IsBreak = true;
                    for (int i = 0; i < m_iCount; i++)
                    {
                        // Each monster takes the caster's rotation and area name, and the caster
                        // itself is passed as the last argument.
                        SDM_SpawnMonster.SD_SpawnMonster spawnData = SDM_SpawnMonster.CreateSpawnData(
                                                                        m_iMonsterID,                                                    //ID
                                                                        m_lisPos[i],                                                     //随机出的召唤位置
                                                                        m_cSourceRole.GetTrans().rotation,                               //Rotation转过来
                                                                        GameObjSpawn.SpawnType.NPC,                                      //Spawn类型为
                                                                        ORG_TYPE.OT_NPC,                                                 //组织类型为怪物
                                                                        m_cSourceRole.SpawnInfo.areaName,                                //转过来
                                                                        m_cSourceRole);   //重生结点
                        GameData.Instance.ScrMan.Exec((int)SD_MODULE_TYPE.SDMT_SPAWN_MONSTER, spawnData);
                    }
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
