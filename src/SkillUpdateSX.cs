/*
 * Runs a dash skill as a per-frame state machine. It turns the caster toward the target, plays the
 * animation and records the start position. It then moves the role each frame through its
 * CharacterController until it touches an enemy or a non-role collider, or until it has moved at
 * least m_fDistence from the start point. A bound effect is attached once at the first moving
 * frame. After the dash, three pass-through states each take one frame before the skill reports it
 * is over.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 降龙-十八掌-神龙摆尾
/// </summary>
public class SkillUpdateSX : CSkillBase
{
    //技能需要使用的数值数量
    private const short SKILL_VALUE_COUNT = 1; 

    /// <summary>
    /// Update steps through these by incrementing m_sUpdateStatus, one state per frame at most, so
    /// they must stay consecutive.
    /// </summary>
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
	private const short SKILL_STATUS_SHOOT_MIDDLE_MIDDLE = 4;
	private const short SKILL_STATUS_SHOOT_MIDDLE_MIDDLE_END = 5;
    private const short SKILL_STATUS_SHOOT_END = 6;
    private const short SKILL_STATUS_END = 7;

    //自身动作
    private int m_iAnimation;
    //命中效果
    private int m_iEffectId;
    //附加效果Mesh节点名称
    private string m_strEffectPart;
    // 移动延迟时间
    private float m_fBreakTime;
	//移动距离
	private float m_fDistence;
	//移动速度
	private float m_fSpeed;

    //是否播放了效果
    private bool m_bIsEffect;

	/// <summary>
	/// Set when the animation starts and compared with the current position to end the dash by
	/// distance.
	/// </summary>
	private Vector3 m_vecStartPos;

    public SkillUpdateSX()
    {
        this.m_sTargetType = 2; // 敌方单体

        this.m_sRangeType = 3;  // 矩形

        this.m_sStopAnimateState = 4;
    }


    /// <summary>
    /// Copies configuration only. m_bIsEffect is reset in Init and m_vecStartPos is set in Update.
    /// </summary>
    public SkillUpdateSX(SkillUpdateSX susx)
        : base(susx)
    {
        this.m_iAnimation = susx.m_iAnimation;
        this.m_iEffectId = susx.m_iEffectId;
        this.m_strEffectPart = susx.m_strEffectPart;
        this.m_fBreakTime = susx.m_fBreakTime;
		this.m_fDistence = susx.m_fDistence;
		this.m_fSpeed = susx.m_fSpeed;
    }

    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> lstRes = new List<KeyValuePair<string, System.Type>>();
        if (base.GetRes() != null)
        {
            lstRes.AddRange(base.GetRes());
        }
        KeyValuePair<string, System.Type>[] arrEffectRes = UtilityRoleResource.GetEffectResPath(this.m_iEffectId);
        if (arrEffectRes != null)
        {
            lstRes.AddRange(arrEffectRes);
        }
        return lstRes.ToArray();
    }

    /// <summary>
    /// Read and TextRead use this same order, including the mesh node name string after the effect
    /// id.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        cs.Write(this.m_iAnimation);
        cs.Write(this.m_iEffectId);
        cs.Write(this.m_strEffectPart);
        cs.Write(this.m_fBreakTime);
		cs.Write(m_fDistence);
		cs.Write(m_fSpeed);
    }

    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        this.m_iAnimation = cs.ReadInt32();
        this.m_iEffectId = cs.ReadInt32();
        this.m_strEffectPart = cs.ReadStr();
        this.m_fBreakTime = cs.ReadFloat();
		this.m_fDistence = cs.ReadFloat();
		this.m_fSpeed = cs.ReadFloat();
    }

    /// <summary>
    /// Takes six entries after the base fields, in the order animation, effect id, mesh node name,
    /// m_fBreakTime, distance, speed.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        this.m_iAnimation = Convert.ToInt32(infoList[index++]);
        this.m_iEffectId = Convert.ToInt32(infoList[index++]);
        this.m_strEffectPart = infoList[index++];
        this.m_fBreakTime = Convert.ToSingle(infoList[index++]);
		m_fDistence = Convert.ToSingle(infoList [index++]);
		m_fSpeed = Convert.ToSingle (infoList [index++]);
    }

    public override CSkillBase Clone()
    {
        CSkillBase retSkill = new SkillUpdateSX(this);
        return retSkill;
    }

    public override void Init(Role sourceRole, Role targetRole, UnityEngine.Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        this.m_bIsEffect = false;
    }

    /// <summary>
    /// Called once per frame. It returns false when the base stops or END is reached.
    /// </summary>
    public override bool Update()
    {
        if (base.Update() == false)
        {
            return false;
        }

        ModAnimation sourceModAnimation = (ModAnimation)this.m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
       
        switch ((int)this.m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                //一开始就转身，转身增加时间会导致动作延迟播放
                 
                Role role = this.m_cTargetRole;

                // Reads the target role's position with no null check, and flattens it to the
                // caster's height so the turn is only around the vertical axis.
                Vector3 roleDir = role.GetPos();
                roleDir.y = this.m_cSourceRole.GetPos().y;
                this.m_cSourceRole.GetTrans().LookAt(roleDir);
                this.m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                if (this.m_cSourceRole != null)
                {
                    sourceModAnimation.PlayAnimation((ACTION_INDEX)this.m_iAnimation);
					// The dash distance is measured from here, the position when the animation
					// starts.
					m_vecStartPos = m_cSourceRole.GetPos();
                }
                this.m_fCreateTime = GameTime.time;
                this.m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:                 	
				{
					//判断是否碰撞到视野范围内的敌人  算是碰撞--取消移动
					float rotationY = UnityEngine.Random.Range(0f, 360f);
					// A new random horizontal direction is picked every frame.
					Quaternion rot = Quaternion.AngleAxis(rotationY, Vector3.up);
					Vector3 normalDirection = rot * Vector3.forward;
					CharacterController cc = m_cSourceRole.GetTrans().GetComponent<CharacterController>();
					// m_bIsEffect makes the effect attach only once per cast. An effect id of 0
					// skips it entirely.
					if((GameTime.time - m_fCreateTime > 0) && (!m_bIsEffect) && (m_iEffectId != 0))
					{
						m_bIsEffect = true;
                        
						GameObject hitPointMeshObj = GetMeshObjByBone(m_cSourceRole, m_strEffectPart).gameObject;
						SingletonMono<EffectManager>.GetInstance().AddEffectBind(this.m_iEffectId, hitPointMeshObj);
					}
					// Each frame the role moves down one unit, forward by speed times frame time,
					// and the same amount in the random direction. With speed 10 and a frame of
					// 0.02 s, that is 0.2 forward plus 0.2 in a random direction.
					cc.Move(Vector3.up * -1);    
					cc.Move( m_cSourceRole.GetTrans().forward * m_fSpeed * GameTime.deltaTime);
					cc.Move( normalDirection * m_fSpeed * GameTime.deltaTime);
					
					//检测是否有可攻击目标
					Vector3  worldpos = cc.transform.position + cc.center;
					
					// These are the centers of the controller's capsule end spheres in world space,
					// one at the top and one at the bottom.
					Vector3 p1 =  worldpos + cc.transform.up * (cc.height * 0.5f - cc.radius);
					Vector3 p2 = worldpos + cc.transform.up * -(cc.height * 0.5f - cc.radius);
					
					// A zero-length sweep of the controller's own capsule along its forward axis,
					// so it reports colliders at the role's current place.
					var results = Physics.CapsuleCastAll(p1, p2, cc.radius, cc.transform.forward, 0);

					foreach (var hit in results)
					{
						{
							GameObject go = hit.collider.gameObject;
							
							// Any hit collider without a Role advances the state and ends the
							// dash, as with a wall.
							Role targetRole = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(go);
							
							if (targetRole != null)
							{
								ModOrganization targetMod = (ModOrganization)targetRole.GetModule(MODULE_TYPE.MT_ORGANIZATION);
								ModOrganization thisMod = (ModOrganization)m_cSourceRole.GetModule(MODULE_TYPE.MT_ORGANIZATION);

								// Roles that are not enemies of the caster are passed over, and
								// the loop goes on to the next hit.
								if (targetMod.IsEnmity(thisMod))
								{									
									if (m_cTargetRole != null)
									{
										this.m_cSourceRole.GetTrans().LookAt(new Vector3(this.m_cTargetRole.GetPos().x, this.m_cSourceRole.GetPos().y, this.m_cTargetRole.GetPos().z));
									}
									this.m_sUpdateStatus++;
									// This break leaves the foreach loop, not the switch. The
									// distance check below only runs if the status has not
									// advanced yet.
									break;
								}
							}
							else
							{
								//碰撞墙壁，不伤敌人
								this.m_sUpdateStatus++;
								break;
							}
						}
						
					} 
					//判断当前位置是否与人物在设置范围内，是 跳出 
					if(this.m_sUpdateStatus == SKILL_STATUS_SHOOT_MIDDLE && (m_cSourceRole.GetPos() - m_vecStartPos).magnitude >= m_fDistence)
					{
						// Runs only if no collision advanced the status this frame, so the state
						// advances by at most one. The magnitude includes any vertical change.
						// With m_fDistence 5 and 0.2 forward per frame, it takes about 25 frames,
						// depending on the random sideways moves.
						if (this.m_cTargetRole != null)
						{
							this.m_cSourceRole.GetTrans().LookAt(new Vector3(this.m_cTargetRole.GetPos().x, this.m_cSourceRole.GetPos().y, this.m_cTargetRole.GetPos().z));
						}
						this.m_sUpdateStatus++;
					}				
				}
				break;
            // These three states do nothing but advance, so the skill lasts three more frames
            // after the dash before END returns false.
            case SKILL_STATUS_SHOOT_MIDDLE_MIDDLE:          
                this.m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE_MIDDLE_END:
                this.m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_END:
                this.m_sUpdateStatus++;
                break;
            case SKILL_STATUS_END:
                return false;
        }

        return true;
    }

    /// <summary>
    /// Adds no cleanup of its own beyond the base skill.
    /// </summary>
    public override void Destory()
    {
        
        base.Destory();
    }
}
