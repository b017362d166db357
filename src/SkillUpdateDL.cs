/*
 * Places an effect at the target's position, or at the caster's when there is no target, and for
 * the first m_fTime seconds runs that effect's collider so player roles touching it receive the
 * buff m_iBuffId. Update walks consecutive status values one stage per call: it plays the
 * animation and spawns the effect, runs the collider window, then waits for the animation to end
 * before returning false. EffectCallBack is the collider callback that adds the buff, and Destory
 * stops the colliders before base teardown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NS_RoleBaseFun;
using UnityUtility;

/// <summary>
/// API技能持续效果
/// 对目标脚下放一个范围特效，如果有队友进入则加一个Buff
/// 比如：Buff（持续治疗，只对进入的队友有效）
/// </summary>
public class SkillUpdateDL : CSkillBase
{

    /// <summary>
    /// Stages advance with m_sUpdateStatus++, so these values must stay consecutive; a status with
    /// no case makes Update return true without work.
    /// </summary>
    private const short SKILL_STATUS_NONE = 0;          //技能状态  无
    private const short SKILL_STATUS_BEGIN = 1;         //技能状态  开始
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;   //技能状态  释放开始
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;  //技能状态  释放中
    private const short SKILL_STATUS_SHOOT_END = 4;     //技能状态  释放结束
    private const short SKILL_STATUS_END = 5;           //技能状态  结束

    private int         m_iAnimation;                       //动画
    private int m_iEffectId;//爆炸效果
    private float m_fBreakTime;

    /// <summary>
    /// Buff added by EffectCallBack to each player role the effect's collider reports.
    /// </summary>
    private int m_iBuffId;

    /// <summary>
    /// Length in seconds of the window during which the effect's collider runs; the skill ends no
    /// earlier than half a second after it.
    /// </summary>
    private float m_fTime;

    /// <summary>
    /// Reset to 0 in Init, then looked up on every frame of the collider stage and again in
    /// Destory.
    /// </summary>
    private int m_iNowEffectId;//特效创建后返回的实例id，用来删除

    /// <summary>
    /// 默认，构造函数
    /// </summary>
    public SkillUpdateDL()
    {
        // The target is the caster itself, while the range covers friendly roles.
        m_sTargetType = TARGET_TYPE.TT_SELF;
        m_sRangeType = TARGET_TYPE.TT_FRIEND;
        m_sStopAnimateState = (short)ACTION_INDEX.AI_3;
    }

    /// <summary>
    ///  构造函数
    /// </summary>
    /// <param name="suec"></param>
    public SkillUpdateDL(SkillUpdateDL suec)
        : base(suec)
    {
        // Copies the configured fields; the effect instance id is per cast and reset in Init.
        m_iAnimation = suec.m_iAnimation;
        m_iEffectId = suec.m_iEffectId;
        m_fBreakTime = suec.m_fBreakTime;
        m_iBuffId = suec.m_iBuffId;
        m_fTime = suec.m_fTime;
    }

    /// <summary>
    /// 模型资源路径
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        // Base resources plus those of the zone effect, with null arrays skipped.
        List<KeyValuePair<string, Type>> kvpList = new List<KeyValuePair<string, Type>>();
        if (null != base.GetRes())
        {
            kvpList.AddRange(base.GetRes());
        }

        KeyValuePair<string, Type>[] effect = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (null != effect)
        {
            kvpList.AddRange(effect);
        }

        return kvpList.ToArray();
    }

    /// <summary>
    /// 克隆自己
    /// </summary>
    /// <returns></returns>
    public override CSkillBase Clone()
    {
        SkillUpdateDL newSkill = new SkillUpdateDL(this);
        return newSkill;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="sourceRole">释放技能的玩家</param>
    /// <param name="targetRole">技能目标玩家</param>
    /// <param name="targetPos">目标点</param>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_iNowEffectId = 0;
    }

    /// <summary>
    /// 写入
    /// </summary>
    /// <param name="cs">序列化实例</param>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        // Field order must match Read and TextRead: animation, effect, m_fBreakTime, buff, window
        // time.
        cs.Write(m_iAnimation);
        cs.Write(m_iEffectId);
        cs.Write(m_fBreakTime);
        cs.Write(m_iBuffId);
        cs.Write(m_fTime);

    }

    /// <summary>
    /// 读取
    /// </summary>
    /// <param name="cs">序列化实例</param>
    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        m_iAnimation        = cs.ReadInt32();
        m_iEffectId          = cs.ReadInt32();
        m_fBreakTime        = cs.ReadFloat();
        m_iBuffId       = cs.ReadInt32();
        m_fTime = cs.ReadFloat();
    }

    /// <summary>
    /// 从文本中读取
    /// </summary>
    /// <param name="infoList">文本信息</param>
    /// <param name="index">起始读取下标</param>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_iEffectId = Convert.ToInt32(infoList[index++]);
        m_fBreakTime = Convert.ToSingle(infoList[index++]);
        m_iBuffId = Convert.ToInt32(infoList[index++]);
        m_fTime = Convert.ToSingle(infoList[index++]);
    }

    /// <summary>
    /// 析构化资源,销毁策略在子类中实现
    /// </summary>
    public override void Destory()
    {
        // Stops both the caster's collider module and the spawned effect's collider before the
        // base teardown, so Stop is also called when the skill is destroyed mid-window.
        ModColliderProperty mbp = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (mbp != null)
            mbp.Stop();
        EffectBase effect = EffectManager.GetInstance().GetEffectById(m_iNowEffectId);
        if (effect != null)
            effect.ColliderProperty.Stop();

        base.Destory();
    }

    //技能触发，开始放技能
    public override bool Update()
    {

        if (false == base.Update())
        {
            return false;
        }

        ModAnimation ma = m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    // The effect takes the caster's rotation; with no target role it is placed at
                    // the caster instead.
                    ma.PlayAnimation((ACTION_INDEX)m_iAnimation);

                    //先只创建，由于创建需要时间，碰撞设置要在起动画后
                    if (m_cTargetRole != null)
                        m_iNowEffectId = EffectManager.GetInstance().AddEffectFixure(m_iEffectId, m_cTargetRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                    else
                        m_iNowEffectId = EffectManager.GetInstance().AddEffectFixure(m_iEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                    // Start of both the collider window and the end delay measured in
                    // SHOOT_MIDDLE.
                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    // The caster's collider module only gates the setup; the callback and Start go
                    // to the effect's own collider.
                    ModColliderProperty mbp = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                    float elapsed = GameTime.time - m_fCreateTime;
                    // This branch runs on every frame inside the window, so setup is retried until
                    // GetEffectById returns the effect, and the callback and Start are applied
                    // again on each of those frames.
                    if (elapsed < m_fTime)
                    {
                        if(mbp!=null)
                        {
                            //由于特效在延迟一定的时间以后才被加载，所以碰撞器设置移到这里
                            EffectBase effect = EffectManager.GetInstance().GetEffectById(m_iNowEffectId);
                            if(effect!= null)
                            {
                                effect.ColliderProperty.SetCallBack(EffectCallBack);
                                effect.ColliderProperty.Start(null,0);
                            }
                        }
                    }
                    else if(elapsed >m_fTime)
                    {
                        EffectBase effect = EffectManager.GetInstance().GetEffectById(m_iNowEffectId);
                        if (effect != null)
                        {
                            effect.ColliderProperty.Stop();
                        }
                    }
                    // Example: with m_fTime 3 the collider runs for the first 3 seconds, and the
                    // stage ends on the first frame after 3.5 seconds where the cast animation is
                    // no longer playing.
                    if (GameTime.time - m_fCreateTime > m_fTime+0.5f)
                    {
                        if (false == ma.IsPlaying((ACTION_INDEX)m_iAnimation))
                        {
                            m_sUpdateStatus++;
                        }
                    }

                }
                break;
            case SKILL_STATUS_SHOOT_END:
                {

                    m_sUpdateStatus++;
                }
                break;
            // Returns false so the caller ends the skill.
            case SKILL_STATUS_END:
                {
                    return false;
                }
        }

        return true;
    }


    /// <summary>
    /// Receives the touching collider as the second argument; only roles of type RT_PLAYER get the
    /// buff, and it is added on every call that passes these checks.
    /// </summary>
    private void EffectCallBack(object arg, object arg1)
    {
        Collider c = arg1 as Collider;
        Role r = RoleBaseFun.GetRoleScriptFromGo(c.gameObject);
        if (r != null && r._roleType == ROLE_TYPE.RT_PLAYER)
        {
            ModBuffProperty mbp = (ModBuffProperty)r.GetModule(MODULE_TYPE.MT_BUFF);
            if (mbp != null)
            {
                mbp.AddBuff(m_iBuffId);
            }
        }
    }

}
