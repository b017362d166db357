/*
 * Runs a timed attack skill as a per-frame state machine: it applies a camera feature, faces the
 * target and plays the cast animation, then spawns a fixed effect after a delay and shakes the
 * camera. For the next ten seconds it opens and closes the effect's collider in configured hit
 * windows. At the end it restores the camera with a second feature id. Each hit window is an entry
 * at the same index in three parallel lists (start time, end time, damage), read and written in
 * that interleaved order. Init must run before Update, because only Init builds the per-window hit
 * flags that Update indexes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityUtility;

/// <summary>
/// 降龙-十八掌-亢龙有悔-得意技
/// </summary>
public class SkillUpdateSGMXHX : CSkillBase
{
    /// <summary>
    /// Update advances m_sUpdateStatus with ++, so these values must stay consecutive in this
    /// order. A status with no case here, such as NONE, falls through to return true.
    /// </summary>
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_END = 4;
    private const short SKILL_STATUS_END = 5;

    //自身动作
    private int m_iAnimation;
    //命中效果
    private int m_iEffectId;
    // 效果开始时间
    private float m_fEffBreakTime;
    // 命中动作
    private int m_iHitAnimation;
    // 命中判定次数
    private int m_iHitCount;
    // 命中TIME
    private List<float> m_lstHitTime = new List<float>();
    // 结束TIME
    private List<float> m_lstEndTime = new List<float>();
    // 伤害数值
    private List<float> m_lstHurtValue = new List<float>();
    // 摄像机效果区域ID
    private int m_iAreaId;
    // 摄像机效果特征ID
    private int m_iFaetureId;
    // 摄像机效果初始
    private int m_iInitalId;

    //效果ID  
    private int m_iNowEffectId;
    //是否播放了效果
    private bool m_bIsEffect;

    /// <summary>
    /// Holds one flag per hit window, set when that window started the effect's collider. It lets
    /// the close-out step run once per window after the window ends, and Init rebuilds it with
    /// m_iHitCount false entries.
    /// </summary>
    private List<bool> m_lstIsHit = new List<bool>();

    /// <summary>
    /// Set in the BEGIN step and read again in SHOOT_END, so the same camera area that got
    /// m_iFaetureId gets m_iInitalId.
    /// </summary>
    FightCameraArea fca = null;

    public SkillUpdateSGMXHX()
    {
        this.m_sTargetType = 0; // 自身
        this.m_sRangeType = 3;  // 矩形
        this.m_sStopAnimateState = 4;
    }


    /// <summary>
    /// Copies configuration only. The loop reads the first m_iHitCount entries of each source list,
    /// so each of those lists must hold at least that many. Runtime state (m_iNowEffectId,
    /// m_bIsEffect, m_lstIsHit) is left for Init.
    /// </summary>
    public SkillUpdateSGMXHX(SkillUpdateSGMXHX suec)
        : base(suec)
    {
        this.m_iAnimation = suec.m_iAnimation;
        this.m_iEffectId = suec.m_iEffectId;
        this.m_fEffBreakTime = suec.m_fEffBreakTime;
        this.m_iHitAnimation = suec.m_iHitAnimation;
        this.m_iHitCount = suec.m_iHitCount;
        this.m_lstEndTime.Clear();
        this.m_lstHitTime.Clear();
        this.m_lstHurtValue.Clear();
        for (int i = 0; i < this.m_iHitCount; i++)
        {
            this.m_lstHitTime.Add(suec.m_lstHitTime[i]);
            this.m_lstEndTime.Add(suec.m_lstEndTime[i]);
            this.m_lstHurtValue.Add(suec.m_lstHurtValue[i]);
        }
        this.m_iAreaId = suec.m_iAreaId;
        this.m_iFaetureId = suec.m_iFaetureId;
        this.m_iInitalId = suec.m_iInitalId;
    }

    /// <summary>
    /// Adds the effect's resource paths to those of the base skill, skipping either part when it is
    /// null.
    /// </summary>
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

    public override CSkillBase Clone()
    {
        CSkillBase retSkill = new SkillUpdateSGMXHX(this);
        return retSkill;
    }

    /// <summary>
    /// Resets per-cast state, so a clone can be reused. The flag list gets exactly m_iHitCount
    /// entries, which the loop in SHOOT_MIDDLE relies on.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, UnityEngine.Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        this.m_iNowEffectId = 0;
        this.m_bIsEffect = false;
        this.m_lstIsHit.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstIsHit.Add(false);
        }
    }

    /// <summary>
    /// The field order here must match Read. Each hit window is written as hit time, end time and
    /// damage together, not list by list.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        cs.Write(this.m_iAnimation);
        cs.Write(this.m_iEffectId);
        cs.Write(this.m_fEffBreakTime);
        cs.Write(this.m_iHitAnimation);
        cs.Write(this.m_iHitCount);

        for (int i = 0; i < this.m_iHitCount; i++)
        {
            cs.Write(this.m_lstHitTime[i]);
            cs.Write(this.m_lstEndTime[i]);
            cs.Write(this.m_lstHurtValue[i]);
        }
        cs.Write(this.m_iAreaId);
        cs.Write(this.m_iFaetureId);
        cs.Write(this.m_iInitalId);
    }

    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        this.m_iAnimation = cs.ReadInt32();
        this.m_iEffectId = cs.ReadInt32();
        this.m_fEffBreakTime = cs.ReadFloat();
        this.m_iHitAnimation = cs.ReadInt32();
        this.m_iHitCount = cs.ReadInt32();
        this.m_lstHitTime.Clear();
        this.m_lstEndTime.Clear();
        this.m_lstHurtValue.Clear();
        for (int i = 0; i < this.m_iHitCount; i++)
        {
            this.m_lstHitTime.Add(cs.ReadFloat());
            this.m_lstEndTime.Add(cs.ReadFloat());
            this.m_lstHurtValue.Add(cs.ReadFloat());
        }
        this.m_iAreaId = cs.ReadInt32();
        this.m_iFaetureId = cs.ReadInt32();
        this.m_iInitalId = cs.ReadInt32();

    }

    /// <summary>
    /// Consumes entries from index onward in the same order as Read. For example, with m_iHitCount
    /// 2 the loop reads six values (hit, end, damage, hit, end, damage), and the three camera ids
    /// follow.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        this.m_iAnimation = Convert.ToInt32(infoList[index++]);
        this.m_iEffectId = Convert.ToInt32(infoList[index++]);
        this.m_fEffBreakTime = Convert.ToSingle(infoList[index++]);
        this.m_iHitAnimation = Convert.ToInt32(infoList[index++]);
        this.m_iHitCount = Convert.ToInt32(infoList[index++]);

        this.m_lstHitTime.Clear();
        this.m_lstEndTime.Clear();
        this.m_lstHurtValue.Clear();
        for (int i = 0; i < this.m_iHitCount; i++)
        {
            this.m_lstHitTime.Add(Convert.ToSingle(infoList[index++]));
            this.m_lstEndTime.Add(Convert.ToSingle(infoList[index++]));
            this.m_lstHurtValue.Add(Convert.ToSingle(infoList[index++]));
        }
        this.m_iAreaId = Convert.ToInt32(infoList[index++]);
        this.m_iFaetureId = Convert.ToInt32(infoList[index++]);
        this.m_iInitalId = Convert.ToInt32(infoList[index++]);

    }

    /// <summary>
    /// Stops the source role's collider and also the collider of the spawned effect, if that effect
    /// still exists, so an interrupted cast leaves neither one running.
    /// </summary>
    public override void Destory()
    {
        ModColliderProperty colliderProperty = this.m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (colliderProperty != null)
        {
            colliderProperty.Stop();
        }
        EffectBase effect = SingletonMono<EffectManager>.GetInstance().GetEffectById(this.m_iNowEffectId);
        if (effect != null)
        {
            effect.ColliderProperty.Stop();
        }

        base.Destory();
    }

    /// <summary>
    /// Called once per frame. It returns false once the base skill stops or this skill reaches END,
    /// and true otherwise. Each call runs at most one status case.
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
                // Applies m_iFaetureId to the camera area if it is found. If it is not found, the
                // skill still goes on and only logs.
                fca = BroadcastManager.Instance.GetArea(m_iAreaId);

                if (fca != null)
                {
                        fca.ApplyFeature(m_iFaetureId, null);
                }
                else
                {
                    UnityEngine.Debug.Log("*****can't find  Camera m_iAreaId ::");
                }


                if (this.m_cTargetRole != null)
                {
                    // Uses the source's own height for the look point, so the role turns only
                    // around the vertical axis.
                    this.m_cSourceRole.GetTrans().LookAt(new Vector3(this.m_cTargetRole.GetPos().x, this.m_cSourceRole.GetPos().y, this.m_cTargetRole.GetPos().z));
                }
                sourceModAnimation.PlayAnimation((ACTION_INDEX)this.m_iAnimation);
                // Starts the clock that m_fEffBreakTime is measured against in the next step.
                this.m_fCreateTime = GameTime.time;
                this.m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                // Waits until more than m_fEffBreakTime has passed since the animation began. The
                // m_bIsEffect check keeps the effect from being spawned twice.
                if (GameTime.time - this.m_fCreateTime > this.m_fEffBreakTime && this.m_bIsEffect == false)
                {
                    this.m_bIsEffect = true;
                    this.m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(this.m_iEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                    Player.Instance.m_cModCamera.ShakeCameraPosition(new Vector3(0.8f, 0.8f, 0.8f), 0.5f);
                    // Restarts the clock, so the hit windows and the ten-second limit below are
                    // counted from the moment the effect spawns.
                    this.m_fCreateTime = GameTime.time;
                    this.m_sUpdateStatus++;                                      
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:

                // Every window is checked each frame, so windows that overlap can all be active at
                // once.
                for (int i = 0; i < m_iHitCount; i++)
                {
                    ModColliderProperty colliderProperty = this.m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;

                    float nTime = GameTime.time - m_fCreateTime;

                    // Window i is open for times in the half-open range from its hit time up to
                    // its end time. With hit times 0.5 and 1.2 and end times 1.0 and 1.8, at nTime
                    // 0.7 only window 0 starts the collider. At 1.1 window 0 closes and window 1
                    // is not yet open. At exactly an end time neither branch runs.
                    if (nTime >= m_lstHitTime[i] && nTime < m_lstEndTime[i])
                    {
                        if (colliderProperty != null)
                        {
                            FightInfo fi = new FightInfo();
                            fi._role = this.m_cSourceRole;
                            // The configured damage is stored as a positive number and negated
                            // here.
                            fi._damage = this.m_lstHurtValue[i] * -1;
                            fi._fightType = (FightInfo.FightType)this.m_sDamageType;
                            fi.hurtBev = this.SkillHitID;

                            EffectBase effect = SingletonMono<EffectManager>.GetInstance().GetEffectById(this.m_iNowEffectId);

                            if (effect != null)
                            {
                            // Windows 0 and 1 pass 380 to the collider and every later window
                            // passes 386.
                            if (i > 1)
                            {
                                effect.ColliderProperty.Start(fi, 386);
                            }
                            else
                            {
                                effect.ColliderProperty.Start(fi, 380);
                            }
                                // Set only when the effect exists, so the close-out branch is
                                // skipped for a window whose effect was never found.
                                m_lstIsHit[i] = true;
                            }
                        }
                    }
                    else if (nTime > m_lstEndTime[i] && m_lstIsHit[i] == true)
                    {
                        EffectBase effect = SingletonMono<EffectManager>.GetInstance().GetEffectById(this.m_iNowEffectId);
                        if (effect != null)
                        {
                            effect.ColliderProperty.Stop();
                        }

                        GameObject go = Singleton<ActorManager>.GetInstance().GetObject(this.m_iNowEffectId);
                        if (go != null)
                        {
                            // The scale grows cumulatively. Each closed window adds 1.5 on x and z
                            // to all three child colliders, so after two windows each has grown by
                            // 3 on both axes.
                            go.transform.FindChild("ColliderBehaviour01").localScale += new Vector3(1.5f, 0f, 1.5f);
                            go.transform.FindChild("ColliderBehaviour02").localScale += new Vector3(1.5f, 0f, 1.5f);
                            go.transform.FindChild("ColliderBehaviour03").localScale += new Vector3(1.5f, 0f, 1.5f);
                        }
                        m_lstIsHit[i] = false;

                    }
                }
         
                // When the cast animation finishes, m_sStopAnimateState is changed from the 4 set
                // in the constructor to 3, while the hit windows keep running.
                if (!sourceModAnimation.IsPlaying((ACTION_INDEX)this.m_iAnimation))
                {                  
                    this.m_sStopAnimateState = 3;
                }

                // Leaves SHOOT_MIDDLE ten seconds after the effect spawned, whatever the window
                // end times are.
                if (GameTime.time - this.m_fCreateTime > 10)
                {                
                    this.m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                // Restores the camera area cached in BEGIN with m_iInitalId.
                if (fca != null)
                {
                    fca.ApplyFeature(m_iInitalId, null);
                }
                else
                {
                    UnityEngine.Debug.LogWarning("** FightCameraArea  is  Null**");
                }
                this.m_sUpdateStatus++;
                break;
            // Returning false tells the caller the skill is over.
            case SKILL_STATUS_END:
                return false;                   
        }

        return true;
    }
}
