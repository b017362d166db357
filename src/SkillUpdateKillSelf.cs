/*
 * Implements a self-destruct skill. The caster is pinned below the spot where the skill began and
 * an effect is attached above that spot. The caster's own collider deals damage during the
 * configured hit windows, and after a fixed delay the caster dies and is removed from the scene.
 * Table data comes from Read or TextRead and Clone copies it. Init clears the spawn flag, and
 * Update runs once per frame through the SKILL_STATUS phases until it returns false at END.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class SkillUpdateKillSelf : CSkillBase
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
    private int m_iEffectId;
    private string m_strEffectPart;
    private int m_iHitAni;
    private int m_iHitCount;
    /// <summary>
    /// Parallel per-hit lists: window start and window end, in seconds after m_fCreateTime, and the
    /// positive damage for that window.
    /// </summary>
    private List<float> m_lstHitTime = new List<float>();
    private List<float> m_lstEndTime = new List<float>();
    private List<float> m_lstHurtValue = new List<float>();
    /// <summary>
    /// Guards the effect spawn so it happens at most once per cast; Init resets it.
    /// </summary>
    private bool m_bIsEffect;
    /// <summary>
    /// Caster position captured in BEGIN; both the effect placement and the pinning of the caster
    /// are offset from it.
    /// </summary>
    private Vector3 m_vecPos;
	
    //Init from file
	public SkillUpdateKillSelf()
	{
        m_sTargetType = 0;
        m_sRangeType = 3;
        m_sStopAnimateState = 4;
    }


	//Init from copy
	public SkillUpdateKillSelf(SkillUpdateKillSelf suks) : base(suks)
	{
        m_iAnimation = suks.m_iAnimation;
        m_fAnimationSpeed = suks.m_fAnimationSpeed;
        m_iEffectId = suks.m_iEffectId;
        m_strEffectPart = suks.m_strEffectPart;
        m_iHitAni = suks.m_iHitAni;
        m_iHitCount = suks.m_iHitCount;
        m_lstEndTime.Clear();
        m_lstHitTime.Clear();
        m_lstHurtValue.Clear();
        // Copies m_iHitCount entries, so the source lists must hold at least that many.
        for (int i = 0;i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(suks.m_lstHitTime[i]);
            m_lstEndTime.Add(suks.m_lstEndTime[i]);
            m_lstHurtValue.Add(suks.m_lstHurtValue[i]);
        }
	}

	// 取得绝对路径的资源名

    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        // Returns the base resources plus the effect's resource paths, skipping either side when
        // it is null.
        List<KeyValuePair<string, System.Type>> lstRes = new List<KeyValuePair<string,System.Type>>();

        if (base.GetRes() != null)
        {
            lstRes.AddRange(base.GetRes());
        }

        KeyValuePair<string, System.Type>[] items = UtilityRoleResource.GetEffectResPath(m_iEffectId);

        if (items != null)
        {
            lstRes.AddRange(items);
        }       
                
        return lstRes.ToArray();
    }

	//Clone from self
	public override CSkillBase Clone()
	{
		SkillUpdateKillSelf new_suks = new SkillUpdateKillSelf(this);
        return new_suks;
	}

    public override void Init(Role sourceRole, Role targetRole,Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        // Only the spawn flag is per-cast state here; m_vecPos is recaptured in BEGIN.
        m_bIsEffect = false;
    }

	//Save To File
	public override void Write(UnityUtility.CSerializer cs)
	{
		// This order is the file format: animation, speed, effect id, effect part string, hit
		// animation, count, then one start/end/damage triple per hit. Read must consume the same
		// sequence.
		base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_fAnimationSpeed);
        cs.Write(m_iEffectId);
        cs.Write(m_strEffectPart);
        cs.Write(m_iHitAni);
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
        m_iEffectId = cs.ReadInt32();
        m_strEffectPart = cs.ReadStr();
        m_iHitAni = cs.ReadInt32();
        m_iHitCount = cs.ReadInt32();
        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();
        for (int cd = 0; cd < m_iHitCount; cd++)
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
        m_iEffectId = System.Convert.ToInt32(infoList[index++]);
        // The effect part is kept as raw text without conversion.
        m_strEffectPart = infoList[index++];
        m_iHitAni = System.Convert.ToInt32(infoList[index++]);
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
        // Stops the caster's collider so an interrupted cast leaves no damage volume running.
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
                // Captured once, before any movement in later phases.
                m_vecPos = m_cSourceRole.GetPos();
                m_sUpdateStatus = (short)(m_sUpdateStatus + 1);       
                break;
            case SKILL_STATUS_SHOOT_BEGIN:  // 技能发射开始
                pAnimationModule.PlayAnimation((ACTION_INDEX)m_iAnimation,m_fAnimationSpeed);
                // An effect id of 0 means no effect is spawned.
                if (!m_bIsEffect && m_iEffectId != 0)
                {
                    m_bIsEffect = true;
                    // The effect is created 3.5 units above the captured position and then
                    // parented to the caster's transform, so it follows the caster from then on.
                    int index = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, new Vector3(m_vecPos.x, m_vecPos.y+3.5f, m_vecPos.z), m_cSourceRole.GetTrans().rotation);
                    GameObject obj = Singleton<ActorManager>.GetInstance().GetObject(index);
                    obj.transform.parent = m_cSourceRole.GetTrans();
                }
                m_fCreateTime = GameTime.time;
                m_sUpdateStatus = (short)(m_sUpdateStatus + 1);
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:  // 技能发射中间
                // Reapplied every frame, holding the caster 3.5 units below the captured position
                // for the whole middle phase.
                m_cSourceRole.GetTrans().position = new Vector3(m_vecPos.x, m_vecPos.y - 3.5f, m_vecPos.z);
                for (int i = 0; i < m_iHitCount; i ++ )
                {
                    ModColliderProperty pColliderModule = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                    float time = GameTime.time - m_fCreateTime;
                    // The first window that contains the elapsed time starts the caster's collider
                    // with layer list 1 to 5 and then breaks out, so later windows are not checked
                    // on that frame.
                    if (time >= m_lstHitTime[i] && time < m_lstEndTime[i])
                    {
                        if(pColliderModule != null)
                        {
                            FightInfo info = new FightInfo();
                            info._role = m_cSourceRole;
                            // Damage is sent as the negated table value, so 30 becomes -30.
                            info._damage = m_lstHurtValue[i] * -1;
                            info._fightType = (FightInfo.FightType)m_sDamageType;
                            info.hurtBev = SkillHitID;
                            pColliderModule.Start(info, new int[] { 1, 2, 3, 4, 5 });

                            break;
                        }
                    }
                    else if(time > m_lstEndTime[i] && pColliderModule != null)
                    {
                        // A window whose end has passed stops the collider. Such stops come from
                        // windows earlier in index order than the one that starts, so a start on
                        // the same frame is the last call and wins.
                        pColliderModule.Stop();
                    }
                }
                // The finish waits a fixed 8 seconds and for the animation to stop. The caster is
                // then cast to Monster, its HP percentage is set to -1 and Die is called.
                if (GameTime.time - m_fCreateTime > 8f && !pAnimationModule.IsPlaying((ACTION_INDEX)m_iAnimation))
                {
                    
                    Monster monster = m_cSourceRole as Monster;
                    ModAttribute pAttributeModule = monster.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
                    pAttributeModule.UpdateAttributePercent(ATTRIBUTE_TYPE.ATT_HP, -1f, false);
                    monster.Die(false);
                    m_sUpdateStatus = (short)(m_sUpdateStatus + 1);
                }
                break;
            case SKILL_STATUS_SHOOT_END:  // 技能发射结束
                // Removes the dead caster from the scene one frame after it dies.
                SceneManager.RoleMan.DelRole(m_cSourceRole);
                m_sUpdateStatus = (short)(m_sUpdateStatus + 1);
                break;
            case SKILL_STATUS_END:  // 技能结束
                return false;
        }
        return true;
    }
}
