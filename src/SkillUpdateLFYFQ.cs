/*
 * Runs a boss skill that teleports the caster to a fixed point, charges, and then spins two rings
 * of five effect colliders around it in opposite directions. Touching players are hurt once per
 * second, and a player who stays hit long enough is knocked into the air. Update walks
 * m_sUpdateStatus through the SKILL_STATUS_* stages one step per call and returns false after
 * SKILL_STATUS_END. EffectCallBack is the collider callback that feeds the hit state (role,
 * m_bIsHit, m_fTime) which Update reads. Init must reset the per-cast lists and flags before each
 * run, because Clone copies only the configured values.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityUtility;

public class SkillUpdateLFYFQ : CSkillBase
{

    /// <summary>
    /// Stage numbers are consecutive, so Update can advance a stage with m_sUpdateStatus++.
    /// </summary>
    const short SKILL_VALUE_COUNT	=	1;
    const short SKILL_STATUS_NONE = 0;
    const short SKILL_STATUS_BEGIN = 1;					// 开始技能
    const short SKILL_STATUS_BEGIN_END = SKILL_STATUS_BEGIN + 1;			// 等待起始阶段动画播放完
    const short SKILL_STATUS_SHOOT_BEGIN = SKILL_STATUS_BEGIN_END + 1;			// 技能流程阶段动画播放开始
    const short SKILL_STATUS_SHOOT_MIDDLE = SKILL_STATUS_SHOOT_BEGIN + 1;		// 循环阶段动画播放开始
    const short SKILL_STATUS_SHOOT_MIDDLE_END = SKILL_STATUS_SHOOT_MIDDLE + 1;		// 循环阶段结束
    const short SKILL_STATUS_SHOOT_END = SKILL_STATUS_SHOOT_MIDDLE_END + 1;		// 技能流程阶段动画播放完
    const short SKILL_STATUS_END = SKILL_STATUS_SHOOT_END + 1;				// 技能完成

    /// <summary>
    /// Configured values from here to m_iInitalId are the ones Write, Read, TextRead and the copy
    /// constructor carry. Everything below them is per-cast runtime state.
    /// </summary>
    int m_iAnimation;                     //播放带有特效身体的局部动画
    int m_iReadyEffectId;
    float m_fAngleSpeed;
    float m_fContinueTime;
    float m_fHurtValue;
    Vector3 m_vecPos;
    int m_iAreaId;
    int m_iFaetureId;
    int m_iInitalId;

    FightCameraArea fca;

    /// <summary>
    /// m_lstFPos and m_lstBPos each get five spawn points in the BEGIN stage, one for each of six
    /// radius steps except one skipped step.
    /// </summary>
    List<Vector3> m_lstFPos = new List<Vector3>();
    List<Vector3> m_lstBPos = new List<Vector3>();
    /// <summary>
    /// Index of the radius step left out of each ring, chosen at random in the BEGIN stage.
    /// </summary>
    int lstNumF;
    int lstNumB;
    /// <summary>
    /// Effect instance ids returned by AddEffectFixure, kept in pairs so the same index serves both
    /// lists in SHOOT_END and Destory.
    /// </summary>
    List<int> m_iFId = new List<int>();
    List<int> m_iBId = new List<int>();



    List<GameObject> lstFGo = new List<GameObject>();
    List<GameObject> lstBGo = new List<GameObject>();
    List<EffectBase> Fef = new List<EffectBase>();
    List<EffectBase> Bef = new List<EffectBase>();
    /// <summary>
    /// Time of the latest player touch. It is reset by EffectCallBack and after a knock-up, and it
    /// starts the 8-second knock-up countdown.
    /// </summary>
    float m_fTime;
    bool m_bIsHit = false;

    /// <summary>
    /// The last player that touched a collider. Both the damage ticks and HitFly hurt this role.
    /// </summary>
    Role role;
    float m_fHitStartTime = 0f;
    /// <summary>
    /// While true, the SHOOT_MIDDLE_END stage skips re-arming the colliders. It stays true for 2
    /// seconds after a knock-up.
    /// </summary>
    bool m_bIsStart = false;
    bool m_bIsRestart = false;
    float m_fRestartTime = 0f;

    /// <summary>
    /// Defaults: target the nearest player, use the caster as the range origin, and return to
    /// standing when the skill stops.
    /// </summary>
    public SkillUpdateLFYFQ()
    {
        m_sTargetType = (short)AI_TAR_TYPE.AITT_NEAREST_PLAYER;
        m_sRangeType = (short)AI_RANGE_TYPE.AIRT_SELF;
        m_sStopAnimateState = (short)ACTION_INDEX.AN_STAND;
    }

    /// <summary>
    /// Copies only the configured fields. Runtime lists start empty in the new instance and are
    /// cleared again in Init.
    /// </summary>
    public SkillUpdateLFYFQ(SkillUpdateLFYFQ sufq)
        : base(sufq)
    {
        m_iAnimation = sufq.m_iAnimation;
        m_iReadyEffectId = sufq.m_iReadyEffectId;
        m_fAngleSpeed = sufq.m_fAngleSpeed;
        m_fContinueTime = sufq.m_fContinueTime;
        m_fHurtValue = sufq.m_fHurtValue;
        m_vecPos = sufq.m_vecPos;
        m_iAreaId = sufq.m_iAreaId;
        m_iFaetureId = sufq.m_iFaetureId;
        m_iInitalId = sufq.m_iInitalId;
    }

    /// <summary>
    /// Gathers the base resources plus the resources of every effect id this skill spawns, so they
    /// can be loaded before the skill runs. Null results are skipped.
    /// </summary>
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> sr = new List<KeyValuePair<string, System.Type>>();
        if (base.GetRes() != null)
        {
            sr.AddRange(base.GetRes());
        }

        KeyValuePair<string, System.Type>[] mEveakStart = UtilityRoleResource.GetEffectResPath(418);//蓄力
        if (mEveakStart != null)
        {
            sr.AddRange(mEveakStart);
        }

        KeyValuePair<string, System.Type>[] mWaveQiuTi = UtilityRoleResource.GetEffectResPath(431); //气场
        if (mWaveQiuTi != null)
        {
            sr.AddRange(mWaveQiuTi);
        }
        KeyValuePair<string, System.Type>[] mFreeWind = UtilityRoleResource.GetEffectResPath(m_iReadyEffectId);//兰帆炫风
        if (mFreeWind != null)
        {
            sr.AddRange(mFreeWind);
        }

        return sr.ToArray();

    }
    public override CSkillBase Clone()
    {
        SkillUpdateLFYFQ sufq = new SkillUpdateLFYFQ(this);
        return sufq;
    }


    /// <summary>
    /// Clears all per-cast lists and flags, so a reused instance does not index effects from an
    /// earlier cast. It also lowers the shared BossStopLoop flag that can cut the loop short.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_lstFPos.Clear();
        m_lstBPos.Clear();
        m_iFId.Clear();
        m_iBId.Clear();
        lstFGo.Clear();
        lstBGo.Clear();
        Fef.Clear();
        Bef.Clear();

        CSkillBase.BossStopLoop = false;
        m_bIsHit = false;
        m_bIsStart = false;
        m_bIsRestart = false;

    }
    /// <summary>
    /// The field order here must match Read exactly. Otherwise every later value in the stream is
    /// misread.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_iReadyEffectId);
        cs.Write(m_fAngleSpeed);
        cs.Write(m_fContinueTime);
        cs.Write(m_fHurtValue);
        cs.Write(m_vecPos);
        cs.Write(m_iAreaId);
        cs.Write(m_iFaetureId);
        cs.Write(m_iInitalId);
    }
    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_iReadyEffectId = cs.ReadInt32();
        m_fAngleSpeed = cs.ReadFloat();
        m_fContinueTime = cs.ReadFloat();
        m_fHurtValue = cs.ReadFloat();
        m_vecPos = cs.ReadVector3();
        m_iAreaId = cs.ReadInt32();
        m_iFaetureId = cs.ReadInt32();
        m_iInitalId = cs.ReadInt32();
    }

    /// <summary>
    /// Reads the same fields from a text token list, advancing index by one per token. The position
    /// takes three tokens: x, y and z.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_iReadyEffectId = System.Convert.ToInt32(infoList[index++]);
        m_fAngleSpeed = System.Convert.ToSingle(infoList[index++]);
        m_fContinueTime = System.Convert.ToSingle(infoList[index++]);
        m_fHurtValue = System.Convert.ToSingle(infoList[index++]);
        float nX = System.Convert.ToSingle(infoList[index++]);
        float nY = System.Convert.ToSingle(infoList[index++]);
        float nZ = System.Convert.ToSingle(infoList[index++]);
        m_vecPos = new Vector3(nX, nY, nZ);
        m_iAreaId = System.Convert.ToInt32(infoList[index++]);
        m_iFaetureId = System.Convert.ToInt32(infoList[index++]);
        m_iInitalId = System.Convert.ToInt32(infoList[index++]);
    }

    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        // The motion module is used to start the charge animation and to wait until it has
        // finished.
        ModAnimation mAnimation = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);

        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                // Applies the camera feature for this fight area. SHOOT_END restores m_iInitalId
                // on the same area.
                fca = BroadcastManager.Instance.GetArea(m_iAreaId);
                if (fca != null)
                {
                    fca.ApplyFeature(m_iFaetureId);
                }
                else
                {
                    Debug.LogWarning("*****can't find  Camera  AreaId");
                }

                if (m_cTargetRole != null)
                {
                    // Turns the caster toward the target using the caster's own height, so it
                    // rotates only around the vertical axis.
                    m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                }
                m_cSourceRole.GetTrans().position = m_vecPos;

                ModBuffProperty mBuff = (ModBuffProperty)m_cSourceRole.GetModule(MODULE_TYPE.MT_BUFF);
                // Buff 228 is added here and removed again in SHOOT_END.
                mBuff.AddBuff(228);


                // Random.Range with ints excludes the upper bound, so the skipped step is 0 to 4.
                // Steps 0 to 5 give radii 2.6 + k*2.8, from 2.6 up to 16.6. If lstNumF is 2, the
                // front ring uses radii 2.6, 5.4, 11.0, 13.8 and 16.6.
                lstNumF = UnityEngine.Random.Range(0, 5);
                lstNumB = UnityEngine.Random.Range(0, 5);
                for (int k = 0; k < 6; k++)
                {
                    if (k != lstNumF)
                    {
                        m_lstFPos.Add(NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), 2.6f + k * 2.8f, m_cSourceRole, 45, 45));
                    }
                    if (k != lstNumB)
                    {
                        m_lstBPos.Add(NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), 2.6f + k * 2.8f, m_cSourceRole, 225, 225));
                    }
                }

                m_sUpdateStatus++;
                break;

            // Starts the charge animation and effect once. The next stage polls until that
            // animation stops playing.
            case SKILL_STATUS_BEGIN_END:
                mAnimation.PlayAnimation((ACTION_INDEX)m_iAnimation);
                SingletonMono<EffectManager>.GetInstance().AddEffectFixure(418, m_cSourceRole.GetPos(), Quaternion.identity);
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                if (mAnimation.IsPlaying((ACTION_INDEX)m_iAnimation) == false)
                {
                    // Places the 431 effect on all ten spawn points as soon as the charge
                    // animation ends.
                    for (int i = 0; i < 5; i++)
                    {
                        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(431, m_lstFPos[i], Quaternion.identity);
                        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(431, m_lstBPos[i], Quaternion.identity);
                    }
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                // Compares against m_fCreateTime and then resets it here, so the loop duration
                // m_fContinueTime counts from the moment the colliding effects spawn.
                if (GameTime.time - m_fCreateTime > 0.7f)
                {
                    for (int i = 0; i < 5; i++)
                    {
                        m_iFId.Add(SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iReadyEffectId, m_lstFPos[i], Quaternion.identity));
                        m_iBId.Add(SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iReadyEffectId, m_lstBPos[i], Quaternion.identity));
                    }
                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus++;
                }
                break;

            case SKILL_STATUS_SHOOT_MIDDLE_END:
                // The colliders are started with EffectCallBack only while m_bIsStart is false.
                // After a knock-up they stay off until the 2-second restart window ends.
                for (int j = 0; j < 5; j++)
                {
                    lstFGo.Add(Singleton<ActorManager>.GetInstance().GetObject(m_iFId[j]));
                    lstBGo.Add(Singleton<ActorManager>.GetInstance().GetObject(m_iBId[j]));

                    Fef.Add(SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iFId[j]));
                    Bef.Add(SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iBId[j]));

                    if (!m_bIsStart)
                    {
                        if (Fef[j] != null)
                        {
                            Fef[j].ColliderProperty.SetCallBack(EffectCallBack);
                            Fef[j].ColliderProperty.Start();
                            Fef[j].ColliderProperty.DependOn();
                        }
                        if (Bef[j] != null)
                        {
                            Bef[j].ColliderProperty.SetCallBack(EffectCallBack);
                            Bef[j].ColliderProperty.Start();
                            Bef[j].ColliderProperty.DependOn();
                        }
                    }
                }

                for (int i = 0; i < 5; i++)
                {
                    // The front ring turns by a negative angle and the back ring by a positive one
                    // around the vertical axis through the caster. At m_fAngleSpeed 90 they sweep
                    // 90 degrees per second in opposite directions.
                    lstFGo[i].transform.RotateAround(m_cSourceRole.GetPos(), Vector3.up, -1 * m_fAngleSpeed * Time.deltaTime);
                    lstBGo[i].transform.RotateAround(m_cSourceRole.GetPos(), Vector3.up, m_fAngleSpeed * Time.deltaTime);
                }



                if (m_bIsHit)
                {
                    // Damage ticks at most once per second. The first tick comes one second after
                    // the touch, because EffectCallBack sets m_fHitStartTime to the touch time.
                    if (GameTime.time - m_fHitStartTime >= 1f)
                    {
                        m_fHitStartTime = GameTime.time;

                        ModFight mFight = (ModFight)role.GetModule(MODULE_TYPE.MT_FIGHT);
                        FightInfo sFght = new FightInfo();
                        sFght._role = m_cSourceRole;
                        // The damage is passed as the negative of m_fHurtValue.
                        sFght._damage = m_fHurtValue * -1f;
                        sFght._fightType = (FightInfo.FightType)m_sDamageType;
                        sFght.hurtBev = 1;
                        sFght.attackPoint = m_cSourceRole.GetPos();
                        sFght.screenShakeID = 1;
                        sFght.timeScaleID = 1;
                        sFght.skillID = ID;
                        mFight.Hurt(sFght);
                    }
                    // EffectCallBack resets m_fTime on every touch, so the knock-up fires 8
                    // seconds after the latest touch while m_bIsHit stays set.
                    if (GameTime.time - m_fTime > 8f)
                    {
                        m_bIsStart = true;
                        m_bIsRestart = true;
                        for (int i = 0; i < 6; i++)
                        {
                            Fef[i].ColliderProperty.Stop();
                            Bef[i].ColliderProperty.Stop();
                        }
                        m_bIsHit = false;
                        m_fTime = GameTime.time;
                        m_fRestartTime = GameTime.time;
                        HitFly();
                    }
                }

                // Two seconds after a knock-up, m_bIsStart is cleared so the next frame re-arms
                // the colliders.
                if (m_bIsHit == false && m_bIsRestart)
                {
                    if (GameTime.time - m_fRestartTime > 2f)
                    {
                        m_bIsStart = false;
                        m_bIsRestart = false;
                    }
                }


                if (GameTime.time - m_fCreateTime > m_fContinueTime)
                {
                    m_sUpdateStatus++;
                }

                // An external stop request overrides the timer and jumps straight to cleanup,
                // skipping the SHOOT_MIDDLE_END exit by time.
                if (CSkillBase.BossStopLoop == true)
                {
                    m_sUpdateStatus = SKILL_STATUS_SHOOT_END;
                }


                break;
            case SKILL_STATUS_SHOOT_END:
                // Removes all ten spinning effects, removes buff 228 and restores the camera
                // feature that was changed in BEGIN.
                for (int i = 0; i < 5; i++)
                {
                    SingletonMono<EffectManager>.GetInstance().Delete(m_iFId[i]);
                    SingletonMono<EffectManager>.GetInstance().Delete(m_iBId[i]);
                }

                if (m_cSourceRole != null)
                {
                    ModBuffProperty mmBuff = (ModBuffProperty)m_cSourceRole.GetModule(MODULE_TYPE.MT_BUFF);
                    mmBuff.DelBuff(228);
                }

                if (fca != null)
                {
                    fca.ApplyFeature(m_iInitalId);
                }
                else
                {
                    Debug.LogWarning("** FightCameraArea  is  Null**");
                }

                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_END:
                // Returning false ends the skill. Position and id lists stay until the next Init
                // clears them.
                lstFGo.Clear();
                lstBGo.Clear();
                return false;
        }

        return true;
    }
    /// <summary>
    /// Stops the collider of every effect this cast spawned that still exists, so no callback fires
    /// after the skill is destroyed. Missing effects are skipped.
    /// </summary>
    public override void Destory()
    {
        for (int i = 0; i < m_iFId.Count; i++)
        {
            EffectBase fEffect = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iFId[i]);
            if (fEffect != null)
            {
                fEffect.ColliderProperty.Stop();
            }
            EffectBase bEffect = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iBId[i]);
            if (bEffect != null)
            {
                bEffect.ColliderProperty.Stop();
            }
        }
        base.Destory();
    }
    /// <summary>
    /// Only players start the hit timers. Touching another role type leaves the state unchanged,
    /// including role.
    /// </summary>
    private void EffectCallBack(object arg, object arg1)
    {
        // arg1 is read as the Collider that was touched, and its GameObject is mapped back to a
        // Role.
        Collider _otherCollider = arg1 as Collider;
        Role hitRole = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(_otherCollider.gameObject);

        if (hitRole != null && hitRole._roleType == ROLE_TYPE.RT_PLAYER)
        {
            role = hitRole;
            m_bIsHit = true;
            m_fTime = GameTime.time;
            m_fHitStartTime = GameTime.time;

        }
    }
    /*********************ModFight KnockBack********************/
    private void HitFly()
    {
        // Turns the colliders off, then hurts the stored role with the fly hurt behaviour and the
        // up-sky hit animation. Update lowers m_bIsHit and restarts the timers right before this
        // call.
        for (int i = 0; i < 6; i++)
        {
            Fef[i].ColliderProperty.Stop();
            Bef[i].ColliderProperty.Stop();
        }
        ModFight mFight = (ModFight)role.GetModule(MODULE_TYPE.MT_FIGHT);
        FightInfo sFght = new FightInfo();
        sFght._role = m_cSourceRole;
        sFght._damage = m_fHurtValue * -1f;
        sFght._fightType = (FightInfo.FightType)m_sDamageType;
        sFght.screenShakeID = 1;
        sFght.timeScaleID = 1;
        sFght.hurtBev = (short)RoleHurtBevType.FLY;
        mFight.Hurt(sFght,ACTION_INDEX.AN_HIT_UPSKY);
    }

}
