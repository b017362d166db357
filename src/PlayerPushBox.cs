/*
 * Drives a push interaction in which player input moves a role and a box side by side through
 * their CharacterControllers while looping the matching push clip. SetValue must run first,
 * because Update returns false until both controllers are set; SetAnimation may then replace the
 * default clip indices. On the first Update the two controllers stop colliding with each other,
 * and Destroy turns that collision back on. Each frame both bodies move along one axis. CheckMove
 * then compares their real horizontal displacement with the intended direction and snaps both back
 * to the last accepted positions on a mismatch, and any ungrounded body is moved downward.
 */
using UnityEngine;

public class PlayerPushBox:UpdateBevBase
{
    private enum PUSH_STATE
    {
        IDLE,
        PUSH_FORWARD,
        PUSH_BACK,
        PUSH_RIGHT,
        PUSH_LEFT
    }
    public float m_fPushForwardSpeed { get; private set; }
    public float m_fPushRightSpeed { get; private set; }
    public float m_rotateSpeed { get; private set; }
    public int m_iStandAni{get;private set;}
    public int m_iForwardAni { get; private set; }
    public int m_iBackAni { get; private set; }
    public int m_iRightAni { get; private set; }
    public int m_iLeftAni { get; private set; }

    private CharacterController pushController;
    private CharacterController boxController;
    private ModAnimation pushAniMod;
    private Vector3 direction;
    private Transform pushTrans;
    private Transform boxTrans;
    /// <summary>
    /// Chosen fresh from input every frame; IDLE both stops movement and plays the stand clip.
    /// </summary>
    private PUSH_STATE state = PUSH_STATE.IDLE;
    /// <summary>
    /// Positions accepted at the end of the previous frame; CheckMove measures displacement from
    /// them and a rejected move is restored to them, while zero marks a fresh reset.
    /// </summary>
    private Vector3 lastPushPos;
    private Vector3 lastBocPos;

    public void SetValue(Role player, GameObject box, float moveForwardSPeed, float moveRightSpeed, float rotateSPeed)
    {

        // A null role or box leaves every reference unset, so Update keeps returning false.
        if (player == null || box == null)
        {
            return;
        }
        m_fPushForwardSpeed = moveForwardSPeed;
        m_fPushRightSpeed = moveRightSpeed;
        m_rotateSpeed = rotateSPeed;
        pushTrans = player.GetTrans();
        boxTrans = box.transform;
        pushAniMod = player.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
        pushController = player.roleGameObject.RoleController;
        boxController = box.GetComponent<CharacterController>();
        // Clip indices fall back to the push set from ACTION_INDEX; call SetAnimation afterwards
        // to override them.
        m_iStandAni = (int)ACTION_INDEX.ACTION_PUSH_STAND_INDEX;
        m_iForwardAni = (int)ACTION_INDEX.ACTION_PUSH_FORWARD_INDEX;
        m_iBackAni = (int)ACTION_INDEX.ACTION_PUSH_BACK_INDEX;
        m_iRightAni = (int)ACTION_INDEX.ACTION_PUSH_RIGHT_INDEX;
        m_iLeftAni = (int)ACTION_INDEX.ACTION_PUSH_LEFT_INDEX;
    }
    public void SetAnimation(int stand,int pushForward, int pushBack, int pushRight, int pushLeft)
    {
        m_iStandAni = stand;
        m_iForwardAni = pushForward;
        m_iBackAni = pushBack;
        m_iRightAni = pushRight;
        m_iLeftAni = pushLeft;
    }

    public override bool Update()
    {
        if (pushController == null || boxController == null)
        {
            return false;
        }

        if (!isStarted)
        {
            lastBocPos = boxTrans.position;
            lastPushPos = pushTrans.position;
            // Lets the two controllers overlap so moving one never pushes against or stops on the
            // other; Destroy turns this back off.
            Physics.IgnoreCollision(pushController, boxController, true);
            isStarted = true;
        }
        // Vertical input takes priority over horizontal, so a diagonal stick pushes forward or
        // back only; forward and back use m_fPushForwardSpeed, right and left use
        // m_fPushRightSpeed.
        if (InputManager.GetVertical() > 0)
        {
            direction = pushController.transform.forward;
            state = PUSH_STATE.PUSH_FORWARD;
        }
        else if (InputManager.GetVertical() < 0)
        {
            direction = -pushController.transform.forward;
            state = PUSH_STATE.PUSH_BACK;
        }
        else if (InputManager.GetHorizontal() > 0)
        {
            direction = pushController.transform.right;
            state = PUSH_STATE.PUSH_RIGHT;
        }
        else if (InputManager.GetHorizontal() < 0)
        {
            direction = -pushController.transform.right;
            state = PUSH_STATE.PUSH_LEFT;
        }
        else
        {
            direction = Vector3.zero;
            state = PUSH_STATE.IDLE;
        }

        switch (state)
        {
            case PUSH_STATE.IDLE:
                {
                    pushAniMod.PlayAnimation((ACTION_INDEX)m_iStandAni, WrapMode.Loop);
                }
                break;
                case PUSH_STATE.PUSH_BACK:
                {
                    pushController.Move(this.direction * m_fPushForwardSpeed * GameTime.deltaTime);
                    boxController.Move(this.direction * m_fPushForwardSpeed * GameTime.deltaTime);
                    pushAniMod.PlayAnimation((ACTION_INDEX)m_iBackAni, WrapMode.Loop);
                }
                break;
            case PUSH_STATE.PUSH_FORWARD:
                {
                    boxController.Move(this.direction * m_fPushForwardSpeed * GameTime.deltaTime);
                    pushController.Move(this.direction * m_fPushForwardSpeed * GameTime.deltaTime);
                    pushAniMod.PlayAnimation((ACTION_INDEX)m_iForwardAni, WrapMode.Loop);
                }
                break;
            case PUSH_STATE.PUSH_RIGHT:
                {
                    pushController.Move(this.direction * m_fPushRightSpeed* GameTime.deltaTime);
                    boxController.Move(this.direction * m_fPushRightSpeed * GameTime.deltaTime);
                    pushAniMod.PlayAnimation((ACTION_INDEX)m_iRightAni, WrapMode.Loop);
                }
                break;
            case PUSH_STATE.PUSH_LEFT:
                {
                    pushController.Move(this.direction  * m_fPushRightSpeed*  GameTime.deltaTime);
                    boxController.Move(this.direction * m_fPushRightSpeed * GameTime.deltaTime);
                    pushAniMod.PlayAnimation((ACTION_INDEX)m_iLeftAni, WrapMode.Loop);
                }
                break;
            default:
                break;
        }
        // A rejected frame puts both bodies back, so box and player either move together along the
        // push axis or not at all.
        if (!CheckMove())
        {
            boxTrans.position = lastBocPos;
            pushTrans.position = lastPushPos;
        }
        // Saved before the downward correction below, so that fall shows up in the next frame's
        // displacement.
        lastBocPos = boxTrans.position;
        lastPushPos = pushTrans.position;


        // Pulls each ungrounded body down at a fixed 17 units per second, scaled by frame time.
        if (!boxController.isGrounded)
        {
            boxController.Move(-Vector3.up * 17 * GameTime.deltaTime);
        }
        if (!pushController.isGrounded)
        {
            pushController.Move(-Vector3.up * 17 * GameTime.deltaTime);
        }
        return true;
    }

    private bool CheckControllerSideCollider(CharacterController controller)
    {
        if (controller.collisionFlags == CollisionFlags.Below)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns true when the frame's moves are acceptable. It accepts the first frame after a
    /// reset, a box that did not move while the player also stayed still horizontally, a moving box
    /// with a still player, or no intended direction. In every other case both flattened
    /// displacements must point along the intended direction. The angle is truncated to int, so 0.8
    /// degrees becomes 0 and passes while 1.2 degrees becomes 1 and fails.
    /// </summary>
    private bool CheckMove()
    {
        if (lastPushPos == Vector3.zero)
        {
            return true;
        }
        Vector3 boxMoveDir = boxTrans.position - lastBocPos;
        // Tested before y is flattened, so a box that only fell still counts as moved here.
        if (boxMoveDir == Vector3.zero)
        {
            Vector3 pushStep = pushTrans.position - lastPushPos;
            pushStep.y = 0;
            return pushStep == Vector3.zero;
        }
        Vector3 pushMoveDir = pushTrans.position - lastPushPos;
        if (pushMoveDir == Vector3.zero)
        {
            return true;
        }
        Vector3 targetDir = this.direction;
        if (targetDir == Vector3.zero)
        {
            return true;
        }
        boxMoveDir.y = 0;
        pushMoveDir.y = 0;
        targetDir.y = 0;

        if (((int)Vector3.Angle(targetDir, boxMoveDir)) != 0)
        {
            return false;
        }
        if (((int)Vector3.Angle(targetDir, pushMoveDir)) != 0)
        {
            return false;
        }
        return true;
    }

    public override void Destroy()
    {
        // Collision is re-enabled only while both controllers exist and the box is active; the
        // references are dropped either way.
        if (pushController != null && boxController != null && boxController.active)
        {
            Physics.IgnoreCollision(pushController, boxController, false);
        }
        pushController = null;
        boxController = null;
        pushAniMod = null;
    }


    public override void Reset()
    {
        base.Reset();
        // Zeroing lastPushPos makes the next CheckMove accept unconditionally.
        lastBocPos = Vector3.zero;
        lastPushPos = Vector3.zero;
    }

    private void StopMove()
    {

    }
}
