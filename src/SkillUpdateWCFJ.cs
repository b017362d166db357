/*
 * Drives the skill through a per-frame state machine. The begin stage applies a camera feature to
 * an area. Shoot-begin plays the configured animation, drops effect 644 at the caster and starts
 * the clock. Shoot-middle then fires its timed steps against m_fCreateTime for as long as that
 * animation plays. Hits travel from the spawned effect's ColliderCheckObject through HitEnter into
 * m_harm, whose FightInfo Init builds from the configured damage and hit animation. Shoot-end
 * restores the camera with a second feature, and Update returns false on reaching the end stage.
 * Write, Read and TextRead share one field order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityUtility;

/// <summary>
/// Delayed ground effect: marks the target's spot 0.7 s before the effect appears there, then its
/// collider damages whatever enters it between m_fHitTime and m_fEndTime.
/// </summary>
public class SkillUpdateWCFJ : CSkillBase
{
	/// <summary>
	/// The stage values are consecutive, so each case moves on with m_sUpdateStatus++; changing
	/// their order changes the sequence.
	/// </summary>
	private const short SKILL_STATUS_NONE = 0;		//初始状态
	private const short SKILL_STATUS_BEGIN = 1;		//起始状态
	private const short SKILL_STATUS_SHOOT_BEGIN = 2;		//放特效
	private const short SKILL_STATUS_SHOOT_MIDDLE = 3;		//放动画
	private const short SKILL_STATUS_SHOOT_END = 4;		//伤害判断
	private const short SKILL_STATUS_END = 5;		//结束状态
	
	//---------xml读入内容-----------//
	//动作路径
	private int m_iAnimation;
	//速度因数
	private float m_fAnimationSpeed;
	//摇屏ID
	private int m_iShakeId;
	//触发特效
	private int m_iEffectId;
	//特效延时时间
	private float m_fEffBreakTime;	
	//特效绑定部位
	private string m_strEffectPart;
	//是否摇屏
    private bool m_bIsShakeCamera;
	
	//时间
	private float m_fSCTime;
	//技能打断保护时间戳
	private float m_fBreakTime;
	//碰撞起始时间
	private float m_fHitTime;
	//碰撞结束时间
	private float m_fEndTime;
	//伤害值
	private float m_fHurtValue;
	//击中反馈动作
	private int m_iHitAnimation;  
	//镜头区域
	private int m_iAreaId;
	//镜头起始特效
	private int m_iFaetureId;
	//镜头结束特效
	private int m_iInitalId;

    /// <summary>
    /// Created together with the instance, so every clone gets its own. Init refreshes its
    /// FightInfo on each cast, and HitEnter adds targets to it.
    /// </summary>
    private HarmOnce m_harm = new HarmOnce();

    //控制参数
    private int m_iNowEffectId;
    /// <summary>
    /// Per-cast flags that make each timed step of the middle stage run once; Init clears them.
    /// </summary>
    private bool m_bIsEffect;
    private bool m_bIsColl;
    /// <summary>
    /// Taken from the spawned effect object. It stays null until the effect appears, and the middle
    /// stage checks for that before using it.
    /// </summary>
    private ColliderCheckObject m_collider;
    private FightCameraArea fca;
    /// <summary>
    /// m_vecPos holds the target spot, which is captured once per cast under the guard of m_bIsPos.
    /// </summary>
    private bool m_bIsPos;
    private Vector3 m_vecPos;

    public SkillUpdateWCFJ()
    {
        m_sTargetType = 0;
        m_sRangeType = 3;
        m_sStopAnimateState = 4;
    }

    public SkillUpdateWCFJ(SkillUpdateWCFJ suec)
        : base(suec)
    {
        m_iAnimation = suec.m_iAnimation;
        m_fAnimationSpeed = suec.m_fAnimationSpeed;
        m_iEffectId = suec.m_iEffectId;
        m_fEffBreakTime = suec.m_fEffBreakTime;
        m_strEffectPart = suec.m_strEffectPart;
        m_bIsShakeCamera = suec.m_bIsShakeCamera;
        m_iShakeId = suec.m_iShakeId;
        m_fHitTime = suec.m_fHitTime;
        m_fEndTime = suec.m_fEndTime;
        m_fHurtValue = suec.m_fHurtValue;
        m_iHitAnimation = suec.m_iHitAnimation;
        m_iAreaId = suec.m_iAreaId;
        m_iFaetureId = suec.m_iFaetureId;
        m_iInitalId = suec.m_iInitalId;
    }

    /// <summary>
    /// Combines the base resources with those of the configured effect and of effect 644; null
    /// results are skipped.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> kvp = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
            kvp.AddRange(base.GetRes());

        KeyValuePair<string, Type>[] kvp2 = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (kvp2 != null)
            kvp.AddRange(kvp2);

        KeyValuePair<string, Type>[] kvp3 = UtilityRoleResource.GetEffectResPath(644);
        if (kvp3 != null)
            kvp.AddRange(kvp3);


        return kvp.ToArray();
    }

    //Clone并初始化出新的CSkillBase.
    public override CSkillBase Clone()
    {
        CSkillBase skillObj = new SkillUpdateWCFJ(this);

        return skillObj;
    }

    //-------------------战斗相关---------------//
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);

        m_iNowEffectId = 0;
        m_bIsEffect = false;
        m_bIsColl = false;
        m_bIsPos = false;
        // The damage is stored negated, so an m_fHurtValue of 120 becomes -120. Because Init
        // builds the info on each cast, it uses the configuration present when the cast starts.
        FightInfo fi = new FightInfo();
        fi._role = m_cSourceRole;
        fi._damage = m_fHurtValue * -1;
		fi.hurtBev = m_iHitAnimation;
        fi._fightType = (FightInfo.FightType)m_sDamageType;
        fi.hurtBev = m_iHitAnimation;
        m_harm.SetHarmInfo(fi);
    }

    /// <summary>
    /// The base fields come first, then the fourteen fields in this order. Read and TextRead
    /// consume them in the same order, so all three must change together.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
		cs.Write(m_iAnimation);
		cs.Write(m_fAnimationSpeed);
		cs.Write(m_iEffectId);
		cs.Write(m_fEffBreakTime);
		cs.Write(m_strEffectPart);
		cs.Write(m_bIsShakeCamera);
		cs.Write(m_iShakeId);
		cs.Write(m_fHitTime);
		cs.Write(m_fEndTime);
		cs.Write(m_fHurtValue);
		cs.Write(m_iHitAnimation);
		cs.Write(m_iAreaId);
		cs.Write(m_iFaetureId);
		cs.Write(m_iInitalId);
    }

    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_fAnimationSpeed = cs.ReadFloat();
        m_iEffectId = cs.ReadInt32();
        m_fEffBreakTime = cs.ReadFloat();
        m_strEffectPart = cs.ReadStr();
        m_bIsShakeCamera = cs.ReadBool();
        m_iShakeId = cs.ReadInt32();
        m_fHitTime = cs.ReadFloat();
        m_fEndTime = cs.ReadFloat();
        m_fHurtValue = cs.ReadFloat();
        m_iHitAnimation = cs.ReadInt32();
        m_iAreaId = cs.ReadInt32();
        m_iFaetureId = cs.ReadInt32();
        m_iInitalId = cs.ReadInt32();
    }

    /// <summary>
    /// Consumes fourteen entries and moves index past them. The effect part is taken as raw text.
    /// Convert.ToBoolean accepts only True or False, ignoring case, and the numeric conversions
    /// throw on text they cannot parse.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_fAnimationSpeed = Convert.ToSingle(infoList[index++]);
        m_iEffectId = Convert.ToInt32(infoList[index++]);
        m_fEffBreakTime = Convert.ToSingle(infoList[index++]);
        m_strEffectPart = infoList[index++];
        m_bIsShakeCamera = Convert.ToBoolean(infoList[index++]);
        m_iShakeId = Convert.ToInt32(infoList[index++]);
        m_fHitTime = Convert.ToSingle(infoList[index++]);
        m_fEndTime = Convert.ToSingle(infoList[index++]);
        m_fHurtValue = Convert.ToSingle(infoList[index++]);
        m_iHitAnimation = Convert.ToInt32(infoList[index++]);
        m_iAreaId = Convert.ToInt32(infoList[index++]);
        m_iFaetureId = Convert.ToInt32(infoList[index++]);
        m_iInitalId = Convert.ToInt32(infoList[index++]);
    }

    //---------------移除引用---------------//
    public override void Destory()
    {
        ModColliderProperty mcp = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (mcp != null)
            mcp.Stop();

        base.Destory();
    }

    //状态机
    public override bool Update()
    {
        if (!base.Update())
            return false;

        ModAnimation mma = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        switch (m_sUpdateStatus)
        {
            // SKILL_STATUS_NONE does nothing here, so Update keeps returning true in that state.
            case SKILL_STATUS_NONE:		//放技能初始状态

                break;
            case SKILL_STATUS_BEGIN:		//放技能起始状态
                fca = BroadcastManager.Instance.GetArea(m_iAreaId);

                if (fca != null)
                    fca.ApplyFeature(m_iFaetureId, null);
                else
                    Debug.LogWarning("*****can't find  Camera  AreaId");
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:		//放射击状态
                mma.PlayAnimation((ACTION_INDEX)m_iAnimation);
                // Effect 644 is fixed at the caster's position with identity rotation, and its
                // returned id is discarded.
                SingletonMono<EffectManager>.GetInstance().AddEffectFixure(644, m_cSourceRole.GetPos(), Quaternion.identity);
                //技能释放时间
                m_fCreateTime = GameTime.time;
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:		//放射击状态
                // With m_fEffBreakTime 1.5, the spot is captured after 0.8 s and the effect
                // appears after 1.5 s. With a value below 0.7, the capture happens on the first
                // frame of this stage. The height comes from the caster, and this line needs
                // m_cTargetRole to be set.
                if (GameTime.time - m_fCreateTime > m_fEffBreakTime - 0.7f && !m_bIsPos)
                {
                    m_bIsPos = true;
                    m_vecPos = new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z);
                }
                
                // An effect id of 0 skips the effect; the collider is then never created, and the
                // hit stage below waits for it.
                if (GameTime.time - m_fCreateTime > m_fEffBreakTime && !m_bIsEffect && m_iEffectId != 0)
                {
                    m_bIsEffect = true;
                    // This block runs after the capture block in the same frame, and its threshold
                    // is always the later one, so m_vecPos is set even when both thresholds pass
                    // together.
                    m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, m_vecPos, Quaternion.identity);
                    // The collider comes from the spawned effect object; it is closed at once so
                    // nothing is hit before m_fHitTime.
                    m_collider = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponentInChildren<ColliderCheckObject>();
                    m_collider.CloseCheck();
                    if (m_bIsShakeCamera)
                    {
                        SingletonMono<ScreenShockController>.GetInstance().Shock(m_iShakeId);
                    }
                }
                // Opens the collider once, after m_fHitTime and only if the effect exists. Because
                // this block follows the spawn block, an m_fHitTime below m_fEffBreakTime opens
                // the check in the same frame that the effect spawns.
                if (GameTime.time - m_fCreateTime > m_fHitTime && !m_bIsColl && m_collider != null)
                {
                    m_collider.OnHitEnter = new ColliderCheckHandle(HitEnter);
                    m_collider.OpenCheck();
                    m_bIsColl = true;
                }
                // Runs every frame once past m_fEndTime; closing an already closed check repeats
                // harmlessly in the shown flow.
                if (GameTime.time - m_fCreateTime > m_fEndTime && m_collider != null)
                {
                    m_collider.CloseCheck();
                }
                // The stage ends when the animation stops, whatever the timers say. Any timed step
                // not reached by then never runs, because this stage is not entered again.
                if (!mma.IsPlaying((ACTION_INDEX)m_iAnimation))
                {
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_END:		//射击结束状态
                // There is no wait here, because the middle stage already waited for the
                // animation; the camera is restored on the next frame.
                if (fca != null)
                    fca.ApplyFeature(m_iInitalId, null);
                else
                    Debug.LogWarning("** FightCameraArea  is  Null**");

                m_sUpdateStatus++;

                break;
            case SKILL_STATUS_END:
                return false;
        }

        return true;
    }

    /// <summary>
    /// Colliders named Terrain are skipped by name. Others count only if they carry a
    /// HurtGameObject, which is handed to m_harm.
    /// </summary>
    private void HitEnter(object sender, HitEventArgs hea)
    {
        Collider collider = hea.collider;
        if (collider.name != "Terrain")
        {
            HurtGameObject hgo = collider.GetComponent<HurtGameObject>();
            if (hgo != null)
                m_harm.AddTarget(hgo);
        }
    }

}
