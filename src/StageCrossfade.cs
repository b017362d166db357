/*
 * Plays a named clip on an Animation by crossfading between two points, A and B, using the same
 * six-command state machine as the plain animation component. Reset resolves the target and, only
 * while no helper exists yet, builds a StageBevCrossfade configured by m_DefineType. To switches
 * the helper's direction and fires handlers. Update polls the helper until the transition
 * completes, then settles on the far point.
 */
using UnityEngine;

#region StageCrossfade
[AddComponentMenu("关卡2/动画/渐变动画")]
public class StageCrossfade : StageState
{
	public enum TYPE
	{
		TypeSelf,
		TypeFrom,
	}
	
	public const int StateA = 0;
	public const int StateAtoB = 1;
	public const int StateBtoA = 2;
	public const int StateB = 3;
	public const int StateRevert = 4;
	public const int StateStop = 5;
	
	public StageGateTriggerArgsCombine[] OnA;
	public StageGateTriggerArgsCombine[] OnAtoB;
	public StageGateTriggerArgsCombine[] OnBtoA;
	public StageGateTriggerArgsCombine[] OnB;
	public StageGateTriggerArgsCombine[] OnRevert;
	public StageGateTriggerArgsCombine[] OnStop;
	
	public Animation m_Target;
	public StageCrossfade.TYPE m_Type = TYPE.TypeSelf;
	/// <summary>
	/// None uses only the target and clip name. Point adds m_PointA and m_PointB, Time adds the two
	/// durations, and TimePoint adds both.
	/// </summary>
	public StageBevCrossfade.DefineType m_DefineType;
	public string m_TargetName;
	/// <summary>
	/// Endpoints default to 0 and 1. They reach the helper only through SetPointAB, for Point and
	/// TimePoint.
	/// </summary>
	public float m_PointA = 0;
	public float m_PointB = 1;

	public float m_AtoBTime = 1;
	public float m_BtoATime = 1;
	
	StageBevCrossfade m_BevAnim;
	
	public override string GetGroup(string str)
	{
		return base.GetGroup("关卡2/动画/"); 
	}
	
	public override string GetTitle()
	{
		return "渐变动画";
	}
	
	public override System.Collections.Generic.Dictionary<string, int> GetCmds()
	{
		System.Collections.Generic.Dictionary<string, int> dic = new System.Collections.Generic.Dictionary<string, int>();
		dic.Add("到A点", StateA);
		dic.Add("A到B", StateAtoB);
		dic.Add("B到A", StateBtoA);
		dic.Add("到B点", StateB);
		dic.Add("反转", StateRevert);
		dic.Add("停止", StateStop);
		return dic;
	}
	
	public override void Reset()
	{
		base.Reset();
		
		if (m_Type == TYPE.TypeFrom)
		{
			m_Target = StageRoleCtl.GetAnim();
		}
		else if (m_Type == TYPE.TypeSelf)
		{
			if (m_Target == null)
			{
				m_Target = animation;
			}
		}
		
		// The helper is created only while m_BevAnim is null. Later changes to the target, clip or
		// settings do not reach an existing helper, and neither does a new TypeFrom target.
		if (m_Target != null && m_BevAnim == null)
		{
			if (m_DefineType == StageBevCrossfade.DefineType.None)
			{
				m_BevAnim = new StageBevCrossfade(m_Target, m_TargetName);
			}
			else if (m_DefineType == StageBevCrossfade.DefineType.Point)
			{
				m_BevAnim = new StageBevCrossfade(m_Target, m_TargetName);

				m_BevAnim.SetPointAB(m_PointA, m_PointB);
			}
			else if (m_DefineType == StageBevCrossfade.DefineType.Time)
			{
				m_BevAnim = new StageBevCrossfade(m_Target, m_TargetName);
				m_BevAnim.SetTimeFromTo(m_AtoBTime, m_BtoATime);
			}
			else if (m_DefineType == StageBevCrossfade.DefineType.TimePoint)
			{
				m_BevAnim = new StageBevCrossfade(m_Target, m_TargetName);
				
				m_BevAnim.SetPointAB(m_PointA, m_PointB);
				m_BevAnim.SetTimeFromTo(m_AtoBTime, m_BtoATime);
			}
		}
	}
	
	public override bool Excute(StageGateTriggerArgs args)
	{
		if (!base.Excute(args))
		{
			return false;
		}

		// Reset runs before every command but, unlike StageAnimation, does not rebuild an existing
		// helper.
		Reset();

		if (args.State == StateA)
		{
			To(StateA);
		}
		else if (args.State == StateB)
		{
			To(StateB);
		}
		else if (args.State == StateAtoB)
		{
			To(StateAtoB);
		}
		else if (args.State == StateBtoA)
		{
			To(StateBtoA);
		}
		else if (args.State == StateRevert)
		{
			To(StateRevert);
		}
		else if (args.State == StateStop)
		{
			To(StateStop);
		}
		else
		{
			return false;
		}
		return true;
	}
	
	protected void To(int state)
	{
		// m_State is overwritten at once, so lastState keeps the previous value that Revert needs
		// to pick its direction.
		int lastState = m_State;
		m_State = state;
		if (state == StateA)
		{	
			m_BevAnim.ChangeBev(StageBevCrossfade.MoveType.A);
			StageExParam.ExParam(OnA);
		}
		else if (state == StateB)
		{
			m_BevAnim.ChangeBev(StageBevCrossfade.MoveType.B);
			StageExParam.ExParam(OnB);
		}
		else if (state == StateAtoB || (state == StateRevert && (lastState == StateA || lastState == StateBtoA)))
		{
			m_State = StateAtoB;
			m_BevAnim.ChangeBev(StageBevCrossfade.MoveType.AtoB);
			StageExParam.ExParam(OnAtoB);
		}
		else if (state == StateBtoA || (state == StateRevert && (lastState == StateB || lastState == StateAtoB)))
		{
			m_State = StateBtoA;
			m_BevAnim.ChangeBev(StageBevCrossfade.MoveType.BtoA);
			StageExParam.ExParam(OnBtoA);
		}
		else if (state == StateStop)
		{
			m_BevAnim.ChangeBev(StageBevCrossfade.MoveType.NONE);
			StageExParam.ExParam(OnStop);
		}
	}

	private void Update()
	{
		if (m_State == StateAtoB)
		{
			if (m_BevAnim != null)
			{
				// A false return means the fade has finished; the component settles on the far
				// point and fires its handlers.
				if (!m_BevAnim.Update())
				{
					m_State = StateB;
					
					StageExParam.ExParam(OnB);
				}
			}
			else
			{
				Debug.LogWarning(DU.Warning("NO such obj"));
			}
		}
		else if (m_State == StateBtoA)
		{
			if (m_BevAnim != null)
			{
				if (!m_BevAnim.Update())
				{
					m_State = StateA;
					
					StageExParam.ExParam(OnA);
				}
			}
			else
			{
				Debug.LogWarning(DU.Warning("NO such obj"));
			}
		}
	}
}
#endregion
