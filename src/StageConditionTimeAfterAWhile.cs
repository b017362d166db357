/// <summary>
/// Counts game time while active and fires the OnFinished actions once the accumulated time reaches
/// m_ConditionTime. Excute turns the activate, stop and reset commands into calls to To. A command
/// naming the state already held only logs a warning. To applies each transition: it zeroes or
/// keeps the timer, shows or hides the optional UI countdown, and fires the matching action list.
/// Update adds GameTime.deltaTime only while the state is active.
/// </summary>
[UnityEngine.AddComponentMenu("关卡2/条件检测/满足一定时间")]
public class StageConditionTimeAfterAWhile : StageState {

	public float 	m_ConditionTime = 5f;
	
	public StageGateTriggerArgsCombine[] OnFinished;
	public StageGateTriggerArgsCombine[] OnActive;
	public StageGateTriggerArgsCombine[] OnDisactive;
	public StageGateTriggerArgsCombine[] OnReset;
	
	public bool 	m_WithUI = true;
	
 	protected const int StateFinished = -1;			//完成
	protected const int StateActive = 0;			//激活
	protected const int StateDisactive = 1;			//不激活
	protected const int StateReset = 2;				//重置
	
	
	float	m_CompleteTime = 0;
	
	public override string GetGroup (string str)
	{
		return base.GetGroup("关卡2/条件检测/");	
	}
	
	public override string GetTitle ()
	{
		return "满足一定时间";
	}
	
	
	public override System.Collections.Generic.Dictionary<string, int> GetCmds ()
	{
		var list = new System.Collections.Generic.Dictionary<string, int>();
		list.Add("激活检测", StateActive);
		list.Add("停止检测", StateDisactive);
		list.Add("重置检测", StateReset);
		
		return list;
	}
	
	
	public override bool Excute (StageGateTriggerArgs args)
	{
		if(base.Excute(args) == false) return false;
		
		// A command equal to the current state is not re-entered and drops to the warning branch
		// below.
		if(args.State == StateActive && m_State != StateActive)
		{
			To(StateActive);
		}
		else if(args.State == StateDisactive  && m_State != StateDisactive)
		{
			To(StateDisactive);
		}
		else if(args.State == StateReset && m_State != StateReset)
		{
			To(StateReset);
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
			// Finishing zeroes the timer and leaves the active state, so Update stops counting
			// until another activate or reset command arrives.
			m_CompleteTime = 0;
			m_State = StateFinished;
			
			StageExParam.ExParam(OnFinished);
		}
		else if(state == StateActive)
		{
			m_CompleteTime = 0;
			if(m_WithUI) StageUI.Instance.ShowOnceKey(m_ConditionTime);
			m_State = StateActive;
			
			StageExParam.ExParam(OnActive);
		}
		else if(state == StateDisactive)
		{
			if(m_WithUI) StageUI.Instance.HideOnceKey();
			m_State = StateDisactive;
			
			StageExParam.ExParam(OnDisactive);
		}
		else if(state == StateReset)
		{
			// Reset ends in the active state, so m_State never holds StateReset and a reset
			// command is always accepted. Counting restarts from zero on the next Update.
			m_State = StateActive;
			if(m_WithUI) StageUI.Instance.ShowOnceKey(m_ConditionTime);
			m_CompleteTime = 0;
			
			StageExParam.ExParam(OnReset);
		}		
	}
	
	void Update()
	{
		if(m_State == StateActive)
		{
			m_CompleteTime += GameTime.deltaTime;
			
			// With m_ConditionTime 5, the finish fires on the first frame whose running sum
			// reaches 5. Because the state then leaves active, this fires only once per
			// activation.
			if(m_CompleteTime >= m_ConditionTime)
			{
				To(StateFinished);
			}
		}
	}
	
}
