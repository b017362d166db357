/*
 * Stage state component that, while active, fires OnDown and OnUp as its key is pressed and
 * released. The behavior is built once in Awake from m_KeyCode. Excute handles the activate and
 * stop commands, resetting the behavior and firing OnActive or OnDisactive only when the state
 * actually changes. Update ticks the behavior only while active.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stage button down up.
/// </summary>
[AddComponentMenu("关卡2/按键/按键按下松开检测")]
public class StageButtonDownUp : StageState
{
	protected const int StateActive = 0;

	protected const int StateDisactive = 1;

	public UnityEngine.KeyCode m_KeyCode = KeyCode.F;

	public StageGateTriggerArgsCombine[] OnActive;

	public StageGateTriggerArgsCombine[] OnDisactive;

	public StageGateTriggerArgsCombine[] OnDown;

	public StageGateTriggerArgsCombine[] OnUp;

	public StageBevButtonUpdown m_BevButton;

	public override string GetGroup(string str) { return base.GetGroup("关卡2/按键/"); }
	public override string GetTitle() { return "按键按下松开检测"; }

	public override Dictionary<string, int> GetCmds()
	{
		Dictionary<string, int> dictionary = new Dictionary<string, int>();
		dictionary.Add("激活", StateActive);
		dictionary.Add("终止", StateDisactive);
		return dictionary;
	}

	protected override void Awake()
	{
		base.Awake();
		// The key and both callbacks are bound here once. Changing m_KeyCode after Awake has no
		// effect on the behavior.
		m_BevButton = new StageBevButtonUpdown(m_KeyCode, new Callback<KeyCode>(delegate(KeyCode key)
		{
			StageExParam.ExParam(OnDown);


		}), new Callback<KeyCode>(delegate(KeyCode key)
		{
			StageExParam.ExParam(OnUp);
		}));
	}


	public override bool Excute(StageGateTriggerArgs args)
	{
		if (!base.Excute(args))
		{
			return false;
		}

		if (args.State == StateActive && m_State != StateActive)
		{
			// The behavior is reset on every activation, before the state changes.
			m_BevButton.Reset();
			m_State = StateActive;

			StageExParam.ExParam(OnActive);

		}
		else if (args.State == StateDisactive && m_State != StateDisactive)
		{
			m_State = StateDisactive;
			StageExParam.ExParam(OnDisactive);

		}
		return true;
	}


	private void Update()
	{
		// Polling happens only in StateActive, so releases made while inactive trigger nothing.
		if (m_State == StateActive && m_BevButton != null)
		{
			m_BevButton.Update();
		}
	}
}
