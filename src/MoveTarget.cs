/*
 * Walks a role over the ground to a target point (or transform) at constant speed, looping the
 * move action. With rotation on, the role turns toward the way it goes at its turn speed: while
 * walking (RotateWhenMove), or first on the spot and then walking. The move ends when the target
 * is within one frame's step (the role is put on it) or, with a distance limit set, once that far
 * from the start. Height is left to gravity or to the owner.
 */
using UnityEngine;

public class MoveTarget : MoveBase
{
    public bool RotateWhenMove = true;

    /// <summary>
    /// Degrees per second; 0 means the role's own turn speed.
    /// </summary>
    private float m_fTurnSpeed;
    private Vector3 m_vecStartPos;

    public MoveTarget(Role role, CharacterController cc)
        : base(role, cc)
    {
    }

    public void SetTurnSpeed(float speed)
    {
        m_fTurnSpeed = speed;
    }

    public override void Reset(ACTION_INDEX ai, float speed)
    {
        base.Reset(ai, speed);
        m_vecStartPos = m_cRole.GetPos();
    }

    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        Transform trans = m_cRole.GetTrans();
        Vector3 target = (m_cTarget != null) ? m_cTarget.position : m_vecTarget;
        Vector3 dir = target - trans.position;
        dir.y = 0;

        float step = m_fSpeed * GameTime.deltaTime;
        if (dir.magnitude <= step)
        {
            trans.position = new Vector3(target.x, trans.position.y, target.z);
            Stop();
            return false;
        }

        if (m_fDis > 0)
        {
            Vector3 moved = trans.position - m_vecStartPos;
            moved.y = 0;
            if (moved.magnitude >= m_fDis)
            {
                Stop();
                return false;
            }
        }

        if (m_bRotate)
        {
            Quaternion look = Quaternion.LookRotation(dir);
            float turn = (m_fTurnSpeed > 0 ? m_fTurnSpeed : m_cRole.GetTurnSpeed()) * GameTime.deltaTime;
            trans.rotation = Quaternion.RotateTowards(trans.rotation, look, turn);
            if (!RotateWhenMove && Quaternion.Angle(trans.rotation, look) > 1f)
            {
                // Turns on the spot first; walking starts once facing the target.
                return true;
            }
        }

        if (m_cAnimation != null && !m_cAnimation.IsPlaying(m_eAction))
        {
            m_cAnimation.PlayAnimation(m_eAction, WrapMode.Loop);
        }

        m_cController.Move(dir.normalized * step);
        return true;
    }

    public override void Stop()
    {
        base.Stop();
    }
}
