/*
 * Moves a role into pushing a box. It first turns the role toward a direction and moves it to a
 * target point, then runs a push behaviour until that reports done. Init stores the role and box,
 * SetValue must follow it to build the three behaviours, and Update drives them each frame.
 */
using UnityEngine;

public class QTEPushBox : QTEBase
{
    Role m_cRole;

    /// <summary>
    /// 箱子
    /// </summary>
    GameObject box;

    Rotate rotate;

    ControllerMoveTarget move;

    PlayerPushBox push;

    public QTEPushBox() { }

    /// <summary>
    /// 注入角色
    /// </summary>
    public override bool Init(Role sourceRole, GameObject targetGameObj)
    {
        if (sourceRole == null)
        {
            return false;
        }

        m_cRole = sourceRole;

        box = targetGameObj;

        return true;
    }

    /// <summary>
    /// Needs m_cRole, so call it after Init; until it runs, Update returns false.
    /// </summary>
    public void SetValue(Vector3 targetPos, Vector3 direction, float moveForwardSpeed, float moveRightSpeed, float rotateSpeed)
    {
        rotate = new Rotate(m_cRole.GetTrans(), 800f, direction);

        move = new ControllerMoveTarget(m_cRole.roleGameObject.RoleController, targetPos, 10f, true);

        push = new PlayerPushBox();
        push.SetValue(m_cRole, box, moveForwardSpeed, moveRightSpeed, rotateSpeed);
    }

    /// <summary>
    /// 播放
    /// </summary>
    public override bool Update()
    {
        if (m_cRole == null)
        {
            return false;
        }

        if (box == null)
        {
            return false;
        }

        if (rotate == null || move == null || push == null)
        {
            return false;
        }

        //执行角色对准动画
        rotate.Update();

        //执行角色位移
        move.Update();

        //必须是完成对准方位，并且已经位移到推动位置点，才开始推动
        if (!move.Enable && !rotate.Enable && !push.Update())
        {
            // Reached only when move and rotate are both disabled and push.Update, which is
            // evaluated only then, returns false.
            return false;
        }

        return true;
    }

    public override void Quit()
    {
        // After this, Update returns false until SetValue builds new behaviours.
        rotate = null;

        move = null;

        if (push != null)
        {
            push.Destroy();
            push = null;
        }
    }

    public override void ChangeRoleStateToQTE()
    {
        if (m_cRole != null)
        {
            ModControlMFS control = m_cRole.GetModule(MODULE_TYPE.MT_CONTROL_MFS) as ModControlMFS;
            control.ChangeState(new ControlEventQTE(true));
        }
    }

    public override void ChangeRoleStateToIdle()
    {
        if (m_cRole == null)
        {
            return;
        }

        ModControlMFS control = m_cRole.GetModule(MODULE_TYPE.MT_CONTROL_MFS) as ModControlMFS;
        control.ChangeState(new ControlEventIdle(true));
    }
}
