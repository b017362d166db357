/*
 * Stage state component that fires OnDown when its key is pressed while active. The key-up
 * callback does nothing. The behavior is built once in Awake. Excute handles the activate and
 * cancel commands, firing OnActive or OnDisactive only when the state actually changes. Update
 * ticks the behavior only while active.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stage button click updown.
/// </summary>
[AddComponentMenu("关卡2/按键/按键按下检测")]
public class StageButtonDown : StageState
{
	protected const int StateActive = 0;

	protected const int StateDisactive = 1;

	public UnityEngine.KeyCode m_KeyCode = KeyCode.F;

	public StageGateTriggerArgsCombine[] OnActive;

	public StageGateTriggerArgsCombine[] OnDisactive;

	public StageGateTriggerArgsCombine[] OnDown;

	public StageBevButtonUpdown m_BevButton;


	static Callback<KeyCode> db;
	public override string GetGroup(string str) { return base.GetGroup("关卡2/按键/"); }
    public override string GetTitle() { return "按下检测"; }


	public override Dictionary<string, int> GetCmds()
	{
		Dictionary<string, int> dictionary = new Dictionary<string, int>();
		dictionary.Add("激活", StateActive);
		dictionary.Add("取消", StateDisactive);
		return dictionary;
	}


	protected override void Awake()
	{
		base.Awake();
		// m_KeyCode is read here once, so changing it after Awake does not change the watched key.
		m_BevButton = new StageBevButtonUpdown(m_KeyCode, new Callback<KeyCode>(delegate(KeyCode key)
		{
			StageExParam.ExParam(OnDown);

		}), new Callback<KeyCode>(delegate(KeyCode key)
		{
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
			// The behavior is reset on each activation before the state changes.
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
		// In any state other than StateActive, key input is not polled at all.
		if (m_State == StateActive && m_BevButton != null)
		{
			m_BevButton.Update();
		}
	}
}
