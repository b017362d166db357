/*
 * Stage state component that runs StageBevButtonTaptap on one key while active, firing OnDown and
 * OnUp from its callbacks. The behavior is built once in Awake from m_KeyCode and m_DeltaTime.
 * Excute handles the activate and stop commands, resetting the behavior and firing OnActive or
 * OnDisactive only when the state actually changes. Update ticks the behavior only while active.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("关卡2/按键/按键连击")]
public class StageButtonTaptap : StageState
{
	protected const int StateActive = 0;

	protected const int StateDisactive = 1;

	public UnityEngine.KeyCode m_KeyCode = KeyCode.F;

	/// <summary>
	/// Passed to the behavior once in Awake, so later changes do not reach it.
	/// </summary>
	public float m_DeltaTime = 0.2f;

	public StageGateTriggerArgsCombine[] OnActive;

	public StageGateTriggerArgsCombine[] OnDisactive;

	public StageGateTriggerArgsCombine[] OnDown;

	public StageGateTriggerArgsCombine[] OnUp;

	public StageBevButtonTaptap m_BevTaptap;

	public override string GetGroup(string str) { return base.GetGroup("关卡2/按键/"); }
    public override string GetTitle() { return "按键连击"; }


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
		m_BevTaptap = new StageBevButtonTaptap(m_KeyCode, m_DeltaTime, new Callback<KeyCode>(delegate(KeyCode key)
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
			m_BevTaptap.Reset();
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
		// The null check covers calls to Update that arrive before Awake has built the behavior.
		if (m_State == StateActive && m_BevTaptap != null)
		{
			m_BevTaptap.Update();
		}
	}
}
