/*
 * Drives a timed area skill: after a delay an effect is spawned, its collider is switched on and
 * off over the configured hit windows, and in the last phase the caster either removes itself or
 * removes the NPC nearest to it. Read or TextRead fills the table data, and Clone copies that data
 * into a fresh instance. Init resets the per-cast state, and Update is then called every frame,
 * stepping m_sUpdateStatus through the phases until SKILL_STATUS_END makes it return false.
 * Destory stops the caster's own collider module before the base teardown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class SkillUpdateKLZB : CSkillBase
{
    /// <summary>
    /// Phase values for m_sUpdateStatus; Update moves forward through them, and NONE leaves the
    /// skill idle.
    /// </summary>
    const short SKILL_STATUS_NONE = 0;
    const short SKILL_STATUS_BEGIN = 1;
    const short SKILL_STATUS_SHOOT_BEGIN = 2;
    const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    const short SKILL_STATUS_SHOOT_END = 4;
    const short SKILL_STATUS_END = 5;

    // 技能表里读取的数据
    private int m_iAnimation;
    private int m_iEffectId;
    private float m_fBreakTime;
    private int m_iHitCount;
    private int m_iBuffId;

    /// <summary>
    /// Parallel lists indexed by hit: entry i gives the start and end of a hit window, in seconds
    /// after m_fCreateTime, and the damage for that window; each holds m_iHitCount entries after
    /// loading.
    /// </summary>
    private List<float> m_lstHitTime = new List<float>();
    private List<float> m_lstEndTime = new List<float>();
    private List<float> m_lstHurtValue = new List<float>();

    /// <summary>
    /// Handle returned by EffectManager.AddEffectFixure for the spawned effect; Update looks the
    /// effect up by it to drive the effect's collider.
    /// </summary>
    private int m_iNowEffectId;
    /// <summary>
    /// Set once the effect has been spawned, so it is created at most once per cast; Init clears
    /// it.
    /// </summary>
    private bool m_bIsEffect;
    private Vector3 m_vecPos;

    /// <summary>
    /// NPCs gathered in the final phase for the nearest-NPC search; Init clears it.
    /// </summary>
    private List<Role> m_lstRoles = new List<Role>();

	//Init from file
	public SkillUpdateKLZB()
	{
        // Defaults for instances created for loading; Read or TextRead supplies the rest of the
        // data.
        m_sTargetType = 0;
        m_sRangeType = 3;
        m_sStopAnimateState = 4;
	}
	
	//Init from copy
	public SkillUpdateKLZB(SkillUpdateKLZB suzb) : base(suzb)
	{
        m_iAnimation = suzb.m_iAnimation;
        m_iEffectId = suzb.m_iEffectId;
        m_fBreakTime = suzb.m_fBreakTime;
        m_iHitCount = suzb.m_iHitCount;
        m_lstEndTime.Clear();
        m_lstHitTime.Clear();
        m_lstHurtValue.Clear();
        // Copies exactly m_iHitCount entries, so the source's lists must hold at least that many;
        // runtime fields such as m_iNowEffectId are not copied and are set by Init.
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(suzb.m_lstHitTime[i]);
            m_lstEndTime.Add(suzb.m_lstEndTime[i]);
            m_lstHurtValue.Add(suzb.m_lstHurtValue[i]);
        }
        m_iBuffId = suzb.m_iBuffId;
	}

	// 取得绝对路径的资源名

    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        // Merges the base class resources with the effect's resource paths; a null result from
        // either side is skipped rather than added.
        List<KeyValuePair<string, System.Type>> lstRes = new List<KeyValuePair<string, System.Type>>();

        if (base.GetRes() != null)
        {
            lstRes.AddRange(base.GetRes());
        }

        KeyValuePair<string, System.Type>[] items = UtilityRoleResource.GetEffectResPath(m_iEffectId);

        if(items != null)
        {
            lstRes.AddRange(items);
        }  
                
        return lstRes.ToArray();
    }

	//Clone from self
	public override CSkillBase Clone()
	{
		// Only table data is carried over; per-cast state starts fresh when Init is called on the
		// copy.
		SkillUpdateKLZB new_suzb = new SkillUpdateKLZB(this);
	
		return new_suzb;
	}

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        // Resetting these lets the same instance be cast again: the effect is respawned and the
        // NPC list starts empty.
        m_iNowEffectId = 0;
        m_bIsEffect = false;
        m_lstRoles.Clear();
    }

	//Save To File
	public override void Write(UnityUtility.CSerializer cs)
	{
        // Field order here must match Read exactly; the per-hit values are interleaved, so two
        // hits are written as h0, e0, v0, h1, e1, v1.
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_iEffectId);
        cs.Write(m_fBreakTime);
        cs.Write(m_iHitCount);
        for(int cd = 0;cd < m_iHitCount; cd ++)
        {
            cs.Write(m_lstHitTime[cd]);
            cs.Write(m_lstEndTime[cd]);
            cs.Write(m_lstHurtValue[cd]);
        }
        cs.Write(m_iBuffId);
	}
	
	//Load from File
	public override void Read(UnityUtility.CSerializer cs)
	{
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_iEffectId = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        // The count read here decides how many float triples follow; the lists are cleared first
        // so a reread does not append to old data.
        m_iHitCount = cs.ReadInt32();
        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();
        for (int cd = 0; cd < m_iHitCount; cd++ )
        {
            m_lstHitTime.Add(cs.ReadFloat());
            m_lstEndTime.Add(cs.ReadFloat());
            m_lstHurtValue.Add(cs.ReadFloat());
        }
        m_iBuffId = cs.ReadInt32();
	}

	//Load from Text
	public override void TextRead(List<string> infoList, ref int index)
	{		
		base.TextRead(infoList, ref index);
        // Tokens are consumed in the same order as Read, and index is advanced past each one so
        // the caller can continue with the next record.
        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_iEffectId = System.Convert.ToInt32(infoList[index++]);
        m_fBreakTime = System.Convert.ToSingle(infoList[index++]);
        m_iHitCount = System.Convert.ToInt32(infoList[index++]);
        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();
        for (int cd = 0; cd < m_iHitCount; cd++ )
        {
            m_lstHitTime.Add(System.Convert.ToSingle(infoList[index++]));
            m_lstEndTime.Add(System.Convert.ToSingle(infoList[index++]));
            m_lstHurtValue.Add(System.Convert.ToSingle(infoList[index++]));
        }         
        m_iBuffId = System.Convert.ToInt32(infoList[index++]);
	}
   
	public override void Destory()
	{
        // Stops the caster's collider module in case the skill is torn down mid-cast, then lets
        // the base class clean up.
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
            // The base class can end the skill; its false is passed straight through before any
            // phase logic runs.
            return false;
        }
        ModAnimation pAnimationModule = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_NONE:  //无
                break;
            case SKILL_STATUS_BEGIN:  //开始
                // BEGIN only waits one frame before the shoot phase.
                m_sUpdateStatus = (short)(m_sUpdateStatus + 1);
                break;
            case SKILL_STATUS_SHOOT_BEGIN:  // 技能发射开始
                pAnimationModule.PlayAnimation((ACTION_INDEX)m_iAnimation);
                // All hit windows, the effect delay and the exit check are measured from this
                // time.
                m_fCreateTime = GameTime.time;
                m_sUpdateStatus = (short)(m_sUpdateStatus + 1);
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:  // 技能发射中间
                for (int i = 0; i < m_iHitCount; i++)
                {
                    // Spawns the effect at the caster's position and rotation once the elapsed
                    // time passes m_fBreakTime; with a break time of 0.3 it appears on the first
                    // frame after 0.3 s. The check sits inside the hit loop, so with a hit count
                    // of 0 no effect is spawned.
                    if (GameTime.time - m_fCreateTime > m_fBreakTime && !m_bIsEffect)
                    {
                        m_bIsEffect = true;
                        m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                    }
                    ModColliderProperty pColliderModule = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                    float time = GameTime.time - m_fCreateTime;
                    // Inside [hit, end) the effect's collider is started on every frame of the
                    // window, but only when the caster has a collider module and the effect still
                    // exists.
                    if (time >= m_lstHitTime[i] && time < m_lstEndTime[i])
                    {
                        if(pColliderModule != null)
                        {
                            FightInfo info = new FightInfo();
                            info._role = m_cSourceRole;
                            // Hurt values are stored positive and sent negated, so 50 in the table
                            // becomes a damage of -50.
                            info._damage = m_lstHurtValue[i] * -1;
                            info._fightType = (FightInfo.FightType)m_sDamageType;
                            EffectBase effect = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                            if (effect != null)
                            {
                                // Hits from index 2 onward pass 386 to Start; the first two pass
                                // 380.
                                if (i > 1)
                                    effect.ColliderProperty.Start(info, 386);
                                else
                                    effect.ColliderProperty.Start(info, 380);
                            }
                        }
                    }
                    else if (time > m_lstEndTime[i])
                    {
                        // Once a window's end has passed, the effect's collider is stopped on
                        // every later frame.
                        EffectBase effect = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                        if (effect != null)
                        {
                            effect.ColliderProperty.Stop();
                        }
                    }
                }
                // Leaves the shoot phase only when the animation has stopped and the elapsed time
                // exceeds the first window's end by 0.1 s; with end[0] = 1.5 that is after 1.6 s.
                if (!pAnimationModule.IsPlaying((ACTION_INDEX)m_iAnimation) && GameTime.time - m_fCreateTime > m_lstEndTime[0] + 0.1f)
                {
                    m_sUpdateStatus = (short)(m_sUpdateStatus + 1);
                }
                break;
            case SKILL_STATUS_SHOOT_END:  // 技能发射结束
                // A monster caster has its HP percentage set to 0 and dies. Because a monster is
                // not an NPC, it then also runs the else branch below, which removes the nearest
                // NPC and sets END.
                if (m_cSourceRole._roleType == ROLE_TYPE.RT_MONSTER)
                {
                    Monster monster = m_cSourceRole as Monster;
                    ModAttribute pAttributeModule = monster.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
                    pAttributeModule.UpdateAttributePercent(ATTRIBUTE_TYPE.ATT_HP, 0, false);
                    monster.Die(false);
                    m_sUpdateStatus = (short)(m_sUpdateStatus + 1);
                }
                // An NPC caster removes itself; any other caster removes the NPC nearest to it.
                if (m_cSourceRole._roleType == ROLE_TYPE.RT_NPC)
                {
                    SceneManager.RoleMan.DelRole(m_cSourceRole);
                    m_sUpdateStatus = (short)(m_sUpdateStatus + 1);
                }
                else
                {
                    // Collects every NPC in the scene. Distances are measured on the XZ plane
                    // only, so a caster at (0,5,0) and an NPC at (3,0,4) are 5 apart.
                    List<Role> lstRoles = SceneManager.RoleMan.GetAllRoles();
                    foreach (Role role in lstRoles)
                    {
                        if (role._roleType == ROLE_TYPE.RT_NPC)
                        {
                            m_lstRoles.Add(role);
                        }
                    }

                    float fMinDis = float.MaxValue;
                    Role Target = null;
                    foreach (Role role in m_lstRoles)
                    {
                        if(role == null)
                            continue;
                        Vector3 vec = new Vector3(m_cSourceRole.GetPos().x, 0, m_cSourceRole.GetPos().z) - new Vector3(role.GetPos().x, 0, role.GetPos().z);
                        if (vec.magnitude < fMinDis)
                        {
                            fMinDis = vec.magnitude;
                            Target = role;
                        }
                    }
                    SceneManager.RoleMan.DelRole(Target);
                    // Jumps straight to END instead of advancing by one.
                    m_sUpdateStatus = SKILL_STATUS_END;
                }
                
                break;
            case SKILL_STATUS_END:  // 技能结束
                // Returning false tells the caller the skill has finished.
                return false;
        }
        return true;
    }
}
