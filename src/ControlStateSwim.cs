/*
 * Swimming at a fixed surface height with two movers: a target mover for following points and a
 * free mover. Non-player roles get a pathfinding route and step through its points; the player
 * moves straight to the target. The first entry widens the controller and snaps the role to the
 * swim height. A swim event while already swimming only changes the target, and it may switch to
 * the free mover when the target lies well below. Gravity stays off, and exit restores the saved
 * radius.
 */
using UnityEngine;
using System.Collections.Generic;


public class ControlStateSwim : ControlStateBase {
	private MoveTarget m_cMove;
	private MoveFree m_cMoveFree;

	/// <summary>
	/// Points to whichever of m_cMove or m_cMoveFree is active.
	/// </summary>
	private MoveBase m_cCurrentMove;

	private List<Vector3> m_lstPathPoints;

	int m_iPointIndex;
	int m_iPointNum;

	float m_fRadius;
	/// <summary>
	/// Surface y taken from the first swim event; CorrectHeight snaps the role to it.
	/// </summary>
	float m_fSwimHeight;
	
	public ControlStateSwim(Role role, CharacterController control, ModControlMFS mcm) 
	: base(role, control, mcm, CONTROL_STATE.SWIM) {

		m_cMove = new MoveTarget(role, control);
		m_cMoveFree = new MoveFree(role, control);
		m_cCurrentMove = m_cMove;
	}

	public override bool Update()
	{
		if (!base.Update())
		{
			return false;
		}

		// When the active mover finishes, a non-player goes on to the next path point, always
		// through m_cMove, and the player settles at once.
		if (!m_cCurrentMove.Update())
		{
			if (m_cRole._roleType != ROLE_TYPE.RT_PLAYER)
			{
				// With 4 points, indices 0 to 2 step on to the next point; at index 3 the role
				// settles.
				if (m_iPointIndex < m_iPointNum - 1)
				{
					m_cMove.SetTargetPos(m_lstPathPoints[++m_iPointIndex]);
				}
				else
				{
					ChangeToStay();
				}
			}
			else
			{
				ChangeToStay();
			}	
		}

		// Above the surface, touching ground ends the state. A role on the free mover is switched
		// back to m_cMove and snapped to the surface; otherwise the state ends as well.
		if (m_cRole.GetTrans().position.y > m_fSwimHeight)
		{
			if (m_cControl.isGrounded)
			{
				return false;		
			}
			else
			{
				if (m_cCurrentMove == m_cMoveFree)
				{
					m_cCurrentMove = m_cMove;
					CorrectHeight();
				}
				else
				{
					return false;
				}
			}
		}

		return true;
	}

	public override bool OnEnter (ControlEventBase ceb)
	{
		base.OnEnter (ceb);

		Vector3 targetPos = Vector3.zero;
		ACTION_INDEX actIdx = ACTION_INDEX.AN_IDLE;
		Transform targetTrans = null;

		bool rotate = true;
		float speed = 3f;

		switch (ceb.InputId)
		{
			case CONTROL_INPUT.SWIM:
			{
				targetPos = ((ControlEventSwim)ceb).TargetPos;
				actIdx = ((ControlEventSwim)ceb).ActIdx;
				speed = ((ControlEventSwim)ceb).Speed;
				rotate = ((ControlEventSwim)ceb).Rotate;
				// Only the first entry saves the radius and sets the swim height; later swim
				// events arrive while this state is already current.
				if (m_cControlMfs.GetCurrentStateId() != m_eStateId)
				{
                    m_fRadius = m_cControl.radius;
					// The radius becomes half the height, e.g. height 2 gives radius 1, which
					// makes the capsule a sphere.
					m_cControl.radius = m_cControl.height * 0.5f;
					m_cCurrentMove = m_cMove;
					m_fSwimHeight = ((ControlEventSwim)ceb).SwimHeight;
					CorrectHeight();
				}
				else
				{
					if (m_cCurrentMove != m_cMoveFree)
					{
						if (!m_cControl.isGrounded)
						{
							if (m_cRole.GetPos().y <= m_fSwimHeight)
							{
								Vector3 dir = targetPos - m_cRole.GetPos();
								// dir is not normalised, so this compares downward distance: a
								// target straight 1 unit below passes, but 0.5 below does not.
								if (Vector3.Dot(dir, Vector3.up) < -0.6f)
								{
									m_cCurrentMove = m_cMoveFree;
								}
							}
						}
					}
				}
				break;
			}
			default:
			break;
		}

		// Reset and the new target apply to whichever mover is current after any switch above.
		m_cCurrentMove.Reset(actIdx, speed);
		if (m_cRole._roleType != ROLE_TYPE.RT_PLAYER)
		{
			// Non-players start a fresh path from their current position on each swim event.
			Setm_lstPathPoints(targetPos);
		}
		else
		{
			m_cCurrentMove.SetTargetPos(targetPos);
		}
		m_cCurrentMove.SwitchRotate(rotate);
		m_cCurrentMove.SwitchGravity(false);

		return true;
	}
	
	public override void OnExit ()
	{
        base.OnExit();
		m_cControlMfs.ChangeStateToIdle ();
        // The radius saved on first entry is restored after idle is requested.
        m_cControl.radius = m_fRadius;
	}

	void Setm_lstPathPoints(Vector3 targetPoint)
	{
		// An empty path stops the mover, and Update then has no point to step to.
		m_lstPathPoints = Pathfinding.GetPath(m_cRole.GetTrans().position, targetPoint, 1.5f);
		m_iPointIndex = 0;
		m_iPointNum = m_lstPathPoints.Count;
		if (m_iPointNum > 0)
		{
			m_cCurrentMove.SetTargetPos(m_lstPathPoints[0]);
		}
		else
		{
			m_cCurrentMove.Stop();
		}
	}

	void ChangeAniToStay()
	{
		if (!m_cAnimation.IsPlaying(ACTION_INDEX.AN_WALK))
		{
			m_cAnimation.PlayAnimation(ACTION_INDEX.AN_WALK, WrapMode.Loop);
		}
	}

	void CorrectHeight()
	{
		Transform trans = m_cRole.GetTrans();
		trans.position = new Vector3(trans.position.x, m_fSwimHeight, trans.position.z);
	}

	void ChangeToStay()
	{
		if (!m_cAnimation.IsPlaying(ACTION_INDEX.AN_WALK))
		{
			m_cAnimation.PlayAnimation(ACTION_INDEX.AN_WALK, WrapMode.Loop);
		}

		// The rotation is levelled only while the free mover is active.
		if (m_cCurrentMove == m_cMoveFree)
		{
			CorrectRotation();
		}
	}

	void CorrectRotation()
	{
		Transform trans = m_cRole.GetTrans();
		Quaternion rot = Quaternion.Euler(new Vector3(0, trans.eulerAngles.y, 0));
		// Eases pitch and roll back to level by at most deltaTime times turn speed in degrees,
		// e.g. 0.02 s at 180 gives 3 degrees.
		trans.rotation = Quaternion.RotateTowards(trans.rotation, rot, GameTime.deltaTime * m_cRole.GetTurnSpeed());
	}
}
