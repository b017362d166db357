/// <summary>
/// Waits until every configured item has its transform at a goal position, rotation or both, then
/// fires OnFinished. While active, Update recounts the satisfied items each frame through
/// UpdateCondition. For each item, ConditionItem.IsFinished reads the current pose from
/// StageManagerRot and compares it with the stored goal within a tolerance. The commands only
/// switch checking on and off, and completion moves the state to finished.
/// </summary>
[UnityEngine.AddComponentMenu("关卡2/条件检测/满足一系列位置")]
public class StageConditionTran : StageState {
	
	public StageGateTriggerArgsCombine[] OnFinished;
	
	public System.Collections.Generic.List<ConditionItem> m_Items = new System.Collections.Generic.List<ConditionItem>();
 
 	protected const int StateActive = 0;			//激活
	protected const int StateDisactive = 1;			//不激活
	protected const int StateFinished = -1;			//完成
	
	
	int 		m_CompleteCount = 0;
	
	
	public override string GetGroup (string str)
	{
		return base.GetGroup("关卡2/条件检测/");	
	}
	
	public override string GetTitle ()
	{
		return "满足一系列位置";
	}
	
	
	
	public override System.Collections.Generic.Dictionary<string, int> GetCmds ()
	{
		var list = new System.Collections.Generic.Dictionary<string, int>();
		list.Add("激活检测", StateActive);
		list.Add("停止检测", StateDisactive);
		
		return list;
	}
	
	
	public override bool Excute (StageGateTriggerArgs args)
	{
		if(base.Excute(args) == false) return false;

		// Re-sending the current state's command is not re-applied and only logs a warning.
		if(args.State == StateActive && m_State != StateActive)
		{
			To(StateActive);
		}
		else if(args.State == StateDisactive && m_State != StateDisactive)
		{
			To(StateDisactive);
		}
		else
		{
			UnityEngine.Debug.LogWarning(DU.Warning(gameObject +"##"+ args.State));
		}
		return true;
	}
	
	void To(int state)
	{
		if(state == StateFinished)
		{			
			m_CompleteCount = 0;
			// Once finished, the state is neither active nor inactive, so only an activate command
			// restarts the checks.
			m_State = StateFinished;
			
			StageExParam.ExParam(OnFinished);
		}
		else if(state == StateActive)
		{
			m_State = StateActive;		
		}
		else if(state == StateDisactive)
		{
			m_State = StateDisactive;
		}			
	}
	
	void Update()
	{
		if(m_State == StateActive)
		{
			// Null entries count as satisfied. A list holding only nulls, or an empty list (0 >=
			// 0), finishes on the first active frame.
			if(UpdateCondition() >= m_Items.Count)
			{
				To(StateFinished);
			}
		}
	}
	
	int UpdateCondition()
	{
		// The count is rebuilt from zero every call, so an item that drifts back out of tolerance
		// stops counting. All items must be satisfied on the same frame.
		m_CompleteCount = 0;
		
		for(int i = 0; i < m_Items.Count; i++)
		{
			if(m_Items[i] == null)
			{			
				m_CompleteCount ++;
			}
			else
			{
				if(m_Items[i].IsFinished())
				{
					m_CompleteCount ++;
				}
			}
		}
		
		return m_CompleteCount;
	}
	
	
	[System.Serializable]
	public class ConditionItem
	{
		public enum TYPE
		{
			Position,
			Rotation,
			Both,
		}
		
		public UnityEngine.Transform m_Target;
		
		public UnityEngine.Vector3 m_TranPos;
		public UnityEngine.Vector3 m_TranRot;

		public float PosVar = 3f;
		public float RotVar = 5f;
		public bool  m_IsLocal = true;
		
		public bool  m_RotOneCircle = true;

		public TYPE	m_Type;
		
		
		/// <summary>
		/// Comparisons are strict: with PosVar 3, a target 2.9 units from m_TranPos passes, while
		/// one exactly 3 units away fails.
		/// </summary>
		public bool IsFinished()
		{

			if(m_Type == TYPE.Position)
			{
				if(UnityEngine.Vector3.Distance(m_TranPos , Singleton<StageManagerRot>.GetInstance().GetPos(m_Target, m_IsLocal).value) < PosVar )
				{
					return true;
				}
			}
			else if(m_Type == TYPE.Rotation)
			{
				UnityEngine.Vector3 cur = Singleton<StageManagerRot>.GetInstance().GetRot(m_Target, m_IsLocal).value;
				
				// When m_RotOneCircle is set, the current Euler angles pass through
				// TransformUtility.ClampRot before comparison, so m_TranRot is measured against
				// the clamped values rather than the raw reading.
				if(m_RotOneCircle)
				{
					cur = TransformUtility.ClampRot(cur);
				}
				
				if( TransformUtility.DistanceFromTwoVector(m_TranRot , cur) < RotVar)
				{
					return true;
				}
			}
			else if(m_Type == TYPE.Both)
			{
				UnityEngine.Vector3 cur = Singleton<StageManagerRot>.GetInstance().GetRot(m_Target, m_IsLocal).value;
				
				if(m_RotOneCircle)
				{
					cur = TransformUtility.ClampRot(cur);
				}
				
				// Both checks must pass in the same call; meeting either position or rotation
				// alone is not enough.
				if( UnityEngine.Vector3.Distance(m_TranPos , Singleton<StageManagerRot>.GetInstance().GetPos(m_Target, m_IsLocal).value) < PosVar &&
					TransformUtility.DistanceFromTwoVector(m_TranRot , cur) < RotVar)
				{
					return true;
				}
			}
			
			// An m_Type outside the three handled values also reaches here and reports not
			// finished.
			return false;
		}
	}

}
