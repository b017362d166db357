/*
 * A jump-and-slam skill for the source role. It leaps to a stored position, plays an animation and
 * a warning effect, then spawns two waves of four effects whose colliders hurt roles of another
 * role type during timed windows. Update runs a state machine on m_sUpdateStatus, and each stage
 * resets m_fCreateTime so the next stage measures its delays from that moment. Configuration
 * arrives through Read or TextRead in a fixed field order that Write mirrors, and the copy
 * constructor carries it into clones. Init must run before Update, since it builds the jump and
 * animation helpers and sizes the hit flags.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using NS_RoleBaseFun;

public class SkillUpdateYWDCD : CSkillBase
{
    /// <summary>
    /// Stage values of m_sUpdateStatus, which Update moves forward by one per stage: 1 sets up and
    /// starts the jump, 2 waits for landing, 3 waits 0.1 s and starts the animation, 4 spawns the
    /// warning effect, 5 resets the timers, 6 runs the first wave, 7 runs the second wave, and 8
    /// finishes. The switch has no case for NONE, so Update just returns true for it.
    /// </summary>
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_END = 4;
    private const short SKILL_STATUS_SHOOT_END1 = 5;
    private const short SKILL_STATUS_SHOOT_END2 = 6;
    private const short SKILL_STATUS_SHOOT_END3 = 7;
    private const short SKILL_STATUS_END = 8;
    #region CD
    /// <summary>
    /// Animation index played in stage 3 and polled in stage 7 to decide when the skill ends. It is
    /// also given to m_AnimationOnce.
    /// </summary>
    private int m_iSkillAni;
    /// <summary>
    /// Shake id used for the landing shake and for both per-wave camera shakes.
    /// </summary>
    private  int m_iShakeId;
    /// <summary>
    /// Duration passed with m_vecPos to the jump helper.
    /// </summary>
    private  float m_fJumpTime;

    /// <summary>
    /// Effect bound to the "MobMesh/Bip001" bone when the skill starts; 0 skips it.
    /// </summary>
    private int m_iEffectId;
    /// <summary>
    /// Jump destination; the role is also turned to face its horizontal direction before jumping.
    /// </summary>
    private Vector3 m_vecPos;
    /// <summary>
    /// Buff added to the source role at start when it is non-zero and a buff module exists.
    /// </summary>
    private int m_iBuffId;
    /// <summary>
    /// Camera area looked up at start. m_iFaetureId is applied to it then, and m_iInitalId is
    /// applied when the animation ends.
    /// </summary>
    private int m_iAreaId;
    private int m_iFaetureId;
    private int m_iInitalId;

    /// <summary>
    /// Warning effect spawned in stage 4 after m_fWarnEffTime seconds, with m_fWarnRot added to the
    /// role's yaw when it is not bound.
    /// </summary>
    private int m_iWarnEff;
    private float m_fWarnEffTime;
    private float m_fWarnRot;

    /// <summary>
    /// First-wave effect, spawned four times m_fEffBreakTime seconds into stage 6, with m_fEffRot
    /// as an extra yaw offset.
    /// </summary>
    private int m_iDCEffectId; 
    private float m_fEffBreakTime;
    private string m_strEffectPart;
    private float m_fEffRot;

    /// <summary>
    /// One-shot camera shake for the first wave. Update clears the flag when the shake fires, so it
    /// fires at most once; m_fBreakTime is measured from m_fSCCreateTime.
    /// </summary>
    private bool m_bIsShakeCamera;
    private Vector3 m_vecSCPosition;
    private float m_fSCTime;
    private float m_fBreakTime;

    private int m_iHitAnimation;
    /// <summary>
    /// Number of hit entries; each entry is a start time, an end time and a hurt value, kept at the
    /// same index across the three lists. Update and HitEnter only read entry 0.
    /// </summary>
    private int m_iHitCount;
    private List<float> m_lstHitTime = new List<float>();
    private List<float> m_lstEndTime = new List<float>();
    private List<float> m_lstHurtValue = new List<float>();
    #endregion
    #region D
    /// <summary>
    /// Second-wave settings, matching the first-wave fields above and used in stage 7. The wave's
    /// four effects sit 45 degrees off the first wave's.
    /// </summary>
    private int m_iDCEffectIdD;
    private float m_fEffBreakTimeD;
    private string m_strEffectPartD;
    private float m_fEffRotD;

    private bool m_bIsShakeCameraD;
    private Vector3 m_vecSCPositionD;
    private float m_fSCTimeD;
    private float m_fBreakTimeD;

    private int m_iHitAnimationD;
    private int m_iHitCountD;
    private List<float> m_lstHitTimeD = new List<float>();
    private List<float> m_lstEndTimeD = new List<float>();
    private List<float> m_lstHurtValueD = new List<float>();
    #endregion


    /// <summary>
    /// Camera area found in stage 1 and kept so stage 7 can restore its initial feature.
    /// </summary>
    private FightCameraArea fca = null;

    /// <summary>
    /// Id of the most recently spawned effect, used at once to find that effect's actor and
    /// collider.
    /// </summary>
    private int m_iNowEffectId;
    /// <summary>
    /// Guards that make each wave spawn its effects only once.
    /// </summary>
    private bool m_bIsEffect;
    private bool m_bIsEffectD;

    /// <summary>
    /// Time base for the camera shakes, reset on entering stage 6 and again on entering stage 7.
    /// </summary>
    private float m_fSCCreateTime;


    /// <summary>
    /// Per-entry flags recording whether a hit window has opened. They gate the one-time close when
    /// the window ends, and Init sizes them to the hit counts.
    /// </summary>
    List<bool> m_lstIsHit = new List<bool>();
    List<bool> m_lstIsHitD = new List<bool>();
    /// <summary>
    /// Colliders of the current wave's four effects, possibly null. They are indexed 0 to 3 right
    /// after being added, so the list must be empty before each wave spawns; stage 6 clears it on
    /// exit for that reason.
    /// </summary>
    List<ColliderCheckObject> m_lstCollider = new List<ColliderCheckObject>();
    private PlayRoleAnimationOnce m_AnimationOnce = null;
    private RoleJump m_AniJump = null;
    private bool m_bJump;


    /// <summary>
    /// Default setup: no target type and a circular range.
    /// </summary>
    public SkillUpdateYWDCD()
        : base()
    {
        m_sTargetType = (Int16)TARGET_TYPE.TT_NONE;
        m_sRangeType = (Int16)CSkillBase.RANGE_TYPE.RANGE_TPYE_CYCLE;
    }
    /// <summary>
    /// Copies only configuration from susp. Per-cast state such as hit flags, helpers and colliders
    /// is left for Init. The list loops assume susp holds at least m_iHitCount and m_iHitCountD
    /// entries in each list.
    /// </summary>
    public SkillUpdateYWDCD(SkillUpdateYWDCD susp)
      : base(susp)
    {
        #region cd
        m_iSkillAni = susp.m_iSkillAni;
        m_iShakeId = susp.m_iShakeId;
        m_fJumpTime = susp.m_fJumpTime;

        m_iEffectId = susp.m_iEffectId;
        m_vecPos = susp.m_vecPos;
        m_iBuffId = susp.m_iBuffId;

        m_iWarnEff = susp.m_iWarnEff;
        m_fWarnEffTime = susp.m_fWarnEffTime;
        m_fWarnRot = susp.m_fWarnRot;

        m_iDCEffectId = susp.m_iDCEffectId;
        m_fEffBreakTime = susp.m_fEffBreakTime;
        m_strEffectPart = susp.m_strEffectPart;
        m_fEffRot = susp.m_fEffRot;

        m_bIsShakeCamera = susp.m_bIsShakeCamera;
        m_vecSCPosition = susp.m_vecSCPosition;
        m_fSCTime = susp.m_fSCTime;
        m_fBreakTime = susp.m_fBreakTime;

        m_iHitAnimation = susp.m_iHitAnimation;
        m_iHitCount = susp.m_iHitCount;
        m_lstEndTime.Clear();
        m_lstHitTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(susp.m_lstHitTime[i]);
            m_lstEndTime.Add(susp.m_lstEndTime[i]);
            m_lstHurtValue.Add(susp.m_lstHurtValue[i]);
        }
        #endregion
        #region D
        m_iDCEffectIdD = susp.m_iDCEffectIdD;
        m_fEffBreakTimeD = susp.m_fEffBreakTimeD;
        m_strEffectPartD = susp.m_strEffectPartD;
        m_fEffRotD = susp.m_fEffRotD;

        m_bIsShakeCameraD = susp.m_bIsShakeCameraD;
        m_vecSCPositionD = susp.m_vecSCPositionD;
        m_fSCTimeD = susp.m_fSCTimeD;
        m_fBreakTimeD = susp.m_fBreakTimeD;

        m_iHitAnimationD = susp.m_iHitAnimationD;
        m_iHitCountD = susp.m_iHitCountD;
        m_lstEndTimeD.Clear();
        m_lstHitTimeD.Clear();
        m_lstHurtValueD.Clear();
        for (int i = 0; i < m_iHitCountD; i++)
        {
            m_lstHitTimeD.Add(susp.m_lstHitTimeD[i]);
            m_lstEndTimeD.Add(susp.m_lstEndTimeD[i]);
            m_lstHurtValueD.Add(susp.m_lstHurtValueD[i]);
        }
        #endregion
        #region fca
        m_iAreaId = susp.m_iAreaId;
        m_iFaetureId = susp.m_iFaetureId;
        m_iInitalId = susp.m_iInitalId;
        #endregion

    }

    /// <summary>
    /// Gathers every resource the skill needs: the base resources, then the paths for the bound,
    /// warning, first-wave and second-wave effects. A null lookup is skipped, so an unset effect
    /// adds nothing.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> ret = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            ret.AddRange(base.GetRes());
        }
        KeyValuePair<string, Type>[] res = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (res != null)
        {
            ret.AddRange(res);
        }

        KeyValuePair<string, Type>[] res1 = UtilityRoleResource.GetEffectResPath(m_iWarnEff);
        if (res1 != null)
        {
            ret.AddRange(res1);
        }

        KeyValuePair<string, Type>[] res2 = UtilityRoleResource.GetEffectResPath(m_iDCEffectId);
        if (res2 != null)
        {
            ret.AddRange(res2);
        }
        KeyValuePair<string, Type>[] res3 = UtilityRoleResource.GetEffectResPath(m_iDCEffectIdD);
        if (res3 != null)
        {
            ret.AddRange(res3);
        }
        return ret.ToArray();
    }
    /// <summary>
    /// Built through the copy constructor, so the clone has the same configuration but still needs
    /// Init before Update.
    /// </summary>
    public override CSkillBase Clone()
    {
        SkillUpdateYWDCD suc = new SkillUpdateYWDCD(this);
        return suc;
    }

    /// <summary>
    /// base.Init runs first because the helpers below read m_cSourceRole, which it presumably
    /// assigns. Everything set here is per-cast state that Update relies on.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_iNowEffectId = 0;
        m_bIsEffect = false;
        m_fSCCreateTime = 0;
        m_lstIsHit.Clear();
        m_lstIsHitD.Clear();

        m_AnimationOnce = new PlayRoleAnimationOnce();
        m_AnimationOnce.Reset();
        m_AnimationOnce.SetActor(m_cSourceRole);
        m_AnimationOnce.AniINdex = m_iSkillAni;

        m_AniJump = new RoleJump();
        m_AniJump.SetActor(m_cSourceRole);
        // Gravity settings handed to the jump helper as they stand.
        m_AniJump.SetDampGravity(1f, 0f, 107f);
        m_bJump = false;
        // Update reads index 0 of both flag lists in stages 6 and 7, so both hit counts must be at
        // least 1 for those stages to run.
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstIsHit.Add(false);
        }
        for (int i = 0; i < m_iHitCountD; i++)
        {
            m_lstIsHitD.Add(false);
        }
        m_lstCollider.Clear();
    }
    /// <summary>
    /// Field order here must match Read exactly, or every later field is read from the wrong bytes.
    /// Hit entries are interleaved as start, end, hurt for each entry in turn.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        #region cd
        cs.Write(m_iSkillAni);
        cs.Write(m_iShakeId);
        cs.Write(m_fJumpTime);

        cs.Write(m_iEffectId);
        cs.Write(m_vecPos);
        cs.Write(m_iBuffId);

        cs.Write(m_iWarnEff);
        cs.Write(m_fWarnEffTime);
        cs.Write(m_fWarnRot);

        cs.Write(m_iDCEffectId);
        cs.Write(m_fEffBreakTime);
        cs.Write(m_strEffectPart);
        cs.Write(m_fEffRot);

        cs.Write(m_bIsShakeCamera);
        cs.Write(m_vecSCPosition);
        cs.Write(m_fSCTime);
        cs.Write(m_fBreakTime);

        cs.Write(m_iHitAnimation);
        cs.Write(m_iHitCount);
        for (int i = 0; i < m_iHitCount; i++)
        {
            cs.Write(m_lstHitTime[i]);
            cs.Write(m_lstEndTime[i]);
            cs.Write(m_lstHurtValue[i]);
        }
        #endregion
        #region D
        cs.Write(m_iDCEffectIdD);
        cs.Write(m_fEffBreakTimeD);
        cs.Write(m_strEffectPartD);
        cs.Write(m_fEffRotD);

        cs.Write(m_bIsShakeCameraD);
        cs.Write(m_vecSCPositionD);
        cs.Write(m_fSCTimeD);
        cs.Write(m_fBreakTimeD);

        cs.Write(m_iHitAnimationD);
        cs.Write(m_iHitCountD);
        for (int i = 0; i < m_iHitCountD; i++)
        {
            cs.Write(m_lstHitTimeD[i]);
            cs.Write(m_lstEndTimeD[i]);
            cs.Write(m_lstHurtValueD[i]);
        }
        #endregion
        #region fca
        cs.Write(m_iAreaId);
        cs.Write(m_iFaetureId);
        cs.Write(m_iInitalId);
        #endregion
    }

    /// <summary>
    /// Mirrors Write field for field. A count is read before its entries; for example, m_iHitCount
    /// 2 is followed by six floats in the order start0, end0, hurt0, start1, end1, hurt1. The lists
    /// are cleared first so a repeated Read does not append.
    /// </summary>
    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        #region cd
        m_iSkillAni = cs.ReadInt32();
        m_iShakeId = cs.ReadInt32();
        m_fJumpTime = cs.ReadFloat();

        m_iEffectId = cs.ReadInt32();
        m_vecPos = cs.ReadVector3();
        m_iBuffId = cs.ReadInt32();

        m_iWarnEff = cs.ReadInt32();
        m_fWarnEffTime = cs.ReadFloat();
        m_fWarnRot = cs.ReadFloat();

        m_iDCEffectId = cs.ReadInt32();
        m_fEffBreakTime = cs.ReadFloat();
        m_strEffectPart = cs.ReadStr();
        m_fEffRot = cs.ReadFloat();

        m_bIsShakeCamera = cs.ReadBool();
        m_vecSCPosition = cs.ReadVector3();
        m_fSCTime = cs.ReadFloat();
        m_fBreakTime = cs.ReadFloat();

        m_iHitAnimation = cs.ReadInt32();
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
        #endregion
        #region D
        m_iDCEffectIdD = cs.ReadInt32();
        m_fEffBreakTimeD = cs.ReadFloat();
        m_strEffectPartD = cs.ReadStr();
        m_fEffRotD = cs.ReadFloat();

        m_bIsShakeCameraD = cs.ReadBool();
        m_vecSCPositionD = cs.ReadVector3();
        m_fSCTimeD = cs.ReadFloat();
        m_fBreakTimeD = cs.ReadFloat();

        m_iHitAnimationD = cs.ReadInt32();
        m_iHitCountD = cs.ReadInt32();
        m_lstHitTimeD.Clear();
        m_lstEndTimeD.Clear();
        m_lstHurtValueD.Clear();
        for (int i = 0; i < m_iHitCountD; i++)
        {
            m_lstHitTimeD.Add(cs.ReadFloat());
            m_lstEndTimeD.Add(cs.ReadFloat());
            m_lstHurtValueD.Add(cs.ReadFloat());
        }
        #endregion        
        m_iAreaId = cs.ReadInt32();
        m_iFaetureId = cs.ReadInt32();
        m_iInitalId = cs.ReadInt32();
    }
    /// <summary>
    /// Reads the same fields as Read from consecutive strings, each vector taking three entries for
    /// x, y and z. index is advanced past every entry consumed, so the caller can continue reading
    /// after this skill. Convert throws on text that does not parse.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        #region cd
        m_iSkillAni = Convert.ToInt32(infoList[index++]);
        m_iShakeId = Convert.ToInt32(infoList[index++]);
        m_fJumpTime = Convert.ToSingle(infoList[index++]);

        m_iEffectId = Convert.ToInt32(infoList[index++]);
        float fX = Convert.ToSingle(infoList[index++]);
        float fY = Convert.ToSingle(infoList[index++]);
        float fZ = Convert.ToSingle(infoList[index++]);
        m_vecPos = new Vector3(fX, fY, fZ);
        m_iBuffId = Convert.ToInt32(infoList[index++]);

        m_iWarnEff = Convert.ToInt32(infoList[index++]);
        m_fWarnEffTime = Convert.ToSingle(infoList[index++]);
        m_fWarnRot = Convert.ToSingle(infoList[index++]);

        m_iDCEffectId = Convert.ToInt32(infoList[index++]);
        m_fEffBreakTime = Convert.ToSingle(infoList[index++]);
        // Taken as raw text, so this entry consumes one string with no conversion.
        m_strEffectPart = infoList[index++];
        m_fEffRot = Convert.ToSingle(infoList[index++]);
        m_bIsShakeCamera = Convert.ToBoolean(infoList[index++]);
        fX = Convert.ToSingle(infoList[index++]);
        fY = Convert.ToSingle(infoList[index++]);
        fZ = Convert.ToSingle(infoList[index++]);
        m_vecSCPosition = new Vector3(fX, fY, fZ);
        m_fSCTime = Convert.ToSingle(infoList[index++]);
        m_fBreakTime = Convert.ToSingle(infoList[index++]);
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
        #endregion
        #region D
        m_iDCEffectIdD = Convert.ToInt32(infoList[index++]);
        m_fEffBreakTimeD = Convert.ToSingle(infoList[index++]);
        m_strEffectPartD = infoList[index++];
        m_fEffRotD = Convert.ToSingle(infoList[index++]);
        m_bIsShakeCameraD = Convert.ToBoolean(infoList[index++]);

        fX = Convert.ToSingle(infoList[index++]);
        fY = Convert.ToSingle(infoList[index++]);
        fZ = Convert.ToSingle(infoList[index++]);
        m_vecSCPositionD = new Vector3(fX, fY, fZ);
        m_fSCTimeD = Convert.ToSingle(infoList[index++]);
        m_fBreakTimeD = Convert.ToSingle(infoList[index++]);
        m_iHitAnimationD = Convert.ToInt32(infoList[index++]);
        m_iHitCountD = Convert.ToInt32(infoList[index++]);
        m_lstHitTimeD.Clear();
        m_lstEndTimeD.Clear();
        m_lstHurtValueD.Clear();
        for (int i = 0; i < m_iHitCountD; i++)
        {
            m_lstHitTimeD.Add(Convert.ToSingle(infoList[index++]));
            m_lstEndTimeD.Add(Convert.ToSingle(infoList[index++]));
            m_lstHurtValueD.Add(Convert.ToSingle(infoList[index++]));
        }
        #endregion
        #region fca
        m_iAreaId = Convert.ToInt32(infoList[index++]);
        m_iFaetureId = Convert.ToInt32(infoList[index++]);
        m_iInitalId = Convert.ToInt32(infoList[index++]);
        #endregion
    }

    /// <summary>
    /// Stops the source role's collider module before base teardown, when that module exists.
    /// </summary>
    public override void Destory()
    {
        ModColliderProperty mcp = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (mcp != null)
        {
            mcp.Stop();
        }
        base.Destory();
    }

    /// <summary>
    /// Called each frame. It returns false once the base update fails or stage 8 is reached, and
    /// true while the skill is still running. The animation module is fetched every frame because
    /// stages 3 and 7 use it.
    /// </summary>
    public override bool Update()
    {
        if (!base.Update())
            return false;
        ModAnimation ma = m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;

        if (null != m_AnimationOnce)
        {
            // The one-shot animation helper advances every frame, in every stage.
            m_AnimationOnce.Update();
        }

        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                // A missing area only logs a warning. The skill continues, and stage 7 then logs
                // again instead of restoring the camera.
                fca = BroadcastManager.Instance.GetArea(m_iAreaId);
                if (fca != null)
                {
                    fca.ApplyFeature(m_iFaetureId);

                }
                else
                {
                    Debug.LogWarning("*****can\'t find  Camera  AreaId");
                }

                if (m_iEffectId != 0)
                {
                    GameObject body = GetMeshObjByBone(m_cSourceRole, "MobMesh/Bip001").gameObject;
                    SingletonMono<EffectManager>.GetInstance().AddEffectBind(m_iEffectId, body);
                }
                ModBuffProperty mbp = m_cSourceRole.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty;
                if (mbp != null && m_iBuffId != 0)
                {
                    mbp.AddBuff(m_iBuffId);
                }

                // Flattening y makes LookAt turn the role only around its vertical axis. For
                // example, with the role at (0,0,0) and m_vecPos at (4,2,3), it looks at (4,0,3).
                Vector3 dir = m_vecPos - m_cSourceRole.GetPos();
                dir.y = 0;
                Vector3 jump_pos = m_cSourceRole.GetPos() + dir;
                m_cSourceRole.GetTrans().LookAt(jump_pos);
                m_AniJump.SetTargetPos(m_vecPos, m_fJumpTime);
                // Starts the stage timer, though stage 2 advances on jump completion and not on
                // time.
                m_fCreateTime = GameTime.time;
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                // The jump helper returning false means the jump is over, so the stage advances.
                if (!m_AniJump.Update())
                {
                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus++;
                }
                // The landing shake fires once, guarded by m_bJump. It can fire on the same frame
                // the stage advances, because both checks run in that frame.
                if (m_AniJump.IsGrounded() && !m_bJump)
                {
                    SingletonMono<ScreenShockController>.GetInstance().Shock(m_iShakeId);
                    m_bJump = true;
                }

                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                // Fixed 0.1 s pause after landing before the skill animation starts.
                if (GameTime.time - m_fCreateTime > 0.1)
                {

                    ma.PlayAnimation((ACTION_INDEX)m_iSkillAni, 1.0f, WrapMode.Once, false, true);

                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus++;
                }


                break;
            case SKILL_STATUS_SHOOT_END:
                // After m_fWarnEffTime seconds the warning effect is either bound to the role's
                // transform or placed at the role's position with its rotation. The stage advances
                // even when m_iWarnEff is 0 and nothing spawns.
                if (GameTime.time - m_fCreateTime > m_fWarnEffTime)
                {
                    // The effect data is looked up before the zero check, so it is fetched even
                    // when the warning id is 0.
                    CEffectData effData = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iWarnEff);

                    if (m_iWarnEff != 0)
                    {
                        if (effData.Type == (Int16)CEffectData.BINDTYPE.BIND_BIND)
                        {

                            Transform body = m_cSourceRole.GetTrans();
                            m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectBind(m_iWarnEff, body.gameObject);

                        }
                        else
                        {
                            // Both branches place the effect at the role's current Euler angles;
                            // the first adds m_fWarnRot to the yaw.
                            if (m_fWarnRot != 0)
                            {
                                m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iWarnEff, m_cSourceRole.GetPos(), Quaternion.Euler(m_cSourceRole.GetTrans().localEulerAngles.x,
            m_cSourceRole.GetTrans().localEulerAngles.y + m_fWarnRot, m_cSourceRole.GetTrans().localEulerAngles.z));
                            }
                            else
                            {
                                m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iWarnEff, m_cSourceRole.GetPos(), Quaternion.Euler(m_cSourceRole.GetTrans().localEulerAngles.x,
            m_cSourceRole.GetTrans().localEulerAngles.y, m_cSourceRole.GetTrans().localEulerAngles.z));
                            }


                        }

                    }
                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_END1:
                // Stays one frame only, so that stage 6 measures its spawn delay, hit window and
                // shake from the same start time.
                m_fCreateTime = GameTime.time;
                m_fSCCreateTime = GameTime.time;
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_END2:
                // Spawns the first wave once, m_fEffBreakTime seconds into the stage. Its four
                // effects are 90 degrees apart; for example, a yaw of 30 and m_fEffRot of 10 give
                // 40, 130, 220 and 310. Each collider is closed at once so it hurts nothing before
                // the window opens.
                if (GameTime.time - m_fCreateTime > m_fEffBreakTime && !m_bIsEffect && m_iDCEffectId != 0)
                {
                    m_bIsEffect = true;
                    if (m_iDCEffectId != 0)
                    {
                        for (int j = 0; j < 4; j++)
                        {
                            m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iDCEffectId, m_cSourceRole.GetPos(), Quaternion.Euler(m_cSourceRole.GetTrans().localEulerAngles.x,
           m_cSourceRole.GetTrans().localEulerAngles.y + m_fEffRot + 90f * j, m_cSourceRole.GetTrans().localEulerAngles.z));
                            // Adding and then indexing by j puts the four new colliders at indexes
                            // 0 to 3, which holds only because the list is empty here.
                            m_lstCollider.Add(Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponentInChildren<ColliderCheckObject>());

                            if (m_lstCollider[j] != null)
                                m_lstCollider[j].CloseCheck();
                        }
                    }
                }
                // The hit window is [start, end) seconds after the stage began. On every frame
                // inside it, the handler is reassigned and checking is opened again.
                float f2 = GameTime.time - m_fCreateTime;

                if (f2 >=m_lstHitTime[0]&&f2 <m_lstEndTime[0] )
                {
                    for (int i = 0; i < m_lstCollider.Count; i++)
                    {
                        if (m_lstCollider[i] != null)
                        {
                            m_lstCollider[i].OnHitEnter = HitEnter;
                            m_lstCollider[i].OpenCheck();
                        }
                    }
                    m_lstIsHit[0] = true;
                    

                }
                else if (f2 > m_lstEndTime[0] && m_lstIsHit[0])
                {
                    for (int i = 0; i < m_lstCollider.Count; i++)
                    {
                        if (m_lstCollider[i] != null)
                        {
                            m_lstCollider[i].CloseCheck();
                           
                        }
                    }
                    m_lstIsHit[0] = false;
                }
                // Camera shake m_fBreakTime seconds after entering the stage, only while the flag
                // is still set.
                if (GameTime.time - m_fSCCreateTime > m_fBreakTime && m_bIsShakeCamera)
                {
                    m_bIsShakeCamera = false;
                    SingletonMono<ScreenShockController>.GetInstance().Shock(m_iShakeId);
                }
                // Leaves the stage one second after the spawn delay, once the wave has spawned or
                // no wave effect is configured. For example, m_fEffBreakTime 0.5 leaves at 1.5 s.
                // Both timers restart here for stage 7, and the collider list is emptied so the
                // second wave's indexes start at 0.
                if (GameTime.time - m_fCreateTime > (m_fEffBreakTime + 1) && (m_bIsEffect || m_iDCEffectId == 0))
                {
                    m_fCreateTime = GameTime.time;
                    m_fSCCreateTime = GameTime.time;
                    m_lstCollider.Clear();
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_END3:
                // Same as the first wave with the second-wave fields, plus 45 degrees. For
                // example, a yaw of 30 and m_fEffRotD of 0 give 75, 165, 255 and 345, which sits
                // between the first wave's directions.
                if (GameTime.time - m_fCreateTime > m_fEffBreakTimeD && !m_bIsEffectD && m_iDCEffectIdD != 0)
                {
                    m_bIsEffectD = true;
                    if (m_iDCEffectIdD != 0)
                    {
                        for (int j = 0; j < 4; j++)
                        {
                            m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iDCEffectIdD, m_cSourceRole.GetPos(), Quaternion.Euler(m_cSourceRole.GetTrans().localEulerAngles.x,
           m_cSourceRole.GetTrans().localEulerAngles.y + m_fEffRotD + 90f * j+45f, m_cSourceRole.GetTrans().localEulerAngles.z));
                            m_lstCollider.Add(Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponentInChildren<ColliderCheckObject>());

                            if (m_lstCollider[j] != null)
                                m_lstCollider[j].CloseCheck();
                        }
                    }
                }
                float f = GameTime.time - m_fCreateTime;

                if (f >= m_lstHitTimeD[0] && f < m_lstEndTimeD[0])
                {
                    for (int j = 0; j < m_lstCollider.Count; j++)
                    {
                        if (m_lstCollider[j] != null)
                        {
                            // The second wave's colliders report to HitEnterD, so they use the
                            // second wave's hurt value.
                            m_lstCollider[j].OnHitEnter = HitEnterD;
                            m_lstCollider[j].OpenCheck();
                        }
                    }
                    m_lstIsHitD[0] = true;


                }
                else if (f > m_lstEndTimeD[0] && m_lstIsHitD[0])
                {
                    for (int j = 0; j < m_lstCollider.Count; j++)
                    {
                        if (m_lstCollider[j] != null)
                        {
                            m_lstCollider[j].CloseCheck();

                        }
                    }
                    m_lstIsHitD[0] = false;
                }
                // The second wave's shake also uses m_iShakeId; only its delay and flag are
                // separate.
                if (GameTime.time - m_fSCCreateTime > m_fBreakTimeD && m_bIsShakeCameraD)
                {
                    m_bIsShakeCameraD = false;
                    SingletonMono<ScreenShockController>.GetInstance().Shock(m_iShakeId);
                }

                // The stage ends when the skill animation stops playing, not after a set time. If
                // the animation finishes before m_fEffBreakTimeD, the stage still ends. Leaving it
                // restores the camera area's initial feature.
                if (!ma.IsPlaying((ACTION_INDEX)m_iSkillAni))
                {
                    if (fca != null)
                    {
                        fca.ApplyFeature(m_iInitalId);
                    }
                    else
                    {
                        Debug.LogWarning("** FightCameraArea  is  Null**");
                    }
                    m_sUpdateStatus++;
                }

                break;
            case SKILL_STATUS_END:
                // Returning false tells the caller the skill has finished.
                return false;

        }
        return true;

    }

    /// <summary>
    /// Collider callback for the first wave. It hurts only roles whose role type differs from the
    /// source's. Damage is entry 0's hurt value negated, so 50 becomes -50. Knock-back uses the
    /// vertical and horizontal forces held by the base class, and the attack point is the source's
    /// current position.
    /// </summary>
    void HitEnter(object sender, HitEventArgs hea)
    {
        Collider c = hea.collider;
        Role role = RoleBaseFun.GetRoleScriptFromGo(c.gameObject);
        if (role != null && role._roleType != m_cSourceRole._roleType)
        {

           ModFight mf = role.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;
            FightInfo info = new FightInfo();
            info._role = m_cSourceRole;
            info._damage = m_lstHurtValue[0] * -1;
            info._fightType = FightInfo.FightType.FT_MAG;
            info.hurtBev = 2;
            info.attackPoint = m_cSourceRole.GetPos();
            info.screenShakeID = 1;
            info.timeScaleID = 1;
            info.attackForce = new Vector3(0, m_fVForce, m_fHForce);
            mf.Hurt(info, ACTION_INDEX.AN_NONE);
        }
    }

    /// <summary>
    /// Same as HitEnter but takes the damage from the second wave's entry 0. For example, 80
    /// becomes -80.
    /// </summary>
    void HitEnterD(object sender, HitEventArgs hea)
    {
        Collider c = hea.collider;
        Role role = RoleBaseFun.GetRoleScriptFromGo(c.gameObject);
        if (role != null && role._roleType != m_cSourceRole._roleType)
        {

            ModFight mf = role.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;
            FightInfo info = new FightInfo();
            info._role = m_cSourceRole;
            info._damage = m_lstHurtValueD[0] * -1;
            info._fightType = FightInfo.FightType.FT_MAG;
            info.hurtBev = 2;
            info.attackPoint = m_cSourceRole.GetPos();
            info.screenShakeID = 1;
            info.timeScaleID = 1;
            info.attackForce = new Vector3(0, m_fVForce, m_fHForce);
            mf.Hurt(info, ACTION_INDEX.AN_NONE);
        }
    }

}
