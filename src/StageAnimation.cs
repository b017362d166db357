/*
 * Moves a named clip on an Animation between two endpoints, A and B, as a state machine fed by
 * stage gate commands. Each command first rebuilds the StageBevAnim helper through Reset. To then
 * records the new state, tells the helper which way to move and fires the matching handlers.
 * During a transition Update polls the helper; when it reports completion, the component settles
 * on the far endpoint and fires OnA or OnB.
 */
using UnityEngine;

#region StageAnimation
public class StageAnimation : StageState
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
	
	/// <summary>
	/// TypeFrom takes the Animation from StageRoleCtl.GetAnim() on each Reset, replacing any
	/// assigned m_Target. TypeSelf keeps an assigned target and falls back to this object's own
	/// Animation.
	/// </summary>
	public StageAnimation.TYPE m_Type = TYPE.TypeSelf;
	public Animation m_Target;
	public string m_TargetName;
	public float m_AtoBTime = 3;
	public float m_BtoATime = 3;
	/// <summary>
	/// Time builds the helper from the two durations only; Frame also passes m_FrameA and m_FrameB.
	/// </summary>
	public StageBevAnim.DefineType m_DefineType = StageBevAnim.DefineType.Time;

	public int m_FrameA;
	public int m_FrameB;

	StageBevAnim m_BevAnim;

	public override string GetGroup(string str)
	{
		return base.GetGroup("关卡2/动画/"); 
	}

	public override string GetTitle()
	{
		return "物体动画";
	}

	public override System.Collections.Generic.Dictionary<string, int> GetCmds()
	{
		System.Collections.Generic.Dictionary<string, int> dic = new System.Collections.Generic.Dictionary<string, int>();
		dic.Add("到A点", StateA);
		dic.Add("A到B", StateAtoB);
		dic.Add("B到A", StateBtoA);
		dic.Add("到B点", StateB);
		dic.Add("反转移动", StateRevert);
		dic.Add("停止移动", StateStop);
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

		// With no target the helper is not rebuilt, so m_BevAnim keeps whatever it held before.
		if (m_Target != null)
		{
			if (m_DefineType == StageBevAnim.DefineType.Time)
			{
				m_BevAnim = new StageBevAnim(m_Target, m_TargetName, m_AtoBTime, m_BtoATime);
			}
			else if (m_DefineType == StageBevAnim.DefineType.Frame)
			{
				m_BevAnim = new StageBevAnim(m_Target, m_TargetName, m_AtoBTime, m_BtoATime, m_FrameA, m_FrameB);
			}
		}
	}

	public override bool Excute(StageGateTriggerArgs args)
	{
		if (!base.Excute(args))
		{
			return false;
		}

		// Reset runs before every command, so the helper is rebuilt from current inspector values
		// each time. An unrecognised command still causes this rebuild before it returns false.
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
		if (state == StateA)
		{
			m_State = StateA;
			m_BevAnim.ChangeBev(StageBevAnim.MoveType.A);

			StageExParam.ExParam(OnA);
		}
		else if (state == StateB)
		{
			m_State = StateB;
			m_BevAnim.ChangeBev(StageBevAnim.MoveType.B);
			
			StageExParam.ExParam(OnB);
		}
		else if (state == StateAtoB || (state == StateRevert && (m_State == StateA || m_State == StateBtoA)))
		{
			m_State = StateAtoB;
			m_BevAnim.ChangeBev(StageBevAnim.MoveType.AtoB);
			
			StageExParam.ExParam(OnAtoB);
		}
		else if (state == StateBtoA || (state == StateRevert && (m_State == StateB || m_State == StateAtoB)))
		{
			m_State = StateBtoA;
			m_BevAnim.ChangeBev(StageBevAnim.MoveType.BtoA);
			
			StageExParam.ExParam(OnBtoA);
		}
		else if (state == StateStop)
		{
			m_State = StateStop;
			m_BevAnim.ChangeBev(StageBevAnim.MoveType.NONE);
			
			StageExParam.ExParam(OnStop);
		}
	}

	private void Update()
	{
		if (m_State == StateAtoB)
		{
			if (m_BevAnim != null)
			{
				// A false return ends the transition. The state becomes the far endpoint and its
				// handlers fire, with no further ChangeBev call.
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
