/*
 * Moves a character straight toward a target transform or point at constant speed. It turns the
 * character to face the target and loops the action animation. It stops once the target is within
 * one frame's step.
 */
using UnityEngine;

public class MoveFree : MoveBase
{
    private Vector3 m_vDirection;

    public MoveFree(Role role, CharacterController cc) : base(role, cc)
    {
    }

    public override bool Update()
    {
        Transform trans = m_cRole.GetTrans();
        if (!base.Update())
        {
            return false;
        }

        // Vector3.zero counts as no point, so a target at the origin works only when given as a
        // transform.
        if ((m_cTarget == null) && (m_vecTarget == Vector3.zero))
        {
            return false;
        }

        Vector3 vTarget = Vector3.zero;
        if (m_vecTarget != Vector3.zero)
        {
            vTarget = m_vecTarget;
        }
        // A set transform takes priority over a stored point.
        if (m_cTarget != null)
        {
            vTarget = m_cTarget.position;
        }

        Vector3 vMoveDir = vTarget - trans.position;
        // When the remaining distance is at most one frame's travel, the character is placed on
        // the target instead of overshooting it.
        if (vMoveDir.magnitude <= m_fSpeed * GameTime.deltaTime)
        {
            trans.position = vTarget;
            Stop();
            return false;
        }
        vMoveDir = vMoveDir.normalized;
        if (m_bRotate)
        {
            Vector3 vDir = vMoveDir;
            vDir.y = 0;

            // The dot product with the right vector is positive when the target lies to the right.
            // The role turns at its turn speed until this value is within about 0.1 of zero, then
            // faces the target at its own height.
            float angle3 = Vector3.Dot(vDir, m_cRole.GetTrans().right);
            float damp = (vDir.magnitude * m_cRole.GetTrans().right.magnitude) / 10;
            if (angle3 > damp)
            {
                m_cRole.GetTrans().Rotate(0, GameTime.deltaTime * m_cRole.GetTurnSpeed(), 0);
            }
            else if (angle3 < -damp)
            {
                m_cRole.GetTrans().Rotate(0, -1 * GameTime.deltaTime * m_cRole.GetTurnSpeed(), 0);
            }
            else
            {
                Vector3 v = new Vector3(vTarget.x, m_cRole.GetPos().y, vTarget.z);
                m_cRole.GetTrans().LookAt(v);
            }
        }
        else
        {
            // Without m_bRotate the character faces the target directly, including any height
            // difference.
            trans.LookAt(vTarget);
        }

        if (!m_cAnimation.IsPlaying(m_eAction))
        {
            m_cAnimation.PlayAnimation(m_eAction, WrapMode.Loop);
        }
        m_cController.Move(vMoveDir * m_fSpeed * GameTime.deltaTime);
        return true;
    }

    public override void Reset(ACTION_INDEX ai, float speed)
    {
        base.Reset(ai, speed);
    }

    public override void SetTargetPos(Vector3 target)
    {
        base.SetTargetPos(target);
        m_vDirection = m_vecTarget - m_cRole.GetPos();
    }

    public override void Stop()
    {
        base.Stop();
    }
}
