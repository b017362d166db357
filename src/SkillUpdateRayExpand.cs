/*
 * Runs a ray-bullet skill in three animation phases: a wind-up clip, a looping channel clip that
 * lasts the spell time, and an end clip during which a single bullet is fired. Update steps
 * through the status constants one per call, so each state is visible for at least one frame.
 * While channelling, the caster turns toward the target and stores an aim point that the firing
 * state then uses. The bullet's collision callback deletes the bullet, spawns the explosion effect
 * at the first contact point and applies value index 0 to the role that was hit. Write, Read and
 * TextRead must keep the same field order.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityUtility;
using NS_RoleBaseFun;
/// <summary>
/// 可充能射线
/// </summary>
public class SkillUpdateRayExpand:CSkillBase
{
    //数值个数
    private const short SKILL_VALUE_COUNT = 1;

    #region
    //技能阶段
    private const short SKILL_STATUS_NONE               = 0;            //技能状态:技能空闲中
    private const short SKILL_STATUS_BEGIN              = 1;            //技能状态:技能开始准备
    private const short SKILL_STATUS_SHOOT_BEGIN        = 2;            //技能状态:准备阶段
    private const short SKILL_STATUS_SHOOT_MIDDLE       = 3;            //技能状态:维持状态
    private const short SKILL_STATUS_SHOOT_MIDDLE_MIDDLE = 4;           //技能状态:维持状态
    private const short SKILL_STATUS_SHOOT_END          = 5;            //技能状态:结束阶段
    private const short SKILL_STATUS_END                = 6;            //技能状态:技能结束    
    #endregion

    /// <summary>
    /// 开始动画组
    /// </summary>
    private int m_iAnimationReady;
    /// <summary>
    /// 维持动画组
    /// </summary>
    private int m_iAnimation;
    /// <summary>
    /// 结束动画组
    /// </summary>
    private int m_iAnimationEnd;

    /// <summary>
    /// 动画特效ID
    /// </summary>
    private int m_iAnimationEffectID;
    /// <summary>
    /// 动画特效挂点
    /// </summary>
    private string m_strAnimationEffectPart;
    /// <summary>
    /// 蓄力特效挂点
    /// </summary>
    private string m_strReadyEffectPart;
    /// <summary>
    /// 蓄力特效ID
    /// </summary>
    private int m_iReadyEffect;
    /// <summary>
    /// 特效暂停帧（status中维持,暂停）
    /// </summary>
    private float m_fBreakTime;    
    /// <summary>
    /// 发射特效挂点
    /// </summary>
    private string m_strShootEffectPart;
    /// <summary>
    /// 特效发射时间设置，为按总技能时间相对位置，如0.25（即为总时间 0-0.25s处）
    /// </summary>
    private float m_fOffsetTime;
    /// <summary>
    /// 发射位置偏移
    /// </summary>
    private Vector3 m_vecOffsetPos;
    /// <summary>
    /// 射线特效ID
    /// </summary>
    private int m_iShootEffect;
    /// <summary>
    /// 爆炸特效ID
    /// </summary>
    private int m_iBoomEffect;
    /// <summary>
    /// 子弹速度
    /// </summary>
    private float m_fSpeed;

    /// <summary>
    /// 技能是否在破坏状态
    /// </summary>
    private bool m_bIsBreak;
    /// <summary>
    /// Id returned by AddEffectRay for the fired bullet; 0 until the bullet is fired, and reset to
    /// 0 by Init. It is used to fetch the bullet object so the callback can be registered and
    /// collisions set.
    /// </summary>
    private int m_iNowEffectId;
    /// <summary>
    /// Aim point refreshed on every channel-state frame: 0.5 units above the target's position, or
    /// Vector3.zero when there is no target. The copy constructor does not copy it.
    /// </summary>
    private Vector3 m_vecShootTarget;
    /// <summary>
    /// 构造函数
    /// </summary>
    public SkillUpdateRayExpand()
    {
        // A new skill defaults to an enemy target, a sector range and the Z_CJ_2 stop state. Read
        // or TextRead then fill in the data fields.
        m_sTargetType = (short)SKILL_TARGET_TYPE.SENEMY;
        m_sRangeType = (short)SKILL_RANGE_TYPE.SECTOR;
        m_sStopAnimateState = (short)ACTION_INDEX.Z_CJ_2;
    }

    /// <summary>
    /// /拷贝构造函数
    /// </summary>
    /// <param name="sure"></param>
    public SkillUpdateRayExpand(SkillUpdateRayExpand sure)
        :base(sure)
    {
        // Only configuration fields are copied. The runtime fields m_bIsBreak and m_iNowEffectId
        // are reset in Init, so a clone always starts without a fired bullet.
        m_iAnimationReady = sure.m_iAnimationReady;
        m_iAnimation = sure.m_iAnimation;
        m_iAnimationEnd = sure.m_iAnimationEnd;
        m_iAnimationEffectID = sure.m_iAnimationEffectID;
        m_strAnimationEffectPart = sure.m_strAnimationEffectPart;
        m_strReadyEffectPart = sure.m_strReadyEffectPart;
        m_fOffsetTime = sure.m_fOffsetTime;
        m_iReadyEffect = sure.m_iReadyEffect;
        m_fBreakTime = sure.m_fBreakTime;
        m_strShootEffectPart = sure.m_strShootEffectPart;
        m_vecOffsetPos = sure.m_vecOffsetPos;
        m_iShootEffect = sure.m_iShootEffect;
        m_iBoomEffect = sure.m_iBoomEffect;
        m_fSpeed = sure.m_fSpeed;
    }

    /// <summary>
    /// 获取所需资源
    /// </summary>
    /// <returns></returns>
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        // Preload list: the base skill's resources, then the shoot effect's, then the explosion
        // effect's. Any source that returns null adds nothing, so the result may be empty but
        // never null.
        List<KeyValuePair<string, System.Type>> ret = new List<KeyValuePair<string, System.Type>>();

        if (base.GetRes() != null)
        {
            ret.AddRange(base.GetRes());
        }

        KeyValuePair<string, System.Type>[] effectkvList = UtilityRoleResource.GetEffectResPath(m_iShootEffect);
        if (effectkvList != null)
        {
            ret.AddRange(effectkvList);
        }
        effectkvList = UtilityRoleResource.GetEffectResPath(m_iBoomEffect);
        if (effectkvList != null)
        {
            ret.AddRange(effectkvList);
        }
        return ret.ToArray();
    }

    /// <summary>
    /// 写入
    /// </summary>
    /// <param name="cs"></param>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        // Only index 0 of the value lists is written; a missing value entry is written as an
        // empty string.
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            // Index 0 of m_lstValueScope must exist. Read and TextRead always add one scope entry,
            // so a skill loaded by either of them satisfies this.
            cs.Write(m_lstValueScope[i]);

            string str = i < m_lstValue.Count ? UtilityFunction.AnalyticalIntValue(m_lstValue[i]) : string.Empty;
            cs.Write(str);
        }
        // This order must match Read exactly. The offset vector is written as one Vector3 here,
        // while TextRead takes it from three columns.
        cs.Write(m_iAnimationReady);
        cs.Write(m_iAnimation);
        cs.Write(m_iAnimationEnd);
        cs.Write(m_iAnimationEffectID);
        cs.Write(m_strAnimationEffectPart);
        cs.Write(m_strReadyEffectPart);
        cs.Write(m_fOffsetTime);
        cs.Write(m_vecOffsetPos);        
        cs.Write(m_iReadyEffect);
        cs.Write(m_fBreakTime);
        cs.Write(m_strShootEffectPart);
        cs.Write(m_iShootEffect);
        cs.Write(m_iBoomEffect);
        cs.Write(m_fSpeed);
    }

    /// <summary>
    /// 读取
    /// </summary>
    /// <param name="cs"></param>
    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        // Both lists are cleared first, so reading into a reused instance replaces the old values
        // instead of appending to them.
        m_lstValue.Clear();
        m_lstValueScope.Clear();

        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {

            m_lstValueScope.Add(cs.ReadFloat());

            string str = cs.ReadStr();
            List<List<int>> lstAllValue = UtilityFunction.AnalyticalStringValue(str);
            // A value string that parses to no groups is dropped. m_lstValue can then be empty
            // even though m_lstValueScope has one entry, and Write saves that case as an empty
            // string.
            if (lstAllValue.Count > 0)
            {
                m_lstValue.Add(lstAllValue);
            }
        }
        m_iAnimationReady = cs.ReadInt32();
        m_iAnimation = cs.ReadInt32();
        m_iAnimationEnd = cs.ReadInt32();
        m_iAnimationEffectID = cs.ReadInt32();
        m_strAnimationEffectPart = cs.ReadStr();
        m_strReadyEffectPart = cs.ReadStr();
        m_fOffsetTime = cs.ReadFloat();
        m_vecOffsetPos = cs.ReadVector3();
        m_iReadyEffect = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_strShootEffectPart = cs.ReadStr();
        m_iShootEffect = cs.ReadInt32();
        m_iBoomEffect = cs.ReadInt32();
        m_fSpeed = cs.ReadFloat();
    }

    /// <summary>
    /// 读表
    /// </summary>
    /// <param name="infoList"></param>
    /// <param name="index"></param>
    public override void TextRead(List<string> infoList, ref int index)
    {
        // Columns are consumed from the shared index in a fixed order, and index is left just past
        // the last one for the next reader. After the base columns this class reads 18: scope,
        // value string, four animation and effect ids, two bone names, offset time, x/y/z, ready
        // effect, break time, shoot bone, shoot effect, boom effect and speed. A non-numeric cell
        // makes Convert throw a FormatException.
        base.TextRead(infoList, ref index);
        m_lstValue.Clear();
        m_lstValueScope.Clear();        

        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            m_lstValueScope.Add(System.Convert.ToSingle(infoList[index++]));

            string str = infoList[index++];
            List<List<int>> lstAllValue = UtilityFunction.AnalyticalStringValue(str);
            if (lstAllValue.Count > 0)
            {
                m_lstValue.Add(lstAllValue);
            }
        }
        m_iAnimationReady = System.Convert.ToInt32(infoList[index++]);
        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_iAnimationEnd = System.Convert.ToInt32(infoList[index++]);
        m_iAnimationEffectID = System.Convert.ToInt32(infoList[index++]);
        m_strAnimationEffectPart = infoList[index++];
        m_strReadyEffectPart = infoList[index++];
        m_fOffsetTime = System.Convert.ToSingle(infoList[index++]);
        
        // The offset position takes three consecutive columns, x then y then z.
        float x = System.Convert.ToSingle(infoList[index++]);
        float y = System.Convert.ToSingle(infoList[index++]);
        float z = System.Convert.ToSingle(infoList[index++]);
        m_vecOffsetPos = new Vector3(x, y, z);

        m_iReadyEffect = System.Convert.ToInt32(infoList[index++]);
        m_fBreakTime = System.Convert.ToSingle(infoList[index++]);        
        m_strShootEffectPart = infoList[index++];
        m_iShootEffect = System.Convert.ToInt32(infoList[index++]);
        m_iBoomEffect = System.Convert.ToInt32(infoList[index++]);
        m_fSpeed = System.Convert.ToSingle(infoList[index++]);
    }

    /// <summary>
    /// 克隆自己
    /// </summary>
    /// <returns></returns>
    public override CSkillBase Clone()
    {
        SkillUpdateRayExpand sure = new SkillUpdateRayExpand(this);
        return sure;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="sourceRole"></param>
    /// <param name="targetRole"></param>
    /// <param name="targetPos"></param>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        // Clears the fire-once flag and the bullet id, so a reused instance can fire again.
        base.Init(sourceRole, targetRole, targetPos);

        m_bIsBreak = false;
        m_iNowEffectId = 0;
    }
    /// <summary>
    /// 逻辑更新
    /// </summary>
    /// <returns></returns>
    public override bool Update()
    {
        // When the base update returns false, the skill stops without running any of its own
        // states.
        if (!base.Update())
        {
            return false;
        }
        ModAnimation ma = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);

        switch (m_sUpdateStatus)
        {
            // Starts the wind-up clip and moves on in the same frame.
            case SKILL_STATUS_BEGIN: 
                ma.PlayAnimation((ACTION_INDEX)m_iAnimationReady);
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                // Waits until the wind-up clip ends, then loops the channel clip and restarts
                // m_fCreateTime, so the spell time below is measured from the start of the loop.
                if (!ma.IsPlaying((ACTION_INDEX)m_iAnimationReady))
                {
                    ma.PlayAnimation((ACTION_INDEX)m_iAnimation, WrapMode.Loop);
                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                // After m_fSpellTime seconds of looping, plays the end clip and restarts
                // m_fCreateTime, so the break time counts from the start of the end clip. For
                // example, a spell time of 2 s and a break time of 0.3 s fire the bullet about 2.3
                // s after the loop begins.
                if(GameTime.time - m_fCreateTime >= m_fSpellTime)
                {
                    ma.PlayAnimation((ACTION_INDEX)m_iAnimationEnd);
                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus++;
                }
                // This runs every frame in this state, including the frame that switches to the
                // end clip. The final aim point is therefore the one taken on the last channel
                // frame.
                if (m_cTargetRole != null)
                {
                    Vector3 pos = m_cTargetRole.GetPos();
                    // The look point is flattened to the caster's height, so the caster only turns
                    // around the vertical axis and does not tilt toward a taller or lower target.
                    pos.y = m_cSourceRole.GetPos().y;
                    m_cSourceRole.GetTrans().LookAt(pos);
                    m_vecShootTarget = m_cTargetRole.GetPos() + Vector3.up*0.5f;
                }
                else
                {
                    m_vecShootTarget = Vector3.zero;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE_MIDDLE:
                //发射
                if (GameTime.time - m_fCreateTime > m_fBreakTime && !m_bIsBreak)
                {
                    m_bIsBreak = true;
                    CEffectData ceff = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iShootEffect);
                    // Only effects whose table type is 4 are spawned as ray bullets. Any other
                    // type, or a missing table entry, only logs an error.
                    if (ceff != null && ceff.Type == 4)
                    {
                        Vector3 startPos = GetMeshPosByBone(m_cSourceRole, m_strShootEffectPart);
                        if (m_cTargetRole != null)
                        {//特效面向目标
                            // The rotation points the bullet from the bone position toward the
                            // stored aim point. The speed is passed as Vector3.forward scaled by
                            // m_fSpeed.
                            Vector3 dir = m_vecShootTarget - startPos;
                            m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectRay(m_iShootEffect, startPos,Quaternion.LookRotation(dir),Vector3.forward*m_fSpeed);
                        }
                        else
                        {//无目标,使用自己的前方,当技能是自身技能时
                            m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectRay(m_iShootEffect, startPos, m_cSourceRole.GetTrans().rotation, Vector3.forward * m_fSpeed);
                        }
                        //对子弹注册回调
                        ActorManager.GetInstance().GetObject(m_iNowEffectId).GetComponent<EffectRadial>().SetCallBackFun(EffCollisionEnter);
                        //删除子弹碰撞体上面的自己的碰撞体
                        Collider col = ActorManager.GetInstance().GetObject(m_iNowEffectId).GetComponent<Collider>();
                        List<Role> roles = SceneManager.RoleMan.GetAllyRole(m_cSourceRole);
                        // Ally collisions are ignored only when the caster's own collider exists,
                        // is enabled and its object is active. Otherwise neither the caster nor
                        // any ally is excluded. For each ally, the same three checks are made on
                        // its own collider.
                        if (m_cSourceRole.GetTrans().GetComponent<Collider>() != null && m_cSourceRole.GetTrans().GetComponent<Collider>().enabled && m_cSourceRole.GetTrans().gameObject.activeSelf)
                        {
                            Physics.IgnoreCollision(col, m_cSourceRole.GetTrans().GetComponent<Collider>());
                            foreach (Role r in roles)
                            {
                                Collider proCol = r.GetTrans().GetComponent<Collider>();
                                if (proCol != null && proCol.enabled && r.GetTrans().gameObject.activeSelf)
                                {
                                    Physics.IgnoreCollision(col, proCol);
                                }
                            }
                        } 
                    }
                    else
                    {
                        Debug.LogError("The Effect type is Error or there is no Effect.");
                    }
                }
                // The state advances once the end clip stops playing, whether or not the bullet
                // was fired.
                if (!ma.IsPlaying((ACTION_INDEX)m_iAnimationEnd))
                {
                    m_sUpdateStatus++;
                }
                break;
            // Passes through one frame before the final state.
            case SKILL_STATUS_SHOOT_END:
                m_sUpdateStatus++;
                break;            
            case SKILL_STATUS_END:            
                // Returning false tells the caller the skill is over.
                return false;                
            default:            
                break;
        }

        return true;
    }

    /// <summary>
    /// 碰撞强制
    /// </summary>
    /// <param name="id"></param>
    /// <param name="go"></param>
    /// <param name="contactPoints"></param>
    private void EffCollisionEnter(int id,GameObject go,ContactPoint[] contactPoints)
    { 
        //删除子弹特效
        SingletonMono<EffectManager>.GetInstance().Delete(id);
        //创建爆炸特效
        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iBoomEffect, contactPoints[0].point, Quaternion.identity);
        //计算伤害/治疗
        Role role = RoleBaseFun.GetRoleScriptFromGo(go);
        // Only the first contact point is used for both the explosion position and the value
        // calculation. Value index 0 is applied from the caster to the role found on the hit
        // object.
        CalculationValue(0, m_cSourceRole, role, contactPoints[0].point);
    }

    /// <summary>
    /// 析构函数
    /// </summary>
    public override void Destory()
    {
        // Adds nothing to the base teardown.
        base.Destory();
    }
}
