/*
 * Drives a CharacterController with SimpleMove each frame in the positive or negative direction of
 * a set speed, or not at all when the move type is NONE. Update returns false when the base update
 * declines or the controller is gone.
 */
using UnityEngine;

public class StageBevTranByCharacterController : UpdateBevBase {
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
	CharacterController m_Target;
	bool m_IsLocal = true;
	
	TranType m_TranType;
	Vector3 m_PosSpeed;
	Vector3 m_RotSpeed;
	public MoveType m_MoveType;
	public StageBevTranByCharacterController (CharacterController target,bool isLocal,MoveType movetype,TranType trantype, Vector3 posspeed, Vector3 rotspeed)
	{
		this.m_Target = target;
		m_IsLocal = isLocal;
		this.m_TranType = trantype;
		this.m_PosSpeed = posspeed;
		this.m_RotSpeed = rotspeed;
		ChangeBev (movetype);
	}
	
	/// <summary>
	/// Changes the bev.
	/// </summary>
	/// <param name="movetype">0 is Positive Move,1 is Dispositive Move </param>
	public void ChangeBev(MoveType movetype)
	{
		m_MoveType = movetype;
	}
	public override bool Update ()
	{
		
		if (!base.Update ()) {
			return false;
		}
		if (m_Target == null) {
			return false;
		}
		int dir = 0;
		if (m_MoveType == MoveType.Positive) {
			dir = 1;
		} else if (m_MoveType == MoveType.Dispositive) {
			dir = -1;
		} else if( m_MoveType == MoveType.NONE)
		{
			dir = 0;
		}
		if (dir != 0) {
			if (m_TranType == TranType.Pos||m_TranType == TranType.Both)
			{
				// Only the world-space position case moves the controller; rotation and local mode
				// cause no movement in this Update.
				if (!m_IsLocal){
					m_Target.SimpleMove(m_PosSpeed*dir);
				} 
			}
		} 
		return true;
	}
	
	
	
}
