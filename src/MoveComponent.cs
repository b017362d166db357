/*
 * Moves the object it is on by itself, frame by frame, with the mover of its MOVE_CLASS (Move);
 * AddMove puts one on an object. A CAST mover carries the object (a thrown projectile) in a
 * straight line from where it is when it starts to the point given with SetTargetPos, in the time
 * given with SetCostTime; the point is fixed, later moves of a target are not followed. The
 * component removes itself once the move is over, or when its object is put away (a pooled
 * effect), so that a reused object does not move on.
 */
using UnityEngine;

public class MoveComponent : MonoBehaviour
{
	/// <summary>
	/// The CAST mover: it takes its speed from the distance and the cost time on its first step.
	/// </summary>
	public class CastMove : TransMoveTarget
	{
		float m_fCostTime;

		public void SetCostTime(float time)
		{
			m_fCostTime = time;
		}

		public void SetTargetPos(Vector3 pos)
		{
			TargetPos = pos;
		}

		public override bool Update()
		{
			if (!isStarted && Trans != null)
			{
				isStarted = true;
				float dis = Vector3.Distance(Trans.position, TargetPos);
				// No time left: the object is put on the point at once.
				SetSpeed(m_fCostTime > 0f ? dis / m_fCostTime : float.MaxValue);
			}
			return base.Update();
		}
	}

	public CastMove Move;

	public static MoveComponent AddMove(MOVE_CLASS moveClass, GameObject go)
	{
		if (go == null)
		{
			return null;
		}
		MoveComponent comp = go.GetComponent<MoveComponent>();
		if (comp == null)
		{
			comp = go.AddComponent<MoveComponent>();
		}
		switch (moveClass)
		{
			case MOVE_CLASS.CAST:
			default:
				comp.Move = new CastMove();
				break;
		}
		comp.Move.SetActor(go.transform);
		return comp;
	}

	void OnDisable()
	{
		Move = null;
		Destroy(this);
	}

	void Update()
	{
		if (Move == null)
		{
			return;
		}
		if (!Move.Update())
		{
			Move = null;
			Destroy(this);
		}
	}
}
