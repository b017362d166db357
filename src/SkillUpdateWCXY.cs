/*
 * Three skill types built on CSkillBase are defined here. Each runs as a state machine: the caller
 * invokes Update repeatedly, each call handles the current m_sUpdateStatus, and the method returns
 * false once the status reaches SKILL_STATUS_END or base.Update refuses. SkillUpdateWCXY switches
 * a camera feature, plays an opening animation, then either holds a bound effect that applies
 * periodic damage or falls back to a looping pose when buff 270 disappears, and finally restores
 * the camera. SkillUpdateWCZP spawns a fixed effect, shakes the screen and routes the effect's
 * collider hits into a HarmOnce prepared in Init. SkillUpdateWeak loops one animation for a set
 * time. Each type's Write, Read and TextRead move fields in one shared order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityUtility;

//--------------------------- 寒冰暴 ---------------------------
public class SkillUpdateWCXY : CSkillBase
{
	/// <summary>
	/// Number of scope/value pairs that Write, Read and TextRead move before the fixed fields.
	/// </summary>
	private const short SKILL_VALUE_COUNT = 1;
	/// <summary>
	/// Status codes run in sequence. Update moves m_sUpdateStatus forward through them, sometimes
	/// by two at once.
	/// </summary>
	private const short SKILL_STATUS_NONE = 0;
	private const short SKILL_STATUS_BEGIN = 1;
	private const short SKILL_STATUS_SHOOT_BEGIN = 2;
	private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
	private const short SKILL_STATUS_SHOOT_MIDDLE_END = 4;
	private const short SKILL_STATUS_SHOOT_END_BEGIN = 5;
	private const short SKILL_STATUS_SHOOT_END = 6;
	private const short SKILL_STATUS_END = 7;
	/// <summary>
	/// Action index played in SHOOT_BEGIN. SHOOT_MIDDLE polls it to tell when the opening animation
	/// has finished.
	/// </summary>
	private int m_iAnimation;
    /// <summary>
    /// Minimum seconds between two damage applications in SHOOT_MIDDLE_END.
    /// </summary>
    private float m_fIntervalHitTime;
    /// <summary>
    /// Seconds the bound effect lasts, counted from entry into SHOOT_MIDDLE_END.
    /// </summary>
    private float m_fCTime;
    private float m_fdelHp;
    /// <summary>
    /// Effect id attached to the caster once the opening animation ends.
    /// </summary>
    private int m_iEffectId;
    private float m_fDis;
    /// <summary>
    /// Camera area looked up through BroadcastManager in SKILL_STATUS_BEGIN.
    /// </summary>
    private int m_iAreaId;
    /// <summary>
    /// Camera feature applied when the skill starts.
    /// </summary>
    private int m_iFaetureId;
    /// <summary>
    /// Camera feature applied on the way out, either in SHOOT_END or from Destory.
    /// </summary>
    private int m_iInitalId;
    /// <summary>
    /// Handle of the effect currently shown: first the fixed effect 639, then the bound effect.
    /// Delete is called with it.
    /// </summary>
    private int m_iNowEffectId;
    /// <summary>
    /// Camera area cached in SKILL_STATUS_BEGIN. It stays null if the lookup fails, and later
    /// restores are then skipped.
    /// </summary>
    private FightCameraArea fca;
    private Vector3 pos;
    private Vector3 dir;
    private float speed;
    /// <summary>
    /// Time of the last damage application. Initialised on entry into SHOOT_MIDDLE_END so that the
    /// first hit waits one full interval.
    /// </summary>
    private float m_fHitStartTime;

    /// <summary>
    /// Target type 0 and range type 3 are base-class settings. m_sStopAnimateState starts at
    /// SHOOT_MIDDLE_END, and Update moves it later.
    /// </summary>
    public SkillUpdateWCXY()
    {
        m_sTargetType = 0;
        m_sRangeType = 3;
        m_sStopAnimateState = SKILL_STATUS_SHOOT_MIDDLE_END;
    }
	
	/// <summary>
	/// Copies only configured values. Per-cast state (effect handle, hit timer, camera area) is
	/// left at defaults and is set by Init or Update.
	/// </summary>
	public SkillUpdateWCXY( SkillUpdateWCXY suec ) : base(suec)
	{
        m_iAnimation = suec.m_iAnimation;
        m_fIntervalHitTime = suec.m_fIntervalHitTime;
        m_fCTime = suec.m_fCTime;
        m_fdelHp = suec.m_fdelHp;
        m_iEffectId = suec.m_iEffectId;
        m_fDis = suec.m_fDis;
        m_iAreaId = suec.m_iAreaId;
        m_iFaetureId = suec.m_iFaetureId;
        m_iInitalId = suec.m_iInitalId;
	}
    //================================================
    /*
	 *  功能：获取资源列表
     * 
     *  参数：
     *  @void
     * 
	 *  返回值：
	 *  @param [ KeyValuePair<string, System.Type>[] ] ：资源列表
    */
    //================================================
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        // Collects the base resources first, then the paths for effects 639 and 640, and skips any
        // lookup that returns null.
        List<KeyValuePair<string, System.Type>> kvs = new List<KeyValuePair<string, System.Type>>();

        if ( (base.GetRes() != null) )
            kvs.AddRange(base.GetRes());


        KeyValuePair<string, System.Type>[] res = UtilityRoleResource.GetEffectResPath(639);
        if ( (res != null) )
            kvs.AddRange(res);

        KeyValuePair<string, System.Type>[] res1 = UtilityRoleResource.GetEffectResPath(640);
        if ((res1 != null))
            kvs.AddRange(res1);
        return kvs.ToArray();
    }
	//================================================
    /*
	 *  功能：拷贝
     * 
     *  参数：
     *  @void
     * 
     *  返回值：
     *  @param [ CSkillBase ] : 拷贝出来的对象
    */
    //================================================
    public override CSkillBase Clone()
    {
        SkillUpdateWCXY esw = new SkillUpdateWCXY(this);
        return esw;
    }
	//================================================
    /*
	 *  功能：初始化
     * 
     *  参数：
     *  @param sourceRole      : 源头发射
     *  @param targetRole      : 목표
     *  @param targetPos      : 目的地
     * 
     *  返回值：
     *  @void
    */
    //================================================
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        // Clears per-cast state so a reused instance does not delete a stale effect handle or
        // measure hits from an old time.
        base.Init(sourceRole, targetRole, targetPos);
        m_iNowEffectId = 0;
        m_fHitStartTime = 0;
    }

	//================================================
    /*
	 *  功能：序列化(CLIENT → DATABASE)
     * 
     *  参数： 
     *  @param [ CSerializer ] : 序列化类
     * 
     *  返回值：
     *  @void
    */
    //================================================
	public override void Write(CSerializer cs)
	{
		base.Write(cs);
		
		// Writes each scope entry and then its value list as a string. A slot with no value list
		// is written as an empty list, so Read always finds both entries.
		for(int i=0; i<SKILL_VALUE_COUNT; i++)
		{
			cs.Write(m_lstValueScope[i]);
			// Read drops empty lists when it loads, so m_lstValue can be shorter than
			// SKILL_VALUE_COUNT. The index check here covers that case.
			string str = UnityUtility.UtilityFunction.AnalyticalIntValue(i < m_lstValue.Count ? m_lstValue[i] : new List<List<int>>());
			cs.Write(str);
		}
			
		cs.Write(m_iAnimation);
        cs.Write(m_fIntervalHitTime);
        cs.Write(m_fCTime);
        cs.Write(m_fdelHp);
        cs.Write(m_iEffectId);
        cs.Write(m_fDis);
        cs.Write(m_iAreaId);
        cs.Write(m_iFaetureId);
        cs.Write(m_iInitalId);
		
	}
    //================================================
    /*
	 *  功能：反序列化(DATABASE → CLIENT)
     * 
     *  参数： 
     *  @param [ CSerializer ] : 反序列化类
     * 
     *  返回值：
     *  @void
    */
    //================================================
	public override void Read(CSerializer cs)
	{
        base.Read(cs);
		
		// Both lists are cleared before loading so that repeated Reads do not append duplicates.
		m_lstValue.Clear();
		m_lstValueScope.Clear();
		
		for(int i=0; i<SKILL_VALUE_COUNT; i++)
		{
			float scoop = cs.ReadFloat();
			m_lstValueScope.Add(scoop);
			
			string str = cs.ReadStr();
			List<List<int>> list = UnityUtility.UtilityFunction.AnalyticalStringValue(str);
			// Only non-empty parsed lists are kept, so m_lstValue[0] exists only when the stored
			// string produced values.
			if(list.Count > 0)
				m_lstValue.Add(list);
		}
		
		// The nine fixed fields follow in exactly the order Write emits them. Changing either side
		// shifts every later value.
		m_iAnimation = cs.ReadInt32();
        m_fIntervalHitTime = cs.ReadFloat();
        m_fCTime = cs.ReadFloat();
        m_fdelHp = cs.ReadFloat();
        m_iEffectId = cs.ReadInt32();
        m_fDis = cs.ReadFloat();
        m_iAreaId = cs.ReadInt32();
        m_iFaetureId = cs.ReadInt32();
        m_iInitalId = cs.ReadInt32();
	}
    //================================================
    /*
    *  功能：内存文本反序列化(XML → CLIENT)
    * 
    *  参数：  
    *  @param [ List<string> ] : 数据源（string列表）
    *  @param [ ref int ] : 数据源（游标）
    * 
    *  返回值：
    *  @void
    */
    //================================================
	public override void TextRead(List<string> infoList, ref int index)
	{
        // Consumes, after the base entries, one scope string and one value string per slot, then
        // nine field strings. The shared cursor index ends past all of them.
        base.TextRead(infoList, ref index);

        m_lstValue.Clear();
        m_lstValueScope.Clear();

        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            m_lstValueScope.Add(Convert.ToSingle(infoList[index++]));

            string str = infoList[index++];
            List<List<int>> list = UnityUtility.UtilityFunction.AnalyticalStringValue(str);
            if (list.Count > 0)
                m_lstValue.Add(list);
        }

        // Convert.ToInt32 and ToSingle throw on malformed text, leaving index partly advanced.
        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_fIntervalHitTime = Convert.ToSingle(infoList[index++]);
        m_fCTime = Convert.ToSingle(infoList[index++]);
        m_fdelHp = Convert.ToSingle(infoList[index++]);
        m_iEffectId = Convert.ToInt32(infoList[index++]);
        m_fDis = Convert.ToSingle(infoList[index++]);
        m_iAreaId = Convert.ToInt32(infoList[index++]);
        m_iFaetureId = Convert.ToInt32(infoList[index++]);
        m_iInitalId = Convert.ToInt32(infoList[index++]);
    }
	
	
	//================================================
    /*
	 *  功能：銷毀資源
     * 
     *  参数：
     *  @void
     * 
	 *  返回值：
	 *  @void
    */
    //================================================
	public override void Destory()
	{
		// Tears down whatever the current state still owns. The collider module is stopped
		// regardless of status.
		ModColliderProperty mcp = (m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER)) as ModColliderProperty;
		if(null != mcp) mcp.Stop();
		// Only in SHOOT_MIDDLE (effect 639) and SHOOT_MIDDLE_END (bound effect) does
		// m_iNowEffectId hold a live effect. The other states have either not created it or
		// already deleted it.
		if (m_sUpdateStatus == SKILL_STATUS_SHOOT_MIDDLE || m_sUpdateStatus == SKILL_STATUS_SHOOT_MIDDLE_END)
			EffectManager.GetInstance().Delete(m_iNowEffectId);
		// Statuses 2 to 5 come after SKILL_STATUS_BEGIN applied m_iFaetureId and before SHOOT_END
		// restored m_iInitalId, so only they need the camera reset.
		if (fca != null && m_sUpdateStatus >= SKILL_STATUS_SHOOT_BEGIN && m_sUpdateStatus < SKILL_STATUS_SHOOT_END)
			fca.ApplyFeature(m_iInitalId, null);
		
		base.Destory();		
	}

	//================================================
    /*
	 *  功能：技能后台Update
     * 
     *  参数：
     *  @void
     * 
	 *  返回值：
	 *  @param [ bool ] : 是否正在执行
    */
    //================================================
	public override bool Update()
	{
		// If the base refuses to run, this returns false before touching any state.
		if(!base.Update())
			return false ;
		ModAnimation ma = m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
	
		switch (m_sUpdateStatus) 
		{
            case SKILL_STATUS_BEGIN:            
                // A missing area only logs a warning. The skill still advances, and every later
                // camera step checks fca for null.
                fca = BroadcastManager.Instance.GetArea(m_iAreaId);
                if (fca != null)
                {
                    fca.ApplyFeature(m_iFaetureId, null);
                }
                else
                {
                    Debug.LogWarning("*****can't find  Camera  AreaId");
                }
                m_sUpdateStatus = SKILL_STATUS_SHOOT_BEGIN;
			    break;
            case SKILL_STATUS_SHOOT_BEGIN:
                // Turns the caster toward the target on the horizontal plane only, by keeping the
                // caster's own y.
                m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
				ma.PlayAnimation((ACTION_INDEX)m_iAnimation);
                // Effect 639 is placed at the caster's position with no rotation, and its handle
                // is kept for deletion in SHOOT_MIDDLE.
                m_iNowEffectId = EffectManager.GetInstance().AddEffectFixure(639, m_cSourceRole.GetPos(), Quaternion.identity);

                ModBuffProperty mbpzhz = m_cSourceRole.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty;
                // Buff 270 is added here and checked every SHOOT_MIDDLE frame. Its removal diverts
                // the skill to the fallback path.
                mbpzhz.AddBuff(270);
                m_sUpdateStatus = SKILL_STATUS_SHOOT_MIDDLE;
            break;
            // The animation check below is skipped in a frame where buff 270 is found gone, so
            // only the +2 applies and no bound effect is created.
            case SKILL_STATUS_SHOOT_MIDDLE:
                ModBuffProperty mbpzh = m_cSourceRole.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty;
                // Once buff 270 is gone, the opening effect is removed, action 810 loops, and the
                // clock restarts for the 10-second wait in SHOOT_END_BEGIN.
                if (!mbpzh.ContainBuff(270))
                { 
                    EffectManager.GetInstance().Delete(m_iNowEffectId);
                    ma.PlayAnimation((ACTION_INDEX)810, WrapMode.Loop);
                    m_fCreateTime = GameTime.time;
                    // 3 + 2 = 5, so the skill skips SHOOT_MIDDLE_END and no damage is ever dealt
                    // on this path.
                    m_sUpdateStatus += 2; ;
                }

                else if (!ma.IsPlaying((ACTION_INDEX)m_iAnimation))
                {
                    // Attaches m_iEffectId to the caster's GameObject so it follows the caster.
                    // The handle of effect 639 is overwritten without a Delete.
                    m_iNowEffectId = EffectManager.GetInstance().AddEffectBind(m_iEffectId, m_cSourceRole.GetTrans().gameObject);
               
                    m_fCreateTime = GameTime.time;
                    m_fHitStartTime = GameTime.time;
                    m_sUpdateStatus++;

                    // From here on m_sStopAnimateState refers to SHOOT_MIDDLE rather than its
                    // constructor value.
                    m_sStopAnimateState = SKILL_STATUS_SHOOT_MIDDLE;
                }
			break;
            case SKILL_STATUS_SHOOT_MIDDLE_END:
                // Example: with an interval of 0.5 and m_fCTime of 3, hits land about every 0.5 s
                // after entry, roughly six in total. An interval of 0 hits every frame.
                if ((GameTime.time - m_fHitStartTime >= m_fIntervalHitTime))
                {
                    m_fHitStartTime = GameTime.time;
                    // Slot 0 of the value lists drives the damage calculation, using the caster's
                    // current position.
                    CalculationValue(0, m_cSourceRole, m_cTargetRole, m_cSourceRole.GetPos());
                }
                // Checked after the hit step, so the final frame can still deal one more hit
                // before the effect is removed.
                if (GameTime.time - m_fCreateTime > m_fCTime)
                {
                    EffectManager.GetInstance().Delete(m_iNowEffectId);
                    // 4 + 2 = 6, jumping straight to SHOOT_END and skipping SHOOT_END_BEGIN, which
                    // only the buff fallback uses.
                    m_sUpdateStatus += 2;
                }
                // Applies only to skill id 49020 and runs every frame in this state, including the
                // frame that ends it. The range 8 is a full 3D distance.
                if ((int)ID == 49020)
                {
                    // 檢查敵人是否有 ROLL 狀態
                    if ((m_cTargetRole.GetPos() - m_cSourceRole.GetPos()).magnitude < 8)
                    {
                        ModControlMFS modc = m_cTargetRole.GetModule(MODULE_TYPE.MT_CONTROL_MFS) as ModControlMFS;
                        if (modc.GetCurrentStateId() == CONTROL_STATE.ROLL)
                            m_cTargetRole.Die(false);
                    }

                }
            break;
            case SKILL_STATUS_SHOOT_END_BEGIN:
                // The fallback pose holds for a fixed 10 seconds, measured from the moment buff
                // 270 was found gone.
                if (GameTime.time - m_fCreateTime > 10)
                {
                    // m_sStopAnimateState now refers to SHOOT_END_BEGIN.
                    m_sStopAnimateState = SKILL_STATUS_SHOOT_END_BEGIN;
                    m_sUpdateStatus += 1; ;
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                // Restores the initial camera feature. Both paths pass through here before the
                // skill ends.
                if(fca != null)
                {
                    fca.ApplyFeature(m_iInitalId, null);
                }
                else
                {
                    Debug.LogWarning("** FightCameraArea  is  Null**");
                }
                // Moves to SKILL_STATUS_END. The next call returns false.
                m_sUpdateStatus ++;
                break;
            case SKILL_STATUS_END:
			// Returning false here, without base.Update failing, is what tells the caller the
			// skill has finished.
			return false;
		}
		
		return true;
	}
}

//--------------------------- 启动攻击 ---------------------------
public class SkillUpdateWCZP : CSkillBase
{
    private const short SKILL_VALUE_COUNT = 1;
    private const short SKILL_STATUS_NONE = 0;
    /// <summary>
    /// Status codes run in order from BEGIN to END. Each Update call handles one of them.
    /// </summary>
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_BEGIN_END = 2;
    private const short SKILL_STATUS_SHOOT_BEGIN = 3;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 4;
    private const short SKILL_STATUS_SHOOT_END = 5;
    private const short SKILL_STATUS_END = 6;
    private int m_iAnimation;
    private float m_fBreakTime;         //攻击时间
    private int m_iEffID;               //效果ID
    private float m_fShakeTime;         //震动时间
    private bool m_bIsShakeCamera;      //是否震动摄像机
    private int m_iShake;               //震动等级
    private float m_fColTime;           //开启碰撞时间
    private float m_fEndTime;           //结束碰撞时间
    /// <summary>
    /// A single damage amount. Init negates it before handing it to HarmOnce.
    /// </summary>
    private float m_lstHurtValue;       //伤害
    private int m_iHitAnimation;        //受击动作
    /// <summary>
    /// Camera area, feature applied at start, and feature restored when the animation ends.
    /// </summary>
    private int m_iAreaId;
    private int m_iFaetureId;
    private int m_iInitalId;

    /// <summary>
    /// Cached camera area. It stays null when the lookup fails, and the restore step then only
    /// logs.
    /// </summary>
    private FightCameraArea fca;

    /// <summary>
    /// Sets base target type 4 and range type 4. m_sStopAnimateState points at SHOOT_MIDDLE.
    /// </summary>
    public SkillUpdateWCZP()
    {
        m_sTargetType = 4;
        m_sRangeType = 4;
        m_sStopAnimateState = SKILL_STATUS_SHOOT_MIDDLE;
    }

    /// <summary>
    /// Copies configured values only. Field initialisers still run, so each clone gets its own
    /// HarmOnce.
    /// </summary>
    public SkillUpdateWCZP(SkillUpdateWCZP suc)
        : base(suc)
    {
        m_iAnimation = suc.m_iAnimation;
        m_fBreakTime = suc.m_fBreakTime;
        m_iEffID = suc.m_iEffID;
        m_fShakeTime = suc.m_fShakeTime;
        m_bIsShakeCamera = suc.m_bIsShakeCamera;
        m_iShake = suc.m_iShake;
        m_fColTime = suc.m_fColTime;
        m_fEndTime = suc.m_fEndTime;
        m_lstHurtValue = suc.m_lstHurtValue;
        m_iHitAnimation = suc.m_iHitAnimation;
        m_iAreaId = suc.m_iAreaId;
        m_iFaetureId = suc.m_iFaetureId;
        m_iInitalId = suc.m_iInitalId;
    }
    //================================================
    /*
                 *  功能：获取资源列表
                 * 
                 *  参数：
                 *  @void
                 * 
                 *  返回值：
                 *  @param [ KeyValuePair<string, System.Type>[] ] ：资源列表
                */
    //================================================
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        // Base resources plus the paths of effect m_iEffID, and null lookups are skipped. The
        // effect id comes from loaded data, so Read or TextRead must run first.
        List<KeyValuePair<string, System.Type>> kvs = new List<KeyValuePair<string, System.Type>>();

        if ((base.GetRes() != null))
            kvs.AddRange(base.GetRes());


        KeyValuePair<string, System.Type>[] res = UtilityRoleResource.GetEffectResPath(m_iEffID);
        if ((res != null))
            kvs.AddRange(res);

        return kvs.ToArray();
    }
    //================================================
    /*
                 *  功能：拷贝
                 * 
                 *  参数：
                 *  @void
                 * 
                 *  返回值：
                 *  @param [ CSkillBase ] : 拷贝出来的对象
                */
    //================================================
    public override CSkillBase Clone()
    {
        SkillUpdateWCZP esw = new SkillUpdateWCZP(this);
        return esw;
    }
    //================================================
    /*
                 *  功能：初始化
                 * 
                 *  参数：
                 *  @param sourceRole      : 源头发射
                 *  @param targetRole      : 목표
                 *  @param targetPos      : 目的地
                 * 
                 *  返回值：
                 *  @void
                */
    //================================================
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        // Resets the one-shot flags so the spawn, shake and collider steps can each fire once
        // again in this cast.
        base.Init(sourceRole, targetRole, targetPos);
        m_bEff = false;
        m_bShake = false;
        m_bIsColl = false;
        m_iNowEffectId = 0;
        // Damage data is built once per cast. Every target later added through HitEnter is harmed
        // with these values.
        FightInfo fi = new FightInfo();
        fi._role = m_cSourceRole;
        // Stored as a negative amount: a configured 120 becomes -120.
        fi._damage = m_lstHurtValue * -1f;
        fi.hurtBev = m_iHitAnimation;
        fi._fightType = (FightInfo.FightType)m_sDamageType;
        fi.hurtBev = m_iHitAnimation;
        m_harm.SetHarmInfo(fi);
    }

    //================================================
    /*
                 *  功能：序列化(CLIENT → DATABASE)
                 * 
                 *  参数： 
                 *  @param [ CSerializer ] : 序列化类
                 * 
                 *  返回值：
                 *  @void
                */
    //================================================
    public override void Write(CSerializer cs)
    {
        // Field order here must match Read and TextRead exactly.
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_fBreakTime);
        cs.Write(m_iEffID);
        cs.Write(m_fShakeTime);
        cs.Write(m_bIsShakeCamera);
        cs.Write(m_iShake);
        cs.Write(m_fColTime);
        cs.Write(m_fEndTime);
        cs.Write(m_lstHurtValue);
        cs.Write(m_iHitAnimation);
        cs.Write(m_iAreaId);
        cs.Write(m_iFaetureId);
        cs.Write(m_iInitalId);
    }
    //================================================
    /*
                 *  功能：反序列化(DATABASE → CLIENT)
                 * 
                 *  参数： 
                 *  @param [ CSerializer ] : 反序列化类
                 * 
                 *  返回值：
                 *  @void
                */
    //================================================
    public override void Read(CSerializer cs)
    {
        // Mirrors Write's order. A bool sits between the floats, so the type of each read matters
        // as much as its position.
        base.Read(cs);

        m_iAnimation = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_iEffID = cs.ReadInt32();
        m_fShakeTime = cs.ReadFloat();
        m_bIsShakeCamera = cs.ReadBool();
        m_iShake = cs.ReadInt32();
        m_fColTime = cs.ReadFloat();
        m_fEndTime = cs.ReadFloat();
        m_lstHurtValue = cs.ReadFloat();
        m_iHitAnimation = cs.ReadInt32();
        m_iAreaId = cs.ReadInt32();
        m_iFaetureId = cs.ReadInt32();
        m_iInitalId = cs.ReadInt32();
    }
    //================================================
    /*
    *  功能：内存文本反序列化(XML → CLIENT)
    * 
    *  参数：  
    *  @param [ List<string> ] : 数据源（string列表）
    *  @param [ ref int ] : 数据源（游标）
    * 
    *  返回值：
    *  @void
    */
    //================================================
    public override void TextRead(List<string> infoList, ref int index)
    {
        // Consumes thirteen strings after the base entries. The bool is parsed by
        // Convert.ToBoolean, which accepts only "True" or "False" in any case.
        base.TextRead(infoList, ref index);

        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_fBreakTime = Convert.ToSingle(infoList[index++]);
        m_iEffID = Convert.ToInt32(infoList[index++]);
        m_fShakeTime = Convert.ToSingle(infoList[index++]);
        m_bIsShakeCamera = Convert.ToBoolean(infoList[index++]);
        m_iShake = Convert.ToInt32(infoList[index++]);
        m_fColTime = Convert.ToSingle(infoList[index++]);
        m_fEndTime = Convert.ToSingle(infoList[index++]);
        m_lstHurtValue = Convert.ToSingle(infoList[index++]);
        m_iHitAnimation = Convert.ToInt32(infoList[index++]);
        m_iAreaId = Convert.ToInt32(infoList[index++]);
        m_iFaetureId = Convert.ToInt32(infoList[index++]);
        m_iInitalId = Convert.ToInt32(infoList[index++]);
    }

    //================================================
    /*
	 *  功能：技能后台Update
     * 
     *  参数：
     *  @void
     * 
	 *  返回值：
	 *  @param [ bool ] : 是否正在执行
    */
    //================================================
    bool m_bEff;
	/// <summary>
	/// Set once the screen shake has been handled, whether or not shaking is enabled.
	/// </summary>
	bool m_bShake;
    /// <summary>
    /// Handle of the spawned effect. It also locates the effect's GameObject to find its collider.
    /// </summary>
    int m_iNowEffectId;
	/// <summary>
	/// True while the collider is open. Both the end-time check and the animation-end check read
	/// and clear it.
	/// </summary>
	bool m_bIsColl;
    /// <summary>
    /// Collider found under the spawned effect. It stays null if no effect was spawned, and every
    /// use checks for that.
    /// </summary>
    ColliderCheckObject m_collider ;
    /// <summary>
    /// Receives targets from HitEnter and holds the FightInfo set in Init.
    /// </summary>
    HarmOnce m_harm = new HarmOnce();
    public override bool Update()
	{
		// Stops without advancing when the base refuses to run.
		if(!base.Update())
			return false ;
		ModAnimation ma = m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
	
		switch (m_sUpdateStatus) 
		{
            case SKILL_STATUS_BEGIN:
                // A missing area logs a warning, but the skill goes on.
                fca = BroadcastManager.Instance.GetArea(m_iAreaId);
                if (fca != null)
                {
                    fca.ApplyFeature(m_iFaetureId, null);
                }
                else
                {
                    Debug.LogWarning("*****can't find  Camera  AreaId");
                }
                // This timestamp is overwritten in BEGIN_END, one call later.
                m_fCreateTime = GameTime.time;
                m_sUpdateStatus = SKILL_STATUS_BEGIN_END;
                break;
            case SKILL_STATUS_BEGIN_END:
                // Faces the target horizontally, keeping the caster's own height, then starts the
                // attack animation.
                m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                ma.PlayAnimation((ACTION_INDEX)m_iAnimation);
                // All three timers in SHOOT_BEGIN count from this moment.
                m_fCreateTime = GameTime.time;
                m_sUpdateStatus = SKILL_STATUS_SHOOT_BEGIN;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                // Spawns the effect once after m_fBreakTime, at the caster's position and
                // rotation. m_iEffID 0 disables it.
                if (GameTime.time - m_fCreateTime > m_fBreakTime && !m_bEff && m_iEffID != 0)
                {
                    m_bEff = true;
                    m_iNowEffectId = EffectManager.GetInstance().AddEffectFixure(m_iEffID, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                    // Searches the spawned effect's children for the collider component.
                    m_collider = ActorManager.GetInstance().GetObject(m_iNowEffectId).GetComponentInChildren<ColliderCheckObject>();
                    // The collider starts closed and opens only after m_fColTime, so the effect's
                    // early frames do not register hits.
                    m_collider.CloseCheck();
                }
                // The shake timer is independent of the spawn timer. Each check can fire in any
                // frame once its time has passed.
                if (GameTime.time - m_fCreateTime > m_fShakeTime && !m_bShake)
                {
                    if (m_bIsShakeCamera)
                        ScreenShockController.GetInstance().Shock(m_iShake);
                    m_bShake = true;
                }
                // If m_fColTime passes before the effect exists, the state still advances with no
                // collider open, and no hits occur this cast.
                if (GameTime.time - m_fCreateTime > m_fColTime && !m_bIsColl)
                {
                    m_bIsColl = true;
                    if (m_collider != null)
                    {
                        // Replaces any earlier handler, so each open routes hits to HitEnter only
                        // once.
                        m_collider.OnHitEnter = new ColliderCheckHandle(HitEnter);
                        m_collider.OpenCheck();
                    }
                    // The clock restarts, so m_fEndTime counts from the collider opening, not from
                    // the animation start.
                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus = SKILL_STATUS_SHOOT_MIDDLE;
                    
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                // Closing the collider and ending the animation are separate. If the animation
                // ends first, the collider is closed there as the state moves on.
                if (GameTime.time - m_fCreateTime > m_fEndTime && m_bIsColl)
                {
                    // Clearing the flag keeps the close from running again in later frames.
                    m_bIsColl = false;
                    if (m_collider != null)
                    {
                  		m_collider.CloseCheck();
                    }
                }
                // The end of the attack animation, not a timer, decides when the skill leaves
                // SHOOT_MIDDLE.
                if (!ma.IsPlaying((ACTION_INDEX)m_iAnimation))
                { 
                    if(fca != null)
                    {
                        // Restores the initial camera feature before the skill finishes.
                        fca.ApplyFeature(m_iInitalId, null);
                    }
                    else
                    {
                        Debug.LogWarning("** FightCameraArea  is  Null**");
                    }
                    if (m_bIsColl && m_collider != null)
                        m_collider.CloseCheck();
                    m_bIsColl = false;
                    m_sUpdateStatus = SKILL_STATUS_SHOOT_END;
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                // Moves to SKILL_STATUS_END. The next call returns false.
                m_sUpdateStatus += 1; ;
                break;
            case SKILL_STATUS_END:
			return false;
		}
		
		return true;
	}

    /// <summary>
    /// Adds no cleanup of its own, so the camera feature and the collider are left as they are when
    /// destroyed mid-cast.
    /// </summary>
    public override void Destory()
    {
        base.Destory();
    }

    /// <summary>
    /// Hit callback set in SHOOT_BEGIN. It receives each collider that the effect reports.
    /// </summary>
    private void HitEnter(object sender, HitEventArgs hea)
    {
        Collider c = hea.collider;
        // Colliders named "Terrain" are ignored. Any other collider counts only if it carries a
        // HurtGameObject.
        if (c.name != "Terrain")
        {
            HurtGameObject hurt = c.GetComponent<HurtGameObject>();
            if (hurt != null)
            {
                // HarmOnce applies the FightInfo from Init to the targets it is given.
                m_harm.AddTarget(hurt);
            }
        }
    }
}

//--------------------------- 击退 ---------------------------
public class SkillUpdateWeak : CSkillBase
{
    private const short SKILL_VALUE_COUNT = 1;
    private const short SKILL_STATUS_NONE = 0;
    /// <summary>
    /// States run in order from BEGIN to END, one per Update call, except SHOOT_MIDDLE, which waits
    /// on m_fTime.
    /// </summary>
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_MIDDLE_MIDDLE = 4;
    private const short SKILL_STATUS_SHOOT_END = 5;
    private const short SKILL_STATUS_END = 6;
    private int m_iAnimation;
    /// <summary>
    /// Seconds the looping animation holds before the skill starts to finish.
    /// </summary>
    private float m_fTime;          //攻击时间

    /// <summary>
    /// Sets base target type 4 and range type 4. m_sStopAnimateState points at SHOOT_MIDDLE_MIDDLE.
    /// </summary>
    public SkillUpdateWeak()
    {
        m_sTargetType = 4;
        m_sRangeType = 4;
        m_sStopAnimateState = SKILL_STATUS_SHOOT_MIDDLE_MIDDLE;
    }

    /// <summary>
    /// Copies only the animation index and duration. The base copy handles the rest.
    /// </summary>
    public SkillUpdateWeak(SkillUpdateWeak suw)
        : base(suw)
    {
        m_iAnimation = suw.m_iAnimation;
        m_fTime = suw.m_fTime;
    }
    //================================================
    /*
                 *  功能：获取资源列表
                 * 
                 *  参数：
                 *  @void
                 * 
                 *  返回值：
                 *  @param [ KeyValuePair<string, System.Type>[] ] ：资源列表
                */
    //================================================
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        // Adds no resources of its own and returns the base list, or an empty array if the base
        // has none.
        List<KeyValuePair<string, System.Type>> kvs = new List<KeyValuePair<string, System.Type>>();

        if ((base.GetRes() != null))
            kvs.AddRange(base.GetRes());

        return kvs.ToArray();
    }
    //================================================
    /*
                 *  功能：拷贝
                 * 
                 *  参数：
                 *  @void
                 * 
                 *  返回值：
                 *  @param [ CSkillBase ] : 拷贝出来的对象
                */
    //================================================
    public override CSkillBase Clone()
    {
        SkillUpdateWeak esw = new SkillUpdateWeak(this);
        return esw;
    }
    //================================================
    /*
                 *  功能：初始化
                 * 
                 *  参数：
                 *  @param sourceRole      : 源头发射
                 *  @param targetRole      : 목표
                 *  @param targetPos      : 目的地
                 * 
                 *  返回值：
                 *  @void
                */
    //================================================
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        // No per-cast state needs resetting beyond what the base does.
        base.Init(sourceRole, targetRole, targetPos);
    }

    //================================================
    /*
                 *  功能：序列化(CLIENT → DATABASE)
                 * 
                 *  参数： 
                 *  @param [ CSerializer ] : 序列化类
                 * 
                 *  返回值：
                 *  @void
                */
    //================================================
    public override void Write(CSerializer cs)
    {
        // Two fields after the base data. Read and TextRead take them in the same order.
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_fTime);
    }
    //================================================
    /*
                 *  功能：反序列化(DATABASE → CLIENT)
                 * 
                 *  参数： 
                 *  @param [ CSerializer ] : 反序列化类
                 * 
                 *  返回值：
                 *  @void
                */
    //================================================
    public override void Read(CSerializer cs)
    {
        // Reads the animation index, then the duration, matching Write.
        base.Read(cs);

        m_iAnimation = cs.ReadInt32();
        m_fTime = cs.ReadFloat();
    }
    //================================================
    /*
    *  功能：内存文本反序列化(XML → CLIENT)
    * 
    *  参数：  
    *  @param [ List<string> ] : 数据源（string列表）
    *  @param [ ref int ] : 数据源（游标）
    * 
    *  返回值：
    *  @void
    */
    //================================================
    public override void TextRead(List<string> infoList, ref int index)
    {
        // Consumes exactly two strings after the base entries.
        base.TextRead(infoList, ref index);

        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_fTime = Convert.ToSingle(infoList[index++]);
    }
    //================================================
    /*
     *  功能：技能后台Update
     * 
     *  参数：
     *  @void
     * 
     *  返回值：
     *  @param [ bool ] : 是否正在执行
    */
    //================================================
    public override bool Update()
    {
        // Nothing advances while the base refuses to run.
        if (!base.Update())
            return false;
        ModAnimation ma = m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;

        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                m_sUpdateStatus = SKILL_STATUS_SHOOT_BEGIN;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                // Loops the animation so it keeps playing however long m_fTime is. The clock
                // starts on the same call.
                ma.PlayAnimation((ACTION_INDEX)m_iAnimation, WrapMode.Loop);
                m_fCreateTime = GameTime.time;
                m_sUpdateStatus = SKILL_STATUS_SHOOT_MIDDLE;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                // Example: with m_fTime 1.5, the first call more than 1.5 s after the loop began
                // moves on. Two more calls pass through states 4 and 5, and the call after that
                // returns false.
                if (GameTime.time - m_fCreateTime > m_fTime)
                {
                    m_sUpdateStatus = SKILL_STATUS_SHOOT_MIDDLE_MIDDLE;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE_MIDDLE:
                // Passes straight on. This state only exists as the value m_sStopAnimateState
                // refers to.
                m_sUpdateStatus = SKILL_STATUS_SHOOT_END;
                break;
            case SKILL_STATUS_SHOOT_END:
                m_sUpdateStatus += 1; ;
                break;
            case SKILL_STATUS_END:
                // End of the skill. The caller stops updating.
                return false;
        }

        return true;
    }
    /// <summary>
    /// Only the base cleanup runs. The looping animation is not stopped here.
    /// </summary>
    public override void Destory()
    {
        base.Destory();
    }
}
