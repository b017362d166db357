/*
 * Plays a camera sequence around the casting role as a state machine that Update steps through
 * once per frame. It finds a named parent object, hides its close child, shows its open child,
 * locks and resets the main camera, and starts the open child's camera path aimed at the role.
 * Next it repositions two path points relative to the role. After timed delays it pauses the path,
 * plays the skill animation and bound effect, and removes a buff. When that animation ends, it
 * unlocks the camera, stops the path, and swaps the open child for the end child.
 */
using System;
using System.IO;
using UnityEngine;
using UnityUtility;
using System.Collections.Generic;

//暮冥之芙（镜头拉近）
public class SkillUpdateZMZF : CSkillBase
{
    /// <summary>
    /// Update moves through these statuses one step at a time with ++, so their numeric order is
    /// the order the sequence runs.
    /// </summary>
    private const Int16 SKILL_STATUS_NONE = 0;
    private const Int16 SKILL_STATUS_BEGIN = 1;
    private const Int16 SKILL_STATUS_BEGIN_END = 2;
    private const Int16 SKILL_STATUS_SHOOT_BEGIN = 3;
    private const Int16 SKILL_STATUS_SHOOT_MIDDLE = 4;
    private const Int16 SKILL_STATUS_SHOOT_END = 5;
    private const Int16 SKILL_STATUS_END = 6;


    /// <summary>
    /// This index is cast to ACTION_INDEX and played in SHOOT_BEGIN, and SHOOT_MIDDLE waits until
    /// the same index stops playing.
    /// </summary>
    private int m_iAnimation;
    private int m_iEffectId;
    private string m_strFatherGoName;
    private string m_strCloseGoName;
    private string m_strOpenGoName;
    private string m_strEndOpenGoName;
    /// <summary>
    /// Both delays count from m_fCreateTime, set in BEGIN. Past m_fPauseTime the path pauses; past
    /// m_fBreakTime the animation starts.
    /// </summary>
    private float m_fPauseTime = 0.0f;
    private float m_fBreakTime = 0.0f;
    private int m_iBuffId;
    /// <summary>
    /// The Po values place Path Point 0 and the Pi values place Path Point 1. Distance and angle go
    /// to the role position helper, and the height is added to the returned y.
    /// </summary>
    private float m_fPoDis = 0.0f;
    private float m_fPoAngle = 0.0f;
    private float m_fPoHight = 0.0f;
    private float m_fPiDis = 0.0f;
    private float m_fPiAngle = 0.0f;
    private float m_fPiHight = 0.0f;
    /// <summary>
    /// When non-zero, this id is passed to the script manager in BEGIN; 0 skips that call.
    /// </summary>
    private int m_iStageID = 0;
    /// <summary>
    /// Parent object found by name in BEGIN. When it is null, every camera and path step is
    /// skipped, but the states still advance.
    /// </summary>
    private GameObject Go = null;

    private Quaternion quCC;
    private Quaternion quCF;
    private Quaternion quMC;
    /// <summary>
    /// Taken from the open path object and used later to pause and stop the path; null when the
    /// object has no path movement.
    /// </summary>
    private CameraPathMovement cpm;
    /// <summary>
    /// IsPause makes the path pause happen once, and IsKL makes the child swap happen once. Init
    /// clears both for each cast.
    /// </summary>
    private bool IsPause = false;
    private bool IsKL = false;


    //construct
    public SkillUpdateZMZF()
    {
        //技能流派
        m_sTargetType = (short)TARGET_TYPE.E_TARGET_SROLE;

        m_sRangeType = (short)RANGE_TYPE.E_RANGE_POINTTOAREA;

        m_sStopAnimateState = (short)ACTION_INDEX.AN_SKILL_JLTD;
    }

    //construct
    public SkillUpdateZMZF(SkillUpdateZMZF suzmlh)
        : base(suzmlh)
    {
        // Copies configuration only. Go, cpm and the two flags are per-cast and keep their
        // defaults in the copy.
        this.m_iAnimation = suzmlh.m_iAnimation;
        this.m_iEffectId = suzmlh.m_iEffectId;
        this.m_strFatherGoName = suzmlh.m_strFatherGoName;
        this.m_strCloseGoName = suzmlh.m_strCloseGoName;
        this.m_strOpenGoName = suzmlh.m_strOpenGoName;
        this.m_strEndOpenGoName = suzmlh.m_strEndOpenGoName;
        this.m_fPauseTime = suzmlh.m_fPauseTime;
        this.m_fBreakTime = suzmlh.m_fBreakTime;
        this.m_iBuffId = suzmlh.m_iBuffId;
        this.m_fPoDis = suzmlh.m_fPoDis;
        this.m_fPoAngle = suzmlh.m_fPoAngle;
        this.m_fPoHight = suzmlh.m_fPoHight;
        this.m_fPiDis = suzmlh.m_fPiDis;
        this.m_fPiAngle = suzmlh.m_fPiAngle;
        this.m_fPiHight = suzmlh.m_fPiHight;
        this.m_iStageID = suzmlh.m_iStageID;
    }

    //GetRes
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        // Adds the configured effect's resources to the base list so the effect played in
        // SHOOT_BEGIN can be loaded ahead. A null lookup adds nothing.
        List<KeyValuePair<string, System.Type>> lretlist = new List<KeyValuePair<string, System.Type>>();
        if (base.GetRes() != null)
        {
            lretlist.AddRange(base.GetRes());
        }

        KeyValuePair<string, System.Type>[] kList = UtilityRoleResource.GetEffectResPath(this.m_iEffectId);
        if (kList != null)
        {
            lretlist.AddRange(kList);
        }


        return lretlist.ToArray();
    }

    /// <summary>
    /// clone
    /// </summary>
    public override CSkillBase Clone()
    {
        SkillUpdateZMZF slh = new SkillUpdateZMZF(this);

        return slh;
    }

    //Init
    /// <summary>
    /// init
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, UnityEngine.Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);

        IsPause = false;
        IsKL = false;
    }

    //write
    public override void Write(CSerializer cs)
    {
        // The order must match Read and TextRead field for field, after the base fields.
        base.Write(cs);
        cs.Write(this.m_iAnimation);
        cs.Write(this.m_iEffectId);
        cs.Write(this.m_strFatherGoName);
        cs.Write(this.m_strCloseGoName);
        cs.Write(this.m_strOpenGoName);
        cs.Write(this.m_strEndOpenGoName);
        cs.Write(this.m_fPauseTime);
        cs.Write(this.m_fBreakTime);
        cs.Write(this.m_iBuffId);
        cs.Write(this.m_fPoDis);
        cs.Write(this.m_fPoAngle);
        cs.Write(this.m_fPoHight);
        cs.Write(this.m_fPiDis);
        cs.Write(this.m_fPiAngle);
        cs.Write(this.m_fPiHight);
        cs.Write(this.m_iStageID);
    } //read
    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        this.m_iAnimation = cs.ReadInt32();
        this.m_iEffectId = cs.ReadInt32();
        this.m_strFatherGoName = cs.ReadStr();
        this.m_strCloseGoName = cs.ReadStr();
        this.m_strOpenGoName = cs.ReadStr();
        this.m_strEndOpenGoName = cs.ReadStr();
        this.m_fPauseTime = cs.ReadFloat();
        this.m_fBreakTime = cs.ReadFloat();
        this.m_iBuffId = cs.ReadInt32();
        this.m_fPoDis = cs.ReadFloat();
        this.m_fPoAngle = cs.ReadFloat();
        this.m_fPoHight = cs.ReadFloat();
        this.m_fPiDis = cs.ReadFloat();
        this.m_fPiAngle = cs.ReadFloat();
        this.m_fPiHight = cs.ReadFloat();
        this.m_iStageID = cs.ReadInt32();
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        // index is advanced past each entry consumed, in the same order as Read. The name fields
        // are taken as raw strings without conversion.
        this.m_iAnimation = Convert.ToInt32(infoList[index++]);
        this.m_iEffectId = Convert.ToInt32(infoList[index++]);
        this.m_strFatherGoName = infoList[index++];
        this.m_strCloseGoName = infoList[index++];
        this.m_strOpenGoName = infoList[index++];
        this.m_strEndOpenGoName = infoList[index++];
        this.m_fPauseTime = Convert.ToSingle(infoList[index++]);
        this.m_fBreakTime = Convert.ToSingle(infoList[index++]);
        this.m_iBuffId = Convert.ToInt32(infoList[index++]);
        this.m_fPoDis = Convert.ToSingle(infoList[index++]);
        this.m_fPoAngle = Convert.ToSingle(infoList[index++]);
        this.m_fPoHight = Convert.ToSingle(infoList[index++]);
        this.m_fPiDis = Convert.ToSingle(infoList[index++]);
        this.m_fPiAngle = Convert.ToSingle(infoList[index++]);
        this.m_fPiHight = Convert.ToSingle(infoList[index++]);
        this.m_iStageID = Convert.ToInt32(infoList[index++]);
    }
    //Destory

    public override void Destory()
    {
        // Only the role's collider module is stopped here before base cleanup. The camera lock and
        // path are released by the SHOOT_MIDDLE and SHOOT_END steps.
        ModColliderProperty collider = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (collider != null)
        {
            collider.Stop();
        }

        base.Destory();
    }

    //Update
    /// <summary>
    /// Update
    /// </summary>
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        ModAnimation cma = m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;

        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN: //开启镜头
                Go = GameObject.Find(m_strFatherGoName);
                if (Go != null)
                {
                    // Hides the close child and shows the open one, including their descendants,
                    // before the camera is taken over.
                    Go.transform.FindChild(m_strCloseGoName).gameObject.SetActiveRecursively(false);
                    Go.transform.FindChild(m_strOpenGoName).gameObject.SetActiveRecursively(true);

                    // Rotation is reset and the camera locked; SHOOT_MIDDLE releases the lock and
                    // resets the rotation again.
                    Player.Instance.m_cModCamera.mainCamera.transform.rotation = Quaternion.identity;
                    Player.Instance.m_cModCamera.isLockCamera = true;

                    CameraPathByBezier cpb = Go.transform.FindChild(m_strOpenGoName).GetComponent<CameraPathByBezier>();
                    if (cpb != null)
                    {
                        // Points the bezier path at the caster's transform. A missing component is
                        // only logged.
                        cpb.target = m_cSourceRole.GetTrans();
                    }
                    else
                    {
                        Debug.Log("Can't Find   CameraPathByBezier :" + m_strOpenGoName);

                    }

                    // Kept in cpm so SHOOT_BEGIN can pause it and SHOOT_MIDDLE can stop it.
                    cpm = Go.transform.FindChild(m_strOpenGoName).transform.GetComponent<CameraPathMovement>();

                    if (cpm != null)
                    {
                        cpm.Play();
                    }
                    else
                    {
                        Debug.Log("Can't Find  CameraPathMovement :" + m_strOpenGoName);

                    }
                }

                if (m_iStageID != 0)
                {
                    // Runs the stage script with m_iStageID only when an id is configured; this
                    // happens even when Go was not found.
                    GameData.Instance.ScrMan.Exec(51,m_iStageID, 0);
                }


                // Starts the timer that the pause and break delays in SHOOT_BEGIN are measured
                // from.
                m_fCreateTime = GameTime.time;
                m_sUpdateStatus++;

                break;
            case SKILL_STATUS_BEGIN_END:
                //镜头偏移
                if (Go != null)
                {
                    // Both points are placed from the role's current position, with the same angle
                    // passed as both angle arguments. Each is then raised by its height; for
                    // example, m_fPoHight 2 puts Path Point 0 two units above the returned
                    // position.
                    Vector3 TmpPos = NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), m_fPoDis, m_cSourceRole, m_fPoAngle, m_fPoAngle);
                    Go.transform.FindChild(m_strOpenGoName + "/Path Point 0").gameObject.transform.position = TmpPos + new Vector3(0, m_fPoHight, 0);
                    Vector3 TmpPos2 = NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), m_fPiDis, m_cSourceRole, m_fPiAngle, m_fPiAngle);
                    Go.transform.FindChild(m_strOpenGoName + "/Path Point 1").gameObject.transform.position = TmpPos2 + new Vector3(0, m_fPiHight, 0);
                }
                // This state lasts one frame, whether or not Go was found.
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:

                //暂停
                if (Go != null)
                {
                    // With m_fPauseTime 1.5, the path pauses on the first frame after 1.5 seconds,
                    // and IsPause stops the pause from repeating.
                    if (GameTime.time - m_fCreateTime > m_fPauseTime && IsPause == false)
                    {
                        IsPause = true;
                        if (cpm != null)
                            cpm.Pause();

                    }
                }

                // With m_fBreakTime 3, the animation, effect and buff removal all happen on the
                // first frame after 3 seconds. The timer then restarts for SHOOT_MIDDLE.
                if (GameTime.time - m_fCreateTime > m_fBreakTime)
                {
                    //执行动画
                    cma.PlayAnimation((ACTION_INDEX)m_iAnimation);

                    //执行特效
                    Transform mwc = m_cSourceRole.GetTrans();
                    SingletonMono<EffectManager>.GetInstance().AddEffectBind(m_iEffectId, mwc.gameObject);

                    //删除之前的血液
                    ModBuffProperty Buff = m_cSourceRole.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty;
                    // The buff is deleted only when present, so a caster without it proceeds
                    // normally.
                    if (Buff.ContainBuff(m_iBuffId))
                    {
                        Buff.DelBuff(m_iBuffId);
                    }

                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus++;
                }

                //开始杀怪攻击
                if (m_iBuffId == 255 && (GameTime.time - m_fCreateTime) > (m_fPauseTime + 0.5f) && IsKL == false)
                {
                    IsKL = true;

                    m_cSourceRole.GetTrans().FindChild("MobMesh/Map0022_TKuloutou_001_frag_006/honglingjineng_kulou_wudishifa").gameObject.active = false;
                    m_cSourceRole.GetTrans().FindChild("MobMesh/Map0022_TKuloutou_001_frag_006/honglingjineng_kulou_wudixiaoshishifa").gameObject.active = true;


                }

                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                // Waits for the animation started in SHOOT_BEGIN to finish, then unlocks the
                // camera, resets its rotation and stops the path.
                if (!cma.IsPlaying((ACTION_INDEX)m_iAnimation))
                {
                    if (Go != null)
                    {
                        Player.Instance.m_cModCamera.isLockCamera = false;
                        Player.Instance.m_cModCamera.mainCamera.transform.rotation = Quaternion.identity;

                        if (cpm != null)
                            cpm.Stop();
                    }

                    m_sUpdateStatus++;
                }
                break;

            case SKILL_STATUS_SHOOT_END:

                if (Go != null)
                {
                    // Hides the open child and shows the end child, the last visible change before
                    // END.
                    Go.transform.FindChild(m_strOpenGoName).gameObject.SetActiveRecursively(false);
                    Go.transform.FindChild(m_strEndOpenGoName).gameObject.SetActiveRecursively(true);
                }

                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_END:

                // END returns false, which finishes the skill; every other handled state returns
                // true.
                return false;

        }

        return true;
    }
}
