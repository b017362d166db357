/*
 * Runs a ground-spike skill. On cast it plays an action, places an effect at the caster and finds
 * a named bone. Then, between m_fStartCreatTime and m_fStopCreatTime after the cast, it keeps
 * dropping a damage effect on the ground under that bone and stores each effect's
 * ColliderCheckObject in harmCheck. Once any collider exists, Update pulses all colliders open for
 * 0.15 s and shut for m_fHarmFrequency, resetting m_harm before each open window. Hits reach
 * HitEnter, which builds a FightInfo from m_fHarm and hands the struck HurtGameObject to m_harm.
 * The skill ends when the caster dies, when the action stops with no collider made, or when
 * checkTime passes m_stayTime.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using NS_RoleBaseFun;
using UnityUtility;

/// <summary>
/// 蔓蒺藜刺
/// </summary>
public class SkillUpdateMJJDX : CSkillBase
{
    const short SKILL_VALUE_COUNT = 1;

    /// <summary>
    /// Update steps m_sUpdateStatus through these values with ++, so they must stay consecutive in
    /// this order.
    /// </summary>
    const short SKILL_STATUS_NONE = 0;
    const short SKILL_STATUS_BEGIN = 1;
    const short SKILL_STATUS_SHOOT_BEGIN = 2;
    const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    const short SKILL_STATUS_SHOOT_END = 4;
    const short SKILL_STATUS_END = 5;

    /// <summary>
    /// 动作 GameTable.CommonAction.CommonActionRow id
    /// </summary>
    private int m_iAnimation;

    /// <summary>
    /// 附加技能id GameTable.AppendSkillBuff.AppendSkillBuffRow id
    /// </summary>
    private int m_iBuffId;

    /// <summary>
    /// 特效id GameTable.Effect.EffectRow id
    /// </summary>
    private int m_iEffectId;

    /// <summary>
    /// 伤害特效 GameTable.Effect.EffectRow id
    /// </summary>
    private int m_iGroundHarmEffect;

    /// <summary>
    /// 伤害直接 
    /// </summary>
    private float m_fHarm;

    /// <summary>
    /// 伤害频率 
    /// </summary>
    private float m_fHarmFrequency;

    /// <summary>
    /// 停留时间（整个持续时间）
    /// </summary>
    private float m_stayTime;

    /// <summary>
    /// 出生节点 
    /// </summary>
    private string m_sBoneName;

    /// <summary>
    /// 位置偏移量
    /// </summary>
    private Vector3 m_vPosOffset;

    /// <summary>
    /// 开始创建时间（按照施法时间来作为初始化时间）
    /// </summary>
    private float m_fStartCreatTime;

    /// <summary>
    /// 停止创建时间（按照施法时间来作为初始化时间）
    /// </summary>
    private float m_fStopCreatTime;

    /// <summary>
    /// 创建频率
    /// </summary>
    private float m_fFrequency;

    /// <summary>
    /// 最大数量
    /// </summary>
    private int maxAmount;

    /// <summary>
    /// Id that EffectManager returned for the cast effect made in BEGIN; Init zeroes it, and Update
    /// deletes that effect if the caster dies.
    /// </summary>
    private int m_iNowEffect;
    private bool m_bOpen;
    private ColliderCheckObject m_collider;
    private float harmTimeCount;
    /// <summary>
    /// Found once in BEGIN from m_sBoneName. While it is null, SHOOT_BEGIN neither spawns nor
    /// advances, so the skill can then end only through the animation check after the switch.
    /// </summary>
    private Transform boneTrans;
    //生成总时间计数
    private float creatTimeCount;
    // 是否是检测中
    private bool isChecking;

    //检测间隔时间计数
    private float checkTimeCount;
    //检测时间
    private float checkTime;
    //技能伤害
    private HarmOnce m_harm = new HarmOnce();
    // 记录生成的碰撞盒
    List<ColliderCheckObject> harmCheck = new List<ColliderCheckObject>();

    /// <summary>
    /// Template defaults. The numeric settings come from TextRead or Read and reach each cast
    /// through the copy constructor.
    /// </summary>
    public SkillUpdateMJJDX()
    {
        m_sTargetType = (Int16)SkillChooseTargetModeType.ROUND;
        m_sRangeType = (Int16)SKILLSCOPE.ARROUND;
        m_sStopAnimateState = (Int16)ACTION_INDEX.ACTION_YW02;
    }

    /// <summary>
    /// 克隆
    /// </summary>
    /// <param name="sujy"></param>
    public SkillUpdateMJJDX(SkillUpdateMJJDX sujy)
        : base(sujy)
    {
        // Copies configuration only. Runtime counters such as checkTime, creatTimeCount,
        // isChecking and the harmCheck list start from their field defaults in the copy, and Init
        // does not reset them.
        m_iAnimation = sujy.m_iAnimation;
        m_iBuffId = sujy.m_iBuffId;
        m_iEffectId = sujy.m_iEffectId;
        m_iGroundHarmEffect = sujy.m_iGroundHarmEffect;
        m_fHarm = sujy.m_fHarm;
        m_fHarmFrequency = sujy.m_fHarmFrequency;

        m_stayTime = sujy.m_stayTime;
        m_sBoneName = sujy.m_sBoneName;
        m_vPosOffset = sujy.m_vPosOffset;

        m_fStartCreatTime = sujy.m_fStartCreatTime;
        m_fStopCreatTime = sujy.m_fStopCreatTime;
        m_fFrequency = sujy.m_fFrequency;
        maxAmount = sujy.maxAmount;
    }

    /// <summary>
    /// 返回预加载资源列表
    /// </summary>
    /// <returns></returns>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        // Merges the base preload list with the resources of m_iEffectId; a null from either
        // source is skipped.
        List<KeyValuePair<string, Type>> lst = new List<KeyValuePair<string, Type>>();

        if (base.GetRes() != null)
            lst.AddRange(base.GetRes());

        KeyValuePair<string, Type>[] arrEffect = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (arrEffect != null)
            lst.AddRange(arrEffect);

        return lst.ToArray();
    }

    /// <summary>
    /// 克隆
    /// </summary>
    /// <returns></returns>
    public override CSkillBase Clone()
    {
        return new SkillUpdateMJJDX(this);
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
        m_iNowEffect = 0;

        // 设置伤害控制
        FightInfo fif = new FightInfo();
        fif._role = this.m_cSourceRole;
        // The damage here is the negated hate value; HitEnter replaces this FightInfo on every hit
        // with one based on m_fHarm.
        fif._damage = m_fHateValue *-1;
        fif._fightType = (FightInfo.FightType)this.m_sDamageType;
        m_harm.SetHarmInfo(fif);

        m_bOpen = false;
    }

    /// <summary>
    /// 序列化
    /// </summary>
    /// <param name="cs"></param>
    public override void Write(UnityUtility.CSerializer cs)
    {
        // Read must take these three ids in the same order after the base fields.
        base.Write(cs);

        cs.Write(m_iAnimation);
        cs.Write(m_iBuffId);
        cs.Write(m_iEffectId);
    }

    /// <summary>
    /// 反序列化
    /// </summary>
    /// <param name="cs"></param>
    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);

        m_iAnimation = cs.ReadInt32();
        m_iBuffId = cs.ReadInt32();
        m_iEffectId = cs.ReadInt32();
    }

    /// <summary>
    /// 文本读取
    /// </summary>
    /// <param name="infoList"></param>
    public override void TextRead(List<string> infoList, ref int index)
    {
        //技能基础
        base.TextRead(infoList, ref index);

        // Columns are consumed in a fixed order, 13 entries after the base ones, and index is left
        // just past the last. A non-numeric entry makes Convert throw.
        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_iBuffId = Convert.ToInt32(infoList[index++]);
        m_iEffectId = Convert.ToInt32(infoList[index++]);
        m_iGroundHarmEffect = Convert.ToInt32(infoList[index++]);
        m_fHarm = Convert.ToSingle(infoList[index++]);
        m_fHarmFrequency = Convert.ToSingle(infoList[index++]);

        m_stayTime = Convert.ToSingle(infoList[index++]);
        m_sBoneName = infoList[index++];
        m_vPosOffset = UtilityStringData.GetVector3FromStr(infoList[index++]);

        m_fStartCreatTime = Convert.ToSingle(infoList[index++]);
        m_fStopCreatTime = Convert.ToSingle(infoList[index++]);
        m_fFrequency = Convert.ToSingle(infoList[index++]);
        maxAmount = Convert.ToInt32(infoList[index++]);
    }

    /// <summary>
    /// 销毁
    /// </summary>
    public override void Destory()
    {
        base.Destory();
    }

    /// <summary>
    /// 刷新
    /// </summary>
    /// <returns></returns>
    public override bool Update()
    {
        // A false from base.Update ends the skill before any state here is touched.
        if (!base.Update())
        {
            return false;
        }

        ModAnimation mAni = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        // Only the cast effect is deleted on death; the colliders in harmCheck are not touched
        // here.
        if (m_cSourceRole.IsDead())
        {
            //销毁特效
            SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffect);
            return false;
        }
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                mAni.PlayAnimation((ACTION_INDEX)m_iAnimation);
                m_iNowEffect = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                // m_fCreateTime is the clock origin for the spawn window checked in SHOOT_BEGIN.
                m_fCreateTime = GameTime.time;
                //获得骨骼节点
                boneTrans = NS_RoleBaseFun.RoleBaseFun.FindDescendants(m_cSourceRole.GetTrans(), m_sBoneName);
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                if (boneTrans != null)
                {
                    //获取播放时间
                    float time = GameTime.time - m_fCreateTime;
                    //检查大于创建时间且小于整个创建时间
                    if (time > m_fStartCreatTime && time < m_fStopCreatTime)
                    {
                        // A creatTimeCount of 0 marks a spawn frame: it is 0 on the first frame
                        // inside the window and again on the frame after it reaches m_fFrequency.
                        // With m_fFrequency 0.5 and 0.25 s frames, spawns fall on frames 1, 3, 5,
                        // … i.e. every 0.5 s. With m_fFrequency 0 or less, a collider spawns every
                        // frame.
                        if (creatTimeCount == 0)
                        {
                            ColliderCheckObject collider = CreatColliderCHeck();
                            if (collider != null)
                            {
                                // New colliders are closed at once and are first opened at the
                                // start of the next damage window below.
                                harmCheck.Add(collider);
                                //创建瞬间关闭碰撞检测
                                collider.CloseCheck();
                                
                            }
                        }
                        creatTimeCount += GameTime.deltaTime;
                        if (creatTimeCount >= m_fFrequency)
                        {
                            creatTimeCount = 0;
                        }
                    }
                    //如果到达创建时间结束，则进入下一层
                    if (time > m_fStopCreatTime)
                    {
                        // Past m_fStopCreatTime the status moves to SHOOT_MIDDLE. That state and
                        // SHOOT_END do nothing and do not advance, so from here the skill's
                        // lifetime comes from the checks after the switch.
                        m_sUpdateStatus++;
                    }
                }

                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                
                break;
            case SKILL_STATUS_SHOOT_END:

                break;
            case SKILL_STATUS_END:
                return false;

        }

        // Once the action has stopped, an empty harmCheck ends the skill. That happens when
        // nothing was ever spawned, for example with no bone, no ground or no collider found.
        // Otherwise the skill keeps running for the damage windows.
        if (mAni.IsPlaying((ACTION_INDEX)m_iAnimation) == false)
        {
            isAnimationOver = true;
            //如果创建碰撞表为0，则返回假
            if (harmCheck.Count == 0)
                return false;
        }
    
        //对碰撞检测进行检查
        if (harmCheck.Count > 0)
        {
            #region 检测碰撞盒（设计核心）
            // checkTime counts only from the frame the first collider exists, and it is the total
            // damage lifetime compared against m_stayTime.
            checkTime += GameTime.deltaTime;
            if (!isChecking)
            {
                // A checkTimeCount of 0 marks the first frame of an open window: m_harm is reset
                // and every collider is opened, unless m_stayTime has already passed.
                if (checkTimeCount == 0)
                {
                    m_harm.Reset();
                    foreach (var check in harmCheck)
                    {
                        if (check != null)
                        {
                            if (checkTime < m_stayTime)
                            {
                                check.OpenCheck();
                            }  
                        }
                    }

                }
                checkTimeCount += GameTime.deltaTime;
                // After 0.15 s open, all colliders close and the cooldown phase begins.
                if (checkTimeCount >= 0.15f)
                {
                    foreach (var check in harmCheck)
                    {
                        if (check != null)
                        {
                            check.CloseCheck();
                        }
                    }

                    isChecking = true;
                    checkTimeCount = 0;
                }
            }
            else
            {
                checkTimeCount += GameTime.deltaTime;
                // Cooldown lasts until checkTimeCount exceeds m_fHarmFrequency. For example, with
                // 0.5 each collider is open 0.15 s out of roughly every 0.65 s plus a frame.
                if (checkTimeCount > m_fHarmFrequency)
                {
                    checkTimeCount = 0;
                    isChecking = false;
                }
            }
            #endregion
        }
        
         //总时间超出，技能结束
        if (checkTime > m_stayTime)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 创建碰撞框
    /// </summary>
    /// <returns></returns>
    ColliderCheckObject CreatColliderCHeck()
    {
        // Returns null when no bone, no ground or no effect is found; Update then just skips that
        // spawn frame.
        if (boneTrans == null)
        {
            return null;
        }
        //后去第一个点的坐标点
        Vector3 pos = boneTrans.TransformPoint(m_vPosOffset);
        //获取对应点的地面高度
        Vector3 gPos = RoleBaseFun.GetGroundPoint(pos, 20.0f);
        //没获取到地面高度坐标说明场景有问题
        if (gPos == Vector3.zero)
        {
            // A zero vector from GetGroundPoint is treated as no ground found.
            return null;
        }
        
        // Raises the spawn point 0.1 above the ground point.
        gPos += new Vector3(0, 0.1f, 0);

        //创建技能对象
        int effectID = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iGroundHarmEffect, gPos, Quaternion.identity);
        EffectBase effct = SingletonMono<EffectManager>.GetInstance().GetEffectById(effectID);
        if (effct == null)
        {
            return null;
        }
        else
        {
            // The collider is taken from the spawned effect's children. An effect without one
            // yields null and is not added to harmCheck.
            ColliderCheckObject check = effct.GetComponentInChildren<ColliderCheckObject>();
            if (check != null)
            {
                // Routes every hit of this collider to HitEnter on this skill instance.
                check.OnHitEnter = HitEnter;
            }
            return check;
        }
        
    }
    //对检测到的目标进行伤害计算
    void HitEnter(object sender, HitEventArgs hea)
    {
        // Each hit rebuilds the FightInfo with damage -m_fHarm and the hitting collider's position
        // as attack point, so m_harm always carries the latest hit's data.
        FightInfo fif = new FightInfo();

        fif.hurtBev = m_iSkillHitID;
        fif.attackPoint = ((ColliderCheckObject)sender).transform.position;
        fif._damage = -m_fHarm;
        fif._role = this.m_cSourceRole;
        fif._fightType = (FightInfo.FightType)this.m_sDamageType;
        fif.screenShakeID = 7;
       
        m_harm.SetHarmInfo(fif);
        // The struck object's HurtGameObject goes to m_harm, which Update resets at the start of
        // each open window.
        HurtGameObject hurter = hea.collider.GetComponent<HurtGameObject>();
        if (m_harm.AddTarget(hurter))
        {
        }
    }
}
