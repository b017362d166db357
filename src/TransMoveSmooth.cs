/*
 * Moves a transform at constant speed along a direction that its owner may change every frame
 * (Direction); the heading turns toward the new direction at TURN_SPEED instead of jumping, and
 * the transform faces its heading. Close to the end of the way (nearer than one turning circle)
 * the heading snaps to the direction, so a mover never circles round its goal.
 */
using UnityEngine;

public class TransMoveSmooth : TransBevBase
{
	/// <summary>
	/// Turning speed of the heading, in radians a second.
	/// </summary>
	public const float TURN_SPEED = Mathf.PI * 2f;

	Vector3 m_vecHeading = Vector3.zero;

	/// <summary>
	/// The way to go: its direction is the goal of the heading, its length the distance left.
	/// </summary>
	public Vector3 Direction = Vector3.zero;

	public override void SetActor(Transform trans)
	{
		base.SetActor(trans);
		m_vecHeading = trans != null ? trans.forward : Vector3.zero;
	}

	public override bool Update()
	{
		if (!base.Update())
		{
			return false;
		}
		if (Direction == Vector3.zero)
		{
			return true;
		}

		Vector3 goal = Direction.normalized;
		float turnRadius = Speed / TURN_SPEED;
		if (m_vecHeading == Vector3.zero || Direction.magnitude <= turnRadius * 2f)
		{
			m_vecHeading = goal;
		}
		else
		{
			m_vecHeading = Vector3.RotateTowards(m_vecHeading, goal, TURN_SPEED * GameTime.deltaTime, 0f).normalized;
		}

		Trans.position = Trans.position + m_vecHeading * Speed * GameTime.deltaTime;
		Trans.rotation = Quaternion.LookRotation(m_vecHeading);
		return true;
	}
}
