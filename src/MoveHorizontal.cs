	/*
	 * Strafes a character along its right vector, or left for negative speed, at constant speed.
	 * It stops when elapsed time times speed, or the real displacement from the start point,
	 * reaches the absolute distance limit.
	 */
	using UnityEngine;

public class MoveHorizontal : MoveBase
{
    private Vector3 m_vecStartPos = new Vector3();
	private float m_fTime = 0.0f;
	public MoveHorizontal(Role role,CharacterController cc) : base(role,cc)
	{
	}
	
	public override bool Update()
	{
		if (!base.Update())
		{
			return false;
		}

		if ((m_fDis != 0.0f) && (m_vecStartPos != Vector3.zero))
		{
            float fRealDistance = (m_cRole.GetPos() - m_vecStartPos).magnitude;
			// Checked before moving, so the limit ends the move on the following frame; a zero
			// limit or zero start point leaves it unbounded.
			if ((Mathf.Abs((GameTime.time - m_fTime) * m_fSpeed) >= Mathf.Abs(m_fDis))||(fRealDistance>=Mathf.Abs(m_fDis)))
			{
				Stop();
				return false;
			}
		}

		m_cController.Move(m_cRole.GetTrans().right * m_fSpeed * GameTime.deltaTime);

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
