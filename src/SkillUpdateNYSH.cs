/*
 * Defines a projectile skill that fires repeatedly. Its table values are loaded from a binary
 * stream (Read) or a text list (TextRead) and saved by Write. Clone copies them through the copy
 * constructor, and Init resets the per-cast state. Update runs a state machine: it switches the
 * camera area, turns the caster toward the target and plays a start animation. It then repeats a
 * charge-and-fire cycle until five shots have fired, and finally restores the camera. Each
 * projectile reports its hit to EffCollisionEnter, which swaps it for an explosion, buffs the
 * struck role and arms the explosion's collider check with SmallHitEnter.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SkillUpdateNYSH : CSkillBase
{
    #region attributes
    //配表内容：
    const short SKILL_VALUE_COUNT = 1;      //配表数值个数
    int m_iAnimation;               //播放动作
    float m_fAnimationSpeed;        //动作播放速度
    string m_strReadyEffectPart;    //蓄力特效挂接部位
    int m_iReadyEffect;             //蓄力特效
    float m_fBreakTime;             //收招中断时间
    string m_strShootEffectPart;    //发射特效挂接部位
    float m_fOffsetTime;            //转身偏移时间
    Vector3 m_vecOffsetPos;         //位置偏移
    int m_iShootEffect;             //发射特效
    int m_iBoomEffect;              //爆炸特效
    float m_fSpeed;                 //速度
    int m_iBuffId;                  //buff id
    int m_iAreaId;                  //相机区域ID
    int m_iFaetureId;               //远离的相机ID
    int m_iInitalId;                //摄像机回归默认动作ID

    /// <summary>
    /// Set once the current cycle has fired, so SHOOT_MIDDLE launches at most one projectile per
    /// animation cycle. It is cleared when the cycle repeats.
    /// </summary>
    bool m_bIsBreak;
    //通用数据：

    const short SKILL_STATUS_NONE = 0;          //初始状态
    const short SKILL_STATUS_BEGIN = 1;         //前摇
    const short SKILL_STATUS_SHOOT_BEGIN = 2;   //蓄力
    const short SKILL_STATUS_SHOOT_MIDDLE = 3;  //射击
    const short SKILL_STATUS_SHOOT_END = 4;     //收招
    const short SKILL_STATUS_END = 5;           //后摇
    /// <summary>
    /// Id of the latest projectile, used right after spawning to fetch its object from
    /// ActorManager.
    /// </summary>
    int m_iNowEffectId;
    /// <summary>
    /// Aim point locked during SHOOT_MIDDLE: the target position raised 0.6 units.
    /// </summary>
    Vector3 m_vecShootTarget;
    #endregion

    GameObject Go;
    /// <summary>
    /// Start time of the current cycle. The shot fires once m_fBreakTime has passed since then.
    /// </summary>
    float m_fBTime;
    /// <summary>
    /// Shots fired in this cast. It only rises when a projectile is actually launched, and reaching
    /// 5 ends the firing loop.
    /// </summary>
    int count;
    /// <summary>
    /// Whether the aim point has been locked for the current cycle.
    /// </summary>
    bool IsPos;
    /// <summary>
    /// Id of the explosion effect spawned by the last hit.
    /// </summary>
    int m_iEffId;
    /// <summary>
    /// Camera area fetched in BEGIN and kept so SHOOT_END can apply the reset feature to the same
    /// area.
    /// </summary>
    FightCameraArea fca;
    #region CSkillBase abstract
    //初始化生成
    public SkillUpdateNYSH()
        : base()
    {
        // Sets single-target, circular-range defaults and the animation state used when the skill
        // stops.
        m_sTargetType = (short)SKILL_TARGET_TYPE.STT_ONE;
        m_sRangeType = (short)SKILL_RANGE_TYPE.SRT_CIRCLE;
        m_sStopAnimateState = (short)ACTION_INDEX.AN_SKILL_ONE_002;
    }

    //公共拷贝构造函数
    public SkillUpdateNYSH(SkillUpdateNYSH sur) : base(sur)
    {
        //配表内容将其他数据   
        m_iAnimation = sur.m_iAnimation;
        m_fAnimationSpeed = sur.m_fAnimationSpeed;
        m_strReadyEffectPart = sur.m_strReadyEffectPart;
        m_fOffsetTime = sur.m_fOffsetTime;
        m_iReadyEffect = sur.m_iReadyEffect;
        m_fBreakTime = sur.m_fBreakTime;
        m_strShootEffectPart = sur.m_strShootEffectPart;
        m_vecOffsetPos = sur.m_vecOffsetPos;
        m_iShootEffect = sur.m_iShootEffect;
        m_iBoomEffect = sur.m_iBoomEffect;
        m_fSpeed = sur.m_fSpeed;
        m_iBuffId = sur.m_iBuffId;
        m_iAreaId = sur.m_iAreaId;
        m_iFaetureId = sur.m_iFaetureId;
        m_iInitalId = sur.m_iInitalId;
    }
    #endregion
    //获取资源列表
    public override KeyValuePair<string, Type>[] GetRes()
    {
        // Combines base resources with the paths of the ready, shoot and explosion effects. A null
        // lookup adds nothing.
        List<KeyValuePair<string, Type>> resPath = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
            resPath.AddRange(base.GetRes());

        KeyValuePair<string, Type>[] rp = UtilityRoleResource.GetEffectResPath(m_iReadyEffect);
        if (rp != null)
            resPath.AddRange(rp);

        rp = UtilityRoleResource.GetEffectResPath(m_iShootEffect);
        if (rp != null)
            resPath.AddRange(rp);

        rp = UtilityRoleResource.GetEffectResPath(m_iBoomEffect);
        if (rp != null)
            resPath.AddRange(rp);

        return resPath.ToArray();
    }
    //写数据

    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        // The field order below must match Read exactly, since the stream carries no field names.
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            cs.Write(m_lstValueScope[i]);
            // A scope with no parsed value is written as an empty string, so the stream keeps one
            // string per scope.
            string strValue = i < m_lstValue.Count ? UnityUtility.UtilityFunction.AnalyticalIntValue(m_lstValue[i]) : "";
            cs.Write(strValue);
        }

        cs.Write(m_iAnimation);
        cs.Write(m_fAnimationSpeed);
        cs.Write(m_strReadyEffectPart);
        cs.Write(m_fOffsetTime);
        cs.Write(m_vecOffsetPos);
        cs.Write(m_iReadyEffect);
        cs.Write(m_fBreakTime);
        cs.Write(m_strShootEffectPart);
        cs.Write(m_iShootEffect);
        cs.Write(m_iBoomEffect);
        cs.Write(m_fSpeed);
        cs.Write(m_iBuffId);
        cs.Write(m_iAreaId);
        cs.Write(m_iFaetureId);
        cs.Write(m_iInitalId);
    }

    //读数据
    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        // Cleared first so a repeated Read replaces the lists instead of appending to them.
        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            m_lstValueScope.Add(cs.ReadFloat());
            string strValue = cs.ReadStr();
            List<List<int>> lstValue =
                UnityUtility.UtilityFunction.AnalyticalStringValue(strValue);

            // A value string that parses to nothing is not added, so m_lstValue can end up shorter
            // than m_lstValueScope. Write handles this case with the empty-string branch.
            if (lstValue.Count > 0)
            {
                m_lstValue.Add(lstValue);
            }
        }

        // Same order as Write: animation, speed, ready part, offset time, offset vector, then the
        // effect and id fields.
        m_iAnimation = cs.ReadInt32();
        m_fAnimationSpeed = cs.ReadFloat();
        m_strReadyEffectPart = cs.ReadStr();
        m_fOffsetTime = cs.ReadFloat();
        m_vecOffsetPos = cs.ReadVector3();
        m_iReadyEffect = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_strShootEffectPart = cs.ReadStr();
        m_iShootEffect = cs.ReadInt32();
        m_iBoomEffect = cs.ReadInt32();
        m_fSpeed = cs.ReadFloat();
        m_iBuffId = cs.ReadInt32();
        m_iAreaId = cs.ReadInt32();
        m_iFaetureId = cs.ReadInt32();
        m_iInitalId = cs.ReadInt32();
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        // The base consumes its entries first. Each step here advances the shared index, so entry
        // order must match the table layout.
        base.TextRead(infoList, ref index);

        m_lstValue.Clear();
        m_lstValueScope.Clear();

        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            m_lstValueScope.Add(Convert.ToSingle(infoList[index++]));
            string strValue = infoList[index++];
            List<List<int>> lstValue =
                UnityUtility.UtilityFunction.AnalyticalStringValue(strValue);

            if (lstValue.Count > 0)
            {
                m_lstValue.Add(lstValue);
            }
        }
        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_fAnimationSpeed = Convert.ToSingle(infoList[index++]);
        m_strReadyEffectPart = infoList[index++];
        m_fOffsetTime = Convert.ToSingle(infoList[index++]);
        // The text layout stores the offset as three separate entries (x, y, z), whereas the
        // binary stream stores one Vector3.
        float posx = Convert.ToSingle(infoList[index++]);
        float posy = Convert.ToSingle(infoList[index++]);
        float posz = Convert.ToSingle(infoList[index++]);
        m_vecOffsetPos = new Vector3(posx, posy, posz);
        m_iReadyEffect = Convert.ToInt32(infoList[index++]);
        m_fBreakTime = Convert.ToSingle(infoList[index++]);
        m_strShootEffectPart = infoList[index++];
        m_iShootEffect = Convert.ToInt32(infoList[index++]);
        m_iBoomEffect = Convert.ToInt32(infoList[index++]);
        m_fSpeed = Convert.ToSingle(infoList[index++]);
        m_iBuffId = Convert.ToInt32(infoList[index++]);
        m_iAreaId = Convert.ToInt32(infoList[index++]);
        m_iFaetureId = Convert.ToInt32(infoList[index++]);
        m_iInitalId = Convert.ToInt32(infoList[index++]);
    }
    public override CSkillBase Clone()
    {
        // The copy constructor carries over table values only, so a clone needs Init before
        // Update.
        SkillUpdateNYSH sus = new SkillUpdateNYSH(this);
        return sus;
    }
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);

        // Resets per-cast flags, the shot counter and effect ids so a reused instance starts a
        // fresh firing loop.
        m_bIsBreak = false;
        m_iNowEffectId = 0;
        count = 0;
        IsPos = false;
        m_iEffId = 0;
    }
    public override bool Update()
    {
        // When the base update reports the skill finished, this state machine does not run.
        if (!base.Update())
            return false;

        ModAnimation ma = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                // A missing camera area only logs a warning; the skill continues, and SHOOT_END
                // later logs instead of restoring.
                fca = BroadcastManager.Instance.GetArea(m_iAreaId);
                if (fca != null)
                {
                    fca.ApplyFeature(m_iFaetureId, null);
                }
                else
                {
                    Debug.LogWarning("*****can't find  Camera  AreaId");
                }

                if (m_cTargetRole != null)
                {
                    Vector3 pos = m_cTargetRole.GetPos();
                    // The target position is flattened to the caster's height so LookAt turns the
                    // caster only around the vertical axis.
                    pos.y = m_cSourceRole.GetPos().y;
                    m_cSourceRole.GetTrans().LookAt(pos);
                }
                else
                {
                    // Without a target no aim point exists; projectiles are only spawned when a
                    // target is present.
                    m_vecShootTarget = Vector3.zero;
                }
                ma.PlayAnimation(ACTION_INDEX.AN_SKILL_TREAD_START);
                ++m_sUpdateStatus;

                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                // When the loop returns here from SHOOT_MIDDLE, the start animation has already
                // ended, so the main animation replays on the very next update.
                if (!ma.IsPlaying(ACTION_INDEX.AN_SKILL_TREAD_START))
                {
                    if (m_cSourceRole != null)
                    {
                        ma.PlayAnimation((ACTION_INDEX)m_iAnimation, m_fAnimationSpeed);
                        SingletonMono<EffectManager>.GetInstance().AddEffectBind(m_iReadyEffect, m_cSourceRole.GetTrans().gameObject);
                    }
                    // Both timers start together. m_fCreateTime gates aiming and m_fBTime gates
                    // firing.
                    m_fCreateTime = GameTime.time;
                    m_fBTime = GameTime.time;
                    ++m_sUpdateStatus;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                // About 0.5 seconds into the cycle, the aim point is locked once and the caster
                // turns toward the target again.
                if (GameTime.time - m_fCreateTime > 0.5f && !IsPos && m_cTargetRole != null)
                {
                    IsPos = true;
                    m_vecShootTarget = m_cTargetRole.GetPos() + new Vector3(0, 0.6f, 0);
                    m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                }
                // Example: with m_fBreakTime 0.8, the shot fires on the first update more than 0.8
                // seconds after the cycle began, and only once because m_bIsBreak is set.
                if (GameTime.time - m_fBTime > m_fBreakTime && !m_bIsBreak)
                {
                    m_bIsBreak = true;
                    count++;
                    CEffectData ebaseData = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iShootEffect);
                    // Only type 4 effects are launched as rays. Any other type, or a missing
                    // entry, logs an error and fires nothing, though count has already risen.
                    if (ebaseData != null && ebaseData.Type == 4)
                    {
                        // The projectile starts at the bone named by m_strShootEffectPart.
                        Vector3 pos = GetMeshPosByBone(m_cSourceRole, m_strShootEffectPart);

                        if (m_cTargetRole != null)
                        {
                            Vector3 pos1 = m_vecShootTarget - pos;
                            // The rotation points from the bone toward the aim point, and the
                            // velocity is m_fSpeed along that local forward axis.
                            m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectRay(m_iShootEffect, pos, Quaternion.LookRotation(pos1), Vector3.forward * m_fSpeed);
                        // The hit callback is attached to the newly spawned projectile. Without a
                        // target, no projectile is spawned and nothing is attached.
                        Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponent<EffectRadial>().SetCallBackFun(EffCollisionEnter);
                        Collider cl = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponent<Collider>();
                        List<Role> ally = SceneManager.RoleMan.GetAllyRole(m_cSourceRole);
                        // Collisions with the caster and its active allies are ignored only when
                        // the caster's own collider is present, enabled and active.
                        if (m_cSourceRole.GetTrans().GetComponent<Collider>() != null && m_cSourceRole.GetTrans().GetComponent<Collider>().enabled && m_cSourceRole.GetTrans().gameObject.activeSelf)
                        {
                            Physics.IgnoreCollision(cl, m_cSourceRole.GetTrans().GetComponent<Collider>());
                            foreach (Role role in ally)
                            {
                                Collider tempco = role.GetTrans().GetComponent<Collider>();
                                if (tempco != null && tempco.enabled && role.GetTrans().gameObject.activeSelf)
                                {

                                    Physics.IgnoreCollision(cl, tempco);
                                }
                            }
                        }
                        }
                    }
                    else
                    {
                        Debug.LogError("The Effect type is Error or there is no Effect." + (ebaseData != null ? ebaseData.Name : m_iShootEffect.ToString()));
                    }
                }
                // Example: count goes 1, 2, 3, 4 with each loop back to SHOOT_BEGIN. The fifth
                // shot makes count 5, and the next animation end moves to SHOOT_END.
                if (!ma.IsPlaying((ACTION_INDEX)m_iAnimation))
                {
                    if (count < 5)
                    {
                        IsPos = false;
                        m_bIsBreak = false;
                        m_sUpdateStatus--;
                    }
                    else
                    {
                        ++m_sUpdateStatus;
                    }
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                // Applies the reset camera feature to the area that BEGIN used.
                if (fca != null)
                {
                    fca.ApplyFeature(m_iInitalId, null);
                }
                else
                {
                    Debug.LogWarning("** FightCameraArea  is  Null**");
                }
                ++m_sUpdateStatus;
                break;
            case SKILL_STATUS_END:
                // Returning false tells the caller the skill has finished.
                return false;
        } 
        return true;
    }

    private void EffCollisionEnter(int id, GameObject go, ContactPoint[] contactPoints)
    {
        // The projectile is deleted before the explosion is placed, so a projectile hits at most
        // once.
        SingletonMono<EffectManager>.GetInstance().Delete(id);
        // The explosion uses the first contact's x and z but the target's height, with the
        // caster's rotation. This assumes a target is still set.
        m_iEffId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure
                    (m_iBoomEffect, new Vector3(contactPoints[0].point.x, m_cTargetRole.GetPos().y, contactPoints[0].point.z), m_cSourceRole.GetTrans().rotation);
        ColliderCheckObject cc = Singleton<ActorManager>.GetInstance().GetObject(m_iEffId).GetComponentInChildren<ColliderCheckObject>();
        // Roles entering the explosion's collider check are passed to SmallHitEnter.
        cc.OnHitEnter = this.SmallHitEnter;
        cc.OpenCheck();

        Role role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(go);
        if (role == null)
        {
            return;
        }
        // The configured buff goes only to a role of a different type, only when m_iBuffId is
        // nonzero, and is not added again if already present.
        if (role._roleType != m_cSourceRole._roleType && m_iBuffId != 0)
        {
            ModBuffProperty ma = (ModBuffProperty)role.GetModule(MODULE_TYPE.MT_BUFF);
            if (ma != null)
            {
                if (!ma.ContainBuff(m_iBuffId))
                {
                    ma.AddBuff(m_iBuffId);
                }
            }
        }
    }
    private void SmallHitEnter(object sender, HitEventArgs hea)
    {
        Collider col = hea.collider;
        Role role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(col.gameObject);
        if (role != null && role._roleType != m_cSourceRole._roleType)
        {
            ModBuffProperty ma = (ModBuffProperty)role.GetModule(MODULE_TYPE.MT_BUFF);
            if (ma != null)
            {
                // Applies the fixed buff id 264 to opposing roles caught by the explosion,
                // skipping roles that already have it.
                if (!ma.ContainBuff(264))
                {
                    ma.AddBuff(264);
                }
            }
        }
    }

    public override void Destory()
    {
        // Only delegates to the base; effects spawned by this skill are not removed here.
        base.Destory();
    }
}
