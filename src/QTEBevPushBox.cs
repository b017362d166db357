/*
 * Lets the source role push or pull the target's parent object along the role's facing direction,
 * driven by keyboard input. Init finds the pushing role's controller and motion module and a
 * CharacterController on the target transform's parent, failing if any of them is missing. Each
 * Update first acts on the state chosen in the previous frame: it moves both controllers by the
 * same step and loops the matching animation. It then moves both down, and only after that reads
 * the forward and back keys to choose the next state.
 */
using UnityEngine;
using System.Collections.Generic;

public class QTEBevPushBox : QTEBev
{
    #region Expose

    public float m_fPushSpeed { get; private set; }

    public float m_rotateSpeed { get; private set; }

    public int m_iStandAni { get; private set; }

    public int m_iForwardAni { get; private set; }

    public int m_iBackAni { get; private set; }

    public int m_iRotateRightAni { get; private set; }

    public int m_iRotateLeftAni { get; private set; }

    /// <summary>
    /// Key names passed as strings to Input.GetKey.
    /// </summary>
    public string m_sKeyForward { get; private set; }

    public string m_sKeyBack { get; private set; }

    public string m_sKeyRotateRight { get; private set; }

    public string m_sKeyRotateLeft { get; private set; }

    #endregion

    #region Construct

    public QTEBevPushBox()
        : base()
    {
        isMultiBev = false;
    }
    public QTEBevPushBox(QTEBevPushBox clone)
        : base(clone)
    {
        isMultiBev = false;
        m_fPushSpeed = clone.m_fPushSpeed;
        m_iBackAni = clone.m_iBackAni;
        m_iForwardAni = clone.m_iForwardAni;
        m_iRotateLeftAni = clone.m_iRotateLeftAni;
        m_iRotateRightAni = clone.m_iRotateRightAni;
        m_iStandAni = clone.m_iStandAni;
        m_rotateSpeed = clone.m_rotateSpeed;
        m_sKeyBack = clone.m_sKeyBack;
        m_sKeyForward = clone.m_sKeyForward;
        m_sKeyRotateLeft = clone.m_sKeyRotateLeft;
        m_sKeyRotateRight = clone.m_sKeyRotateRight;
    }
    #endregion

    #region Override

    public override QTEBev Clone()
    {
        return new QTEBevPushBox(this);
    }

    public override bool Init(QTEBase qte)
    {
        if (!base.Init(qte))
            return false;

        Role pushRole = qte.GetSourceRole();

        Transform boxTrans = qte.GetTargetTrans();

        if (pushRole == null || boxTrans == null)
            return false;

        Transform boxParentTrans = boxTrans.parent;

        if (boxParentTrans == null)
            return false;

        // The controller sits on the parent of the target transform, so that parent is the object
        // being moved.
        boxController = boxParentTrans.GetComponent<CharacterController>();

        if (boxController == null)
            return false;

        pushController = pushRole.roleGameObject.RoleController;

        pushAniMod = pushRole.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;

        if (pushController == null || pushAniMod == null)
            return false;

        return true;
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        // Order: two speeds, five animation indices, then four key names.
        m_fPushSpeed = float.Parse(infoList[index++]);
        m_rotateSpeed = float.Parse(infoList[index++]);
        m_iStandAni = int.Parse(infoList[index++]);
        m_iForwardAni = int.Parse(infoList[index++]);
        m_iBackAni = int.Parse(infoList[index++]);
        m_iRotateRightAni = int.Parse(infoList[index++]);
        m_iRotateLeftAni = int.Parse(infoList[index++]);
        m_sKeyForward = infoList[index++];
        m_sKeyBack = infoList[index++];
        m_sKeyRotateRight = infoList[index++];
        m_sKeyRotateLeft = infoList[index++];
    }


    /// <summary>
    /// Starts at IDLE. Update sets it at the end of each frame for use on the next, so a key press
    /// takes effect one frame later.
    /// </summary>
    private PUSH_STATE state;

    enum PUSH_STATE
    {
        IDLE,
        PUSH_FORWARD,
        PUSH_BACK,
        ROTATE_RIGHT,
        ROTATE_LEFT
    }

    public override bool Update()
    {
        if (!base.Update())
            return false;

        if (pushController == null || boxController == null)
            return false;

        // The direction is read from the source transform every frame, so the push follows
        // wherever the role faces at that moment.
        direction = m_cQTE.GetSourceTrans().forward;
       
        switch (state)
        {
            case PUSH_STATE.IDLE:
                pushAniMod.PlayAnimation((ACTION_INDEX)m_iStandAni, WrapMode.Loop);
                break;
            case PUSH_STATE.PUSH_BACK:
                // Both controllers get the same step. For example, speed 2 at 0.02 s per frame
                // moves each by 0.04 units along the direction.
                pushController.Move(-direction * m_fPushSpeed * GameTime.deltaTime);
                boxController.Move(-direction * m_fPushSpeed * GameTime.deltaTime);
                pushAniMod.PlayAnimation((ACTION_INDEX)m_iBackAni, WrapMode.Loop);
                break;
            case PUSH_STATE.PUSH_FORWARD:
                boxController.Move(direction * m_fPushSpeed * GameTime.deltaTime);
                pushController.Move(direction * m_fPushSpeed * GameTime.deltaTime);
                pushAniMod.PlayAnimation((ACTION_INDEX)m_iForwardAni, WrapMode.Loop);
                break;
            default:
                break;
        }
        // A fixed 10-unit downward move each frame. CharacterController.Move stops at colliders,
        // so this settles both onto whatever lies below them.
        boxController.Move(-Vector3.up * 10f);
        pushController.Move(-Vector3.up * 10f);

        // Forward wins when both keys are held, and releasing both returns to IDLE.
        if (Input.GetKey(m_sKeyForward))
        {
            state = PUSH_STATE.PUSH_FORWARD;
        }
        else if (Input.GetKey(m_sKeyBack))
        {
           state = PUSH_STATE.PUSH_BACK;
        }
        else
            state = PUSH_STATE.IDLE;

        return true;
    }
    public override void Quit()
    {
        base.Quit();

        pushController = null;

        boxController = null;

        pushAniMod = null;
    }

    #endregion

    #region Private

    /// <summary>
    /// 推动者控制器
    /// </summary>
    private CharacterController pushController;

    /// <summary>
    /// 被推箱子的控制器
    /// </summary>
    private CharacterController boxController;

    private ModAnimation pushAniMod;

    private Vector3 direction;

    #endregion
}
