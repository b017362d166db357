/*
 * Runs a timed skill as a state machine that Update steps once per frame, with m_sUpdateStatus
 * walking through the constants below, mostly by increments. While the ready animation plays, an
 * effect is spawned at a random point after 3.2 seconds, and its collider reports hits to HitEnter
 * for a short window. A hit that lands sets m_bHurt through the HH callback; if this happens
 * before the ready animation ends, the second attack is skipped. Otherwise the side the target
 * stands on decides which attack animation and effect play, and the role's head collider is opened
 * briefly with the same HitEnter handler. The copy constructor copies the configuration fields,
 * and Write, Read and TextRead keep them in matching order, while Init resets the per-cast flags.
 */
using XmlConfig;
public class SkillUpdateMJYR : CSkillBase
{
    /// <summary>
    /// Update advances most states with m_sUpdateStatus++, so these values must stay consecutive
    /// and in this order; SHOOT_END leads through BOOM1_BEGIN and BOOM1_MIDDLE to END.
    /// </summary>
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_END = 4;
    public const short SKILL_STATUS_BOOM1_BEGIN = 5;
    public const short SKILL_STATUS_BOOM1_MIDDLE = 6;
    private const short SKILL_STATUS_END = 7;

    int m_iReadyAnimation;
    int m_iAnimation;
    int m_iAnimationRight;
    int m_iAnimationW;
    int m_iHurtID;
    float m_fHurtValue;

    /// <summary>
    /// Screen shake id passed to ScreenShockController when the ground effect is spawned.
    /// </summary>
    int m_iShakeId;

    /// <summary>
    /// Head hit collider of the source role, taken in SHOOT_END once 1.5 seconds have passed.
    /// </summary>
    ColliderCheckObject m_collider;
    HarmOnce m_harm = new HarmOnce();
    /// <summary>
    /// Set by HH when a hit from HitEnter had isWuDi false; checked once the ready animation ends.
    /// </summary>
    bool m_bHurt;
    /// <summary>
    /// True when the target fell on the non-positive side in SHOOT_MIDDLE, so SHOOT_END waits on
    /// m_iAnimationRight instead of m_iAnimation.
    /// </summary>
    bool m_bRight;

    int m_iCount;
    bool m_bIsHita;
    /// <summary>
    /// Guards the one-time spawn, collider hookup and screen shake in SHOOT_BEGIN.
    /// </summary>
    bool m_bIsShake;

    /// <summary>
    /// Collider of the spawned ground effect; assigned only when the 3.2 second spawn runs.
    /// </summary>
    ColliderCheckObject scco;
    /// <summary>
    /// Guards opening the head collider only once in SHOOT_END.
    /// </summary>
    bool m_bHead;

    public SkillUpdateMJYR()
    {
        m_sTargetType = (short)SkillTargetType.ALLY;
        m_sRangeType = (short)SkillRangeType.LINE;
        m_sStopAnimateState = SKILL_STATUS_SHOOT_END;
    }

    /// <summary>
    /// Copies only the configured values; Init resets the runtime flags, and Update assigns the
    /// collider references during the cast.
    /// </summary>
    public SkillUpdateMJYR(SkillUpdateMJYR sun)
        : base(sun)
    {
        m_iReadyAnimation = sun.m_iReadyAnimation;
        m_iAnimation = sun.m_iAnimation;
        m_iAnimationRight = sun.m_iAnimationRight;
        m_iAnimationW = sun.m_iAnimationW;
        m_iHurtID = sun.m_iHurtID;
        m_fHurtValue = sun.m_fHurtValue;
        m_iShakeId = sun.m_iShakeId;
    }
	
    /// <summary>
    /// Collects the base skill's resources plus those of the three effects this skill spawns,
    /// skipping any lookup that returns null; base.GetRes is called once for the check and again
    /// for the copy.
    /// </summary>
    public override System.Collections.Generic.KeyValuePair<string, System.Type>[] GetRes()
    {
        System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, System.Type>> array = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, System.Type>>();
		
		if (base.GetRes() != null)
		{
			array.AddRange(base.GetRes());
		}

        System.Collections.Generic.KeyValuePair<string, System.Type>[] effect1 = UtilityRoleResource.GetEffectResPath(753);
        if (effect1 != null)
        {
            array.AddRange(effect1);
        }
        System.Collections.Generic.KeyValuePair<string, System.Type>[] effect2 = UtilityRoleResource.GetEffectResPath(754);
        if (effect2 != null)
        {
            array.AddRange(effect2);
        }
        System.Collections.Generic.KeyValuePair<string, System.Type>[] effect3 = UtilityRoleResource.GetEffectResPath(755);
        if (effect3 != null)
        {
            array.AddRange(effect3);
        }

        return array.ToArray();
    }
	
    /// <summary>
    /// Builds a new instance through the copy constructor, carrying over configuration but not
    /// runtime state.
    /// </summary>
    public override CSkillBase Clone()
    {
        SkillUpdateMJYR skill = new SkillUpdateMJYR(this);

        return skill;
    }

    public override void Init(Role sourceRole, Role targetRole, UnityEngine.Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);

        // Prepares m_harm with the negated hurt value, e.g. m_fHurtValue 500 gives _damage -500,
        // with the attack point at the source role's position at cast time.
        FightInfo fInfo = new FightInfo();
        fInfo._role = m_cSourceRole;
        fInfo._damage = m_fHurtValue * -1;
        fInfo.hurtBev = 2;
        fInfo.attackPoint = m_cSourceRole.GetPos();
        fInfo._fightType = (FightInfo.FightType)m_sDamageType;
        m_harm.SetHarmInfo(fInfo);

        // Reset here because the copy constructor does not carry these flags.
        m_bHurt = false;
        m_bRight = false;
        m_iCount = 0;
        m_fCreateTime = GameTime.time;
        m_bIsHita = false;
        m_bIsShake = false;
        m_bHead = false;
    }
    /// <summary>
    /// Field order here must match Read and TextRead exactly, after the base class fields.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iReadyAnimation);
        cs.Write(m_iAnimation);
        cs.Write(m_iAnimationRight);
        cs.Write(m_iAnimationW);
        cs.Write(m_iHurtID);
        cs.Write(m_fHurtValue);
        cs.Write(m_iShakeId);
    }
    /// <summary>
    /// Mirrors Write; reading in any other order would shift every later value.
    /// </summary>
    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        m_iReadyAnimation = cs.ReadInt32();
        m_iAnimation = cs.ReadInt32();
        m_iAnimationRight = cs.ReadInt32();
        m_iAnimationW = cs.ReadInt32();
        m_iHurtID = cs.ReadInt32();
        m_fHurtValue = cs.ReadFloat();
        m_iShakeId = cs.ReadInt32();
    }
    /// <summary>
    /// Consumes seven entries after the base ones, moving index past each so the caller continues
    /// after them.
    /// </summary>
    public override void TextRead(System.Collections.Generic.List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iReadyAnimation = System.Convert.ToInt32(infoList[index++]);
        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_iAnimationRight = System.Convert.ToInt32(infoList[index++]);
        m_iAnimationW = System.Convert.ToInt32(infoList[index++]);
        m_iHurtID = System.Convert.ToInt32(infoList[index++]);
        m_fHurtValue = System.Convert.ToSingle(infoList[index++]);
        m_iShakeId = System.Convert.ToInt32(infoList[index++]);
    }
    public override void Destory()
    {
        base.Destory();
    }
    public override bool Update()
    {
        // A failing base update ends the skill before any state work.
        if (!base.Update())
        {
            return false;
        }
        ModAnimation anim = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        //处理角色死亡状态
        if (m_cSourceRole.IsDead())
        {
            // A dead source stops every check on its collider module and returns false, so the
            // skill ends without finishing its states.
            ModColliderProperty moduld = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
            if (moduld != null)
            {
                moduld.StopAll();
            }
            return false;
        }
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN://动作起始点
                {
                    // Starts the ready animation and restarts the timer that the 3.2 and 3.5
                    // second windows in the next state are measured from.
                    anim.PlayAnimation((ACTION_INDEX)m_iReadyAnimation);
                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN://动作开始
                {
                    // Once, 3.2 seconds after the ready animation began, spawns the ground effect
                    // at a random point 19 units around the source but at the target's height,
                    // arms its collider to report to HitEnter and shakes the screen.
                    if (GameTime.time - m_fCreateTime > 3.2f && !m_bIsShake)
                    {
                        UnityEngine.Vector3 randomPos = NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), 19f, m_cSourceRole);
                        int id1 = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(753, new UnityEngine.Vector3(randomPos.x, m_cTargetRole.GetPos().y, randomPos.z), UnityEngine.Quaternion.identity);
                        scco = Singleton<ActorManager>.GetInstance().GetObject(id1).GetComponentInChildren<ColliderCheckObject>();
                        scco.OpenCheck();
                        scco.OnHitEnter = HitEnter;
                        m_bIsShake = true;
                        SingletonMono<ScreenShockController>.GetInstance().Shock(m_iShakeId);
                    }
                    // From 3.5 seconds on, the effect collider is closed on every frame, so it
                    // reports hits only during the roughly 0.3 second window after the spawn.
                    if (GameTime.time - m_fCreateTime > 3.5f)
                    {
                        scco.CloseCheck();
                    }
                    // When the ready animation finishes, a landed hit jumps straight to
                    // BOOM1_MIDDLE, which ends the skill on the following updates; otherwise the
                    // side-based attack follows.
                    if (!anim.IsPlaying((ACTION_INDEX)m_iReadyAnimation))
                    {
                        if (!m_bHurt)
                        {
                            m_bHurt = false;
                            m_sUpdateStatus++;
                        }
                        else
                        {
                            m_sUpdateStatus = SKILL_STATUS_BOOM1_MIDDLE;
                        }
                    }
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE://发射技能瞬间
                {
                    //判断目标的左右
                    UnityEngine.Vector3 angle1 = m_cTargetRole.GetPos() - m_cSourceRole.GetPos();
                    // Heights are zeroed so only the horizontal offset to the target counts.
                    angle1.y = 0;
                    UnityEngine.Vector3 angle2 = m_cSourceRole.GetTrans().right;
                    angle2.y = 0;
                    // Dot of the flat direction to the target with the source's right vector: a
                    // target straight to the right gives 1 and picks m_iAnimation with effect 754,
                    // while straight left gives -1, and zero or negative picks m_iAnimationRight
                    // with 755.
                    float hit = UnityEngine.Vector3.Dot(angle1.normalized, angle2);
                    if (hit > 0)
                    {
                        anim.PlayAnimation((ACTION_INDEX)m_iAnimation);
                        // The effect lands at a random point 18 units around the source, at the
                        // target's height, rotated like the source.
                        UnityEngine.Vector3 randomPos = NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), 18, m_cSourceRole);
                        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(754, new UnityEngine.Vector3(randomPos.x, m_cTargetRole.GetPos().y, randomPos.z), m_cSourceRole.GetTrans().rotation);
                    }
                    else
                    {
                        anim.PlayAnimation((ACTION_INDEX)m_iAnimationRight);
                        UnityEngine.Vector3 randomPos = NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), 18, m_cSourceRole);
                        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(755, new UnityEngine.Vector3(randomPos.x, m_cTargetRole.GetPos().y, randomPos.z), m_cSourceRole.GetTrans().rotation);
                        m_bRight = true;
                    }
                    // Restarts the timer for the head collider window in SHOOT_END.
                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_END://动作结束
                {
                    // 1.5 seconds into the attack, the source's head collider is opened once and
                    // wired to HitEnter; after 2 seconds it is closed on every later frame.
                    if (GameTime.time - m_fCreateTime > 1.5f && !m_bHead)
                    {
                        m_bHead = true;
                        m_collider = m_cSourceRole.roleGameObject.HarmPart[HARM_PART.HEAD];
                        m_collider.OpenCheck();
                        m_collider.OnHitEnter = HitEnter;
                    }
                    if (GameTime.time - m_fCreateTime > 2)
                    {
                        m_collider.CloseCheck();
                    }
                    // Leaves SHOOT_END only when whichever attack animation was chosen has
                    // stopped.
                    if (m_bRight)
                    {
                        if (!anim.IsPlaying((ACTION_INDEX)m_iAnimationRight))
                        {
                            m_sUpdateStatus++;
                        }
                    }
                    else
                    {
                        if (!anim.IsPlaying((ACTION_INDEX)m_iAnimation))
                        {
                            m_sUpdateStatus++;
                        }
                    }
                }
                break;
            // Both BOOM1 states only pass through, one per update, before END returns false.
            case SKILL_STATUS_BOOM1_BEGIN:
                {
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_BOOM1_MIDDLE:
                {
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_END:
                return false;
        }
        return true;
    }

    /// <summary>
    /// Handles hits from both colliders: only roles whose type differs from the source and is not
    /// RT_NPC are hurt, each with the negated hurt value from the colliding object's position, and
    /// HH is attached to learn whether the hit took effect.
    /// </summary>
    private void HitEnter(object sender, HitEventArgs hea)
    {
        UnityEngine.Collider targetObj = hea.collider;
        Role role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(targetObj.gameObject);
        if (role != null)
        {
            if (role._roleType != m_cSourceRole._roleType && role._roleType != ROLE_TYPE.RT_NPC)
            {
                ModFight fight = role.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;
                FightInfo fInfo = new FightInfo();
                fInfo._role = m_cSourceRole;
                fInfo._damage = m_fHurtValue * -1;
                fInfo._fightType = (FightInfo.FightType)m_sDamageType;
                fInfo.attackPoint = ((ColliderCheckObject)sender).transform.position;
                fInfo.hurtBev = 4;
                fInfo.hurtEffectInfo = new FightInfo.HurtEffectInfo(FightInfo.HURT_EFFECT_TYPE.POSITION, 312);
                fInfo.hurtedHandle = new HurtedHandle(HH);
                fight.Hurt(fInfo, ACTION_INDEX.AN_REDWOLF_D);
            }
        }
    }
    /// <summary>
    /// Called back after a hurt; any hit with isWuDi false sets m_bHurt, which only matters while
    /// SHOOT_BEGIN is still waiting on the ready animation.
    /// </summary>
    private void HH(object sender, HurtedArgs e)
    {
        if (!e.isWuDi)
        {
            m_bHurt = true;
        }
    }
}
