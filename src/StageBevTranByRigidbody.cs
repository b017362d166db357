/*
 * Gives a Rigidbody a constant linear and angular velocity through the StageManagerRot singleton:
 * ChangeBev stores the speed times the direction, or zero for NONE, and while the move type is not
 * NONE, Update asks the singleton each frame to apply the stored velocities for the chosen
 * channels.
 */
using UnityEngine;

public class StageBevTranByRigidbody : UpdateBevBase {
	public enum MoveType
	{
		Positive = 0,
		Dispositive = 1,
		NONE = 2,
	}
	public enum TranType
	{
		Pos=0,
		Rot=1,
		Both=2,
	}
	//Roate平移比如头部那里
	//Pos 移动比如上下移动
	Rigidbody m_Target;
	bool m_IsLocal = true;
	
	TranType m_TranType;
	Vector3 m_PosSpeed;
	Vector3 m_RotSpeed;
	public MoveType m_MoveType;
	public StageBevTranByRigidbody (Rigidbody target,bool isLocal,MoveType movetype,TranType trantype, Vector3 posspeed, Vector3 rotspeed)
	{
		this.m_Target = target;
		m_IsLocal = isLocal;
		this.m_TranType = trantype;
		this.m_PosSpeed = posspeed;
		this.m_RotSpeed = rotspeed;
		// Runs after the fields are set because ChangeBev reads the transform type and the speeds
		// when it stores the velocity.
		ChangeBev (movetype);
	}
	
	/// <summary>
	/// Changes the bev.
	/// </summary>
	/// <param name="movetype">0 is Positive Move,1 is Dispositive Move </param>
	public void ChangeBev(MoveType movetype)
	{
		m_MoveType = movetype;
		// Positive gives 1 and Dispositive -1, so both directions use the same speed vector with
		// its sign flipped.
		int dir = 0;
		if (movetype == MoveType.Positive) {
			dir = 1;
		} else if (movetype == MoveType.Dispositive) {
			dir = -1;
		} else if( movetype == MoveType.NONE)
		{
			dir = 0;
		}
		if( dir != 0)
		{
			if (m_TranType == TranType.Pos||m_TranType == TranType.Both)
			{
			
					// The speed is set, not added, so calling ChangeBev twice with the same
					// direction keeps the same speed.
					Singleton< StageManagerRot >.GetInstance().SetVelPos(m_Target,m_IsLocal, m_PosSpeed*dir);
			}
			if (m_TranType == TranType.Rot||m_TranType == TranType.Both)
			{
			
					Singleton< StageManagerRot >.GetInstance().SetVelRot(m_Target,m_IsLocal, m_RotSpeed*dir);
			}
		}else{
			// NONE writes zero velocities for the chosen channels instead of leaving the last ones
			// stored.
			if (m_TranType == TranType.Pos||m_TranType == TranType.Both)
			{
				Singleton< StageManagerRot >.GetInstance().SetVelPos(m_Target,m_IsLocal, Vector3.zero);
			}
			if (m_TranType == TranType.Rot||m_TranType == TranType.Both)
			{
				Singleton< StageManagerRot >.GetInstance().SetVelRot(m_Target,m_IsLocal, Vector3.zero);
			}
		}
	}

	
	
	
	public override bool Update ()
	{
		
		if (!base.Update ()) {
			return false;
		}
		if (m_Target == null) {
			return false;
		}
		if (m_MoveType != MoveType.NONE) {
			if (m_TranType == TranType.Pos||m_TranType == TranType.Both)
			{
				Singleton<StageManagerRot>.GetInstance().UpdateVelPos(m_Target,m_IsLocal);
			}
			if (m_TranType == TranType.Rot||m_TranType == TranType.Both)
			{
				Singleton<StageManagerRot>.GetInstance().UpdateVelRots(m_Target,m_IsLocal);
			}
		} 
		return true;
	}
	
	
	
}
