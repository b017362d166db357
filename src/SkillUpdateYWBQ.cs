/*
 * Runs a multi-phase area attack driven by repeated Update calls, with each case of the switch
 * advancing m_sUpdateStatus by one. It applies a camera feature and plays an attack animation,
 * then spawns a fixed effect and fires up to ten ray projectiles toward points on a circle. When a
 * projectile hits, it becomes a ground effect that later shows a warning and then explodes with a
 * short-lived damaging collider. Configuration is loaded by Read or TextRead, saved by Write in
 * the same field order, and copied by the copy constructor that Clone uses. Ten-slot arrays link
 * each projectile's ground effect, warning, explosion and timers, and the collision callbacks
 * EffCollisionEnter and EffectCallBack fill them in.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityUtility;
using NS_RoleBaseFun;

public class SkillUpdateYWBQ : CSkillBase
{
    /// <summary>
    /// Update moves between phases with m_sUpdateStatus++, so these values must stay consecutive
    /// and in this order. The switch handles values 1 to 7, and any other value falls through to a
    /// plain return of true.
    /// </summary>
    const short SKILL_STATUS_NONE = 0;
    const short SKILL_STATUS_BEGIN = 1;
    const short SKILL_STATUS_SHOOT_BEGIN = 2;
    const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    const short SKILL_STATUS_SHOOT_MIDDLE_ONE = 4;
    const short SKILL_STATUS_SHOOT_MIDDLE_TWO = 5;
    const short SKILL_STATUS_SHOOT_END = 6;
    const short SKILL_STATUS_END = 7;

    //动画
    int m_iAnimation;
    float m_fAnimationSpeed;

    int m_iEffectId;
    float m_fEffBreakTime;
    string m_strEffectPart;

    //震屏
    bool m_bIsShakeCamera;
    int m_iShakeId;
    float m_fSCTime;
    float m_fBreakTime;

    //相机区域
    int m_iAreaId;
    int m_iFaetureId;
    int m_iInitalId;

    /// <summary>
    /// These three lists each hold m_iHitCount entries and are filled together. Only
    /// m_lstHurtValue[0] is read when an explosion deals damage.
    /// </summary>
    List<float> m_lstHitTime = new List<float>();
    List<float> m_lstEndTime = new List<float>();
    List<float> m_lstHurtValue = new List<float>();
    int m_iHitCount;

    /// <summary>
    /// Holds the ids of the ray projectiles fired in the current volley, in firing order, so that
    /// EffCollisionEnter can map a projectile id to its slot index.
    /// </summary>
    List<int> m_lstNowEffectId = new List<int>();
    /// <summary>
    /// Holds the aim points and the directions from the muzzle, appended once per fired slot.
    /// m_lisDir is read back by slot index when each ray is oriented.
    /// </summary>
    List<Vector3> m_lisShootTarget = new List<Vector3>();
    List<Vector3> m_lisDir = new List<Vector3>();

    int m_iBombEffId;
    float m_fBombBreakTime;

    int m_iWarningEffId;
    int m_iBoonEffId;

    string m_strShootEffectPart;

    int m_iShootEffect;

    //施放中的Fca
    FightCameraArea fca;

    /// <summary>
    /// Becomes true once the volley is fired, so the SHOOT_MIDDLE_ONE case fires only one volley
    /// per cast. Init resets it.
    /// </summary>
    bool m_bEff;

    /// <summary>
    /// Time the shooting phase began. All of the break-time delays and the 3-second limit are
    /// measured from this value.
    /// </summary>
    float m_fSCCreateTime;

    /// <summary>
    /// Per-slot state for the ten projectiles, allocated in the BEGIN case. BoomId is the ground
    /// effect, WarningId its warning effect, BoomBoomId the explosion, and the times are restarted
    /// at each stage. Boomed means the slot has exploded, BoomBoomed means its damage window has
    /// closed, and BoomStart means the warning has been shown.
    /// </summary>
    bool[] m_lstEffectBoomed;
    bool[] m_lstEffectBoomStart;
    int[] m_lstEffectBoomId;
    int[] m_lstEffectBoomWarningId;
    float[] m_lstEffectBoomTime;
    int[] m_lstEffectBoomBoomId;
    float[] m_lstEffectBoomBoomTime;
    bool[] m_lstEffectBoomBoomed;

    PlayRoleAnimationOnce m_AnimationOnce;


    public SkillUpdateYWBQ()
    {
        m_sTargetType = 0;
        m_sRangeType = 3;
        m_sStopAnimateState = 4;
    }

    /// <summary>
    /// Copies only the configuration, and builds new lists element by element so the copy does not
    /// share them with subq. Runtime state such as the slot arrays is left to Init and the BEGIN
    /// case. The loops assume that subq's lists hold at least m_iHitCount entries.
    /// </summary>
    public SkillUpdateYWBQ(SkillUpdateYWBQ subq)
        : base(subq)
    {
        //动画
        m_iAnimation = subq.m_iAnimation;
        m_fAnimationSpeed = subq.m_fAnimationSpeed;

        //特效Id
        m_iEffectId = subq.m_iEffectId;

        m_fEffBreakTime = subq.m_fEffBreakTime;

        m_strEffectPart = subq.m_strEffectPart;
        
        //震屏
        m_bIsShakeCamera = subq.m_bIsShakeCamera;
        m_iShakeId = subq.m_iShakeId;

        m_fBreakTime = subq.m_fBreakTime;

        m_iHitCount = subq.m_iHitCount;

        m_lstEndTime.Clear();
        m_lstHitTime.Clear();
        m_lstHurtValue.Clear();
        for (int i=0; i<m_iHitCount; i++)
        {
            m_lstHitTime.Add(subq.m_lstHitTime[i]);
            m_lstEndTime.Add(subq.m_lstEndTime[i]);
            m_lstHurtValue.Add(subq.m_lstHurtValue[i]);
        }

        m_fBombBreakTime = subq.m_fBombBreakTime;

        m_iBombEffId = subq.m_iBombEffId;

        m_iWarningEffId = subq.m_iWarningEffId;
        m_iBoonEffId = subq.m_iBoonEffId;	

        m_strShootEffectPart = subq.m_strShootEffectPart;

        m_iShootEffect = subq.m_iShootEffect;

        m_iAreaId = subq.m_iAreaId;
        m_iFaetureId = subq.m_iFaetureId;
        m_iInitalId = subq.m_iInitalId;
    }

    public override KeyValuePair<string, Type>[] GetRes()
    {
        // Gathers the base skill's resources plus the resource paths of all five effect ids used
        // here. Lookups that return null are skipped.
        List<KeyValuePair<string, Type>> res = new List<KeyValuePair<string, Type>>();
        
		if(base.GetRes()!=null)
		{
			res.AddRange(base.GetRes());
		}
        
        KeyValuePair<string, Type>[] effectIp = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (effectIp != null)
            res.AddRange(effectIp);

        KeyValuePair<string, Type>[] shootEffIp = UtilityRoleResource.GetEffectResPath(m_iShootEffect);
        if (shootEffIp != null)
            res.AddRange(shootEffIp);

        KeyValuePair<string, Type>[] warningEffIp = UtilityRoleResource.GetEffectResPath(m_iWarningEffId);
        if (warningEffIp != null)
            res.AddRange(warningEffIp);

        KeyValuePair<string, Type>[] boomEffIp = UtilityRoleResource.GetEffectResPath(m_iBombEffId);
        if (boomEffIp != null)
            res.AddRange(boomEffIp);

        KeyValuePair<string, Type>[] boonEffIp = UtilityRoleResource.GetEffectResPath(m_iBoonEffId);
        if (boonEffIp != null)
            res.AddRange(boonEffIp);

        return res.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateYWBQ newSkill = new SkillUpdateYWBQ(this);
        return newSkill;
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {     
        base.Init(sourceRole, targetRole, targetPos);

        // Clears the per-cast state so a reused instance fires a fresh volley.
        m_fSCCreateTime = 0;
        m_lstNowEffectId.Clear();
        m_bEff = false;
    }

    public override void Write(UnityUtility.CSerializer cs)
    {
        // The field order here must match Read and TextRead exactly, because both read values back
        // by position.
        base.Write(cs);
        //动画
        cs.Write(m_iAnimation);
        cs.Write(m_fAnimationSpeed);

        //特效Id
        cs.Write(m_iEffectId);

        cs.Write(m_fEffBreakTime);

        cs.Write(m_strEffectPart);

        //震屏
        cs.Write(m_bIsShakeCamera);
        cs.Write(m_iShakeId);

        cs.Write(m_fBreakTime);

        cs.Write(m_iHitCount);
        for (int i = 0; i < m_iHitCount; i++)
        {
            cs.Write(m_lstHitTime[i]);
            cs.Write(m_lstEndTime[i]);
            cs.Write(m_lstHurtValue[i]);
        }

        cs.Write(m_fBombBreakTime);

        cs.Write(m_iBombEffId);

        cs.Write(m_iWarningEffId);
        cs.Write(m_iBoonEffId);

        cs.Write(m_strShootEffectPart);

        cs.Write(m_iShootEffect);

        cs.Write(m_iAreaId);
        cs.Write(m_iFaetureId);
        cs.Write(m_iInitalId);
    }

    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        //动画
        m_iAnimation = cs.ReadInt32();
        m_fAnimationSpeed = cs.ReadFloat();

        //特效Id
        m_iEffectId = cs.ReadInt32();

        m_fEffBreakTime = cs.ReadFloat();

        m_strEffectPart = cs.ReadStr();

        //震屏
        m_bIsShakeCamera = cs.ReadBool();
        m_iShakeId = cs.ReadInt32();

        m_fBreakTime = cs.ReadFloat();

        m_iHitCount = cs.ReadInt32();

        // The lists are cleared before they are refilled, so repeated reads replace the entries
        // instead of appending to old ones.
        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(cs.ReadFloat());
            m_lstEndTime.Add(cs.ReadFloat());
            m_lstHurtValue.Add(cs.ReadFloat());
        }
        m_fBombBreakTime = cs.ReadFloat();

        m_iBombEffId = cs.ReadInt32();

        m_iWarningEffId = cs.ReadInt32();
        m_iBoonEffId = cs.ReadInt32();

        m_strShootEffectPart = cs.ReadStr();

        m_iShootEffect = cs.ReadInt32();

        m_iAreaId = cs.ReadInt32();
        m_iFaetureId = cs.ReadInt32();
        m_iInitalId = cs.ReadInt32();
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        // Each field consumes one entry and advances index. After the base entries this reads 18 +
        // 3 × m_iHitCount values, so with m_iHitCount = 2 it reads 24 values and leaves index just
        // past the last one.
        base.TextRead(infoList, ref index);
        //动画
        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_fAnimationSpeed = Convert.ToSingle(infoList[index++]);

        //特效Id
        m_iEffectId = Convert.ToInt32(infoList[index++]);

        m_fEffBreakTime = Convert.ToSingle(infoList[index++]);

        m_strEffectPart = infoList[index++];

        //震屏
        m_bIsShakeCamera = Convert.ToBoolean(infoList[index++]);
        m_iShakeId = Convert.ToInt32(infoList[index++]);

        m_fBreakTime = Convert.ToSingle(infoList[index++]);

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
        m_fBombBreakTime = Convert.ToSingle(infoList[index++]);

        m_iBombEffId = Convert.ToInt32(infoList[index++]);

        m_iWarningEffId = Convert.ToInt32(infoList[index++]);
        m_iBoonEffId = Convert.ToInt32(infoList[index++]);

        m_strShootEffectPart = infoList[index++];

        m_iShootEffect = Convert.ToInt32(infoList[index++]);

        m_iAreaId = Convert.ToInt32(infoList[index++]);
        m_iFaetureId = Convert.ToInt32(infoList[index++]);
        m_iInitalId = Convert.ToInt32(infoList[index++]);
    }

    public override void Destory()
    {
        // Stops the caster's collider module, then stops the collider of every slot's ground
        // effect and explosion. The null check on m_lstEffectBoomId covers a Destory call that
        // comes before the BEGIN case has allocated the arrays, and ids with no live effect are
        // skipped.
        ModColliderProperty modCollider = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;

        if (modCollider != null)
        {
            modCollider.Stop();
        }

        for (int i = 0; m_lstEffectBoomId != null && i < m_lstEffectBoomId.Length; i++)
        {
            EffectBase effBase = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_lstEffectBoomId[i]);
            if (effBase != null)
            {
                effBase.ColliderProperty.Stop();
            }
            effBase = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_lstEffectBoomBoomId[i]);
            if (effBase != null)
            {
                effBase.ColliderProperty.Stop();
            }
        }

        base.Destory();
    }

    public override bool Update()
    {
        // If the base update reports false, none of this skill's phase logic runs on that tick.
        if (!base.Update())
        {
            return false;
        }

        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                // Applies the camera feature of area m_iAreaId and keeps the area in fca, so that
                // SHOOT_END can restore it with m_iInitalId.
                fca = BroadcastManager.Instance.GetArea(m_iAreaId);

                if (fca != null)
                {
                    fca.ApplyFeature(m_iFaetureId, null);
                }
                else
                {
                    Debug.LogWarning("*****can't find  Camera  AreaId");
                }

                // The slot arrays are sized 10, which matches the ten projectiles in a volley.
                // Explosion ids start at -1 so that a slot that never exploded matches no effect
                // when it is looked up.
                m_lstEffectBoomed = new bool[10];
                m_lstEffectBoomStart = new bool[10];
                m_lstEffectBoomBoomed = new bool[10];

                m_lstEffectBoomId = new int[10];
                m_lstEffectBoomTime = new float[10];
                m_lstEffectBoomWarningId = new int[10];

                m_lstEffectBoomBoomId = new int[10] {-1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
                m_lstEffectBoomBoomTime = new float[10];

                m_sUpdateStatus++;
                break;

            case SKILL_STATUS_SHOOT_BEGIN:
                // Plays animation m_iAnimation once with a 0.2 second fade. It then stamps both
                // timers, which start the delays of the next two phases.
                m_AnimationOnce = new PlayRoleAnimationOnce();
                m_AnimationOnce.SetActor(m_cSourceRole);
                m_AnimationOnce.ResetPlay = true;
                m_AnimationOnce.FadeLength = 0.2f;
                m_AnimationOnce.AniINdex = m_iAnimation;
                m_AnimationOnce.Update();

                m_fCreateTime = GameTime.time;
                m_fSCCreateTime = GameTime.time;
                m_sUpdateStatus++;
                break;

            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    // Waits until more than m_fEffBreakTime has passed since shooting began. For
                    // example, with a value of 0.5 the effect spawns on the first Update after 0.5
                    // s, at the caster's position and rotation.
                    if (GameTime.time - m_fSCCreateTime > m_fEffBreakTime)
                    {
                        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                        
                        m_fCreateTime = GameTime.time;
                        m_sUpdateStatus++;
                    }
                }

                break;

            case SKILL_STATUS_SHOOT_MIDDLE_ONE:
                {
                    // Fires the volley once the bomb delay has passed. Because the phase ends at 3
                    // seconds, a delay longer than 3 s means no volley is fired.
                    if (GameTime.time - m_fSCCreateTime > m_fBombBreakTime && !m_bEff)
                    {
                        m_bEff = true;
                        m_lstNowEffectId.Clear();
                        // The volley centre is a random point 3 units from the caster. Each target
                        // lies 5 units from that centre at 36 × i degrees, so slots 0 to 9 cover
                        // 0, 36, and so on up to 324 degrees around the full circle.
                        Vector3 pos = RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), 3.0f, m_cSourceRole, 0, 0);

                        for (int i = 0; i < 10; i++)
                        {
                            // The slot timer starts at firing time. If the projectile never lands,
                            // this is the time from which the 8-second forced explosion is
                            // measured.
                            m_lstEffectBoomTime[i] = GameTime.time;

                            //将产生的随机点进行记录
                            m_lisShootTarget.Add(RoleBaseFun.GetPosOnSameAngleInRadius(pos, 5.0f, 36 * i));

                            // A projectile is fired only if the shoot effect's table entry is a
                            // ray type, and it starts from the bone named by m_strShootEffectPart.
                            CEffectData eff = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iShootEffect);
                            //发射aoe产生的子弹
                            if (eff != null && eff.Type == (int)CEffectData.EFFECT_TYPE.EFFECT_TYPE_RAY)
                            {
                                //获得枪口位置
                                Vector3 vPos = GetMeshPosByBone(m_cSourceRole, m_strShootEffectPart);
                                m_lisDir.Add(m_lisShootTarget[i] - vPos);
                                m_lstNowEffectId.Add(SingletonMono<EffectManager>.GetInstance().AddEffectRay(m_iShootEffect, vPos, Quaternion.LookRotation(m_lisDir[i]), Vector3.forward));
                            }

                            // Gives each fired projectile the collision callback and makes it
                            // ignore the caster's collider. Allies' colliders are ignored only
                            // while the caster's own collider exists, is enabled and is active,
                            // and only for allies whose colliders are enabled and active.
                            foreach (int item in m_lstNowEffectId)
                            {
                                Singleton<ActorManager>.GetInstance().GetObject(item).GetComponent<EffectRadial>().SetCallBackFun(EffCollisionEnter);
                                Collider effCollider = Singleton<ActorManager>.GetInstance().GetObject(item).GetComponent<Collider>();

                                Physics.IgnoreCollision(effCollider, m_cSourceRole.GetTrans().GetComponent<Collider>());

                                List<Role> roleAlly = SceneManager.RoleMan.GetAllyRole(m_cSourceRole);

                                if (m_cSourceRole.GetTrans().GetComponent<Collider>() != null && m_cSourceRole.GetTrans().GetComponent<Collider>().enabled && m_cSourceRole.GetTrans().gameObject.activeSelf)
                                {
                                    foreach (var itemRole in roleAlly)
                                    {
                                        Collider roleCollider = (itemRole.GetTrans().GetComponent<Collider>());
                                        if (roleCollider != null && roleCollider.enabled && itemRole.GetTrans().gameObject.activeSelf)
                                        {
                                            Physics.IgnoreCollision(effCollider, roleCollider);
                                        }
                                    }

                                }
                            }


                        }
                    }

                    // The flag is cleared after the first shock, so the shake happens at most once
                    // for this instance. It needs a break time under 3 s to happen at all.
                    if (GameTime.time - m_fSCCreateTime > m_fBreakTime && m_bIsShakeCamera)
                    {
                        //只可以有一次振屏
                        m_bIsShakeCamera = false;
                        SingletonMono<ScreenShockController>.GetInstance().Shock(m_iShakeId);
                    }

                    // The projectile phase lasts a fixed 3 seconds from the start of shooting,
                    // whatever the configured delays are.
                    if (GameTime.time - m_fSCCreateTime > 3.0f)
                    {
                        m_fCreateTime = GameTime.time;
                        m_sUpdateStatus++;
                    }
                }

                break;

            //受击
            case SKILL_STATUS_SHOOT_MIDDLE_TWO:
                {
                    // The skill advances only after every slot has closed its damage window. The
                    // per-slot loop below still runs on the tick that advances.
                    bool isAllBoomed = true;
                    for (int i = 0; i < m_lstEffectBoomBoomed.Length; i++)
                    {
                        if (!m_lstEffectBoomBoomed[i])
                        {
                            isAllBoomed = false;
                        }
                    }

                    if (isAllBoomed)
                    {
                        m_sUpdateStatus++;
                    }

                    for (int i = 0; i < m_lstEffectBoomed.Length; i++)
                    {
                        if (!m_lstEffectBoomed[i])
                        {
                            //超过5秒  产生底子  且   底子没被产生
                            if (GameTime.time - m_lstEffectBoomTime[i] >= 5.0f && !m_lstEffectBoomStart[i])
                            {
                                //产生 warning
                                EffectBase effBig = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_lstEffectBoomId[i]);

                                if (effBig != null)
                                {
                                    m_lstEffectBoomStart[i] = true;
                                    m_lstEffectBoomTime[i] = GameTime.time;

                                    m_lstEffectBoomWarningId[i] = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iWarningEffId, effBig.transform.position, effBig.transform.rotation);

                                }
                            }

                            //时间超过8   或者    Warning已经有3秒
                            if (GameTime.time - m_lstEffectBoomTime[i] >= 8.0f || (m_lstEffectBoomStart[i] && GameTime.time - m_lstEffectBoomTime[i] >= 3.0f))
                            {
                                m_lstEffectBoomed[i] = true;

                                EffectBase eff = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_lstEffectBoomId[i]);
                                if (eff != null)
                                {
                                    Vector3 pos = eff.transform.position;
                                    Quaternion rot = eff.transform.rotation;

                                    //爆炸特效
                                    m_lstEffectBoomBoomId[i] = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iBoonEffId, pos, rot);

                                    eff = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_lstEffectBoomBoomId[i]);

                                    FightInfo tempFinght = new FightInfo();
                                    tempFinght._damage = -1 * m_lstHurtValue[0];
                                    tempFinght._role = m_cSourceRole;
                                    tempFinght._fightType = (FightInfo.FightType)m_sDamageType;
                                    tempFinght.hurtBev = 2;

                                    //power随便写的
                                    eff.ColliderProperty.Start(tempFinght, 380);

                                    // Once the explosion exists, the ground effect and its warning
                                    // are removed.
                                    SingletonMono<EffectManager>.GetInstance().Delete(m_lstEffectBoomId[i]);
                                    SingletonMono<EffectManager>.GetInstance().Delete(m_lstEffectBoomWarningId[i]);
                                    //  记录一下时间
                                    m_lstEffectBoomBoomTime[i] = GameTime.time;
                                }
                            }
                        }
                        else
                        {
                            //爆炸后0.3秒  结束伤害
                            if (m_lstEffectBoomed[i] && GameTime.time - m_lstEffectBoomBoomTime[i] >= 0.3f)
                            {
                                EffectBase effBoom = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_lstEffectBoomBoomId[i]);

                                m_lstEffectBoomBoomed[i] = true;
                                if (effBoom != null)
                                {
                                    effBoom.ColliderProperty.Stop();
                                }
                            }
                        }
                    }
                }

                break;

            case SKILL_STATUS_SHOOT_END:
                // Restores the camera area using m_iInitalId, which undoes the feature applied in
                // the BEGIN case.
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

            //攻击结束
            case SKILL_STATUS_END:
                // The method returns straight after Remove, so the list is never enumerated after
                // it has changed. It returns false if this skill is not in the manager's list.
                foreach (var item in CSkillManager.Instance.m_lstSkill)
                {
                    if (item == this)
                    {
                        CSkillManager.Instance.m_lstSkill.Remove(this);
                        Destory();
                        return true;
                    }
                }
                return false;
        }

        return true;
    }

    /// <summary>
    /// Runs when a ray projectile collides. It finds the projectile's slot, defaulting to slot 0 if
    /// the id is not in m_lstNowEffectId, and places a ground effect at the first contact point's x
    /// and z with the caster's height as y. It then restarts the slot timer, hooks EffectCallBack
    /// onto the ground effect's collider, and deletes the projectile.
    /// </summary>
    void EffCollisionEnter(int id, GameObject go, ContactPoint[] contactPoints)
    {
        //将当前的球特效  的位置  生成一个底子特效并记录下来。写一个回调函数到底子特效
        int index = 0;

        for (int i = 0; i < m_lstNowEffectId.Count; i++)
        {
            if (id == m_lstNowEffectId[i])
            {
                index = i;
                break;
            }
        }

        int eff = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iBombEffId, new Vector3(contactPoints[0].point.x, m_cSourceRole.GetPos().y, contactPoints[0].point.z), Quaternion.identity);

        m_lstEffectBoomId[index] = eff;
        m_lstEffectBoomTime[index] = GameTime.time;

        EffectBase effBase = SingletonMono<EffectManager>.GetInstance().GetEffectById(eff);

        effBase.ColliderProperty.SetCallBack(EffectCallBack);
        effBase.ColliderProperty.Start(null, 0);

        SingletonMono<EffectManager>.GetInstance().Delete(id);
    }

    void EffectCallBack(object arg, object arg1)
    {
        // arg is taken as the id of the ground effect whose collider reported. The method finds
        // the slot of that effect.
        int id = (int)arg;

        EffectBase effBase = SingletonMono<EffectManager>.GetInstance().GetEffectById(id);

        int thisNum = 0;
        for (int i = 0; i < m_lstEffectBoomId.Length; i++ )
        {
            if(id == m_lstEffectBoomId[i] )
            {
                // The warning is started right away if the timer has not started it yet. This
                // restarts the slot timer, so the explosion comes 3 seconds later instead of after
                // the 5-second wait. The loop stops at the first matching slot.
                if (!m_lstEffectBoomStart[i])
                {
                    m_lstEffectBoomStart[i] = true;
                    m_lstEffectBoomTime[i] = GameTime.time;
                    thisNum = i;

                    //生成特效
                    m_lstEffectBoomWarningId[thisNum] = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iWarningEffId, effBase.transform.position, effBase.transform.rotation);
                }

                break;
            }
        }
    }
}
