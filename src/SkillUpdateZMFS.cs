/*
 * Runs a timed multi-hit summon skill as a state machine that Update advances one call at a time.
 * Hit timing and damage come from three parallel per-hit lists, which Read or TextRead load and
 * Clone copies. Init must run before Update: it sizes the per-hit flag list and resets the
 * one-shot effect flags. During the attack phase the summoned effect's collider is switched on and
 * off inside each hit window, and a ray effect deals fixed damage through EffectCallBack. The
 * camera render box children are swapped at the start of the skill and restored at the end, and
 * Destory stops both colliders if the skill is torn down mid-cast.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityUtility;

public class SkillUpdateZMFS : CSkillBase
{
    public SkillUpdateZMFS()
    {
        // Targets a position with no range shape.
        m_sTargetType = (short)SKILL_TARGET_TYPE.STT_POS;
        m_sRangeType = (short)SKILL_RANGE_TYPE.SRT_NONE;
        m_sStopAnimateState = (short)ACTION_INDEX.AN_SKILL_FREEZING_END;
    }

    /// <summary>
    /// Copy constructor used by Clone. It rebuilds the three per-hit lists with exactly m_iHitCount
    /// entries each, so the source's lists must hold at least that many items or the list indexer
    /// throws.
    /// </summary>
    public SkillUpdateZMFS(SkillUpdateZMFS suec)
        : base(suec)
    {
        m_iAnimation = suec.m_iAnimation;
        m_iEffectId = suec.m_iEffectId;
        m_fBreakTime = suec.m_fBreakTime;

        m_iHitCount = suec.m_iHitCount;

        m_lstEndTime.Clear();//这里终止时间的集合调整为HitCount个再copy
        m_lstHitTime.Clear();
        m_lstHurtValue.Clear();

        for (int i = 0; i < m_iHitCount; ++i)
        {
            m_lstHitTime.Add(suec.m_lstHitTime[i]);
            m_lstEndTime.Add(suec.m_lstEndTime[i]);
            m_lstHurtValue.Add(suec.m_lstHurtValue[i]);
        }
    }

    /// <summary>
    /// Gathers preload resources: the base skill's, the configured summon effect, and effect 492,
    /// which Update spawns as the ray. A null result from any lookup is skipped.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> reList = new List<KeyValuePair<string, Type>>();

        KeyValuePair<string, Type>[] skill = null;
        skill = base.GetRes();
        if (skill != null)
        {
            reList.AddRange(skill);
        }

        KeyValuePair<string, Type>[] effectRes = null;
        effectRes = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (effectRes != null)
        {
            reList.AddRange(effectRes);
        }
        KeyValuePair<string, Type>[] effectRes2 = null;
        effectRes2 = UtilityRoleResource.GetEffectResPath(492);
        if (effectRes2 != null)
        {
            reList.AddRange(effectRes2);
        }
        return reList.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateZMFS su = new SkillUpdateZMFS(this);
        return su;
    }

    /// <summary>
    /// Runs before each cast's updates. It clears the one-shot flags and fills m_lstIsHit with
    /// m_iHitCount false entries, which Update indexes in step with the time lists.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);

        m_iNowEffectId = 0;
        m_bIsEffect = false;
        m_bIsFlyEffect = false;

        m_lstIsHit.Clear();
        for(int i = 0 ; i < m_iHitCount ; i++)
        {
            m_lstIsHit.Add(false);
        }
    }

    /// <summary>
    /// Field order must match Read: base data, animation, effect id, break time, hit count, then
    /// one hit/end/hurt triple per hit.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_iEffectId);
        cs.Write(m_fBreakTime);
        cs.Write(m_iHitCount);

        for (int i = 0; i < m_iHitCount; ++i)
        {
            cs.Write(m_lstHitTime[i]);
            cs.Write(m_lstEndTime[i]);
            cs.Write(m_lstHurtValue[i]);
        }
    }

    /// <summary>
    /// Mirrors Write. The hit count read here sets how many triples follow, so if it differs from
    /// what was written, every later read is misaligned.
    /// </summary>
    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_iEffectId = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_iHitCount = cs.ReadInt32();

        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();

        for (int i = 0; i < m_iHitCount; ++i)
        {
            m_lstHitTime.Add(cs.ReadFloat());
            m_lstEndTime.Add(cs.ReadFloat());
            m_lstHurtValue.Add(cs.ReadFloat());
        }
    }

    /// <summary>
    /// Consumes 4 + 3 × m_iHitCount entries and leaves index just past them. For a hit count of 2
    /// that is 10 entries, with each hit laid out as hit time, end time, hurt value.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_iEffectId = Convert.ToInt32(infoList[index++]);
        m_fBreakTime = Convert.ToSingle(infoList[index++]);
        m_iHitCount = Convert.ToInt32(infoList[index++]);
        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();

        for (int i = 0; i < m_iHitCount; ++i)
        {
            m_lstHitTime.Add(Convert.ToSingle(infoList[index++]));
            m_lstEndTime.Add(Convert.ToSingle(infoList[index++]));
            m_lstHurtValue.Add(Convert.ToSingle(infoList[index++]));
        }
    }

    public override void Destory()
    {

        // The source collider module and the summoned effect's collider are stopped on teardown
        // so no hit window stays armed if the skill ends early.
        ModColliderProperty modCollider =
            m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (modCollider != null)
        {
            modCollider.Stop();
        }
        EffectBase effType =
               SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
        if(effType != null)
        {
            effType.ColliderProperty.Stop();
        }

        base.Destory();
    }

    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        ModAnimation modAni = (ModAnimation)(m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION));

        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                // Hides the map child and shows the child named "15" under the camera render box;
                // SHOOT_END reverses both. If the box is not found, the swap is skipped.
                GameObject gameCameraBox = GameObject.Find("CameraRenderBox");
                if (gameCameraBox != null)
                {
                    gameCameraBox.transform.FindChild("CameraRenderBox_Map").gameObject.SetActiveRecursively(false);
                    gameCameraBox.transform.FindChild("15").gameObject.SetActiveRecursively(true);
                }
                m_sUpdateStatus++;
                break;

            case SKILL_STATUS_SHOOT_BEGIN:
                 modAni.PlayAnimation((ACTION_INDEX)m_iAnimation);

                 // Removes buff 247 only when present; SkillUpdateZMLD adds this buff after its
                 // swallow animation.
                 ModBuffProperty modBuffPro2 =
                     m_cSourceRole.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty;
                if(modBuffPro2.ContainBuff(247))
                {
                    modBuffPro2.DelBuff(247);
                }

                 // Timer origin for every hit window, for the break time and for the 1.5 s ray
                 // delay in the next status.
                 m_fCreateTime = GameTime.time;
                 m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                // Both spawns inside this loop are guarded by flags, so each fires at most once
                // per cast even though the loop runs once per hit.
                for(int i = 0 ; i < m_iHitCount ; i++)
                {
                    if (GameTime.time - m_fCreateTime > m_fBreakTime && m_bIsEffect == false)
                    {
                        m_bIsEffect = true;
                        m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId,
                                                               m_cSourceRole.GetPos(),
                                                               m_cSourceRole.GetTrans().rotation);
                    }

                    // After 1.5 s, spawns ray effect 492 at the Bip001 bone with a vector of five
                    // units opposite the role's facing. Its collider starts with no fight info, so
                    // its damage comes only from EffectCallBack.
                    if(GameTime.time - m_fCreateTime > 1.5f && m_bIsFlyEffect == false)
                    {
                        m_bIsFlyEffect = true;
                        Transform trans = m_cSourceRole.GetTrans().FindChild("MobMesh/Bip001");
                        Vector3 pos = trans.position;
                        int effId = SingletonMono<EffectManager>.GetInstance().AddEffectRay(492,
                                                                         pos,
                                                                         Quaternion.identity,
                                                                         m_cSourceRole.GetTrans().forward * -5.0f);

                        EffectBase effType = SingletonMono<EffectManager>.GetInstance().GetEffectById(effId);
                        effType.ColliderProperty.SetCallBack(new EffectColliderProperty.ColliderCallBack(EffectCallBack));
                        effType.ColliderProperty.Start(null, 0);
                    }

                    ModColliderProperty modCollider =
                       m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;

                    // Elapsed time since the shoot began, compared against this hit's window,
                    // which includes the hit time and excludes the end time.
                    float fTimeCount = GameTime.time - m_fCreateTime;
                    // Inside the window the collider is restarted every frame with fresh fight
                    // info. With a hit time of 0.5 and an end time of 0.8, frames at 0.6 and 0.7
                    // switch it on, and the first frame after 0.8 stops it.
                    if (fTimeCount >= m_lstHitTime[i] && fTimeCount < m_lstEndTime[i])
                    {
                        if (modCollider != null)
                        {
                            FightInfo fightInfo = new FightInfo();
                            fightInfo._role = m_cSourceRole;
                            // The hurt value is sign-flipped, so 120 becomes -120 damage, the same
                            // sign EffectCallBack uses.
                            fightInfo._damage = m_lstHurtValue[i] * -1;
                            fightInfo._fightType = (FightInfo.FightType)m_sDamageType;
                            fightInfo.hurtBev = SkillHitID;

                            EffectBase effType =
                               SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);

                            if(effType != null)
                            {
                                effType.ColliderProperty.Start(fightInfo, (int)ACTION_INDEX.AN_HURT_STAND);
                                // Records that this hit's collider is on, so the else branch knows
                                // to stop it once the window closes.
                                m_lstIsHit[i] = true;
                            }
                        }
                    }
                    else if(fTimeCount > m_lstEndTime[i] && m_lstIsHit[i])
                    {
                        EffectBase effType =
                               SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                        if(effType != null)
                        {
                            effType.ColliderProperty.Stop();
                        }
                        m_lstIsHit[i] = false;
                    }
                }

                // Once the summon animation finishes, the role turns to the target. The source's
                // own y is kept so it only turns horizontally. It then loops the charge animation,
                // gains buff 116, and restarts the timer for the five-second end phase.
                if (!modAni.IsPlaying((ACTION_INDEX)m_iAnimation))
                {
                    m_cSourceRole.GetTrans().LookAt(
                            new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                    modAni.PlayAnimation(ACTION_INDEX.AN_SMART_SKILL_CHARGE, WrapMode.Loop);

                     ModBuffProperty modBuffPro =
                         m_cSourceRole.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty;
                     modBuffPro.AddBuff(116);

                     m_fCreateTime = GameTime.time;
                     m_sUpdateStatus++;
                }
                break;

            case SKILL_STATUS_SHOOT_END:
                // Five seconds after the charge began, buff 116 is removed and the camera children
                // are restored.
                if(GameTime.time - m_fCreateTime > 5.0f)
                {
                    ModBuffProperty modBuffPro =
                     m_cSourceRole.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty;
                    modBuffPro.DelBuff(116);

                    // gameCameraBox was declared in the BEGIN section. Switch sections share one
                    // scope, so it is reassigned here rather than declared again.
                    gameCameraBox = GameObject.Find("CameraRenderBox");
                    if (gameCameraBox != null)
                    {
                        gameCameraBox.transform.FindChild("15").gameObject.SetActiveRecursively(false);
                        gameCameraBox.transform.FindChild("CameraRenderBox_Map").gameObject.SetActiveRecursively(true);
                    }
                    m_sUpdateStatus++;
                }
                break;

            case SKILL_STATUS_END:
                return false;
        }

        return true;
    }

    /// <summary>
    /// Collision callback for ray effect 492, which takes arg1 as the collider that was hit and
    /// ignores arg. Any role whose type differs from the source's takes a fixed 50 physical damage,
    /// passed as -50, with the knock-fly hurt action.
    /// </summary>
    void EffectCallBack(object arg, object arg1)
    {
        Collider col = arg1 as Collider;

        Role role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(col.gameObject);

        if (null != role && role._roleType != m_cSourceRole._roleType)
        {
            ModFight modFight = (ModFight)(role.GetModule(MODULE_TYPE.MT_FIGHT));
            FightInfo fight = new FightInfo();
            fight._role = m_cSourceRole;
            fight._damage = -50;
            fight._fightType = FightInfo.FightType.FT_PHY;
            modFight.Hurt(fight, ACTION_INDEX.AN_HURT_FKSTRIKE_FLY);
        }
    }

    #region member
    /// <summary>
    /// Update moves between statuses with ++, so these values must stay consecutive in the order
    /// they run.
    /// </summary>
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;             //开始技能
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;       //开始攻击
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;      //伤害连段
    private const short SKILL_STATUS_SHOOT_END = 4;         //技能最后的处理
    private const short SKILL_STATUS_END = 5;

    /// <summary>
    /// Parallel per-hit lists indexed by hit number: window start and end in seconds from the shoot
    /// timer, and the hurt value.
    /// </summary>
    private List<float> m_lstHitTime = new List<float>();
    private List<float> m_lstEndTime = new List<float>();
    private List<float> m_lstHurtValue = new List<float>();
    /// <summary>
    /// Rebuilt by Init each cast; entry i is true while hit i's collider is on.
    /// </summary>
    private List<bool> m_lstIsHit = new List<bool>();

    private int m_iAnimation;       //召唤动画
    private int m_iEffectId;        //召唤的特效
    private float m_fBreakTime;     //与动画同步间隔
    private int m_iHitCount;        // 多重击打次数

    /// <summary>
    /// Id of the summoned fixed effect; it stays 0 until SHOOT_MIDDLE spawns it after the break
    /// time.
    /// </summary>
    private int m_iNowEffectId;
    /// <summary>
    /// One-shot spawn flags for the summon and ray effects, reset in Init.
    /// </summary>
    private bool m_bIsEffect;
    private bool m_bIsFlyEffect;
    #endregion
}
