/*
 * Moves a Transform's position, rotation or both between two endpoints, A and B. All reads and
 * writes go through the StageManagerRot singleton with the local/world flag. The constructor
 * precomputes per-step velocities for A to B, and negated ones for B to A, from the two durations.
 * While in AtoB or BtoA, Update adds velocity × deltaTime × m_TimeLevel each frame. Once the value
 * passes the destination, it snaps there through ChangeBev and returns false. UpdateType infers
 * which endpoint the target is currently at.
 */
using UnityEngine;

///<summary> 两端点运动的Behaviour</summary>
public class StageBevTranTwoPoint : UpdateBevBase
{
	public enum MoveType
	{
		AtoB,
		BtoA,
		A,
		B,
		NONE
	}

	public enum TranType
	{
		Pos,
		Rot,
		Both,
	}

	/// <summary>
	/// CalculaterMoveSp divides by time × m_TimeLevel, and Update multiplies by deltaTime ×
	/// m_TimeLevel, so the factor cancels. Each frame moves (B − A) × deltaTime / time. Example: A
	/// to B of 10 over 2 s at 0.02 s per frame gives 0.1 per frame.
	/// </summary>
	public const float m_TimeLevel = 100.0f;
	private Vector3 m_PosA;
	private Vector3 m_RotA;
	private Vector3 m_PosB;
	private Vector3 m_RotB;
	private Transform m_Target;
	private TranType m_TranType;


	public MoveType m_MoveType;
	private Vector3 m_AtoBPosSpeed;
	private Vector3 m_AtoBRotSpeed;
	private Vector3 m_BtoAPosSpeed;
	private Vector3 m_BtoARotSpeed;

	private bool m_IsLocal = true;
	/// <summary>
	/// This is the Euler-angle distance within which UpdateType treats a rotation as being at an
	/// endpoint.
	/// </summary>
	private float m_VarRot = 3.0f;
	public StageBevTranTwoPoint(Transform target, bool isLocal, MoveType movetype, TranType trantype, float atobtime, float btoatime, Vector3 posa, Vector3 rota, Vector3 posb, Vector3 rotb, float varRot)
	{
		m_Target = target;
		m_MoveType = movetype;
		m_TranType = trantype;
		m_IsLocal = isLocal;
		m_VarRot = varRot;
		m_PosA = posa;
		m_PosB = posb;
		m_RotA = rota;
		m_RotB = rotb;
		m_AtoBPosSpeed = CalculaterMoveSp(m_PosA, m_PosB, atobtime);
		// The B-to-A speeds are the A-to-B direction negated, sized with the B-to-A duration.
		m_BtoAPosSpeed = -1.0f * CalculaterMoveSp(m_PosA, m_PosB, btoatime);
		m_AtoBRotSpeed = CalculateRotateSpeed(m_RotA, m_RotB, atobtime);
		m_BtoARotSpeed = -1.0f * CalculateRotateSpeed(m_RotA, m_RotB, btoatime);
		ChangeBev(movetype);
	}


	public MoveType UpdateType()
	{
		if (m_TranType == TranType.Pos || m_TranType == TranType.Both)
		{
			// Positions are compared with Vector3 ==, which Unity evaluates as approximate
			// equality. Rotations use the m_VarRot distance instead. Position is tested first, so
			// with Both a position match decides the result.
			if (m_PosB == Singleton<StageManagerRot>.GetInstance().GetPos(m_Target, m_IsLocal).value)
			{
				return MoveType.B;
			}
			if (m_PosA == Singleton<StageManagerRot>.GetInstance().GetPos(m_Target, m_IsLocal).value)
			{
				return MoveType.A;
			}
		}

		if (m_TranType == TranType.Rot || m_TranType == TranType.Both)
		{
			if (Vector3.Distance(m_RotB, Singleton<StageManagerRot>.GetInstance().GetRot(m_Target, m_IsLocal).value) <= m_VarRot)
			{
				return MoveType.B;
			}
			if (Vector3.Distance(m_RotA, Singleton<StageManagerRot>.GetInstance().GetRot(m_Target, m_IsLocal).value) <= m_VarRot)
			{
				return MoveType.A;
			}
		}
		return MoveType.NONE;
	}



	/// <summary>
	/// A and B snap the enabled channels to that endpoint at once. AtoB, BtoA and NONE only store
	/// the mode, so motion continues from wherever the target currently is.
	/// </summary>
	public void ChangeBev(MoveType movetype)
	{
		m_MoveType = movetype;
		if (m_MoveType == MoveType.A)
		{
			if (m_TranType == TranType.Pos || m_TranType == TranType.Both)
			{
				Singleton<StageManagerRot>.GetInstance().SetPos(m_Target, m_IsLocal, m_PosA);
			}
			if (m_TranType == TranType.Rot || m_TranType == TranType.Both)
			{
				Singleton<StageManagerRot>.GetInstance().SetRot(m_Target, m_IsLocal, m_RotA);
			}
		}
		else if (m_MoveType == MoveType.B)
		{
			if (m_TranType == TranType.Pos || m_TranType == TranType.Both)
			{
				Singleton<StageManagerRot>.GetInstance().SetPos(m_Target, m_IsLocal, m_PosB);
			}
			if (m_TranType == TranType.Rot || m_TranType == TranType.Both)
			{
				Singleton<StageManagerRot>.GetInstance().SetRot(m_Target, m_IsLocal, m_RotB);
			}
		}
	}


	///<summary> 更新该Behaviour</summary>
	public override bool Update()
	{
		if (!base.Update())
		{
			return false;
		}
		if (m_Target == null)
		{
			return false;
		}

		if (m_MoveType == MoveType.AtoB)
		{
			if (m_TranType == TranType.Pos || m_TranType == TranType.Both)
			{
				// (current − B)·(A − B) turns negative once the target has crossed the plane
				// through B that is perpendicular to the path, meaning it overshot B. Example:
				// A=(0,0,0), B=(10,0,0), x=10.2 gives 0.2 × −10 = −2. Exactly at B the product is
				// 0, so one more step is taken.
				if (Vector3.Dot(Singleton<StageManagerRot>.GetInstance().GetPos(m_Target, m_IsLocal).value - m_PosB, (m_PosA - m_PosB)) < 0)
				{
					ChangeBev(MoveType.B);
					// Returning here skips the rotation channel for this frame. ChangeBev(B) has
					// already set rotation too when the mode is Both.
					return false;
				}
				Singleton<StageManagerRot>.GetInstance().AddPos(m_Target, m_IsLocal, m_AtoBPosSpeed * GameTime.deltaTime * m_TimeLevel);
			}

			if (m_TranType == TranType.Rot || m_TranType == TranType.Both)
			{
				// The same overshoot test is applied to the Euler angles treated as a plain
				// vector.
				if (Vector3.Dot(Singleton<StageManagerRot>.GetInstance().GetRot(m_Target, m_IsLocal).value - m_RotB, (m_RotA - m_RotB)) < 0)
				{
					ChangeBev(MoveType.B);
					return false;
				}
				Singleton<StageManagerRot>.GetInstance().AddRot(m_Target, m_IsLocal, m_AtoBRotSpeed * GameTime.deltaTime * m_TimeLevel);
			}
		}

		else if (m_MoveType == MoveType.BtoA)
		{
			if (m_TranType == TranType.Pos || m_TranType == TranType.Both)
			{
				// This mirrors the A-to-B test with the endpoints swapped, detecting an overshoot
				// past A.
				if (Vector3.Dot(Singleton<StageManagerRot>.GetInstance().GetPos(m_Target, m_IsLocal).value - m_PosA, (m_PosB - m_PosA)) < 0)
				{
					ChangeBev(MoveType.A);
					return false;
				}
				Singleton<StageManagerRot>.GetInstance().AddPos(m_Target, m_IsLocal, m_BtoAPosSpeed * GameTime.deltaTime * m_TimeLevel);
			}
			if (m_TranType == TranType.Rot || m_TranType == TranType.Both)
			{
				if (Vector3.Dot(Singleton<StageManagerRot>.GetInstance().GetRot(m_Target, m_IsLocal).value - m_RotA, (m_RotB - m_RotA)) < 0)
				{
					ChangeBev(MoveType.A);
					return false;
				}
				Singleton<StageManagerRot>.GetInstance().AddRot(m_Target, m_IsLocal, m_BtoARotSpeed * GameTime.deltaTime * m_TimeLevel);
			}
		}

		return true;
	}


	/// <summary>
	/// Returns distance divided by time as a scalar. A zero duration returns m_TimeLevel instead of
	/// dividing by zero.
	/// </summary>
	protected float CalculateMoveSpeed(Vector3 sourcePos, Vector3 targetPos, float time)
	{
		if (time == 0)
		{
			return m_TimeLevel;
		}
		float dis = Vector3.Distance(sourcePos, targetPos);
		return dis / time;
	}

	public static Vector3 CalculaterMoveSp(Vector3 srPos, Vector3 targetPos, float time, float timelevel)
	{
		if (time == 0)
		{
			// With zero duration, the speed is sized so that one Update at the deltaTime current
			// at construction covers the whole distance.
			return (targetPos - srPos) / (GameTime.deltaTime * timelevel);
		}

		// Vector3.Lerp clamps its fraction to 1, so for durations below 1/timelevel (0.01 s by
		// default) the speed is capped at the full distance per step.
		Vector3 sp = Vector3.Lerp(Vector3.zero, (targetPos - srPos), 1.0f / (time * timelevel));
		return sp;
	}
	public static Vector3 CalculaterMoveSp(Vector3 srPos, Vector3 targetPos, float time)
	{
		return CalculaterMoveSp(srPos, targetPos, time, m_TimeLevel);
	}

	public static Vector3 CalculateRotateSpeed(Vector3 sourceElur, Vector3 targetElur, float time, float timelevel)
	{
		if (time == 0)
		{
			return (targetElur - sourceElur) / (GameTime.deltaTime * timelevel);
		}

		Vector3 sp = Vector3.Slerp(Vector3.zero, (targetElur - sourceElur), 1.0f / (time * timelevel));
		return sp;
	}

	public static Vector3 CalculateRotateSpeed(Vector3 sourceElur, Vector3 targetElur, float time)
	{
		return CalculateRotateSpeed(sourceElur, targetElur, time, m_TimeLevel);
	}
}
