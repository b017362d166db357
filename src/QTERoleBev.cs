/*
 * QTERoleBev is the single-role base: Init stores the role, Update keeps going while it is set,
 * and it toggles that role's QTE and idle control states. QTERolePiontJump builds on it to jump
 * the role through a list of points. For each point it first turns the role toward it, then jumps
 * with a force computed from that point's time, and moves to the next point when both finish.
 * While it runs it turns on motion blur and ignores collision between the role's body layer and a
 * configured layer; Quit restores both and raises OnQTEEnd.
 */
using UnityEngine;
using UnityUtility;


public class QTERoleBev : QTEBase
{
    protected Role m_cRole;

    public QTERoleBev() { }

    //初始化，赋值添加
    public override bool Init(Role role)
    {
        if (role == null)
        {
            return false;
        }

        this.m_cRole = role;

        return true;
    }

    public override bool Update()
    {
        if (m_cRole == null)
        {
            return false;
        }

        return true;
    }

    public override void Quit()
    {
    }

    //响应播放QTE时，播放对象的状态切换
    public override void ChangeRoleStateToQTE()
    {
        if (m_cRole != null)
        {
            ModControlMFS control = m_cRole.GetModule(MODULE_TYPE.MT_CONTROL_MFS) as ModControlMFS;
            control.ChangeState(new ControlEventQTE(true));
        }
    }

    //QTE播放结束时，播放对象的状态切换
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


public class QTERolePiontJump : QTERoleBev
{
    private Vector3[] m_arrJumpPoints;

    private float[] m_arrJumpTime;

    private float m_fRotateSpeed;

    private RotateNormal rotateBev;

    private RoleJump jumpBev;

    int curentTarget;
    bool isStart;
    int ignorLayer;

    /// <summary>
    /// True when motion blur was already on at start, so Quit leaves it on.
    /// </summary>
    bool motionEffectActive;

    public QTERolePiontJump(QTEEventHandler endHandle)
    {
        OnQTEEnd = endHandle;
    }

    /// <summary>
    /// points and time are read by the same index and must be set before Update; without points,
    /// Update returns false.
    /// </summary>
    public void SetJumpPoinsAndTime(Vector3[] points, float[] time, float rotateSpeed, int layerIgnor)
    {
        m_arrJumpPoints = points;

        m_arrJumpTime = time;

        m_fRotateSpeed = rotateSpeed;

        ignorLayer = layerIgnor;
    }

    public override bool Init(Role role)
    {
        if (!base.Init(role))
        {
            return false;
        }

        rotateBev = new RotateNormal(m_cRole, m_cRole.roleGameObject.RoleController);

        jumpBev = new RoleJump();
        jumpBev.SetActor(role);
        jumpBev.soundEndJump = (int)AudioConstValue.Jump_Down;
        jumpBev.soundJumpAir = (int)AudioConstValue.Jump_Air;
        jumpBev.soundStartJump = (int)AudioConstValue.Jump_Up;
        return true;
    }

    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        if (m_arrJumpPoints == null || m_arrJumpPoints.Length <= 0)
        {
            return false;
        }


        // First frame only: aims at point 0 and records the blur state before enabling it.
        if (!isStart)
        {
            SetBev(0);
            isStart = true;

            if (!CameraEffectManager.motionBlur.enabled)
            {
                CameraEffectManager.motionBlur.enabled = true;
                motionEffectActive = false;
                
            }
            else
            {
                motionEffectActive = true;
            }

            Physics.IgnoreLayerCollision(this.m_cRole.roleGameObject.RoleBody.layer, ignorLayer);
        }

        // jumpBev.Update is only called once rotateBev.Update returns false. When both are done
        // the next point starts; with three points, finishing point 2 makes curentTarget 3 and
        // ends the QTE.
        if (!rotateBev.Update() && !jumpBev.Update())
        {
            curentTarget++;
            if (curentTarget < m_arrJumpPoints.Length)
            {
                SetBev(curentTarget);
            }
            else
            {
                Quit();

                return false;
            }
        }

        return true;
    }

    public override void Quit()
    {
        m_arrJumpPoints = null;

        if (m_cRole != null)
        {
            Physics.IgnoreLayerCollision(this.m_cRole.roleGameObject.RoleBody.layer, ignorLayer, false);

            if (!motionEffectActive)
            {
                CameraEffectManager.motionBlur.enabled = false;
            }
        }

        // The handler is raised and then cleared, so a second Quit does not raise it again.
        if (OnQTEEnd != null)
        {
            OnQTEEnd(this, new QTEEventArgs(this));
        }

        jumpBev.Quit();

        OnQTEEnd = null;
    }

    void SetBev(int index)
    {
        if (index >= m_arrJumpPoints.Length)
        {
            return;
        }

        if (m_cRole == null)
        {
            return;
        }

        Vector3 dir = m_arrJumpPoints[index] - m_cRole.GetTrans().position;

        // Height is dropped so the role only turns about the vertical axis.
        dir.y = 0;
        rotateBev.Reset(ACTION_INDEX.AN_WALK, m_fRotateSpeed);
        rotateBev.SetRotateDir(dir);

        Vector3 foce = MoveFunction.CalculateJumpFoceBetweenPointsByTime(m_arrJumpTime[index], 17, 1, m_cRole.GetTrans().position, m_arrJumpPoints[index]);

        jumpBev.Force = foce;
        jumpBev.Reset();
    }

}
