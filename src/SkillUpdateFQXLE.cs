/*
 * Plays a multi-strike skill through a per-frame state machine in Update. It first applies a
 * camera-area feature, then runs the strike cycle m_iCount times, and finally restores the camera
 * area's initial feature. Each strike picks a random nearby enemy, faces it and plays the attack
 * animation. After one delay it spawns an effect near that enemy, and after a second delay it
 * opens the effect's collider as a hit check. Hits reported through HitEnter are added to m_harm,
 * which carries the FightInfo built when the check opened; Init must run before Update so the
 * per-cast counter and flags start cleared.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using NS_RoleBaseFun; 


public class SkillUpdateFQXLE : SkillPlayer
{    
	
    //SKILL STATUS
    const short SKILL_STATUS_NONE = 0;
    /// <summary>
    /// Update moves between these codes with ++ and --, so their values must stay consecutive;
    /// SHOOT_MIDDLE steps back to SHOOT_BEGIN for each further strike.
    /// </summary>
    const short SKILL_STATUS_BEGIN = 1;   
    const short SKILL_STATUS_SHOOT_BEGIN = 2;
    const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    const short SKILL_STATUS_SHOOT_END = 4;
    const short SKILL_STATUS_END = 5;
	
    //SourceRole动作信息
    int m_iAnimation;
    float m_fAnimationSpeed;
	
    //拉镜头震动
    int m_iShakeId;
	
    //SourceRole特效信息
    int m_iEffectId;
    float m_fEffBreakTime;
    string m_strEffectPart;
	
    //震动镜头信息
    bool m_bIsShakeCamera;
	
    //计时器	
    float m_fSCTime;
    float m_fBreakTime;
    //外部业力
    float m_fHitTime;
    float m_fEndTime;
    float m_fHurtValue;
    //伤害类型
    int m_iHitAnimation;
	
	/// <summary>
	/// Number of strikes per cast, compared against count, which SHOOT_BEGIN increments once per
	/// strike.
	/// </summary>
	int m_iCount;
	/// <summary>
	/// Camera area looked up in BEGIN; m_iFaetureId is applied to it at the start and m_iInitalId
	/// at the end.
	/// </summary>
	int m_iAreaId;
	int m_iFaetureId;
	int m_iInitalId;
	
	List<Vector3> listEffPos = new List<Vector3>();
	/// <summary>
	/// Holds the FightInfo of the current strike and collects the hurt boxes reported by HitEnter.
	/// </summary>
	HarmOnce m_harm = new HarmOnce();
	
	/// <summary>
	/// Actor id of the effect spawned in the current strike, used to find that effect's
	/// ColliderCheckObject.
	/// </summary>
	private int m_iNowEffectId;
	
	/// <summary>
	/// Together with m_bIsColl, makes the effect spawn and the hit-check opening happen once per
	/// strike; both are reset in SHOOT_BEGIN.
	/// </summary>
	private bool m_bIsEffect;
	
	private bool m_bIsColl;
	
	/// <summary>
	/// Strikes started in this cast, running from 1 up to m_iCount.
	/// </summary>
	private int count;
	
	private ColliderCheckObject m_collider;
	
	FightCameraArea fca;
	
	private Vector3 m_vecPos;
	/// <summary>
	/// Role aimed at by the current strike: a random nearby enemy, or m_cTargetRole when the enemy
	/// list is empty.
	/// </summary>
	Role mrole;
	
    public SkillUpdateFQXLE()
    {
        m_sTargetType = 0;
        m_sRangeType = 3;
        m_sStopAnimateState = 4;
    }
    /// <summary>
    /// Copies only configured values; per-cast state such as count, the flags and the chosen role
    /// is set later by Init and Update.
    /// </summary>
    public SkillUpdateFQXLE(SkillUpdateFQXLE suec) : base(suec)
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
		m_iCount = suec.m_iCount;
		m_iAreaId = suec.m_iAreaId;
		m_iFaetureId = suec.m_iFaetureId;
		m_iInitalId = suec.m_iInitalId;
    }
	
	/// <summary>
	/// Returns the base resources followed by those of m_iEffectId; a null effect lookup adds
	/// nothing.
	/// </summary>
	public override KeyValuePair<string, Type>[] GetRes()
	{
		List<KeyValuePair<string, Type>> reses = new List<KeyValuePair<string, Type>>();
		reses.AddRange(base.GetRes());
		
		KeyValuePair<string, Type>[] list = UtilityRoleResource.GetEffectResPath(m_iEffectId);
		if (list != null)
		{
			reses.AddRange(list);
		}

		return reses.ToArray();
	}
	public override CSkillBase Clone()
	{
		SkillUpdateFQXLE skillPlayer = new SkillUpdateFQXLE(this);						
		return skillPlayer;
	}				
	/// <summary>
	/// Opens the weapon on Player.Instance and resets per-cast state; mrole, fca and m_collider are
	/// not cleared here and are replaced during Update.
	/// </summary>
	public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
	{
		base.Init(sourceRole,targetRole, targetPos);
		Player.Instance.weaponManager.OpenWeapon();	
		m_iNowEffectId = 0;				
		m_bIsEffect = false; 			
		m_bIsColl     = false;
		listEffPos.Clear();
		count = 0;	
	}

    /// <summary>
    /// Field order here must match Read and TextRead after the base fields, or loaded skills
    /// receive shifted values.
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
		
		cs.Write(m_iCount);
		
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
		
		m_iCount = cs.ReadInt32();
		
		m_iAreaId = cs.ReadInt32();
		m_iFaetureId = cs.ReadInt32();
		m_iInitalId = cs.ReadInt32();
    }

    /// <summary>
    /// Reads one list entry per field in the Write order and advances index past them; an entry
    /// Convert cannot parse throws.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_fAnimationSpeed = Convert.ToSingle(infoList[index++]);
		
        m_iEffectId = Convert.ToInt32(infoList[index++]);
        m_fEffBreakTime = Convert.ToSingle(infoList[index++]);
        m_strEffectPart = (infoList[index++]);
		
		m_bIsShakeCamera = Convert.ToBoolean(infoList[index++]);
		m_iShakeId = Convert.ToInt32(infoList[index++]);
		
        m_fHitTime = Convert.ToSingle(infoList[index++]);
        m_fEndTime = Convert.ToSingle(infoList[index++]);
        m_fHurtValue = Convert.ToSingle(infoList[index++]);
        m_iHitAnimation = Convert.ToInt32(infoList[index++]);
		
		m_iCount = Convert.ToInt32(infoList[index++]);
		m_iAreaId = Convert.ToInt32(infoList[index++]);
		m_iFaetureId = Convert.ToInt32(infoList[index++]);
		m_iInitalId = Convert.ToInt32(infoList[index++]);
    }

    /// <summary>
    /// Stops the source role's collider module, when it has one, before the base teardown.
    /// </summary>
    public override void Destory()
    {
        ModColliderProperty coll = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (coll != null)
        {
            coll.Stop();
        }
        base.Destory();
    }
    /// <summary>
    /// Returns false when the base update fails or END is reached; otherwise true, so the skill
    /// runs again next frame.
    /// </summary>
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        ModAnimation ani = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
		
        switch (m_sUpdateStatus)
        {
		case SKILL_STATUS_BEGIN:
			#region  技能开始 镜头区域初始化
				
				// fca is kept so SHOOT_END restores m_iInitalId on the same area; a missing area
				// only logs a warning and the skill still proceeds.
				fca = BroadcastManager.Instance.GetArea(m_iAreaId);
				if(fca != null)
				{
					fca.ApplyFeature(m_iFaetureId);
				}
				else
				{
					Debug.LogWarning("*****can't find  Camera  AreaId");
				}
				
				m_sUpdateStatus ++;
			#endregion
			break;
			
        case SKILL_STATUS_SHOOT_BEGIN:
			#region 普通攻击动作  在播放动作中修改目标朝向

			
			// Waits while the idle animation plays; this also gates each repeated strike, since
			// SHOOT_MIDDLE switches to idle before stepping back here.
			if (!ani.IsPlaying(ACTION_INDEX.ACTION_INDEX_IDLE))				
			{	
				
				ani.PlayAnimation((ACTION_INDEX)m_iAnimation);
				
				List<Role> myRole = SceneManager.RoleMan.GetNearestEnmitys(m_cSourceRole);
				// Integer Random.Range excludes the upper bound, so 3 enemies give index 0, 1 or
				// 2; with none it returns 0 and the fallback below is used.
				int rangeEntry = UnityEngine.Random.Range(0, myRole.Count);
				if(myRole.Count!=0)
				{
					mrole = myRole[rangeEntry];
				}
				else
				{
					mrole = m_cTargetRole;
				}
				
				// The turn happens only when m_cTargetRole is set, even if mrole came from the
				// enemy list; using the source's own y keeps the turn level.
				if(m_cTargetRole != null)
				{
					m_cSourceRole.GetTrans().LookAt(new Vector3(mrole.GetPos().x,m_cSourceRole.GetPos().y,mrole.GetPos().z));	
				}
				
				// Restarts the strike timer that both delays in SHOOT_MIDDLE are measured from.
				m_fCreateTime = GameTime.time;			
				m_bIsEffect = false; 
				m_bIsColl = false;
				count ++;
				m_sUpdateStatus ++;
			}
			#endregion
			
			break;
        case SKILL_STATUS_SHOOT_MIDDLE:
			#region 特效与伤害
			
			// Spawns the effect once per strike after m_fEffBreakTime; its collider is closed at
			// once so nothing is hit before m_fHitTime.
			if(GameTime.time - m_fCreateTime > m_fEffBreakTime && !m_bIsEffect)
			{
				m_bIsEffect = true;
				if(m_cTargetRole != null)
				{	
					// Placed at mrole's ground position at the source's height.
					m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, new Vector3(mrole.GetPos().x, m_cSourceRole.GetPos().y,mrole.GetPos().z), Quaternion.identity);	
				}
				else
				{
					// Without m_cTargetRole, the position comes from RoleBaseFun with radius 6
					// around the source.
					Vector3 temp = RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), 6f, m_cSourceRole, 0f, 0f);
					m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, temp , Quaternion.identity);
				}
				m_collider = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponentInChildren<ColliderCheckObject>();
				m_collider.CloseCheck();				
			}
			
			// Opens the hit check once per strike after m_fHitTime; m_fHitTime should not be
			// earlier than m_fEffBreakTime, as m_collider comes from the effect spawned above.
			if(GameTime.time - m_fCreateTime > m_fHitTime && !m_bIsColl)
			{
				FightInfo fif = new FightInfo();					
				fif._role = m_cSourceRole;						
				// Damage is stored negative, so m_fHurtValue 100 becomes -100.
				fif._damage = m_fHurtValue*-1;
				if(m_cTargetRole != null)
				{
					fif.attackPoint = mrole.GetPos();					
				}
	
				// With m_iCount 3, strikes 1 and 2 use m_iHitAnimation and strike 3 uses
				// m_iHitAnimation+1.
				if(count == m_iCount)
				{
					fif.hurtBev = (m_iHitAnimation+1);				
				}
				else
				{
					fif.hurtBev = m_iHitAnimation;					
				}
				fif._fightType = (FightInfo.FightType)m_sDamageType;
				m_harm.SetHarmInfo(fif);						
				// Reassigned on every strike because each strike spawns a new effect with its own
				// collider.
				m_collider.OnHitEnter = HitEnter;			
				m_collider.OpenCheck();				

				m_bIsColl = true;
				
				if(m_bIsShakeCamera)
				{
					SingletonMono<ScreenShockController>.GetInstance().Shock(m_iShakeId);
				}		
			}
			
			// When the attack animation ends, idle plays and the collider closes; with fewer than
			// m_iCount strikes done the state drops back to SHOOT_BEGIN, otherwise it moves on to
			// SHOOT_END.
			if (!ani.IsPlaying((ACTION_INDEX)m_iAnimation))
			{	
				ani.PlayAnimation(ACTION_INDEX.ACTION_INDEX_IDLE);
				m_collider.CloseCheck();	
				if(count<m_iCount)
				{
					m_sUpdateStatus -- ;
				}
				else
				{										
					m_sUpdateStatus ++;
				}
			}
			#endregion
			break;
			
        case SKILL_STATUS_SHOOT_END:
			#region 技能收尾 恢复镜头
			// Restores the camera only once idle has stopped playing, the same wait used in
			// SHOOT_BEGIN.
			if (!ani.IsPlaying(ACTION_INDEX.ACTION_INDEX_IDLE))
			{	
				if(fca != null)
				{
					fca.ApplyFeature(m_iInitalId);
				}
				else
				{
					Debug.LogWarning("** FightCameraArea  is  Null**");
				}
				m_sUpdateStatus ++;
				
			}
			#endregion
			break;
			
        case SKILL_STATUS_END:
			#region  普通攻击结束
			
			return false;			
			#endregion
			
        }
        return true;
    }
	
	/// <summary>
	/// Called by the collider while its check is open; colliders named Terrain are skipped, and
	/// only objects with a HurtGameObject are added to m_harm.
	/// </summary>
	private void HitEnter(object sender, HitEventArgs hea)
	{
		Collider collider = hea.collider;
		//判断是否为Terrain
		if(collider.name !="Terrain")
		{
			//判断是否为Hurt Box
			HurtGameObject go = collider.GetComponent<HurtGameObject>();
			if(go != null)
			{					
				m_harm.AddTarget(go);
				
			}
		}
	}

}
