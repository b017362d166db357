/*
 * Runs a staged skill. The caster turns toward a configured point and jumps to it. It lands with a
 * screen shake and a scene effect, then deals timed damage waves through that effect's collider
 * while a scripted camera path plays. Read, TextRead or the copy constructor supply the
 * configuration, Init resets the per-cast state, and Update is then called once per frame, moving
 * m_sUpdateStatus up one stage at a time from BEGIN to END. m_fCreateTime is restarted when the
 * jump starts and again when it finishes, so the middle stage's wave windows and break times count
 * from the end of the jump. The scene object found by m_strFatherGoName, its camera path and the
 * camera lock are set up in the first stage, then released and swapped in the last two.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NS_RoleBaseFun;
using UnityUtility;

public class SkillUpdateYWFN : CSkillBase {
    //技能阶段
    private const short SKILL_STATUS_NONE = 0; //无动画
    private const short SKILL_STATUS_BEGIN = 1; //开始
    private const short SKILL_STATUS_SHOOT_BEGIN = 2; //弹出
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3; //循环
    private const short SKILL_STATUS_SHOOT_END = 4; //闪烁
    private const short SKILL_STATUS_END = 5; //结束

    /// <summary>
    /// The configuration fields below are filled by Read or TextRead and copied by the copy
    /// constructor; Init leaves them as they are. m_vecPos is both the jump target and the facing
    /// point, and it is used in place of the targetPos passed to Init.
    /// </summary>
    private int m_iSkillAni;
    private int m_iShakeId;
    private float m_fJumpTime;
    private Vector3 m_vecPos;
    private int m_iEffectId;
    private float m_fEffBreakTime;
    private int m_iBuffId;
    private int m_iBEffectId;
    private string m_strEffectPart;
    private int m_iHitAnimation;

    /// <summary>
    /// m_lstHitTime, m_lstEndTime and m_lstHurtValue are parallel lists with m_iHitCount entries,
    /// one per damage wave. Each entry at an index describes the same wave, and its times are
    /// seconds after the jump finishes.
    /// </summary>
    private int m_iHitCount;
    private List<float> m_lstHitTime = new List<float>();
    private List<float> m_lstEndTime = new List<float>();
    private List<float> m_lstHurtValue = new List<float>();

    /// <summary>
    /// Names given to GameObject.Find and Transform.FindChild: the root object, the child hidden at
    /// start, the child shown at start that carries the camera path components, and the child shown
    /// in the END stage.
    /// </summary>
    private string m_strFatherGoName;
    private string m_strCloseGoName;
    private string m_strOpenGoName;
    private string m_strEndOpenGoName;

    /// <summary>
    /// m_fPauseTime is the number of seconds after the jump finishes before the camera path pauses.
    /// The Po and Pi fields give the distance, angle and height used to place camera path points 0
    /// and 1.
    /// </summary>
    private float m_fPauseTime;
    private float m_fBreakTime;

    private float m_fPoDis;
    private float m_fPoAngle;
    private float m_fPoHight;
    private float m_fPiDis;
    private float m_fPiAngle;
    private float m_fPiHight;

    /// <summary>
    /// Id returned by AddEffectFixure at landing. It stays 0 when no scene effect was created
    /// during this cast.
    /// </summary>
    private int m_iNowEffectId;

    PlayRoleAnimationOnce m_AnimationOnce;
    RoleJump m_AniJump;
    /// <summary>
    /// m_bJump and m_bEff make the landing shake and the scene effect happen once per cast.
    /// m_bJumpAll turns true when the jump finishes and gates the wave loop.
    /// </summary>
    private bool m_bJump;
    private bool m_bJumpAll;
    private bool m_bEff;

    GameObject Go;
    Quaternion quCC;
    Quaternion quCF;
    Quaternion quMC;
    /// <summary>
    /// One flag per wave, true once that wave's window has started the effect collider and no Stop
    /// has followed yet. Init sizes it to m_iHitCount.
    /// </summary>
    List<bool> m_lstIsHit = new List<bool>();
    /// <summary>
    /// Go and cpm are looked up in the BEGIN stage and reused by the later stages. IsPause makes
    /// the camera path pause only once per cast.
    /// </summary>
    CameraPathMovement cpm;
    bool IsPause;
    public SkillUpdateYWFN() {
        m_sTargetType = 0; //默认对位置
        m_sRangeType = 3;
    }
    /// <summary>
    /// Copies configuration only; runtime fields such as Go, cpm and the flags keep their defaults
    /// until Init runs. The source lists must hold at least m_iHitCount entries, or the indexer
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    public SkillUpdateYWFN(SkillUpdateYWFN susp)
        : base(susp) {
        m_iSkillAni = susp.m_iSkillAni;
        m_iShakeId = susp.m_iShakeId;
        m_fJumpTime = susp.m_fJumpTime;
        m_vecPos = susp.m_vecPos;

        m_iEffectId = susp.m_iEffectId;
        m_fEffBreakTime = susp.m_fEffBreakTime;

        m_iBuffId = susp.m_iBuffId;

        m_iBEffectId = susp.m_iBEffectId;
        m_strEffectPart = susp.m_strEffectPart;
        m_iHitAnimation = susp.m_iHitAnimation;

        m_iHitCount = susp.m_iHitCount;
        m_lstEndTime.Clear();
        m_lstHitTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; i++) {
            m_lstHitTime.Add(susp.m_lstHitTime[i]);
            m_lstEndTime.Add(susp.m_lstEndTime[i]);
            m_lstHurtValue.Add(susp.m_lstHurtValue[i]);
        }
     
        m_strFatherGoName = susp.m_strFatherGoName;
        m_strCloseGoName = susp.m_strCloseGoName;
        m_strOpenGoName = susp.m_strOpenGoName;
        m_strEndOpenGoName = susp.m_strEndOpenGoName;

        m_fPauseTime = susp.m_fPauseTime;
        m_fBreakTime = susp.m_fBreakTime;
        m_fPoDis = susp.m_fPoDis;
        m_fPoAngle = susp.m_fPoAngle;
        m_fPoHight = susp.m_fPoHight;
        m_fPiDis = susp.m_fPiDis;
        m_fPiAngle = susp.m_fPiAngle;
        m_fPiHight = susp.m_fPiHight;
    }

    /// <summary>
    /// Gathers the base resources plus those of the scene effect m_iEffectId and the body effect
    /// m_iBEffectId, skipping any null array, so all of them can be loaded before the skill is
    /// cast.
    /// </summary>
    public override System.Collections.Generic.KeyValuePair<string, System.Type>[] GetRes() {
        // 返回正式技能的资源
        List<System.Collections.Generic.KeyValuePair<string, System.Type>>
            reslist = new List<System.Collections.Generic.KeyValuePair<string, System.Type>>();
        if (base.GetRes() != null) {
            reslist.AddRange(base.GetRes());
        }

        System.Collections.Generic.KeyValuePair<string, System.Type>[] reslisttemp;
        reslisttemp = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (reslisttemp != null) {
            reslist.AddRange(reslisttemp);
        }
        reslisttemp = UtilityRoleResource.GetEffectResPath(m_iBEffectId);
        if (reslisttemp != null) {
            reslist.AddRange(reslisttemp);
        }
        return reslist.ToArray();
    }
    /// <summary>
    /// 创建拷贝
    /// </summary>
    /// <returns></returns>
    public override CSkillBase Clone() {
        SkillUpdateYWFN model = new SkillUpdateYWFN(this);
        return model;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="sourceRole">技能释放者</param>
    /// <param name="targetRole">技能锁定的目标</param>
    /// <param name="targetPos">技能释放的目标位置</param>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos) {
        base.Init(sourceRole, targetRole, targetPos); //释放技能

        m_iNowEffectId = 0;
        // m_lstIsHit is refilled below with one false per wave, so its indexes line up with the
        // time lists even when the same instance is cast again.
        m_lstIsHit.Clear();

        // New helpers are created for each cast and bound to the current caster.
        m_AnimationOnce = new PlayRoleAnimationOnce();
        m_AnimationOnce.Reset();
        m_AnimationOnce.SetActor(m_cSourceRole);
        m_AnimationOnce.AniINdex = m_iSkillAni;

        m_AniJump = new RoleJump();
        m_AniJump.SetActor(m_cSourceRole);
        m_AniJump.SetDampGravity(1.0f, 0f, 107f);

        m_bJump = false;
        m_bJumpAll = false;
        m_bEff = false;

        IsPause = false;
        for (int i = 0; i < m_iHitCount; i++) {
            m_lstIsHit.Add(false);
        }
    }

    #region 序列化
    /// <summary>
    /// The field order must match Read exactly. The wave count is written before its triples so the
    /// reader knows how many to read.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs) {
        base.Write(cs);
        cs.Write(m_iSkillAni);
        cs.Write(m_iShakeId);
        cs.Write(m_fJumpTime);
        cs.Write(m_vecPos);
        cs.Write(m_iEffectId);
        cs.Write(m_fEffBreakTime);
        cs.Write(m_iBuffId);
        cs.Write(m_iBEffectId);
        cs.Write(m_strEffectPart);
        cs.Write(m_iHitAnimation);

        cs.Write(m_iHitCount);
        for (int i = 0; i < m_iHitCount; i++) {
            cs.Write(m_lstHitTime[i]);
            cs.Write(m_lstEndTime[i]);
            cs.Write(m_lstHurtValue[i]);
        }
        cs.Write(m_strFatherGoName);
        cs.Write(m_strCloseGoName);
        cs.Write(m_strOpenGoName);
        cs.Write(m_strEndOpenGoName);

        cs.Write(m_fPauseTime);
        cs.Write(m_fBreakTime);
        cs.Write(m_fPoDis);
        cs.Write(m_fPoAngle);
        cs.Write(m_fPoHight);
        cs.Write(m_fPiDis);
        cs.Write(m_fPiAngle);
        cs.Write(m_fPiHight);
    }
    /// <summary>
    /// Mirrors Write field for field. The lists are cleared first, so reading into an instance that
    /// is already configured replaces its waves instead of appending to them.
    /// </summary>
    public override void Read(UnityUtility.CSerializer cs) {
        base.Read(cs);
        m_iSkillAni = cs.ReadInt32();
        m_iShakeId = cs.ReadInt32();
        m_fJumpTime = cs.ReadFloat();
        m_vecPos = cs.ReadVector3();
        m_iEffectId = cs.ReadInt32();
        m_fEffBreakTime = cs.ReadFloat();
        m_iBuffId = cs.ReadInt32();
        m_iBEffectId = cs.ReadInt32();
        m_strEffectPart = cs.ReadStr();
        m_iHitAnimation = cs.ReadInt32();

        m_iHitCount = cs.ReadInt32();
        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; i++) {
            m_lstHitTime.Add(cs.ReadFloat());
            m_lstEndTime.Add(cs.ReadFloat());
            m_lstHurtValue.Add(cs.ReadFloat());
        }
        m_strFatherGoName = cs.ReadStr();
        m_strCloseGoName = cs.ReadStr();
        m_strOpenGoName = cs.ReadStr();
        m_strEndOpenGoName = cs.ReadStr();

        m_fPauseTime = cs.ReadFloat();
        m_fBreakTime = cs.ReadFloat();
        m_fPoDis = cs.ReadFloat();
        m_fPoAngle = cs.ReadFloat();
        m_fPoHight = cs.ReadFloat();
        m_fPiDis = cs.ReadFloat();
        m_fPiAngle = cs.ReadFloat();
        m_fPiHight = cs.ReadFloat();
    }

    /// <summary>
    /// Reads the same fields in the same order as Read and advances the shared index past each
    /// token, so the next reader starts in the right place. After the base fields it takes 25 + 3 ×
    /// m_iHitCount tokens; with 2 waves that is 31. A non-numeric token makes Convert throw
    /// FormatException, and a missing token throws ArgumentOutOfRangeException.
    /// </summary>
    public override void TextRead(List<string> infoList,ref int index) {
        base.TextRead(infoList,ref index);

        m_iSkillAni = Convert.ToInt32(infoList[index++]);
        m_iShakeId = Convert.ToInt32(infoList[index++]);
        m_fJumpTime = Convert.ToSingle(infoList[index++]);
        float x;
        float y;
        float z;
        x = Convert.ToSingle(infoList[index++]);
        y = Convert.ToSingle(infoList[index++]);
        z = Convert.ToSingle(infoList[index++]);
        m_vecPos = new Vector3(x, y, z);
        m_iEffectId = Convert.ToInt32(infoList[index++]);
        m_fEffBreakTime = Convert.ToSingle(infoList[index++]);
        m_iBuffId = Convert.ToInt32(infoList[index++]);

        m_iBEffectId = Convert.ToInt32(infoList[index++]);
        m_strEffectPart = infoList[index++];
        m_iHitAnimation = Convert.ToInt32(infoList[index++]);

        m_iHitCount = Convert.ToInt32(infoList[index++]);

        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; i++) {
            m_lstHitTime.Add(Convert.ToSingle(infoList[index++]));
            m_lstEndTime.Add(Convert.ToSingle(infoList[index++]));
            m_lstHurtValue.Add(Convert.ToSingle(infoList[index++]));
        }
        m_strFatherGoName = infoList[index++];

        m_strCloseGoName = infoList[index++];
        m_strOpenGoName = infoList[index++];
        m_strEndOpenGoName = infoList[index++];
        m_fPauseTime = Convert.ToSingle(infoList[index++]);
        m_fBreakTime = Convert.ToSingle(infoList[index++]);

        m_fPoDis = Convert.ToSingle(infoList[index++]);
        m_fPoAngle = Convert.ToSingle(infoList[index++]);
        m_fPoHight = Convert.ToSingle(infoList[index++]);
        m_fPiDis = Convert.ToSingle(infoList[index++]);
        m_fPiAngle = Convert.ToSingle(infoList[index++]);
        m_fPiHight = Convert.ToSingle(infoList[index++]);
    }
    #endregion
    /// <summary>
    /// Stops the caster's collider module and the scene effect's collider before the base cleanup,
    /// so colliders started by this skill are stopped even if the cast ends partway through a wave.
    /// </summary>
    public override void Destory() {
        ModColliderProperty ccp = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (ccp != null) {
            ccp.Stop();
        }
        EffectBase ebtemp = EffectManager.GetInstance().GetEffectById(m_iNowEffectId);
        if (ebtemp != null) {
            ebtemp.ColliderProperty.Stop();
        }
        base.Destory();
    }

    public override bool Update() {
        // When the base step reports false, no stage logic runs this frame.
        if (!base.Update()) {
            return false;
        }
        // Fetched every frame because both the middle and the end stages drive or poll the skill
        // animation through it.
        ModAnimation anima = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        // The one-shot animation helper advances before the stage logic on every frame.
        if (m_AnimationOnce != null) {
            m_AnimationOnce.Update();
        }
        switch (m_sUpdateStatus) {
            case SKILL_STATUS_BEGIN:
                {
                    // This stage finishes in a single frame. If the root object is not found, the
                    // camera lock, camera path and object swaps are all skipped, but the buff,
                    // facing and jump still happen.
                    Go = GameObject.Find(m_strFatherGoName);
                    if (Go != null) {
                        Go.transform.FindChild(m_strCloseGoName).gameObject.SetActiveRecursively(false);
                        Go.transform.FindChild(m_strOpenGoName).gameObject.SetActiveRecursively(true);
                        // Resets the camera rotation to identity. The camera is locked
                        // here and unlocked only in the SHOOT_END stage.
                        Player.Instance.m_cModCamera.mainCamera.transform.rotation = Quaternion.identity;
                        Player.Instance.m_cModCamera.isLockCamera = true;

                        CameraPathByBezier t = Go.transform.FindChild(m_strOpenGoName).GetComponent<CameraPathByBezier>();
                        if (t != null) {
                            t.target = m_cSourceRole.GetTrans();
                        } else {
                            Debug.Log("Can't Find   CameraPathByBezier :" + m_strOpenGoName);
                        }
                        cpm = Go.transform.FindChild(m_strOpenGoName).transform.GetComponent<CameraPathMovement>();
                        if (cpm != null) {
                            cpm.Play();
                        } else {
                            Debug.Log("Can't Find  CameraPathMovement :" + m_strOpenGoName);
                        }
                    }

                    ModBuffProperty mp = (ModBuffProperty)m_cSourceRole.GetModule(MODULE_TYPE.MT_BUFF);
                    if (mp != null && m_iBuffId != 0) {
                        mp.AddBuff(m_iBuffId);
                    }
                    // Faces the target on the horizontal plane only. With the caster at (0,5,0)
                    // and m_vecPos at (3,0,4), v1 is (3,0,4) and v2 is (3,5,4), so LookAt turns
                    // the caster around the vertical axis without tilting it.
                    Vector3 v1 = m_vecPos - m_cSourceRole.GetPos();
                    v1.y = 0;
                    Vector3 v2 = m_cSourceRole.GetPos() + v1;
                    m_cSourceRole.GetTrans().LookAt(v2);

                    // Starts the jump toward m_vecPos over m_fJumpTime seconds and restarts the
                    // stage clock.
                    m_AniJump.SetTargetPos(m_vecPos, m_fJumpTime);
                    m_fCreateTime = GameTime.time;
                    ++m_sUpdateStatus;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    // A false result from the jump's Update means the jump is over. The two camera
                    // path points are then placed relative to the caster's position at that
                    // moment.
                    if (!m_AniJump.Update()) {
                        m_bJumpAll = true;
                        if (Go != null) {
                            Vector3 pov = RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), m_fPoDis, m_cSourceRole, m_fPoAngle, m_fPoAngle);
                            Go.transform.FindChild(m_strOpenGoName + "/Path Point 0").gameObject.transform.position = pov + new Vector3(0, m_fPoHight, 0);
                            Vector3 piv = RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), m_fPiDis, m_cSourceRole, m_fPiAngle, m_fPiAngle);
                            Go.transform.FindChild(m_strOpenGoName + "/Path Point 1").gameObject.transform.position = piv + new Vector3(0, m_fPiHight, 0);
                        }

                        // Restarting the clock here makes every wave window and break time in the
                        // next stage count from the end of the jump.
                        m_fCreateTime = GameTime.time;
                        ++m_sUpdateStatus;
                    }
                    // This check also runs on the frame the jump finishes. The flags limit the
                    // shake and the scene effect to once per cast, and the effect is placed at the
                    // caster's position and rotation at that time.
                    if (m_AniJump.IsGrounded() && !m_bJump) {
                        m_bJump = true;
                        ScreenShockController.GetInstance().Shock(m_iShakeId);
                        //添加场景特效
                        if (m_iEffectId != 0 && !m_bEff) {
                            m_bEff = true;
                            m_iNowEffectId = EffectManager.GetInstance().AddEffectFixure(m_iEffectId,
                                m_cSourceRole.GetPos(),
                                m_cSourceRole.GetTrans().rotation);
                        }
                    }
                }

                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                // m_bJumpAll is set in the same branch that moves the status into this stage, so
                // this guard holds on every frame of the stage.
                if (m_bJumpAll) {
                    for (int i = 0; i < m_iHitCount; i++) {
                        ModColliderProperty ccp = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                        float time = GameTime.time - m_fCreateTime;
                        // A wave is active while the time is in [hit, end). For hit 0.5 and end
                        // 1.0, a time of 0.7 starts the collider and 1.05 stops it. At exactly 1.0
                        // neither branch runs that frame.
                        if (time >= m_lstHitTime[i] && time < m_lstEndTime[i]) {
                            if (ccp != null) {
                                FightInfo tempInfo = new FightInfo();
                                tempInfo._role = m_cSourceRole;
                                tempInfo._damage = m_lstHurtValue[i] * -1;
                                tempInfo.hurtBev = m_iHitAnimation;
                                tempInfo._fightType = (FightInfo.FightType)m_sDamageType;
                                tempInfo.attackPoint = m_cSourceRole.GetPos();

                                //召唤石头的特效
                                EffectBase ebtemp = EffectManager.GetInstance().GetEffectById(m_iNowEffectId);
                                if (ebtemp != null) {
                                    if (i > 1) {
                                        ebtemp.ColliderProperty.Start(tempInfo, 386);
                                    } else {
                                        ebtemp.ColliderProperty.Start(tempInfo, 380);
                                    }
                                    m_lstIsHit[i] = true;
                                }
                            }
                        } else if (time > m_lstEndTime[i] && m_lstIsHit[i]) {
                            EffectBase ebtemp = EffectManager.GetInstance().GetEffectById(m_iNowEffectId);
                            if (ebtemp != null) {//关闭那些不会自动关闭的特效碰撞性能
                                ebtemp.ColliderProperty.Stop();
                            }
                            m_lstIsHit[i] = false;
                        }
                    }

                    // The camera path pauses once, after m_fPauseTime seconds from the landing.
                    if (Go != null && GameTime.time - m_fCreateTime > m_fPauseTime && !IsPause) {
                        IsPause = true;
                        if (cpm != null)
                            cpm.Pause();
                    }

                    // This stage ends only after both m_fEffBreakTime and m_fBreakTime have
                    // passed, so the larger of the two sets the length. Waves whose windows end
                    // later than that never get their Stop call here. Destory stops the effect's
                    // collider and the caster's own collider module.
                    if (GameTime.time - m_fCreateTime > m_fEffBreakTime&& GameTime.time - m_fCreateTime > m_fBreakTime) {
                        anima.PlayAnimation((ACTION_INDEX)m_iSkillAni, 1, WrapMode.Once, false, true);//重复播放闪现动画
                        //添加身体部位特效
                        if (m_iBEffectId != 0) {
                            // The body effect is bound to the object returned for the
                            // "MobMesh/Bip001" path on the caster.
                            GameObject gotemp = GetMeshObjByBone(m_cSourceRole, "MobMesh/Bip001").gameObject;
                            EffectManager.GetInstance().AddEffectBind(m_iBEffectId, gotemp);
                        }
                        // Moves to SHOOT_END in the same frame the animation is started, so the
                        // next stage polls it from the following frame on.
                        ++m_sUpdateStatus;
                    }
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                {
                    // Waits for the skill animation to finish. The camera is released only when Go
                    // was found, because only then was it locked.
                    if (!anima.IsPlaying((ACTION_INDEX)m_iSkillAni)) {
                        if (Go != null) {
                            Player.Instance.m_cModCamera.isLockCamera = false;
                            Player.Instance.m_cModCamera.mainCamera.transform.rotation = Quaternion.identity;
                            if (cpm != null)
                                cpm.Stop();
                        }
                        // The clock is restarted here, but the END stage does not read it.
                        m_fCreateTime = GameTime.time;
                        ++m_sUpdateStatus;
                    }

                }
                break;
            case SKILL_STATUS_END:
                {
                    // Swaps the shown child for the end child. This stage returns false on every
                    // frame it is reached.
                    if (Go != null) {
                        Go.transform.FindChild(m_strOpenGoName).gameObject.SetActiveRecursively(false);
                        Go.transform.FindChild(m_strEndOpenGoName).gameObject.SetActiveRecursively(true);

                    }

                }
                return false;
        }

        // Every stage except END returns true.
        return true;
    }
}
