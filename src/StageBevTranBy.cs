using UnityEngine;

/// <summary>
/// Moves and/or rotates a transform at a constant speed each frame through StageManagerRot, in
/// local or world space.
/// </summary>
public class StageBevTranBy : UpdateBevBase {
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
	Transform m_Target;
	/// <summary>
	/// Passed through to StageManagerRot to choose local or world space.
	/// </summary>
	bool m_IsLocal = true;

	TranType m_TranType;
	Vector3 m_PosSpeed;
	Vector3 m_RotSpeed;
	public MoveType m_MoveType;
	/// <summary>
	/// Initializes a new instance of the <see cref="StageBevTranBy"/> class.
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="movetype">0 is Positive Move,1 is Dispositive Move </param>
	/// <param name="trantype">0 is Pos ,1 is Rot ,2 is Both </param>
	public StageBevTranBy (Transform target,bool isLocal,MoveType movetype,TranType trantype, Vector3 posspeed, Vector3 rotspeed)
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
	
	public Vector3 GetCurrentRot()
	{
		return Singleton< StageManagerRot >.GetInstance().GetRot( m_Target ,m_IsLocal).value;
	}
	public Vector3 GetCurrentPos()
	{
		return Singleton< StageManagerRot >.GetInstance().GetPos( m_Target ,m_IsLocal).value;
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
			// Positive multiplies the speed by 1 and Dispositive by -1.
			int dir = 0;
			if (m_MoveType == MoveType.Positive) {
				dir = 1;
			} else if (m_MoveType == MoveType.Dispositive) {
				dir = -1;
			} 
			if (m_TranType == TranType.Pos||m_TranType == TranType.Both) {

					// Speed is per second, e.g. posspeed (0,2,0) over a 0.5 s frame moves 1 unit.
					Singleton< StageManagerRot >.GetInstance().AddPos(m_Target,m_IsLocal, m_PosSpeed * GameTime.deltaTime*dir);
			}
			if (m_TranType == TranType.Rot||m_TranType == TranType.Both) {
					Singleton< StageManagerRot >.GetInstance().AddRot(m_Target,m_IsLocal, m_RotSpeed * GameTime.deltaTime*dir);
			}
		} 
		return true;
	}
   

	
}
