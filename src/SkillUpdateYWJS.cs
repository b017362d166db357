/*
 * Runs one cast of a two-part skill as a per-frame state machine. The cast animation plays, and
 * after a delay ten rays fly toward random points around the caster. Each ray that lands leaves a
 * marker that gets a warning effect and then explodes with a short-lived damage collider. Between
 * these two phases, the caster walks back to a jump point and throws a stone at the target, which
 * hurts whatever it hits. Configuration comes from Read, TextRead or the copy constructor, and
 * Init resets the per-cast flags. Update then steps m_sUpdateStatus forward, while the collision
 * callbacks fill the ten-slot arrays that Update reads; Destory stops any colliders that are still
 * running.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityUtility;
using NS_RoleBaseFun;

//元婴技能 召唤闪电
public class SkillUpdateYWJS : CSkillBase
{
    /// <summary>
    /// Number of value and scope pairs that Write, Read and TextRead handle; only index 0 exists
    /// with this count.
    /// </summary>
    const short SKILL_VALUE_COUNT = 1;

    /// <summary>
    /// Update advances through these values by incrementing m_sUpdateStatus. State 0 has no case,
    /// so while in it Update only returns whatever the base check allows.
    /// </summary>
    const short SKILL_STATUS_NONE = 0;         //状态，未使用
    const short SKILL_STATUS_BEGIN = 1;        //初始化
    const short SKILL_STATUS_SHOOT_BEGIN = 2;  //开始启动动作
    const short SKILL_STATUS_SHOOT_MIDDLE = 3; //闪电击打
    /// <summary>
    /// State 4 walks the caster back toward m_vecJumpPos. State 5 waits for the return animation
    /// and arms warnings on markers that have landed.
    /// </summary>
    const short SKILL_STATUS_SHOOT_JUMP = 4;
    const short SKILL_STATUS_SHOOT_JUMP_MIDDLE = 5;
    /// <summary>
    /// States 6 to 8 aim at the target, play the throw animation and launch the stone.
    /// </summary>
    const short SKILL_STATUS_SHOOT_STONE_BEGIN = 6; 
    const short SKILL_STATUS_SHOOT_STONE_SHOOT_BEGIN = 7; 
    const short SKILL_STATUS_SHOOT_STONE_SHOOT_MIDDLE = 8; 
    /// <summary>
    /// State 9 detonates the ten markers. Once every slot is flagged done, it jumps straight to 16,
    /// so values 10 to 15 have no case in Update.
    /// </summary>
    const short SKILL_STATUS_SHOOT_MIDDLE_ONE = 9;
    const short SKILL_STATUS_SHOOT_MIDDLE_TWO = 16;
    const short SKILL_STATUS_SHOOT_END = 17;   //结束动作
    /// <summary>
    /// Reaching this state makes Update return false, which ends the skill.
    /// </summary>
    const short SKILL_STATUS_END = 18;         //结束

    private int m_iAnimation;//动画
    private float m_fAnimationSpeed;//动画速度
    private int m_iEffectId;//开始释放出现的特效Id
    private float m_fEffBreakTime;//开始特效破裂时间，
    private string m_strEffectPart;//开始特效出现位置骨骼名称
    /// <summary>
    /// After Read, TextRead or copying, these three lists each hold exactly m_iHitCount entries,
    /// filled together one triple per hit. Explosion damage reads only m_lstHurtValue[0].
    /// </summary>
    private List<float> m_lstHitTime = new List<float>();//技能击中时间
    private List<float> m_lstEndTime = new List<float>();//技能结束时间
    private List<float> m_lstHurtValue = new List<float>();//伤害值
    /// <summary>
    /// Ray ids from the current burst. EffCollisionEnter finds a hit's slot by the ray's position
    /// in this list, so the order has to follow the slot order.
    /// </summary>
    private List<int> m_lstNowEffectId = new List<int>();//当前闪电特效id组

    private bool m_bIsShakeCamera;//是否震动
    private Vector3 m_vecSCPosition;//相机位置
    private float m_fSCTime;//震动时间
    private float m_fBreakTime;//开始结束时间
    private int m_iHitCount;//打击次数
    private int m_iBombEffId;//开始爆破特效
    private int m_iWarningEffId;//开始预警
    private int m_iBoonEffId;//开始爆炸
    private string m_strShootEffectPart;//证确射击点 
    private int m_iShootEffect;//射击特效
    /// <summary>
    /// One random target is appended per slot during the burst; m_lisDir receives the matching
    /// direction from the shoot bone.
    /// </summary>
    private List<Vector3> m_lisShootTarget = new List<Vector3>();//射击目标点
    private List<Vector3> m_lisDir = new List<Vector3>();
    private Vector3 m_vecJumpPos;//跳跃点
    private float m_fJumpTime;//跳跃点所用时间

    private string m_strReadyEffectPart;//扔石头的手
    private float m_fOffsetTime;//庆祝动作多久之后掉出来石头
    private int m_iReadyEffect;
    private float m_fStoneBreakTime;//石头多久之后爆炸
    private string m_strStoneShootEffectPart;//扔石头手骨骼
    private Vector3 m_vecOffsetPos;//石头偏移位置
    private int m_iStoneShootEffect;//石头致命效果
    private int m_iBoomEffect;//爆炸效果
    private float m_fStoneSpeed;//石头速度
    /// <summary>
    /// Holds the ready effect until the stone break time, then the id of the thrown stone ray.
    /// </summary>
    private int m_iNowEffectId;//当前特效Id
    private float m_fSCCreateTime;//相机震动开始计时
    /// <summary>
    /// Set in state 3 as the distance to m_vecJumpPos divided by m_fJumpTime. For example, 12 units
    /// over 0.6 s gives 20 units per second.
    /// </summary>
    private float m_fSpeed;//速度，过渡技能返回时用的到
    private bool m_bIsOffsetTime;//是否被偏移
    private bool m_bIsBreak;//石头特效是否碎掉
    private bool m_bIsBurst;//本次施放是否已发射

    /// <summary>
    /// Half a unit above the target's position, or Vector3.zero with no target. It is only aimed at
    /// when a target still exists at throw time.
    /// </summary>
    private Vector3 m_vecShootTarget;//射击目标点

    /// <summary>
    /// These eight arrays hold per-slot state for the ten burst projectiles. They stay null until
    /// the first Update step allocates them with length 10, and Destory checks for that.
    /// </summary>
    private bool[] m_lstEffectBoomed;//第几个技能效果是否爆炸
    private bool[] m_lstEffectBoomStart;//第几个技能器是否开始爆炸成功 判断条件是播放了预警特效
    /// <summary>
    /// Zero until EffCollisionEnter stores the marker spawned where that slot's ray landed.
    /// </summary>
    private int[] m_lstEffectBoomId;//第几个特效爆炸ID
    private int[] m_lstEffectBoomWarningId;//第几个技能预警Id
    /// <summary>
    /// Restamped at the burst, on landing, and when the warning starts; the delays in states 5 and
    /// 9 count from the latest stamp.
    /// </summary>
    private float[] m_lstEffectBoomTime;//八卦特效爆炸时间
    private int[] m_lstEffectBoomBoomId;//爆炸特效Id
    private float[] m_lstEffectBoomBoomTime;//爆炸时间
    /// <summary>
    /// Set when a slot is finished, meaning its explosion collider has been stopped or it had no
    /// marker to explode.
    /// </summary>
    private bool[] m_lstEffectBoomBoomed;

    /// <summary>
    /// Default instance; the three base settings are fixed here, and every other setting comes from
    /// Read or TextRead.
    /// </summary>
    public SkillUpdateYWJS()
    {
        m_sTargetType = 0;
        m_sRangeType = 3;
        m_sStopAnimateState = 4;
    }

    /// <summary>
    /// Copies configuration only; runtime flags and the slot arrays are left to Init and Update.
    /// The source's three hit lists must each hold at least m_iHitCount entries.
    /// </summary>
    public SkillUpdateYWJS(SkillUpdateYWJS sujs)
        : base(sujs)
    {
        m_iAnimation = sujs.m_iAnimation;
        m_fAnimationSpeed = sujs.m_fAnimationSpeed;
        m_iEffectId = sujs.m_iEffectId;
        m_fEffBreakTime = sujs.m_fEffBreakTime;
        m_strEffectPart = sujs.m_strEffectPart;

        m_bIsShakeCamera = sujs.m_bIsShakeCamera;
        m_vecSCPosition = sujs.m_vecSCPosition;
        m_fSCTime = sujs.m_fSCTime;
        m_fBreakTime = sujs.m_fBreakTime;
        m_iHitCount = sujs.m_iHitCount;
        // Clearing first keeps the copied lists exactly m_iHitCount long.
        m_lstEndTime.Clear();
        m_lstHitTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; ++i)
        {
            m_lstHitTime.Add(sujs.m_lstHitTime[i]);
            m_lstEndTime.Add(sujs.m_lstEndTime[i]);
            m_lstHurtValue.Add(sujs.m_lstHurtValue[i]);
        }
        m_iBombEffId = sujs.m_iBombEffId;
        m_iWarningEffId = sujs.m_iWarningEffId;
        m_iBoonEffId = sujs.m_iBoonEffId;
        m_strShootEffectPart = sujs.m_strShootEffectPart;
        m_iShootEffect = sujs.m_iShootEffect;
        m_vecJumpPos = sujs.m_vecJumpPos;
        m_fJumpTime = sujs.m_fJumpTime;

        m_strReadyEffectPart = sujs.m_strReadyEffectPart;
        m_fOffsetTime = sujs.m_fOffsetTime;
        m_iReadyEffect = sujs.m_iReadyEffect;
        m_fStoneBreakTime = sujs.m_fStoneBreakTime;
        m_strStoneShootEffectPart = sujs.m_strStoneShootEffectPart;
        m_vecOffsetPos = sujs.m_vecOffsetPos;
        m_iStoneShootEffect = sujs.m_iStoneShootEffect;
        m_iBoomEffect = sujs.m_iBoomEffect;
        m_fStoneSpeed = sujs.m_fStoneSpeed;
    }
    /// <summary>
    /// Collects every asset this skill can spawn: the base list, each configured effect id, and the
    /// fixed effect 172 used at cast start. Lookups that return null are skipped, so the array can
    /// be empty but is never null.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> pairs = new List<KeyValuePair<string, Type>>();
        if(base.GetRes() != null)
        pairs.AddRange(base.GetRes());
        KeyValuePair<string,Type>[] vs = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if(vs != null)
        pairs.AddRange(vs);
        KeyValuePair<string, Type>[] vs1 = UtilityRoleResource.GetEffectResPath(m_iShootEffect);
        if (vs1 != null)
            pairs.AddRange(vs1);
        KeyValuePair<string, Type>[] vs2 = UtilityRoleResource.GetEffectResPath(m_iWarningEffId);
        if (vs2 != null)
            pairs.AddRange(vs2);

        KeyValuePair<string, Type>[] vs3 = UtilityRoleResource.GetEffectResPath(m_iBombEffId);
        if (vs3 != null)
            pairs.AddRange(vs3);

        KeyValuePair<string, Type>[] vs4 = UtilityRoleResource.GetEffectResPath(m_iBoonEffId);
        if (vs4 != null)
            pairs.AddRange(vs4);

        KeyValuePair<string, Type>[] vs5 = UtilityRoleResource.GetEffectResPath(172);
        if (vs5 != null)
            pairs.AddRange(vs5);

        KeyValuePair<string, Type>[] vs6 = UtilityRoleResource.GetEffectResPath(m_iStoneShootEffect);
        if (vs6 != null)
            pairs.AddRange(vs6);

        KeyValuePair<string, Type>[] vs7 = UtilityRoleResource.GetEffectResPath(m_iReadyEffect);
        if (vs7 != null)
            pairs.AddRange(vs7);

        KeyValuePair<string, Type>[] vs8 = UtilityRoleResource.GetEffectResPath(m_iBoomEffect);
        if (vs8 != null)
            pairs.AddRange(vs8);

        return pairs.ToArray(); 

    }
    /// <summary>
    /// Built through the copy constructor, so the clone gets its own lists holding the same values.
    /// </summary>
    public override CSkillBase Clone()
    {
        SkillUpdateYWJS sujs = new SkillUpdateYWJS(this);
        return sujs;
    }
    /// <summary>
    /// Resets only per-cast flags and ids. The ten-slot arrays are rebuilt by the first Update step
    /// of each cast.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);

        m_iNowEffectId = 0;
        m_fSCCreateTime = 0;
        m_lstNowEffectId.Clear();
        m_fSpeed = 0;
        m_bIsOffsetTime = false;
        m_bIsBreak = false;
        m_bIsBurst = false;
    }
    /// <summary>
    /// The field order here must match Read exactly. It differs from the text layout in TextRead,
    /// where m_iHitCount comes after the camera-shake fields.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_fAnimationSpeed);
        cs.Write(m_iEffectId);
        cs.Write(m_fEffBreakTime);
        cs.Write(m_strEffectPart);

        // The count is written before the triples so that Read knows how many to expect.
        cs.Write(m_iHitCount);
        cs.Write(m_bIsShakeCamera);
        cs.Write(m_vecSCPosition);
        cs.Write(m_fSCTime);
        cs.Write(m_fBreakTime);
        for (int i = 0; i < m_iHitCount; i++)
        {
            cs.Write(m_lstHitTime[i]);
            cs.Write(m_lstEndTime[i]);
            cs.Write(m_lstHurtValue[i]);
        }
        cs.Write(m_iBombEffId);
        cs.Write(m_iWarningEffId);
        cs.Write(m_iBoonEffId);
        cs.Write(m_strShootEffectPart);
        cs.Write(m_iShootEffect);
        cs.Write(m_vecJumpPos);
        cs.Write(m_fJumpTime);

        // Each value is written as its scope followed by the string that AnalyticalIntValue
        // builds, which Read parses back with AnalyticalStringValue.
        for (int i = 0; i < SKILL_VALUE_COUNT; ++i)
        {
            cs.Write(m_lstValueScope[i]);
            string szValue = UtilityFunction.AnalyticalIntValue(m_lstValue[i]);
            cs.Write(szValue);
        }

        cs.Write(m_strReadyEffectPart);
        cs.Write(m_fOffsetTime);
        cs.Write(m_vecOffsetPos);
        cs.Write(m_iReadyEffect);
        cs.Write(m_fStoneBreakTime);
        cs.Write(m_strStoneShootEffectPart);
        cs.Write(m_iStoneShootEffect);
        cs.Write(m_iBoomEffect);
        cs.Write(m_fStoneSpeed);
    }
    /// <summary>
    /// Mirrors Write field by field; any change to one needs the same change in the other.
    /// </summary>
    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_fAnimationSpeed = cs.ReadFloat();
        m_iEffectId = cs.ReadInt32();
        m_fEffBreakTime = cs.ReadFloat();
        m_strEffectPart = cs.ReadStr();

        m_iHitCount = cs.ReadInt32();
        m_bIsShakeCamera = cs.ReadBool();
        m_vecSCPosition = cs.ReadVector3();
        m_fSCTime = cs.ReadFloat();
        m_fBreakTime = cs.ReadFloat();
        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(cs.ReadFloat());
            m_lstEndTime.Add(cs.ReadFloat());
            m_lstHurtValue.Add(cs.ReadFloat());
        }
        m_iBombEffId = cs.ReadInt32();
        m_iWarningEffId = cs.ReadInt32();
        m_iBoonEffId = cs.ReadInt32();
        m_strShootEffectPart = cs.ReadStr();
        m_iShootEffect = cs.ReadInt32();
        m_vecJumpPos = cs.ReadVector3();
        m_fJumpTime = cs.ReadFloat();
        // Both lists are rebuilt. A value string that parses to nothing adds a scope but no value,
        // so m_lstValue can end up shorter than m_lstValueScope.
        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; ++i)
        {
            m_lstValueScope.Add(cs.ReadFloat());
            string str = cs.ReadStr();
            List<List<int>> lstValue1 = UtilityFunction.AnalyticalStringValue(str);
            if (lstValue1.Count > 0)
            {
                m_lstValue.Add(lstValue1);
            }
        }

        m_strReadyEffectPart = cs.ReadStr();
        m_fOffsetTime = cs.ReadFloat();
        m_vecOffsetPos = cs.ReadVector3();
        m_iReadyEffect = cs.ReadInt32();
        m_fStoneBreakTime =cs.ReadFloat();
        m_strStoneShootEffectPart = cs.ReadStr();
        m_iStoneShootEffect = cs.ReadInt32();
        m_iBoomEffect = cs.ReadInt32();
        m_fStoneSpeed = cs.ReadFloat();
    }

    /// <summary>
    /// Reads the same fields from text cells, moving index past each cell it consumes; each vector
    /// takes three cells for x, y and z. Convert throws on a cell that does not parse.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_fAnimationSpeed = System.Convert.ToSingle(infoList[index++]);
        m_iEffectId = System.Convert.ToInt32(infoList[index++]);
        m_fEffBreakTime = System.Convert.ToSingle(infoList[index++]);
        m_strEffectPart = infoList[index++];
        m_bIsShakeCamera = System.Convert.ToBoolean(infoList[index++]);
        float fSCX = System.Convert.ToSingle(infoList[index++]);
        float fSCY = System.Convert.ToSingle(infoList[index++]);
        float fSCZ = System.Convert.ToSingle(infoList[index++]);
        m_vecSCPosition = new Vector3(fSCX, fSCY, fSCZ);
        m_fSCTime = System.Convert.ToSingle(infoList[index++]);
        m_fBreakTime = System.Convert.ToSingle(infoList[index++]);
        // Three cells follow per hit, in the order hit time, end time, hurt value; a count of 2
        // consumes six cells.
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
        m_iBombEffId = System.Convert.ToInt32(infoList[index++]);
        m_iWarningEffId = System.Convert.ToInt32(infoList[index++]);
        m_iBoonEffId = System.Convert.ToInt32(infoList[index++]);
        m_strShootEffectPart = infoList[index++];
        m_iShootEffect = System.Convert.ToInt32(infoList[index++]);
        fSCX = System.Convert.ToSingle(infoList[index++]);
        fSCY = System.Convert.ToSingle(infoList[index++]);
        fSCZ = System.Convert.ToSingle(infoList[index++]);
        m_vecJumpPos = new Vector3(fSCX, fSCY, fSCZ);
        m_fJumpTime = System.Convert.ToSingle(infoList[index++]);
        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; ++i)
        {
            m_lstValueScope.Add(System.Convert.ToSingle(infoList[index++]));
            string szValue = infoList[index++];
            List<List<int>> lstValue1 = UtilityFunction.AnalyticalStringValue(szValue);
            if (lstValue1.Count > 0)
            {
                m_lstValue.Add(lstValue1);
            }
        }

        m_strReadyEffectPart = infoList[index++];
        m_fOffsetTime = System.Convert.ToSingle(infoList[index++]);
        fSCX = System.Convert.ToSingle(infoList[index++]);
        fSCY = System.Convert.ToSingle(infoList[index++]);
        fSCZ = System.Convert.ToSingle(infoList[index++]);
        m_vecOffsetPos = new Vector3(fSCX, fSCY, fSCZ);
        m_iReadyEffect = System.Convert.ToInt32(infoList[index++]);
        m_fStoneBreakTime = System.Convert.ToSingle(infoList[index++]);
        m_strStoneShootEffectPart = infoList[index++];
        m_iStoneShootEffect = System.Convert.ToInt32(infoList[index++]);
        m_iBoomEffect = System.Convert.ToInt32(infoList[index++]);
        m_fStoneSpeed = System.Convert.ToSingle(infoList[index++]);
    }

    /// <summary>
    /// Stops the caster's collider module and the colliders of every marker and explosion that can
    /// still be found, then lets the base clean up. The null check covers a skill destroyed before
    /// Update allocated the slot arrays.
    /// </summary>
    public override void Destory()
    {
        ModColliderProperty _modCollider = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (_modCollider != null)
        {
            _modCollider.Stop();
        }
        for (int i = 0; m_lstEffectBoomId != null && i < m_lstEffectBoomId.Length; ++i)
        {
            EffectBase eb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_lstEffectBoomId[i]);
            if (eb != null)
            {
                eb.ColliderProperty.Stop();
            }
            eb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_lstEffectBoomBoomId[i]);
            if (eb != null)
            {
                eb.ColliderProperty.Stop();
            }
        }
        base.Destory();
    }
    /// <summary>
    /// Advances at most one state per frame and returns false to end the skill, either when the
    /// base update fails or on reaching SKILL_STATUS_END.
    /// </summary>
    public override bool Update()
    {
        if (!base.Update())
            return false;

        ModAnimation _modAnim = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                // Ten slots, one per projectile in the burst; every later slot loop uses this
                // length.
                m_lstEffectBoomed = new bool[10];
                m_lstEffectBoomStart = new bool[10];
                m_lstEffectBoomBoomed = new bool[10];
                m_lstEffectBoomId = new int[10];
                m_lstEffectBoomTime = new float[10];
                m_lstEffectBoomWarningId = new int[10];
                m_lstEffectBoomBoomId = new int[10];
                m_lstEffectBoomBoomTime = new float[10];
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                _modAnim.PlayAnimation((ACTION_INDEX)m_iAnimation, m_fAnimationSpeed);
                // Effect 172 is fixed at the caster's position and facing; GetRes preloads it.
                SingletonMono<EffectManager>.GetInstance().AddEffectFixure(172, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                m_fCreateTime = GameTime.time;
                // Both timers start now, and state 3 measures m_fBreakTime from m_fSCCreateTime.
                m_fSCCreateTime = GameTime.time;
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                // The burst gate is reset in Init, so the burst fires only once per cast, because
                // this state stays active until the animation ends.
                if (GameTime.time - m_fSCCreateTime > m_fBreakTime && !m_bIsBurst)
                {
                    // Because the gate is set before anything else and the id list is cleared, the
                    // list holds only this burst's ray ids.
                    m_bIsBurst = true;
                    m_lstNowEffectId.Clear();
                    if (m_bIsShakeCamera)
                        Player.Instance.m_cModCamera.ShakeCameraPosition(m_vecSCPosition, m_fSCTime);
                    for (int i = 0; i < m_lstEffectBoomed.Length;i++)
                    {
                        // Every slot is stamped at burst time. A slot whose ray never lands is
                        // therefore still closed 1 s later in state 9.
                        m_lstEffectBoomTime[i] = GameTime.time;
                        // Each target is a random point within 20 units of the caster.
                        m_lisShootTarget.Add(RoleBaseFun.GetRandomPosInRadius(m_cSourceRole.GetPos(),  20f));
                        CEffectData info = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iShootEffect);
                        // Only a type 4 effect is fired, as a ray from the shoot bone toward its
                        // target with a local forward velocity of 3. Other types add no ray for
                        // that slot.
                        if (info != null && info.Type == 4)
                        {
                            Vector3 posShoot = GetMeshPosByBone(m_cSourceRole, m_strShootEffectPart);
                            m_lisDir.Add(m_lisShootTarget[i] - posShoot);
                            m_lstNowEffectId.Add(SingletonMono<EffectManager>.GetInstance().AddEffectRay(m_iShootEffect, posShoot, Quaternion.LookRotation(m_lisDir[i]), Vector3.forward * 3f));
                        }
                        // Walks every id listed so far, wires each ray to EffCollisionEnter, and
                        // makes it ignore the caster's collider.
                        foreach(int id in m_lstNowEffectId)
                        {
                            Singleton<ActorManager>.GetInstance().GetObject(id).GetComponent<EffectRadial>().SetCallBackFun(new Callback<int, GameObject, ContactPoint[]>(EffCollisionEnter));

                            Collider effCollider = Singleton<ActorManager>.GetInstance().GetObject(id).GetComponent<Collider>();
                            Physics.IgnoreCollision(effCollider, m_cSourceRole.GetTrans().GetComponent<Collider>());
                            List<Role> allyRoles = SceneManager.RoleMan.GetAllyRole(m_cSourceRole);
                            // Allies are excluded only when the caster's own collider is present,
                            // enabled and active, and only allies with an enabled collider on an
                            // active object.
                            if (m_cSourceRole.GetTrans().GetComponent<Collider>() != null && m_cSourceRole.GetTrans().GetComponent<Collider>().enabled && m_cSourceRole.GetTrans().gameObject.activeSelf)
                            {
                                foreach (Role item in allyRoles)
                                {
                                    Collider sourceCollider = item.GetTrans().GetComponent<Collider>();
                                    if(sourceCollider != null && sourceCollider.enabled && item.GetTrans().gameObject.activeSelf)
                                    {
                                        Physics.IgnoreCollision(effCollider, sourceCollider);
                                    }
                                }
                            }
                        }
                    }
            }
                // Leaving this state depends on the cast animation stopping, not on the burst.
                if (!_modAnim.IsPlaying((ACTION_INDEX)m_iAnimation))
                {
                    _modAnim.PlayAnimation(ACTION_INDEX.AN_BORN_RETURN);
                    
                    // The return speed is chosen so the walk back covers the distance in
                    // m_fJumpTime.
                    m_fSpeed = (m_cSourceRole.GetPos() - m_vecJumpPos).magnitude / m_fJumpTime;
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_JUMP:
                // Each frame while the caster is farther than 2 units, it is pressed down by one
                // unit, moved along its current facing at m_fSpeed, and then turned toward the
                // jump point on the horizontal plane for the next step.
                CharacterController _ctrl = m_cSourceRole.GetTrans().GetComponent<CharacterController>();
                float dis = Vector3.Distance(m_cSourceRole.GetPos(), m_vecJumpPos);
                if (dis > 2f)
                {
                    _ctrl.Move(Vector3.up * -1f);
                    _ctrl.Move(m_cSourceRole.GetTrans().forward * m_fSpeed * GameTime.deltaTime);
                    m_cSourceRole.GetTrans().LookAt(new Vector3(m_vecJumpPos.x, m_cSourceRole.GetPos().y, m_vecJumpPos.z));
                }
                else if (dis <= 2f)
                {
                    // Within 2 units the walk ends and the caster turns to face the target, if
                    // there is one.
                    m_sUpdateStatus++;
                    if (m_cTargetRole != null)
                    {
                        m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                    }
                }
                break;
            case SKILL_STATUS_SHOOT_JUMP_MIDDLE:
                if (m_cTargetRole != null)
                {
                    m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                }
                // A slot whose marker exists gets its warning 0.1 s after its latest stamp, unless
                // EffectCallBack has already started it.
                for(int i = 0; i < m_lstEffectBoomed.Length; ++i)
                {
                    if (GameTime.time - m_lstEffectBoomTime[i] >= 0.1f && !m_lstEffectBoomStart[i])
                    {
                        EffectBase eb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_lstEffectBoomId[i]);
                        if (eb != null)
                        {
                            m_lstEffectBoomStart[i] = true;
                            m_lstEffectBoomTime[i] = GameTime.time;
                            m_lstEffectBoomWarningId[i] = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iWarningEffId, eb.transform.position, eb.transform.rotation);
                        }
                    }
                }
                // When the return animation ends, the cast animation is replayed at default speed.
                if (!_modAnim.IsPlaying(ACTION_INDEX.AN_BORN_RETURN))
                {
                    _modAnim.PlayAnimation((ACTION_INDEX)m_iAnimation);
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_STONE_BEGIN:
                Role cro = m_cTargetRole;
                if (cro != null)
                {
                    // The caster turns to the target on the horizontal plane, keeping its own
                    // height.
                    Vector3 temp = cro.GetPos();
                    temp.y = m_cSourceRole.GetPos().y;
                    m_cSourceRole.GetTrans().LookAt(temp);
                    m_vecShootTarget = cro.GetPos() + Vector3.up * 0.5f;
                }
                else
                {
                    m_vecShootTarget = Vector3.zero;
                }
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_STONE_SHOOT_BEGIN:
                if (m_cSourceRole != null)
                {
                    _modAnim.PlayAnimation(ACTION_INDEX.AN_SKILL_TREAD);
                }
                // The throw timer starts here; state 8 measures both m_fOffsetTime and
                // m_fStoneBreakTime from it.
                m_fCreateTime = GameTime.time;
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_STONE_SHOOT_MIDDLE:
                float tiemRun = GameTime.time - m_fCreateTime;
                // The ready effect appears once, m_fOffsetTime after the throw animation starts.
                if (tiemRun >= m_fOffsetTime && !m_bIsOffsetTime)
                {
                    m_bIsOffsetTime = true;
                    CEffectData info = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iReadyEffect);
                    // Type 2 binds the effect to the hand bone and shifts it by m_vecOffsetPos
                    // along its own local axes. Any other type is placed at the caster's position.
                    if (info.Type == 2)
                    {

                        GameObject node = GetMeshObjByBone(m_cSourceRole, m_strReadyEffectPart).gameObject;
                        m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectBind(m_iReadyEffect, node);
                        Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).transform.Translate(m_vecOffsetPos);
                    }
                    else
                    {
                        m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iReadyEffect, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                    }
                }
                // After m_fStoneBreakTime, and only once, the ready effect is deleted and the
                // stone ray takes its place in m_iNowEffectId.
                if (GameTime.time - m_fCreateTime > m_fStoneBreakTime && !m_bIsBreak)
                {
                    m_bIsBreak = true;
                    SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);

                    CEffectData info = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iStoneShootEffect);
                    if (info != null && info.Type == 4)
                    {
                        Vector3 posShoot = GetMeshPosByBone(m_cSourceRole, m_strStoneShootEffectPart);
                        Role cro_ = m_cTargetRole;
                        // With a target, the stone flies from the bone toward m_vecShootTarget;
                        // without one, it follows the caster's facing. Either way it moves at
                        // m_fStoneSpeed along its local forward.
                        if (cro_ != null)
                        {
                            Vector3 dir = m_vecShootTarget - posShoot;
                            m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectRay(m_iStoneShootEffect, posShoot, Quaternion.LookRotation(dir), Vector3.forward * m_fStoneSpeed);
                        }
                        else
                        {
                            m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectRay(m_iStoneShootEffect, posShoot, m_cSourceRole.GetTrans().rotation, Vector3.forward * m_fStoneSpeed);
                        }
                        // Hits go to EffStoneCollisionEnter. Unlike the burst rays, the stone
                        // skips the caster's own collider only when that collider is present,
                        // enabled and active.
                        Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponent<EffectRadial>().SetCallBackFun(new Callback<int, GameObject, ContactPoint[]>(EffStoneCollisionEnter));

                        Collider effCollider = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponent<Collider>();
                        List<Role> allyRoles1 = SceneManager.RoleMan.GetAllyRole(m_cSourceRole);
                        if (m_cSourceRole.GetTrans().GetComponent<Collider>() != null && m_cSourceRole.GetTrans().GetComponent<Collider>().enabled && m_cSourceRole.GetTrans().gameObject.activeSelf)
                        {
                            Physics.IgnoreCollision(effCollider, m_cSourceRole.GetTrans().GetComponent<Collider>());
                            foreach (Role item in allyRoles1)
                            {
                                Collider sourceCollider = item.GetTrans().GetComponent<Collider>();
                                if (sourceCollider != null && sourceCollider.enabled && item.GetTrans().gameObject.activeSelf)
                                {
                                    Physics.IgnoreCollision(effCollider, sourceCollider);
                                }
                            }
                        }
                    }
                    else
                    {
                        // A stone effect that is missing or not a ray is only logged. m_bIsBreak
                        // is still set, so the state can still be left.
                        Debug.LogError("The Effect type is Error or there is no Effect.");
                    }
                }

                
                // Leaves only after the stone has been thrown and m_iAnimation is not playing.
                if (!_modAnim.IsPlaying((ACTION_INDEX)m_iAnimation) && m_bIsBreak)
                {
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE_ONE:
                bool isBoomed = true;
                // The all-done check reads flags set in earlier frames. The loop below still runs
                // in the frame where the state changes.
                for (int i = 0; i < m_lstEffectBoomBoomed.Length; ++i)
                {
                    // A slot whose projectile never landed has no bomb marker, so its flag is set
                    // when the slot is marked as exploded.
                    if (!m_lstEffectBoomBoomed[i])
                    {
                        isBoomed = false;
                    }
                }
                if (isBoomed)
                {
                    m_sUpdateStatus = SKILL_STATUS_SHOOT_MIDDLE_TWO;
                }
                for(int i = 0; i < m_lstEffectBoomed.Length; ++i)
                {
                    if (!m_lstEffectBoomed[i])
                    {
                        // Anything 3 s old is also 1 s old, so a slot goes off 1 s after its
                        // latest stamp. For example, a warning started at 5.0 s explodes at 6.0 s,
                        // and its collider stops from 6.3 s.
                        if (GameTime.time - m_lstEffectBoomTime[i] >= 1f || (m_lstEffectBoomStart[i] && GameTime.time - m_lstEffectBoomTime[i] >=3f))
                        {
                            
                            m_lstEffectBoomed[i] = true;
                            EffectBase eb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_lstEffectBoomId[i]);
                            if (eb != null)
                            {
                                Vector3 posEBBoom = eb.transform.position;
                                Quaternion rotEBBoom = eb.transform.rotation;
                                // The explosion takes the marker's pose. Its collider starts with
                                // the negative of the first hurt value as damage, credited to the
                                // caster with this skill's damage type and hit id.
                                m_lstEffectBoomBoomId[i] = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iBoonEffId, posEBBoom, rotEBBoom);
                                eb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_lstEffectBoomBoomId[i]);
                                FightInfo fightInfo = new FightInfo();
                                fightInfo._damage = -1 * m_lstHurtValue[0];
                                fightInfo._role = m_cSourceRole;
                                fightInfo._fightType = (FightInfo.FightType)m_sDamageType;
                                fightInfo.hurtBev = SkillHitID;
                                eb.ColliderProperty.Start(fightInfo, 380);
                             
                                // The marker and its warning are deleted once the explosion
                                // replaces them.
                                SingletonMono<EffectManager>.GetInstance().Delete(m_lstEffectBoomId[i]);
                                SingletonMono<EffectManager>.GetInstance().Delete(m_lstEffectBoomWarningId[i]);
                                m_lstEffectBoomBoomTime[i] = GameTime.time;
                            }
                            else
                            {
                                m_lstEffectBoomBoomed[i] = true;
                            }
                        }
                    }
                    else
                    {
                        // The explosion collider runs for at least 0.3 s before being stopped, and
                        // only then is the slot counted as done.
                        if(m_lstEffectBoomed[i] && GameTime.time - m_lstEffectBoomBoomTime[i] >= 0.3f)
                        {
                            EffectBase eb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_lstEffectBoomBoomId[i]);
                            if(eb != null)
                            {
                                m_lstEffectBoomBoomed[i] = true;
                                eb.ColliderProperty.Stop();
                               
                            }
                        }
                    }
                }
                break;
            // States 16 and 17 each pass through in one frame before state 18 ends the skill.
            case SKILL_STATUS_SHOOT_MIDDLE_TWO:
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_END:
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_END:
                return false;
        }
        return true;
    }

    /// <summary>
    /// Called when a burst ray hits something. Its slot is its position in m_lstNowEffectId,
    /// falling back to slot 0 when the id is not listed. A bomb marker is placed at the contact's x
    /// and z but at the caster's height, and its collider is started without fight info so that it
    /// reports through EffectCallBack.
    /// </summary>
    private void EffCollisionEnter(int id, GameObject go, ContactPoint[] contactPoints)
    {
        int index = 0;
        for (int i = 0; i < m_lstNowEffectId.Count; ++i)
        {
            if (id == m_lstNowEffectId[i])
            {
                index = i;
                break;
            }
        }
        int iWarningEffId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iBombEffId, new Vector3(contactPoints[0].point.x,m_cSourceRole.GetPos().y,contactPoints[0].point.z), Quaternion.identity);
        m_lstEffectBoomId[index] = iWarningEffId;
        m_lstEffectBoomTime[index] = GameTime.time;
        EffectBase eb = SingletonMono<EffectManager>.GetInstance().GetEffectById(iWarningEffId);

        eb.ColliderProperty.SetCallBack(new EffectColliderProperty.ColliderCallBack(EffectCallBack));

        eb.ColliderProperty.Start(null, 0);
        
        // The ray is deleted only after its marker is in place.
        SingletonMono<EffectManager>.GetInstance().Delete(id);
    }
    /// <summary>
    /// Collider callback of a bomb marker, where arg is the marker id. The first trigger of a slot
    /// starts its warning at the marker's pose and restamps its time. Later triggers and ids not
    /// stored in any slot change nothing.
    /// </summary>
    private void EffectCallBack(object arg, object arg1)
    {
        int id = (int)arg;
        EffectBase eb = SingletonMono<EffectManager>.GetInstance().GetEffectById(id);
        int index = 0;
        for (int i = 0; i < m_lstEffectBoomId.Length; i++) 
        {
            if (id == m_lstEffectBoomId[i])
            {
                if (!m_lstEffectBoomStart[i])
                {
                    m_lstEffectBoomStart[i] = true;
                    m_lstEffectBoomTime[i] = GameTime.time;
                    index = i;
                    m_lstEffectBoomWarningId[index] = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iWarningEffId, eb.transform.position, eb.transform.rotation);
                }
                break;
            }
        }
    }
    /// <summary>
    /// Called when the stone hits. It removes the stone, plays m_iBoomEffect at the first contact
    /// point, and passes index 0, the caster, the role resolved from the hit object and that point
    /// to CalculationValue.
    /// </summary>
    private void EffStoneCollisionEnter(int id, GameObject go, ContactPoint[] contactPoints)
    {
        SingletonMono<EffectManager>.GetInstance().Delete(id);
        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iBoomEffect, contactPoints[0].point, Quaternion.identity);
        Role role = RoleBaseFun.GetRoleScriptFromGo(go);
        CalculationValue(0, m_cSourceRole, role, contactPoints[0].point);
    }
}
