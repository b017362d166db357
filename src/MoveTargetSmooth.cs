/*
 * Slides a character over the ground toward a target transform or point at constant speed,
 * ignoring height. It also stops as soon as a frame leaves its position unchanged, for example
 * when the CharacterController is blocked.
 */
using UnityEngine;

public class MoveTargetSmooth : MoveBase
{
    Vector3 lastPos;
    int stopCount = 0;
    public MoveTargetSmooth(Role role, CharacterController cc)
        : base(role, cc)
    {
    }

    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        if ((m_cTarget == null) && (m_vecTarget == Vector3.zero))
        {
            return false;
        }

        Vector3 vTarget = Vector3.zero;
        if (m_vecTarget != Vector3.zero)
        {
            vTarget = m_vecTarget;
        }
        if (m_cTarget != null)
        {
            vTarget = m_cTarget.position;
        }

        Vector3 vMoveDir = vTarget - m_cRole.GetTrans().position;
        vMoveDir.y = 0;
        // Placing the character on the target and stopping applies only to non-player roles, or to
        // the player while MovieManager reports a movie playing. Otherwise the player keeps
        // pushing past the target.
        if ((m_cRole._roleType != ROLE_TYPE.RT_PLAYER) || ((m_cRole._roleType==ROLE_TYPE.RT_PLAYER)&&MovieManager.MovieMag.IsPlaying()))
        {
            if (vMoveDir.magnitude <= m_fSpeed * GameTime.deltaTime)
            {
                m_cRole.GetTrans().position = new Vector3(vTarget.x,m_cRole.GetPos().y,vTarget.z);
                Stop();
                return false;
            }
        }

        vMoveDir = vMoveDir.normalized * m_fSpeed; 
        m_cController.Move(vMoveDir * GameTime.deltaTime);

        // stopCount reaches 1 on the first unmoved frame, so a single stalled frame ends the move.
        if (m_cRole.GetTrans().position == lastPos)
        {
            stopCount++;
            if (stopCount >= 1)
            {
                Stop();
                return false;
            }
        }
        lastPos = m_cRole.GetTrans().position;
        return true;
    }

    public override void Reset(ACTION_INDEX ai, float speed)
    {
        base.Reset(ai, speed);
        stopCount = 0;
    }

    public override void Stop()
    {
        base.Stop();
    }

    
}
