/*
 * Pushes a CharacterController with a velocity that grows by a constant acceleration. Each Update
 * adds acceleration times GameTime.deltaTime to the current position speed. When not in local
 * mode, it then calls SimpleMove with that speed signed by the move direction. Update returns
 * false when the base update fails or the target is null, and true otherwise.
 */
using UnityEngine;


/// <summary>A behavior of a NPC movement. Use a acceleration.</summary>
public class StageBevTranAccCharacterController : UpdateBevBase
{
	public enum MoveType
	{
		Positive,
		Dispositive,
		NONE
	}

	public enum TranType
	{
		Pos,
		Rot,
		Both,
	}



	CharacterController m_Target;
	TranType m_TranType;

	Vector3 m_CurPosSpeed = Vector3.zero;
	Vector3 m_CurRotSpeed = Vector3.zero;


	public MoveType m_MoveType;
	Vector3 m_PosAcc;
	Vector3 m_RotAcc;


	bool m_IsLocal = true;


	public StageBevTranAccCharacterController(CharacterController target, bool isLocal, MoveType movetype, TranType trantype, Vector3 posspeed, Vector3 posacc, Vector3 rotspeed, Vector3 rotacc)
	{
		m_Target = target;
		m_IsLocal = isLocal;
		m_TranType = trantype;
		m_PosAcc = posacc;
		m_RotAcc = rotacc;
		m_CurPosSpeed = posspeed;
		m_CurRotSpeed = rotspeed;
		ChangeBev(movetype);
	}



	/// <summary>
	/// Rescales vel to length sp while keeping its direction. A zero vector stays zero, because its
	/// normalized form is zero.
	/// </summary>
	static Vector3 GetAccFromVal(Vector3 vel, float sp)
	{
		return vel.normalized * sp;
	}




	///<summary> Change the Behaviour</summary>
	public void ChangeBev(MoveType movetype)
	{
		m_MoveType = movetype;
	}

	public Vector3 GetPosSpeed()
	{
		return m_CurPosSpeed;
	}


	///<summary> Update the behaviour</summary>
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

		// Positive gives +1 and Dispositive gives -1. NONE gives 0, which skips both the speed
		// change and the move.
		int Dir = 0;
		switch (m_MoveType)
		{
			case MoveType.Positive:
				Dir = 1;
				break;
			case MoveType.Dispositive:
				Dir = -1;
				break;
			case MoveType.NONE:
				Dir = 0;
				break;
		}

		if (Dir != 0)
			{
				if (m_TranType == TranType.Pos || m_TranType == TranType.Both)
				{
					// The sign is applied only to the move, never to the stored speed. With
					// acceleration (0,0,2) and a 0.5 s frame, the speed gains (0,0,1) even under
					// Dispositive, and the controller moves along the negated speed. When
					// m_IsLocal is true the speed still grows, but nothing moves.
					m_CurPosSpeed += (m_PosAcc * GameTime.deltaTime);
					if (!m_IsLocal)
					{
						m_Target.SimpleMove(m_CurPosSpeed * Dir);
					}
				}
			}
		return true;
	}
}
