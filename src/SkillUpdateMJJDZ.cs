/*
 * Runs a single-target skill that turns the caster toward its target, plays an action and,
 * m_fBreakTime later, locks the target's position and places an effect there. While the action
 * still plays, value 0 is applied through CalculationValue once a second. After the action ends, a
 * second phase applies it every m_fIntervalHitTime, spawns up to six monsters around the locked
 * point and ends m_fTime later. Update walks m_sUpdateStatus through these states one step at a
 * time. Init clears the per-cast timers and counters.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using NS_RoleBaseFun;

/// <summary>
/// 蔓蒺藜刺
/// </summary>
public class SkillUpdateMJJDZ : CSkillBase
{
    const short SKILL_VALUE_COUNT = 1;

    /// <summary>
    /// States are entered by m_sUpdateStatus++, so they must stay consecutive in this order.
    /// </summary>
    const short SKILL_STATUS_NONE = 0;
    const short SKILL_STATUS_BEGIN = 1;
    const short SKILL_STATUS_SHOOT_BEGIN = 2;
    const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    const short SKILL_STATUS_SHOOT_MIDDLE_MIDDLE = 4;
    const short SKILL_STATUS_SHOOT_MIDDLE_MIDDLE_END = 5;
    const short SKILL_STATUS_SHOOT_END = 6;
    const short SKILL_STATUS_END = 7;

    /// <summary>
    /// 动作 GameTable.CommonAction.CommonActionRow id
    /// </summary>
    private int m_iAnimation;

    /// <summary>
    /// 目标位置特效 GameTable.Effect.EffectRow id
    /// </summary>
    private int m_iEffectId;

    /// <summary>
    /// 开始绘制时间
    /// </summary>
    private float m_fBreakTime;

    /// <summary>
    /// buff开始时间
    /// </summary>
    private float m_fStartTime;

    /// <summary>
    /// buff持续时间
    /// </summary>
    private float m_fTime;

    /// <summary>
    /// 伤害间隔
    /// </summary>
    private float m_fIntervalHitTime;

    /// <summary>
    /// 怪物ID
    /// </summary>
    private int m_iMonsterId;

    /// <summary>
    /// 是否喷出毒液
    /// </summary>
    private bool m_bIsBreak;

    /// <summary>
    /// 锁定位置
    /// </summary>
    private Vector3 m_vecTagePos;

    /// <summary>
    /// 上次伤害时间
    /// </summary>
    private float m_fHitStartTime;

    /// <summary>
    /// 生成时间间隔
    /// </summary>
    private float m_fSpawnTime;

    /// <summary>
    /// 生成个数
    /// </summary>
    private int m_iCount;

    public SkillUpdateMJJDZ()
    {
        // SINGLE selection; Update reads m_cTargetRole in BEGIN and at the break, so a target role
        // is required.
        m_sTargetType = (Int16)SkillChooseTargetModeType.SINGLE;
        m_sRangeType = (Int16)SKILLSCOPE.ARROUND;
        m_sStopAnimateState = (Int16)ACTION_INDEX.ACTION_YW02;
    }

    /// <summary>
    /// 克隆
    /// </summary>
    /// <param name="sujdz"></param>
    public SkillUpdateMJJDZ(SkillUpdateMJJDZ sujdz)
        : base(sujdz)
    {
        // Copies configuration only; the per-cast fields are cleared in Init.
        m_iAnimation = sujdz.m_iAnimation;
        m_iEffectId = sujdz.m_iEffectId;
        m_fBreakTime = sujdz.m_fBreakTime;
        m_fStartTime = sujdz.m_fStartTime;
        m_fTime = sujdz.m_fTime;
        m_fIntervalHitTime = sujdz.m_fIntervalHitTime;
        m_iMonsterId = sujdz.m_iMonsterId;
    }

    /// <summary>
    /// 序列化
    /// </summary>
    /// <param name="cs"></param>
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);

        //技能数值，属性改变等医院参数
        for (int i = 0; i < SKILL_VALUE_COUNT; ++i)
        {
            // Writes one scope and one value string per value slot. m_lstValueScope must hold
            // SKILL_VALUE_COUNT entries, while a missing m_lstValue entry is written as an empty
            // string.
            cs.Write(m_lstValueScope[i]);
            string strValue = i < m_lstValue.Count ? UnityUtility.UtilityFunction.AnalyticalIntValue(m_lstValue[i]) : string.Empty;
            cs.Write(strValue);
        }

        // Read consumes these fields in exactly this order.
        cs.Write(m_iAnimation);
        cs.Write(m_iEffectId);
        cs.Write(m_fBreakTime);
        cs.Write(m_fStartTime);
        cs.Write(m_fTime);
        cs.Write(m_fIntervalHitTime);
        cs.Write(m_iMonsterId);
    }

    /// <summary>
    /// 反序列化
    /// </summary>
    /// <param name="cs"></param>
    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        //技能数值，属性改变等医院参数
        m_lstValue.Clear();
        // Both value lists are rebuilt from the stream rather than appended to.
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; ++i)
        {
            m_lstValueScope.Add(cs.ReadFloat());
            string strValue = cs.ReadStr();
            List<List<int>> lstValue = UnityUtility.UtilityFunction.AnalyticalStringValue(strValue);
            // An empty parsed value is not added, so m_lstValue can be shorter than
            // m_lstValueScope; Write covers that with its bounds check.
            if (lstValue.Count > 0)
            {
                m_lstValue.Add(lstValue);
            }
        }

        m_iAnimation = cs.ReadInt32();
        m_iEffectId = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_fStartTime = cs.ReadFloat();
        m_fTime = cs.ReadFloat();
        m_fIntervalHitTime = cs.ReadFloat();
        m_iMonsterId = cs.ReadInt32();
    }

    /// <summary>
    /// 文本读取
    /// </summary>
    /// <param name="infoList"></param>
    public override void TextRead(List<string> infoList, ref int index)
    {
        //技能基础
        base.TextRead(infoList, ref index);

        //技能数值，属性改变等医院参数
        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; ++i)
        {
            // Text columns are, for each value slot, a scope then a value string, followed by
            // seven fixed fields. index ends just past them.
            m_lstValueScope.Add(Convert.ToSingle(infoList[index++]));
            string strValue = infoList[index++];
            List<List<int>> lstValue = UnityUtility.UtilityFunction.AnalyticalStringValue(strValue);
            if (lstValue.Count > 0)
            {
                m_lstValue.Add(lstValue);
            }
        }
        
        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_iEffectId = Convert.ToInt32(infoList[index++]);
        m_fBreakTime = Convert.ToSingle(infoList[index++]);
        m_fStartTime = Convert.ToSingle(infoList[index++]);
        m_fTime = Convert.ToSingle(infoList[index++]);
        m_fIntervalHitTime = Convert.ToSingle(infoList[index++]);
        m_iMonsterId = Convert.ToInt32(infoList[index++]);
    }

    /// <summary>
    /// 克隆
    /// </summary>
    /// <returns></returns>
    public override CSkillBase Clone()
    {
        return new SkillUpdateMJJDZ(this);
    }

    /// <summary>
    /// 开始进行技能效果计算
    /// </summary>
    /// <param name="sourceRole"></param>
    /// <param name="targetRole"></param>
    /// <param name="targetPos"></param>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);

        // The break flag, hit timer, spawn timer and spawned-monster count start fresh on each
        // cast.
        m_bIsBreak = false;
        m_fHitStartTime = 0f;
        m_fSpawnTime = 0f;
        m_iCount = 0;
    }

    /// <summary>
    /// 刷新
    /// </summary>
    /// <returns></returns>
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        ModAnimation mAni = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                Role role = m_cTargetRole;
                Vector3 vecTarget = role.GetPos();
                // The target point is flattened to the caster's height so LookAt only turns the
                // caster horizontally.
                vecTarget.y = m_cSourceRole.GetPos().y;
                m_cSourceRole.GetTrans().LookAt(vecTarget);
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    if (m_cSourceRole != null)
                    {
                        // The action starts here, and m_fCreateTime becomes the origin for
                        // m_fBreakTime.
                        mAni.PlayAnimation((ACTION_INDEX)m_iAnimation);
                    }
                    
                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus++;
                    break;
                }
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    float fTime = GameTime.time - m_fCreateTime;
                    // m_bIsBreak makes the break happen once. The target's position at that moment
                    // is stored in m_vecTagePos, which later anchors the monster spawns.
                    if (fTime > m_fBreakTime && m_bIsBreak == false)
                    {
                        m_bIsBreak = true;
                        m_vecTagePos = m_cTargetRole.GetPos();
                        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, this.m_vecTagePos, Quaternion.identity, false);
                        // Stamping m_fHitStartTime here puts the first damage tick 1 s after the
                        // break.
                        m_fHitStartTime = GameTime.time;
                        m_sUpdateStatus++;
                    }
                    break;
                }
            case SKILL_STATUS_SHOOT_MIDDLE_MIDDLE:
                {
                    if (GameTime.time - m_fHitStartTime >= 1.0f)
                    {
                        m_fHitStartTime = GameTime.time;
                        // Value slot 0 is applied at a fixed 1 s interval while the action plays.
                        CalculationValue(0, m_cSourceRole, m_cTargetRole, m_vecTargetPos);
                    }
                    // When the action ends, all three timers restart, so the next phase measures
                    // its spawn delay, spawn spacing and total length from this frame.
                    if (mAni.IsPlaying((ACTION_INDEX)m_iAnimation) == false)
                    {
                        m_fCreateTime = GameTime.time;
                        m_fHitStartTime = GameTime.time;
                        m_fSpawnTime = GameTime.time;
                        m_sUpdateStatus++;
                    }
                    break;
                }
            case SKILL_STATUS_SHOOT_MIDDLE_MIDDLE_END:
                {    
                    // Damage now repeats every m_fIntervalHitTime; for example, 0.5 s over an
                    // m_fTime of 5 s gives about ten ticks.
                    if (GameTime.time - m_fHitStartTime >= m_fIntervalHitTime)
                    {
                        m_fHitStartTime = GameTime.time;
                        CalculationValue(0, m_cSourceRole, m_cTargetRole, m_vecTargetPos);
                    }

                    // Spawns begin after 1 s in this phase, more than 0.25 s apart and capped at
                    // six. With 0.1 s frames they land near 1.1, 1.4, 1.7, 2.0, 2.3 and 2.6 s.
                    if (GameTime.time - m_fCreateTime > 1f && GameTime.time - m_fSpawnTime > 0.25 && m_iCount < 6)
                    {
                        m_fSpawnTime = GameTime.time;
                        // Picks a random point from GetRandomPosOnRadius with radius 3 around the
                        // locked target point, then raises it 0.2 before spawning.
                        Vector3 pos = RoleBaseFun.GetRandomPosOnRadius(m_vecTagePos, 3);
                        SDM_SpawnMonster.SD_SpawnMonster data = SDM_SpawnMonster.CreateSpawnData(m_iMonsterId, new Vector3(pos.x, pos.y + 0.2f, pos.z), m_cSourceRole.GetTrans().rotation, GameObjSpawn.SpawnType.MONSTER, ORG_TYPE.OT_MONSTER, m_cSourceRole.SpawnInfo.areaName, m_cSourceRole);
                        // The spawn runs through the script manager's spawn-monster module, with
                        // the caster's area name and the caster passed in the spawn data.
                        GameData.Instance.ScrMan.Exec((int)SD_MODULE_TYPE.SDMT_SPAWN_MONSTER, data);
                        m_iCount++;
                    }
                    //时间超时，结束
                    if (GameTime.time - m_fCreateTime > m_fTime)
                    {
                        // The phase ends once more than m_fTime has passed since the action
                        // stopped.
                        m_sUpdateStatus++;
                    }
                    break;
                }
            case SKILL_STATUS_SHOOT_END:
                // SHOOT_END lasts one frame; the next Update reaches END and returns false.
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_END:
                return false;
        }

        return true;
    }
    /// <summary>
    /// 销毁
    /// </summary>
    public override void Destory()
    {
        base.Destory();
    }
}
