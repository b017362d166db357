/*
 * Moves a character along its up vector at constant speed, downward for negative speed, and
 * restarts the action animation whenever it is not playing. It ends when elapsed time times speed,
 * or the real displacement, reaches the absolute distance limit.
 */
using UnityEngine;

public class MoveUpDown : MoveBase
{
    private Vector3 m_vecStartPos = new Vector3();
	private float m_fTime = 0.0f;

	public MoveUpDown(Role role,CharacterController cc):base(role,cc)
	{
	}

	public override bool Update()
	{
		if(!base.Update())
		{
			return false;
		}

		// A zero limit or a zero start point disables the check, and it runs before the move, so
		// stopping comes one frame late.
		if ((m_fDis != 0.0f) && (m_vecStartPos != Vector3.zero))
		{
            float fRealDistance = (m_cRole.GetPos() - m_vecStartPos).magnitude;
			if ((Mathf.Abs((GameTime.time - m_fTime) * m_fSpeed)>= Mathf.Abs(m_fDis)) ||
				(fRealDistance >= Mathf.Abs(m_fDis)))
			{
				Stop();
                return false;
			}
		}

	    if (!m_cAnimation.IsPlaying(m_eAction))
	    {
		    m_cAnimation.PlayAnimation(m_eAction);
	    }
		m_cController.Move(m_cRole.GetTrans().up * m_fSpeed * GameTime.deltaTime);

        return true;
	}

	public override void Reset(ACTION_INDEX ai, float speed)
	{
		base.Reset (ai, speed);

		m_vecStartPos = m_cRole.GetPos();
		m_fTime = GameTime.time;
	}

	public override void Stop()
	{
		base.Stop ();
	}
}
