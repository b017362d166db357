/*
 * Implements a single-strike skill. The caster turns toward its target, plays an animation and
 * spawns a ready effect whose collider deals one hit during the first configured window. The
 * camera can shake once after a delay, and the skill ends a short time after that window closes.
 * Read or TextRead loads the table data and Clone copies it. Init resets the effect handle, shake
 * timer and hit flags, and Update is called every frame, moving through the SKILL_STATUS phases
 * until END returns false. Update uses only the first entry of each per-hit list, so it needs
 * m_iHitCount of at least one.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityUtility;

public class SkillUpdateLFYF : CSkillBase
{
    const short SKILL_STATUS_NONE = 0;
    const short SKILL_STATUS_BEGIN = 1;
    const short SKILL_STATUS_SHOOT_BEGIN = 2;
    const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    const short SKILL_STATUS_SHOOT_END = 4;
    const short SKILL_STATUS_END = 5;

    // 技能表里读取的数据
    private int m_iAnimation;
    private float m_fAnimationSpeed;
    private int m_iReadyEffectId;
    /// <summary>
    /// Loaded as a setting but cleared by Update once the shake fires, so the shake happens at most
    /// once for this instance. Init does not restore it, and Clone copies its current value.
    /// </summary>
    private bool m_bIsShakeCamera;
    /// <summary>
    /// Shake offset passed with m_fSCTime to the camera module's ShakeCameraPosition.
    /// </summary>
    private Vector3 m_vecSCPosition;
    private float m_fSCTime;
    /// <summary>
    /// Delay in seconds after the shoot phase begins before the camera shake fires.
    /// </summary>
    private float m_fBreakTime;
    private int m_iHitAnimation;
    private int m_iHitCount;
    private List<float> m_lstHitTime = new List<float>();
    private List<float> m_lstEndTime = new List<float>();
    private List<float> m_lstHurtValue = new List<float>();

    /// <summary>
    /// Handle of the ready effect returned by AddEffectFixure; Update fetches the effect by it to
    /// drive the effect's collider.
    /// </summary>
    private int m_iNowEffectId;
    private float m_fSCCreateTime;
    /// <summary>
    /// Per-hit flag set when the effect's collider was started, so the collider is stopped once
    /// after the window; Init sizes it to m_iHitCount.
    /// </summary>
    private List<bool> m_lstIsHit = new List<bool>();	
	//Init from file
	public SkillUpdateLFYF()
	{
        m_sTargetType = 0;
        m_sRangeType = 3;
        m_sStopAnimateState = 4;
    }
    

	//Init from copy
	public SkillUpdateLFYF(SkillUpdateLFYF sulf) : base(sulf)
	{
        m_iAnimation = sulf.m_iAnimation;
        m_fAnimationSpeed = sulf.m_fAnimationSpeed;
        m_iReadyEffectId = sulf.m_iReadyEffectId;
        m_bIsShakeCamera = sulf.m_bIsShakeCamera;
        m_vecSCPosition = sulf.m_vecSCPosition;
        m_fSCTime = sulf.m_fSCTime;
        m_fBreakTime = sulf.m_fBreakTime;
        m_iHitAnimation = sulf.m_iHitAnimation;
        m_iHitCount = sulf.m_iHitCount;
        m_lstEndTime.Clear();
        m_lstHitTime.Clear();
        m_lstHurtValue.Clear();
        // Copies m_iHitCount entries; m_lstIsHit is not copied and is rebuilt by Init.
        for(int i = 0;i <m_iHitCount;i ++)
        {
            m_lstHitTime.Add(sulf.m_lstHitTime[i]);
            m_lstEndTime.Add(sulf.m_lstEndTime[i]);
            m_lstHurtValue.Add(sulf.m_lstHurtValue[i]);
        }       
	}

	// 取得绝对路径的资源名
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        // Returns the base resources plus those of the ready effect, skipping a null from either.
        List<KeyValuePair<string, System.Type>> lstRes = new List<KeyValuePair<string, System.Type>>();

        if (base.GetRes() != null)
        {
            lstRes.AddRange(base.GetRes());
        }

        KeyValuePair<string, System.Type>[] items = UtilityRoleResource.GetEffectResPath(m_iReadyEffectId);

        if(items != null)
        {
            lstRes.AddRange(items);
        }  
                
        return lstRes.ToArray();  
    }

	//Clone from self
	public override CSkillBase Clone()
	{
		SkillUpdateLFYF new_sulf = new SkillUpdateLFYF(this);
	
		return new_sulf;
	}

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_iNowEffectId = 0;
        m_fSCCreateTime = 0f;
        m_lstIsHit.Clear();
        // Rebuilding the flags from m_iHitCount keeps m_lstIsHit[0] valid in Update as long as at
        // least one hit was loaded.
        for(int i = 0;i <m_iHitCount;i ++)
        {
            m_lstIsHit.Add(false);
        }
    }

	//Save To File
	public override void Write(UnityUtility.CSerializer cs)
	{
        // The write order defines the binary layout and must mirror Read: the scalar fields, the
        // shake vector, then one start/end/damage triple per hit.
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_fAnimationSpeed);
        cs.Write(m_iReadyEffectId);
        cs.Write(m_bIsShakeCamera);
        cs.Write(m_vecSCPosition);
        cs.Write(m_fSCTime);
        cs.Write(m_fBreakTime);
        cs.Write(m_iHitAnimation);
        cs.Write(m_iHitCount);
        for (int cd = 0; cd < m_iHitCount; cd++ )
        {
            cs.Write(m_lstHitTime[cd]);
            cs.Write(m_lstEndTime[cd]);
            cs.Write(m_lstHurtValue[cd]);
        }
	}
	
	//Load from File
	public override void Read(UnityUtility.CSerializer cs)
	{
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_fAnimationSpeed = cs.ReadFloat();
        m_iReadyEffectId = cs.ReadInt32();
        m_bIsShakeCamera = cs.ReadBool();
        m_vecSCPosition = cs.ReadVector3();
        m_fSCTime = cs.ReadFloat();
        m_fBreakTime = cs.ReadFloat();
        m_iHitAnimation = cs.ReadInt32();
        m_iHitCount = cs.ReadInt32();
        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();
        for(int cd = 0;cd < m_iHitCount;cd ++)
        {
            m_lstHitTime.Add(cs.ReadFloat());
            m_lstEndTime.Add(cs.ReadFloat());
            m_lstHurtValue.Add(cs.ReadFloat());
        }
	}

	//Load from Text
	public override void TextRead(List<string> infoList, ref int index)
	{		
		base.TextRead(infoList, ref index);
        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_fAnimationSpeed = System.Convert.ToSingle(infoList[index++]);
        m_iReadyEffectId = System.Convert.ToInt32(infoList[index++]);
        // Convert.ToBoolean parses the text true or false, ignoring case, and throws a
        // FormatException on text such as 1.
        m_bIsShakeCamera = System.Convert.ToBoolean(infoList[index++]);
        // The shake offset takes three consecutive tokens, x then y then z.
        float x = System.Convert.ToSingle(infoList[index++]);
        float y = System.Convert.ToSingle(infoList[index++]);
        float z = System.Convert.ToSingle(infoList[index++]);
        m_vecSCPosition = new Vector3(x, y, z);
        m_fSCTime = System.Convert.ToSingle(infoList[index++]);
        m_fBreakTime = System.Convert.ToSingle(infoList[index++]);
        m_iHitAnimation = System.Convert.ToInt32(infoList[index++]);
        m_iHitCount = System.Convert.ToInt32(infoList[index++]);
        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();
        for (int cd = 0; cd < m_iHitCount; cd++)
        {
            m_lstHitTime.Add(System.Convert.ToSingle(infoList[index++]));
            m_lstEndTime.Add(System.Convert.ToSingle(infoList[index++]));
            m_lstHurtValue.Add(System.Convert.ToSingle(infoList[index++]));
        }
	}
   
	public override void Destory()
	{
        // Stops the caster's collider module before the base teardown.
        ModColliderProperty pColliderModule = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (pColliderModule != null)
        {
            pColliderModule.Stop();
        }
        base.Destory();       
     }
    
    public override bool Update() 
    {
        // 先执行父函数已取得必要数据
        if (!base.Update())
        {
            return false;
        }
        ModAnimation pAnimationModule = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        switch (m_sUpdateStatus)  
        {
            case SKILL_STATUS_NONE:  //无
                break;
            case SKILL_STATUS_BEGIN:  //开始
                m_sUpdateStatus = (short)(m_sUpdateStatus + 1);
                break;
            case SKILL_STATUS_SHOOT_BEGIN:  // 技能发射开始
                if (m_cTargetRole != null)
                {
                    // Turns toward the target on the horizontal plane only, keeping the caster's
                    // own height so it does not tilt; with no target the current facing is kept.
                    m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                }
                pAnimationModule.PlayAnimation((ACTION_INDEX)m_iAnimation,m_fAnimationSpeed);
                // The effect is placed at the caster's position and rotation as they are at this
                // moment.
                m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iReadyEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                m_fCreateTime = GameTime.time;
                // Both timers start together: m_fCreateTime drives the hit window and the exit,
                // and m_fSCCreateTime drives the camera shake.
                m_fSCCreateTime = GameTime.time;
                m_sUpdateStatus = (short)(m_sUpdateStatus + 1);
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:  // 技能发射中间
                ModColliderProperty pColliderModule = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                float time = GameTime.time - m_fCreateTime;
                // While the elapsed time is in [hit0, end0), the effect's collider is started
                // every frame with this hit's data, provided the caster has a collider module and
                // the effect still exists.
                if (time >= m_lstHitTime[0] && time < m_lstEndTime[0])
                {
                    if(pColliderModule != null)
                    {
                        FightInfo info = new FightInfo();
                        info._role = m_cSourceRole;
                        // Stored damage is positive and sent negated, so 80 becomes -80.
                        info._damage = m_lstHurtValue[0] * -1;
                        info._fightType = (FightInfo.FightType)m_sDamageType;
                        info.hurtBev = 5;
                        info.attackPoint = m_cSourceRole.GetPos();
                        info.screenShakeID = 1;
                        info.timeScaleID = 1;
                        info.skillID = ID;
                        EffectBase effect = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                        if (effect != null)
                        {

                            effect.ColliderProperty.Start(info, 386);
                            // The flag is set only when the effect was found, so the stop branch
                            // below runs only for a collider that was actually started.
                            m_lstIsHit[0] = true;
                        }
                    }
                }
                else if (time > m_lstEndTime[0] && m_lstIsHit[0])
                {
                    // Runs once after the window: the collider is stopped and the flag is cleared,
                    // so later frames skip this branch.
                    EffectBase effect = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                    if (effect != null)
                    {
                        effect.ColliderProperty.Stop();
                    }
                    m_lstIsHit[0] = false;
                }

                if (GameTime.time - m_fSCCreateTime > m_fBreakTime && m_bIsShakeCamera)
                {
                    m_bIsShakeCamera = false;
                    // Clearing the flag first makes the shake fire on a single frame.
                    Player.Instance.m_cModCamera.ShakeCameraPosition(m_vecSCPosition, m_fSCTime);
                }
                // The phase ends 0.2 s after the first window closes, whether or not the animation
                // is still playing; with end0 = 1.0 it advances after 1.2 s.
                if (GameTime.time - m_fCreateTime > m_lstEndTime[0] + 0.2f)
                {
                    m_sUpdateStatus = (short)(m_sUpdateStatus + 1);
                }
                break;
            case SKILL_STATUS_SHOOT_END:  // 技能发射结束
                // No cleanup happens here; the skill ends on the next frame.
                m_sUpdateStatus = (short)(m_sUpdateStatus + 1);
                break;
            case SKILL_STATUS_END:  // 技能结束
                return false;
        }
        return true;
    }
}
