/// <summary>
/// Shakes a set of transforms around their recorded local positions for m_MaxTime seconds after an
/// activate command, then snaps them back and fires OnEnd. Reset records the rest positions that
/// Update offsets from. In Random mode each frame picks a fresh offset within ±m_Range. In Ease
/// mode each frame uses the full range with random per-axis signs, alternating direction and scaled
/// down over time by an exponential ease-out curve.
/// </summary>
[UnityEngine.AddComponentMenu("关卡2/特效/振动")]
public class StageEffectShock : StageState {
	
	public enum ShockType
	{
		Random,		//随机抖动
		Ease,		//慢速抖动 
	}
	
	public StageGateTriggerArgsCombine[] OnActive;
	public StageGateTriggerArgsCombine[] OnEnd;

	public UnityEngine.Transform[] m_Targets;	
	UnityEngine.Vector3[] m_OrgLocalPos;
	public ShockType			m_ShockType;
	
	public float m_MaxTime = 1;
	public float m_Speed = 1;
	public UnityEngine.Vector3 m_Range = UnityEngine.Vector3.one;
	
	private float m_TotalTime = 0;
	
	public const int StateActive = 0;
	
	public const int StateDisactive = 1;
	
	public const int StateEnd = 2;
	
	
	int m_Dir = 1;
	
	public override string GetGroup (string str)
	{
		return base.GetGroup("关卡2/特效/");
	}
	
	public override string GetTitle ()
	{
		return "振动";
	}
	
	public override System.Collections.Generic.Dictionary<string, int> GetCmds ()
	{
		var list = new System.Collections.Generic.Dictionary<string, int>();
		list.Add("激活", StateActive);
		return list;
	}
	
	public override void Reset ()
	{
		base.Reset();
		m_OrgLocalPos = new UnityEngine.Vector3[m_Targets.Length];
		for(int i = 0; i < m_Targets.Length; i++)
		{
			m_OrgLocalPos[i] = m_Targets[i].localPosition;
		}
	}
	
	public override bool Excute (StageGateTriggerArgs args)
	{
		if(base.Excute(args) == false) return false;
		
		if(args.State == StateActive)
		{
			m_State = StateActive;
			// Activating again, even mid-shake, restarts the timer from zero.
			m_TotalTime = 0;
			m_Dir = 1;
			StageExParam.ExParam(OnActive);
		}
		return true;
	}
	
	void Update()
	{
		if(m_State == StateActive)
		{
			// Ending happens on the first frame where m_TotalTime exceeds m_MaxTime. The timer
			// advances after the offsets are applied, so the last shaken frame uses a time no
			// greater than m_MaxTime.
			if(m_TotalTime > m_MaxTime)
			{
				m_State = StateEnd;
				
				for(int i = 0; i < m_Targets.Length; i++)
				{
					m_Targets[i].localPosition = m_OrgLocalPos[i];
				}
				
				StageExParam.ExParam(OnEnd);
			}
			else
			{
				for(int i = 0; i < m_Targets.Length; i++)
				{
					UnityEngine.Vector3 offset = UnityEngine.Vector3.zero;					
					
					if(m_ShockType == ShockType.Random)
					{
						offset = new UnityEngine.Vector3(
						UnityEngine.Random.Range(-m_Range.x, m_Range.x),
						UnityEngine.Random.Range(-m_Range.y, m_Range.y),
						UnityEngine.Random.Range(-m_Range.z, m_Range.z));
					}
					else if(m_ShockType == ShockType.Ease)
					{
						// The curve takes the elapsed fraction m_TotalTime / m_MaxTime with
						// endpoints 1 and 0. Clamping to 0..1 keeps the offset within m_Range.
						float t = UnityUtility.CurveMathod.easeOutExpo(1.0f,0.0f,m_TotalTime / m_MaxTime);
						t = UnityEngine.Mathf.Clamp01(t);
						
						offset = m_Dir * RandomDir(m_Range) * t;
						
						// m_Dir flips per target inside the loop, so neighbouring targets get
						// opposite signs in the same frame. With one target, the sign alternates
						// every frame.
						m_Dir = -m_Dir;
					}
					
					m_Targets[i].localPosition = m_OrgLocalPos[i] +  offset;
				}			
				
				// Time comes from GameTime.deltaTime, the same clock the other stage states use.
				m_TotalTime += GameTime.deltaTime;
			}	
		}		
	}
	
	/// <summary>
	/// Returns v3 with each component's sign flipped independently. Integer Random.Range(0,2)
	/// yields 0 or 1, giving a one-in-two chance per axis.
	/// </summary>
	UnityEngine.Vector3 RandomDir(UnityEngine.Vector3 v3)
	{		
		float x = v3.x;
		float y = v3.y;
		float z = v3.z;
		
		int i = UnityEngine.Random.Range(0,2);		
		if(i == 0) x = -x;
		
		i = UnityEngine.Random.Range(0,2);		
		if(i == 0) y = -y;
		
		i = UnityEngine.Random.Range(0,2);		
		if(i == 0) z = -z;
		
		return new UnityEngine.Vector3(x,y,z);
	}
}
