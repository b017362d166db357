/*
 * Runs a timed skill for the caster. It switches a broadcast camera area to one feature, then
 * plays an animation with a fixed effect at the caster. While the animation plays, it starts the
 * effect's collider once per configured hit window, and afterwards it restores the camera area to
 * a second feature. The per-hit lists of start time, end time and damage are filled together by
 * Read, TextRead or the copy constructor and share the index range 0 to m_iHitCount-1. Init sizes
 * m_lstIsHit to the same count, so it must run before Update. Update advances m_sUpdateStatus one
 * state per call, and fca and m_iNowEffectId carry state from one stage to the next.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityUtility;

public class SkillUpdateZMLH : CSkillBase
{
    const short SKILL_STATUS_NONE = 0;
    const short SKILL_STATUS_BEGIN = 1;
    const short SKILL_STATUS_SHOOT_BEGIN = 2;
    const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    const short SKILL_STATUS_SHOOT_END = 4;
    const short SKILL_STATUS_END = 5;

    int m_iAnimation;
    int m_iEffectId;
    int m_iHitAnimation;
    int m_iHitCount;
    /// <summary>
    /// Seconds after the shoot stage starts at which each hit window opens; index i pairs with the
    /// same index in m_lstEndTime and m_lstHurtValue.
    /// </summary>
    List<float> m_lstHitTime = new List<float>();
    /// <summary>
    /// Seconds after the shoot stage starts at which each hit window closes.
    /// </summary>
    List<float> m_lstEndTime = new List<float>();
    /// <summary>
    /// Damage per window, stored as a positive number and negated when placed into
    /// FightInfo._damage.
    /// </summary>
    List<float> m_lstHurtValue = new List<float>();
    /// <summary>
    /// Per-window flag, true once the effect's collider was started inside that window, so the stop
    /// after the window runs only once.
    /// </summary>
    List<bool> m_lstIsHit = new List<bool>();
    /// <summary>
    /// Broadcast area looked up in the BEGIN stage; m_iFaetureId is applied to it then, and
    /// m_iInitalId is applied in the SHOOT_END stage.
    /// </summary>
    int m_iAreaId;
    int m_iFaetureId;
    int m_iInitalId;
    GameObject Go;
    /// <summary>
    /// Id returned by AddEffectFixure in the SHOOT_BEGIN stage; Init sets it to 0 before each cast.
    /// </summary>
    int m_iNowEffectId;
    CameraPathMovement cpm;
    /// <summary>
    /// Area cached in BEGIN so that SHOOT_END restores the same one; it stays null when the lookup
    /// fails, and the restore is then skipped.
    /// </summary>
    FightCameraArea fca;
    Vector3 m_vecDirection;

    public SkillUpdateZMLH()
    {
        m_sTargetType = (short)SKILL_TARGET_TYPE.UKNOW;
        m_sRangeType = (short)SKILL_RANGE_TYPE.MONSTER_RANGE;
        m_sStopAnimateState = (short)SKILL_STOP_ANIMATE_STATE.STOP_ANIMATE_STATE_MIDDLE;
    }
    /// <summary>
    /// Copies configuration for Clone, taking m_iHitCount entries from each source list, so those
    /// lists must hold at least that many; m_lstIsHit is left for Init to build.
    /// </summary>
    public SkillUpdateZMLH(SkillUpdateZMLH suzmlh)
        :base(suzmlh)
    {
        m_iAnimation = suzmlh.m_iAnimation;
        m_iEffectId = suzmlh.m_iEffectId;
        m_iHitAnimation = suzmlh.m_iHitAnimation;
        m_iHitCount = suzmlh.m_iHitCount;
        m_lstEndTime.Clear();
        m_lstHitTime.Clear();
        m_lstHurtValue.Clear();

        for(int i=0;i < m_iHitCount;i++)
        {
            m_lstHitTime.Add(suzmlh.m_lstHitTime[i]);
            m_lstEndTime.Add(suzmlh.m_lstEndTime[i]);
            m_lstHurtValue.Add(suzmlh.m_lstHurtValue[i]);
        }
        m_iAreaId = suzmlh.m_iAreaId;
        m_iFaetureId = suzmlh.m_iFaetureId;
        m_iInitalId = suzmlh.m_iInitalId;
    }

    /// <summary>
    /// Gathers resource paths to preload: the base resources, the configured effect, and the
    /// JHXS_ON effect bound in BEGIN; any null result is skipped.
    /// </summary>
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> lst = new List<KeyValuePair<string, System.Type>>();

        if (base.GetRes() != null)
        {
            lst.AddRange(base.GetRes());
        }

        // effect
        KeyValuePair<string, System.Type>[] Effres = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (Effres != null)
        {
            lst.AddRange(Effres);
        }

        KeyValuePair<string, System.Type>[] EffresJHXS = UtilityRoleResource.GetEffectResPath((int)EffectEnum.JHXS_ON);
        if (EffresJHXS != null)
        {
            lst.AddRange(EffresJHXS);
        }
       

        return lst.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateZMLH skill = new SkillUpdateZMLH(this);

        return skill;
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);

        m_iNowEffectId = 0;

        // Rebuilds one false flag per hit window, so a reused instance starts with no collider
        // marked as started.
        m_lstIsHit.Clear();

        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstIsHit.Add(false);
        }
    }

    /// <summary>
    /// Field order must match Read exactly: four ints, then m_iHitCount triples of hit time, end
    /// time and damage, then three ints.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_iEffectId);
        cs.Write(m_iHitAnimation);
        cs.Write(m_iHitCount);
        for (int i = 0; i < m_iHitCount; i++)
        {
            cs.Write(m_lstHitTime[i]);
            cs.Write(m_lstEndTime[i]);
            cs.Write(m_lstHurtValue[i]);
        }
        cs.Write(m_iAreaId);
        cs.Write(m_iFaetureId);
        cs.Write(m_iInitalId);

    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_iEffectId = cs.ReadInt32();
        m_iHitAnimation = cs.ReadInt32();
        // The count is read before the lists and drives the loop; a count of zero leaves all three
        // lists empty and gives no hit windows.
        m_iHitCount = cs.ReadInt32();
        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();

        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(cs.ReadFloat());
            m_lstEndTime.Add(cs.ReadFloat());
            m_lstHurtValue.Add(cs.ReadFloat());
        }
        m_iAreaId = cs.ReadInt32();
        m_iFaetureId = cs.ReadInt32();
        m_iInitalId = cs.ReadInt32();
    }

    /// <summary>
    /// Consumes entries in the same order as Read and advances index past them; with a hit count of
    /// 2, this override reads 4 + 6 + 3 = 13 entries after the base's.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_iEffectId = Convert.ToInt32(infoList[index++]);
        m_iHitAnimation = Convert.ToInt32(infoList[index++]);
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

       

        m_iAreaId = Convert.ToInt32(infoList[index++]);
        m_iFaetureId = Convert.ToInt32(infoList[index++]);
        m_iInitalId = Convert.ToInt32(infoList[index++]);

    }

    public override void Destory()
    {
        // Stops the caster's collider module and the effect's collider on teardown, even when
        // the skill ends before its windows close.
        ModColliderProperty cp = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (cp != null)
        {
            cp.Stop();
        }
        EffectBase thiseffect = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
        if (thiseffect != null)
            thiseffect.ColliderProperty.Stop();
        
        base.Destory();
    }

    /// <summary>
    /// Returns false to end the skill, either when base.Update returns false or when the status
    /// reaches END; otherwise it returns true.
    /// </summary>
    public override bool Update()
    {
        if (base.Update() == false)
            return false;

        ModAnimation ma = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);

        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                // Only for skill ID 41007: binds JHXS_ON to the caster's Bip001 bone object and
                // moves the caster to a fixed world position.
                if (this.ID == 41007)
                {
                    GameObject bindGo = GetMeshObjByBone(m_cSourceRole, "MobMesh/Bip001").gameObject;
                    SingletonMono<EffectManager>.GetInstance().AddEffectBind((int)EffectEnum.JHXS_ON, bindGo);
                    m_cSourceRole.GetTrans().position = new Vector3(113.8634f, 302.7954f, 97.45632f);
                }
                //飞出去相机
                fca = BroadcastManager.Instance.GetArea(m_iAreaId);
                // A missing area only logs a message; fca stays null, and SHOOT_END then skips the
                // restore.
                if (fca != null)
                    fca.ApplyFeature(m_iFaetureId);
                else
                    Debug.Log("*****can't find  Area Id ::" + m_iAreaId);

                m_sUpdateStatus++;
                break;

            case SKILL_STATUS_SHOOT_BEGIN:
                ma.PlayAnimation((ACTION_INDEX)m_iAnimation);

                // The effect is placed at the caster's position and rotation; its id is reused for
                // the collider calls in SHOOT_MIDDLE and in Destory.
                m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);

                // Restarts the clock that every hit window is measured against, so window times
                // count from the moment the animation starts.
                m_fCreateTime = GameTime.time;
                m_sUpdateStatus++;
                break;

            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    for (int i = 0; i < m_iHitCount; i++)
                    {
                        ModColliderProperty cp = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;

                        float timeedge = GameTime.time - m_fCreateTime;
                        // Each window is half-open. With hit 0.2 and end 0.5, an elapsed time of
                        // 0.3 starts the collider, and it is started again on every call inside
                        // the window; at 0.6 the collider is stopped once.
                        if (timeedge >= m_lstHitTime[i] && timeedge < m_lstEndTime[i])
                        {
                            if (cp != null)
                            {
                                FightInfo info = new FightInfo()
                                {
                                    _role = m_cSourceRole,
                                    _damage = m_lstHurtValue[i] * (-1),
                                    _fightType = (FightInfo.FightType)m_sDamageType,
                                    hurtBev = (int)RoleHurtBevType.BACK,
                                    attackPoint = m_cSourceRole.GetPos(),
                                    timeScaleID = 1,
                                    skillID = this.ID
                                };
                                //播放一次创建的特效的triggerEffectComponent
                                EffectBase thiseffect = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                                if (thiseffect != null)
                                {
                                    // Windows 0 and 1 start the collider with HUOQIU_EXP; window 2
                                    // and any later window use HUOQIUBAOZA_EXP.
                                    if (i > 1)
                                        thiseffect.ColliderProperty.Start(info, (int)EffectEnum.HUOQIUBAOZA_EXP);
                                    else
                                        thiseffect.ColliderProperty.Start(info, (int)EffectEnum.HUOQIU_EXP);

                                    // The window is marked only when the effect exists, so when
                                    // the effect is missing no later stop call is made.
                                    m_lstIsHit[i] = true;
                                }
                            }
                        }
                        else if (timeedge > m_lstEndTime[i])
                        {
                            // Stops the collider only if this window started it, then clears the
                            // flag so later calls skip this branch.
                            if (m_lstIsHit[i] == true)
                            {
                                //播放一次隐藏特效播放完关闭的triggerEffectComponent
                                EffectBase thiseffect = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                                if (thiseffect != null)
                                    thiseffect.ColliderProperty.Stop();

                                m_lstIsHit[i] = false;
                            }
                        }
                    }

                    // The stage ends when the animation stops; a window still marked as hit at
                    // that point keeps its collider running until Destory stops it.
                    if (ma.IsPlaying((ACTION_INDEX)m_iAnimation) == false)
                    {
                        m_sUpdateStatus++;
                    }
                }
                break;

            case SKILL_STATUS_SHOOT_END:
                if (fca != null)
                {
                    // Returns the camera area to the feature given by m_iInitalId, undoing the
                    // feature applied in BEGIN.
                    fca.ApplyFeature(m_iInitalId);
                }

                m_sUpdateStatus++;
                break;

            case SKILL_STATUS_END:
                // At END the skill reports that it has finished.
                return false;

        }

        return true;
    }
}
