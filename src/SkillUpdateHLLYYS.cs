/*
 * Two skill players, each driven frame by frame through a state machine in Update, with settings
 * loaded by Read or TextRead, saved by Write and copied by Clone. The first class applies a
 * camera-area feature and spawns effects at the caster's position. It then repeatedly opens a
 * collider-check window, damaging other role types through HitEnter, until five windows have
 * opened, and finally restores the camera feature. The second class turns the caster toward the
 * target and, after a delay, launches either a ray effect when there is no target or a following
 * effect when there is one. When that projectile collides, EffCollisionEnter spawns an explosion.
 * Init must run before Update, because Update reads the animation player that Init creates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityUtility;

/// <summary>
/// HLLYYS皇陵夜雨首
/// </summary>
public class SkillUpdateHLLYYS : SkillPlayer
{

    /// <summary>
    /// The states are advanced by incrementing m_sUpdateStatus, so their values must stay
    /// consecutive; SHOOT_MIDDLE steps back to SHOOT_BEGIN_WARNING to repeat the strike.
    /// </summary>
    const short SKILL_STATUS_NONE = 0;
    const short SKILL_STATUS_BEGIN = 1;
    const short SKILL_STATUS_SHOOT_BEGIN = 2;
    const short SKILL_STATUS_SHOOT_BEGIN_WARNING = 3;
    const short SKILL_STATUS_SHOOT_MIDDLE = 4;
    const short SKILL_STATUS_SHOOT_END = 5;
    const short SKILL_STATUS_END = 6;

    int m_iAnimation;                                                       // 动画枚举  技能施法动作ID
    int m_iReadyEffectId;                                                   // 施法UI特效
    int m_iEffectId;                                                        //1.技能判定圈1，2.技能判定圈2，3的整个随机范围
    int m_iWarningEffectId;                                                 // 警报UI特效
    float m_fBreakTime;                                                     // 打断时间
    string m_strEffectPart;                                                 // 特效挂接的骨骼点
    int m_iCount;
    List<float> m_lstHitTime = new List<float>();                            // 伤害开始时间 list
    List<float> m_lstEndTime = new List<float>();                            // 伤害结束时间 list
    List<float> m_lstHurtValue = new List<float>();                          // 伤害数值 list
    Vector3 m_vecPos;                                                        //中间位置
    float m_fAngle;                                                          //角度（小于等于180度）
    float m_fRadius;                                                         //半径
    int m_iHitCount;                                                         // 伤害次数
    int m_iAreaId;                                                          //范围id
    int m_iFaetureId;                                                       //渐变id
    int m_iInitalId;                                                        //正常id
    /// <summary>
    /// Despite the name, this flag stops the hit window from being opened more than once per pass
    /// through SHOOT_MIDDLE; it is cleared each time the warning state spawns a new effect.
    /// </summary>
    bool m_bIsShakeCamera;                                                  //是否震动摄像机
    int m_iNowEffectId;                                                  //体术特效ID
    List<int> m_lisNowEffectId = new List<int>();    // 当前技能特效，用于删除
    List<Vector3> m_lisLQPos = new List<Vector3>();   // 目标列表
    FightCameraArea fca;                                                     //摄像机渐变
    ColliderCheckObject m_collider;                                          // 碰撞检测对象
    /// <summary>
    /// Counts the hit windows opened in this cast; it ends the loop at 5 and picks the damage
    /// multiplier in HitEnter.
    /// </summary>
    int count;

    /// <summary>
    /// The caster's position, captured once in SKILL_STATUS_BEGIN; every warning and strike effect
    /// is placed here even if the caster moves later.
    /// </summary>
    Vector3 Pos;
    /// <summary>
    /// Makes sure effect 666 is spawned only on the first pass through the warning state, while 664
    /// is spawned on every pass.
    /// </summary>
    bool m_bIsEff;
    /// <summary>
    /// Created fresh in Init; Update reads it every frame, so Update before Init would fail.
    /// </summary>
    PlayRoleAnimationOnce play;
    
    public SkillUpdateHLLYYS()
    { 
        m_sTargetType = 0;
        m_sRangeType = 3;
        m_sStopAnimateState = 4;
    }

    /// <summary>
    /// Copies the configured values only; per-cast state such as count, Pos and the effect ids is
    /// reset in Init instead.
    /// </summary>
    public SkillUpdateHLLYYS(SkillUpdateHLLYYS subw)
        : base(subw)
    {
        m_iAnimation = subw.m_iAnimation;
        m_iReadyEffectId = subw.m_iReadyEffectId;
        m_iEffectId = subw.m_iEffectId;
        m_iWarningEffectId = subw.m_iWarningEffectId;
        m_fBreakTime = subw.m_fBreakTime;
        m_strEffectPart = subw.m_strEffectPart;
        m_iCount = subw.m_iCount;
        m_vecPos = subw.m_vecPos;
        m_fAngle = subw.m_fAngle;
        m_fRadius = subw.m_fRadius;
        m_iHitCount = subw.m_iHitCount;
        m_lstEndTime.Clear();
        m_lstHitTime.Clear();
        m_lstHurtValue.Clear();
        // The source lists must hold at least m_iHitCount entries, or the indexing throws.
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(subw.m_lstHitTime[i]);
            m_lstEndTime.Add(subw.m_lstEndTime[i]);
            m_lstHurtValue.Add(subw.m_lstHurtValue[i]);
        }
        m_iAreaId = subw.m_iAreaId;
        m_iFaetureId = subw.m_iFaetureId;
        m_iInitalId = subw.m_iInitalId;
    }

    public override KeyValuePair<string, Type>[] GetRes()
    {
        // Base resources come first, followed by the three fixed effect ids that Update spawns
        // (665, 666 and 664), so they can be loaded before the skill plays.
        List<KeyValuePair<string, Type>> lstKvp = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            lstKvp.AddRange(base.GetRes());
        }
        KeyValuePair<string, Type>[] reses;
        reses = UtilityRoleResource.GetEffectResPath(664);
        if (reses != null)
        {
            lstKvp.AddRange(reses);
        }
        reses = UtilityRoleResource.GetEffectResPath(665);
        if (reses != null)
        {
            lstKvp.AddRange(reses);
        }
        reses = UtilityRoleResource.GetEffectResPath(666);
        if (reses != null)
        {
            lstKvp.AddRange(reses);
        }
        return lstKvp.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateHLLYYS suw = new SkillUpdateHLLYYS(this);
        return suw;
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        // Resets per-cast state, because a cloned skill may be reused and the copy constructor
        // does not carry these fields.
        m_iNowEffectId = 0;
        m_lisNowEffectId.Clear();
        m_lisLQPos.Clear();
        m_bIsShakeCamera = false;
        count = 0;
        m_bIsEff = false;
        play = new PlayRoleAnimationOnce();
        play.SetActor(m_cSourceRole);
        play.AniINdex = m_iAnimation;
    }

    /// <summary>
    /// The field order here must match Read exactly; the hit lists are written interleaved per hit
    /// as hit time, end time and hurt value.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_iReadyEffectId);
        cs.Write(m_iEffectId);
        cs.Write(m_iWarningEffectId);
        cs.Write(m_fBreakTime);
        cs.Write(m_strEffectPart);
        cs.Write(m_iCount);
        cs.Write(m_vecPos);
        cs.Write(m_fAngle);
        cs.Write(m_fRadius);
        cs.Write(m_iHitCount);
        for (int i = 0; i < m_iHitCount; i++)
        {
            cs.Write(m_lstHitTime[i]);
            cs.Write(m_lstEndTime[i]);
            cs.Write(m_lstHurtValue[i]);
        }
        cs.Write(m_iAreaId);
        cs.Write(m_iFaetureId);
        cs.Write(m_iInitalId);
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_iReadyEffectId = cs.ReadInt32();
        m_iEffectId = cs.ReadInt32();
        m_iWarningEffectId = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_strEffectPart = cs.ReadStr();
        m_iCount = cs.ReadInt32();
        m_vecPos = cs.ReadVector3();
        m_fAngle = cs.ReadFloat();
        m_fRadius = cs.ReadFloat();
        m_iHitCount = cs.ReadInt32();
        // The lists are cleared before being refilled, so reading twice does not add a second set
        // of entries.
        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(cs.ReadFloat());
            m_lstEndTime.Add(cs.ReadFloat());
            m_lstHurtValue.Add(cs.ReadFloat());
        }
        m_iAreaId = cs.ReadInt32();
        m_iFaetureId = cs.ReadInt32();
        m_iInitalId = cs.ReadInt32();
    }

    /// <summary>
    /// Consumes strings in the same order as Read. For example, with m_iHitCount 2 the loop takes
    /// six strings (time, end, value, time, end, value) before the three trailing ids.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_iReadyEffectId = Convert.ToInt32(infoList[index++]);
        m_iEffectId = Convert.ToInt32(infoList[index++]);
        m_iWarningEffectId = Convert.ToInt32(infoList[index++]);
        m_fBreakTime = Convert.ToSingle(infoList[index++]);
        m_strEffectPart = infoList[index++];
        m_iCount = Convert.ToInt32(infoList[index++]);
        // The position is stored as three separate strings: x, y and z.
        float x = Convert.ToSingle(infoList[index++]);
        float y = Convert.ToSingle(infoList[index++]);
        float z = Convert.ToSingle(infoList[index++]);
        m_vecPos = new Vector3(x, y, z);
        m_fAngle = Convert.ToSingle(infoList[index++]);
        m_fRadius = Convert.ToSingle(infoList[index++]);
        m_iHitCount = Convert.ToInt32(infoList[index++]);
        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(Convert.ToSingle(infoList[index++]));
            m_lstEndTime.Add(Convert.ToSingle(infoList[index++]));
            m_lstHurtValue.Add(Convert.ToSingle(infoList[index++]));
        }
        m_iAreaId = Convert.ToInt32(infoList[index++]);
        m_iFaetureId = Convert.ToInt32(infoList[index++]);
        m_iInitalId = Convert.ToInt32(infoList[index++]);
    }

    /// <summary>
    /// The collider module is stopped first. The effect's collider check is closed only while that
    /// effect still exists, because m_collider belongs to it.
    /// </summary>
    public override void Destory()
    {
        ModColliderProperty mh = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (mh != null)
        {
            mh.Stop();
        }
        if (m_collider != null && SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId) != null)
        {
            m_collider.CloseCheck();
        }
        base.Destory();
    }

    public override bool Update()
    {
        // When the base update reports the skill finished, the state machine is not stepped.
        if (!base.Update())
        {
            return false;
        }
        // Once the cast animation stops playing, the caster is allowed to change state even if the
        // skill is still running.
        if (play.Update() == false)
        {
            m_bCanChangeState = true;
        }

        // When the remaining animation time drops to backTime or less, the skill gives up control;
        // for example, a length of 2.0 with 1.7 elapsed and a backTime of 0.3 triggers this.
        if (play.GetLength() - play.GetCurrentTime() <= backTime)
        {
            IsOutControl = true;
        }
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:        // 技能开始，开始技能前摇
                // Looks up the camera area by its configured id and applies the gradient feature;
                // SHOOT_END later applies m_iInitalId to the same area to restore it.
                fca = BroadcastManager.Instance.GetArea(m_iAreaId);
                if (fca != null)
                {
                    fca.ApplyFeature(m_iFaetureId, null);
                }
                else
                {
                    Debug.LogWarning("*****can't find  Camera  AreaId");
                }
                
                Pos = m_cSourceRole.GetPos();
                m_fCreateTime = GameTime.time;
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:  // 技能开始时间经过后，开始技能前摇特效
                // Effect 665 is placed at the caster's current position and rotation 0.5 seconds
                // after the begin state, and the timer restarts for the warning state.
                if (GameTime.time - m_fCreateTime > 0.5f)
                {
                    SingletonMono<EffectManager>.GetInstance().AddEffectFixure(665, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN_WARNING:
                // This runs on every strike pass: 0.7 seconds after the previous step, a new 664
                // effect is spawned at Pos. Its collider is kept closed until the hit time is
                // reached.
                if (GameTime.time - m_fCreateTime > 0.7f)
                {
                    if (!m_bIsEff)
                    {
                        m_bIsEff = true;
                        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(666, Pos, Quaternion.identity);
                    }
                    m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(664, Pos, Quaternion.identity);
                    // m_collider is replaced on every pass, so Destory and the strike state always
                    // act on the newest 664 effect.
                    m_collider = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponentInChildren<ColliderCheckObject>();
                    m_collider.CloseCheck();
                    m_fCreateTime = GameTime.time;
                    m_bIsShakeCamera = false;
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:

                // 震屏
       
                if (GameTime.time - m_fCreateTime > m_lstHitTime[0] && !m_bIsShakeCamera)
                {
                    m_bIsShakeCamera = true;
                    m_collider.OnHitEnter = new ColliderCheckHandle(HitEnter);
                    m_collider.OpenCheck();
                    SingletonMono<ScreenShockController>.GetInstance().Shock(1);

                    count++;
                }
                // When the first end time has elapsed, the window closes and the state steps back
                // to warning, which waits another 0.7 seconds and spawns the next strike.
                if (GameTime.time - m_fCreateTime > m_lstEndTime[0])
                {
                    m_collider.CloseCheck();
                    m_sUpdateStatus--;
                    m_fCreateTime = GameTime.time;
                    
                }

                // count goes up once per opened hit window, so once the fifth window has closed the
                // skill moves to the end instead of going back for another strike.
                if (count >=5 && m_sUpdateStatus == SKILL_STATUS_SHOOT_BEGIN_WARNING)
                {
                    m_sUpdateStatus = SKILL_STATUS_SHOOT_END;
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                // Restores the camera area to its normal feature; fca is null here if the begin
                // state could not find the area.
                if (fca != null)
                {
                    fca.ApplyFeature(m_iInitalId, null);
                }
                else
                {
                    Debug.LogWarning("** FightCameraArea  is  Null**");
                }

                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_END:
                return false;
        }
        return true;
    }

    private void HitEnter(object sender, HitEventArgs hea )
    {
        // Only roles whose _roleType differs from the caster's take damage; colliders without a
        // role script are ignored.
        Collider col = hea.collider;
        GameObject obj = col.gameObject;
        Role r = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(obj);
        if (r != null)
        {
            if (r._roleType != m_cSourceRole._roleType)
            {
                ModFight fight = (ModFight)r.GetModule(MODULE_TYPE.MT_FIGHT);
                FightInfo fInfo = new FightInfo();
                // 伤害来源
                fInfo._role = m_cSourceRole;
                // 伤害值
                fInfo._damage = m_lstHurtValue[0] * -1;
                //伤害状态
                fInfo._fightType = FightInfo.FightType.FT_MAG;
                //伤害倍数
                if (count == 4)
                {
                    fInfo.hurtBev = 5;
                }
                else
                {
                    fInfo.hurtBev = 3;
                }
                
                // 攻击点
                fInfo.attackPoint = m_cSourceRole.GetPos();
                // 震动
                fInfo.screenShakeID = 1;
                fInfo.timeScaleID = 1;
                // 击飞力度
                fInfo.attackForce = new Vector3(0, m_fVForce, m_fHForce);
                // 受伤害
                fight.Hurt(fInfo, ACTION_INDEX.AN_NONE);
            }
        }
    }

}


















/// <summary>
/// 火轮乾坤
/// </summary>
public class SkillUpdateHLRH : SkillPlayer
{
    /// <summary>
    /// Sets how many value-scope and value-string pairs Read, Write and TextRead handle.
    /// </summary>
    const short SKILL_VALUE_COUNT = 1;

    /// <summary>
    /// Advanced by incrementing m_sUpdateStatus, so the values must stay consecutive.
    /// </summary>
    const short SKILL_STATUS_NONE = 0;
    const short SKILL_STATUS_BEGIN = 1;
    const short SKILL_STATUS_SHOOT_BEGIN = 2;
    const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    const short SKILL_STATUS_SHOOT_END = 4;
    const short SKILL_STATUS_END = 5;

    int m_iAnimation;                                       // 动画枚举
    float m_fBreakTime;                                     // 打断时间
    string m_strShootEffectPart;                            // 出招特效、伤害特效挂接的骨骼点
    int m_iShootEffect;                                     // 出招特效ID
    int m_iBoomEffect;                                      // 爆炸特效ID
    float m_fFllowSpeed;                                    // 特效飞行速度
    float m_fBoomValue;                                     // 伤害数值


    /// <summary>
    /// Set once the projectile has been launched, so SHOOT_MIDDLE creates only one projectile per
    /// cast.
    /// </summary>
    bool m_bIsBreak;
    int m_iNowEffectId;                                  //火轮乾坤特效ID
    /// <summary>
    /// The target's position, or the caster's when there is no target; SHOOT_END measures the
    /// untargeted projectile's travel from this point.
    /// </summary>
    Vector3 Pos;

    PlayRoleAnimationOnce play;

    /// <summary>
    /// 构造函数
    /// </summary>
    public SkillUpdateHLRH()
    {
        m_sTargetType = 2;
        m_sRangeType = 2;

        m_sStopAnimateState = 4;
    }

    public SkillUpdateHLRH(SkillUpdateHLRH suf)
        : base(suf)
    {
        m_iAnimation = suf.m_iAnimation;
        m_fBreakTime = suf.m_fBreakTime;
        m_strShootEffectPart = suf.m_strShootEffectPart;
        m_iShootEffect = suf.m_iShootEffect;
        m_iBoomEffect = suf.m_iBoomEffect;
        m_fFllowSpeed = suf.m_fFllowSpeed;
        m_fBoomValue = suf.m_fBoomValue;
    }


    /// <summary>
    /// 资源加载
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        // Effect 751 is the ray used when there is no target; the shoot and explosion effects come
        // from configuration.
        List<KeyValuePair<string, Type>> lstKvp = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            lstKvp.AddRange(base.GetRes());
        }

        KeyValuePair<string, Type>[] reses;
        reses = UtilityRoleResource.GetEffectResPath(751);
        if (reses != null)
        {
            lstKvp.AddRange(reses);
        }
        reses = UtilityRoleResource.GetEffectResPath(m_iShootEffect);
        if (reses != null)
        {
            lstKvp.AddRange(reses);
        }
        reses = UtilityRoleResource.GetEffectResPath(m_iBoomEffect);
        if (reses != null)
        {
            lstKvp.AddRange(reses);
        }
        return lstKvp.ToArray();
    }

    /// <summary>
    /// 写入
    /// </summary>
    public override void Write(CSerializer cs)
    {
        // Each value entry is written as its scope followed by a string built from its value list.
        // Read reverses this, so both must keep the same order.
        base.Write(cs);
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            cs.Write(m_lstValueScope[i]);
            string s = UtilityFunction.AnalyticalIntValue(m_lstValue[i]);
            cs.Write(s);
        }
        cs.Write(m_iAnimation);
        cs.Write(m_fBreakTime);
        cs.Write(m_strShootEffectPart);
        cs.Write(m_iShootEffect);
        cs.Write(m_iBoomEffect);
        cs.Write(m_fFllowSpeed);
        cs.Write(m_fBoomValue);
    }


    /// <summary>
    /// 读取
    /// </summary>
    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            m_lstValueScope.Add(cs.ReadFloat());
            string s = cs.ReadStr();
            List<List<int>> lstSub = UtilityFunction.AnalyticalStringValue(s);
            // Every entry is kept, even one whose string parses to nothing, so m_lstValue stays
            // as long as m_lstValueScope and its indexes line up with the scopes.
            m_lstValue.Add(lstSub);
        }
        m_iAnimation = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_strShootEffectPart = cs.ReadStr();
        m_iShootEffect = cs.ReadInt32();
        m_iBoomEffect = cs.ReadInt32();
        m_fFllowSpeed = cs.ReadFloat();
        m_fBoomValue = cs.ReadFloat();
    }


    /// <summary>
    /// 文本读取
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_lstValue.Clear();
        m_lstValueScope.Clear();
        // An entry whose string parses to an empty list is not added here, so after a text read
        // m_lstValue can hold fewer entries than m_lstValueScope.
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            m_lstValueScope.Add(Convert.ToSingle(infoList[index++]));
            string s = infoList[index++];
            List<List<int>> lstSub = UtilityFunction.AnalyticalStringValue(s);
            if (lstSub.Count > 0)
                m_lstValue.Add(lstSub);
        }
        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_fBreakTime = Convert.ToSingle(infoList[index++]);
        m_strShootEffectPart = infoList[index++];
        m_iShootEffect = Convert.ToInt32(infoList[index++]);
        m_iBoomEffect = Convert.ToInt32(infoList[index++]);
        m_fFllowSpeed = Convert.ToSingle(infoList[index++]);
        m_fBoomValue = Convert.ToSingle(infoList[index++]);
    }

    /// <summary>
    /// 克隆
    /// </summary>
    public override CSkillBase Clone()
    {
        SkillUpdateHLRH suf = new SkillUpdateHLRH(this);
        return suf;
    }




    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        // Resets the launch flag and effect id for each cast, since the copy constructor does not
        // carry them.
        m_bIsBreak = false;
        m_iNowEffectId = 0;
        play = new PlayRoleAnimationOnce();
        play.SetActor(m_cSourceRole);
        play.AniINdex = m_iAnimation;
    }



    /// <summary>
    /// 更新
    /// </summary>
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        if(play.Update()==false)
        {
            m_bCanChangeState = true;
        }

        if (play.GetLength() - play.GetCurrentTime() <= backTime)
        {
            IsOutControl = true;
        }
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:        // 技能开始，朝向目标
                // Pos is recorded here before turning. Without a target it falls back to the
                // caster's own position.
                if (m_cSourceRole != null)
                {
                    if (m_cTargetRole != null)
                    {
                        Pos = m_cTargetRole.GetPos();
                    }
                    else
                    {
                        Pos = m_cSourceRole.GetPos();
                    }
                    
                    
                }
                Vector3 v3TargetPos = GetTargetPos();               
                // 转向目标
                
                if (v3TargetPos != Vector3.zero)
                {
                    m_cSourceRole.GetTrans().LookAt(v3TargetPos);
                }
                // 状态转换
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:  // 技能开始时间经过后，开始技能前摇特效
                // 状态转换
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                // 技能前摇时间经过后，创建技能特效
                ModAnimation ma = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
                // Waits until m_fBreakTime seconds have passed since m_fCreateTime, then launches
                // the projectile from the configured bone's mesh position.
                if (GameTime.time - m_fCreateTime > m_fBreakTime && !m_bIsBreak)
                {
                    m_bIsBreak = true;
                    Vector3 pos = GetMeshPosByBone(m_cSourceRole, m_strShootEffectPart); 
                    if (m_cTargetRole == null)
                    {
                        // Without a target, a ray effect is aimed from the bone position toward a
                        // random point around the caster. It moves forward at half of
                        // m_fFllowSpeed; for example, a speed of 12 gives 6.
                        Vector3 pos1 = NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), 10, m_cSourceRole,0,0);
                        //生成射线
                        Vector3 Pos2 = pos1 - pos;
                        m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectRay(751, pos, Quaternion.LookRotation(Pos2), m_fFllowSpeed / 2f * Vector3.forward);
                        //添加回调
                        SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId).GetComponent<EffectRadial>().SetCallBackFun(EffCollisionEnter);
                    }
                    else
                    {
                        // With a target, a following effect starts 0.5 above the bone and chases
                        // the target's GameObject at the full m_fFllowSpeed.
                        m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFllow(m_iShootEffect, pos + new Vector3(0, 0.5f, 0), Quaternion.identity, m_cTargetRole.GetTrans().gameObject, m_fFllowSpeed);
                        //添加回调
                        SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId).GetComponent<EffectFllow>().SetCallBackFun(EffCollisionEnter);
                    }


                    // The projectile is made to ignore the caster, every role returned by
                    // GetAllyRole and the active terrain. This happens only when the caster has an
                    // enabled collider and an active GameObject.
                    Collider neffCol = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponent<Collider>();
                    List<Role> lisEnemys = SceneManager.RoleMan.GetAllyRole(m_cSourceRole);
                    if (m_cSourceRole.GetTrans().GetComponent<Collider>() != null && m_cSourceRole.GetTrans().GetComponent<Collider>().enabled && m_cSourceRole.GetTrans().gameObject.activeSelf == true)
                    {
                        Physics.IgnoreCollision(neffCol, m_cSourceRole.GetTrans().GetComponent<Collider>());
                        foreach (Role item in lisEnemys)
                        {
                            Collider r_col = item.GetTrans().GetComponent<Collider>();
                            Physics.IgnoreCollision(neffCol, r_col);
                        }
                        Physics.IgnoreCollision(neffCol,Terrain.activeTerrain.GetComponent<Collider>());
                    }

                }

                // m_bIsBreak is set in the same frame as the launch, so the state advances in that
                // same frame.
                if (m_bIsBreak)
                {
                    // 状态转换
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                //没有做出动画的情况，不追踪情况下落在地上判定
                if (m_cTargetRole == null)
                {
                    GameObject obj = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId);
                    if (obj != null)
                    {
                        Vector3 pos = obj.transform.position;
                        if ((pos - Pos).magnitude > 8)
                        {
                            SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);
                            SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iBoomEffect, pos - new Vector3(0, 0.9f, 0), Quaternion.identity);
                            // 状态转换
                            m_sUpdateStatus++;
                        }
                    }
                    else
                    {
                        // The projectile was already removed by EffCollisionEnter, so the skill moves on.
                        m_sUpdateStatus++;
                    }

                }
                else
                {
                    // With a target, the skill moves on at once; the explosion then depends only
                    // on the collision callback.
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_END:
                return false;
        }
        return true;
    }

    /// <summary>
    /// Needs at least one contact point. It deletes the projectile by id and spawns the explosion
    /// 0.62 below the first contact.
    /// </summary>
    private void EffCollisionEnter(int id, GameObject go,ContactPoint[] contactPoints)
    {
        SingletonMono<EffectManager>.GetInstance().Delete(id);
        int FXID = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iBoomEffect, contactPoints[0].point - new Vector3(0, 0.62f, 0), Quaternion.identity);
        //添加自动检测脚本
        SkillAutoOpenCheck check = Singleton<ActorManager>.GetInstance().GetObject(FXID).AddComponent<SkillAutoOpenCheck>();
        check.Init(GameTime.time, 0.3f, m_cSourceRole,m_fBoomValue,SkillHitID,282,m_fVForce,m_fHForce);
    }

    public override void Destory()
    {
        base.Destory();
    }
}
