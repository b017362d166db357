/*
 * Stage state component that, once activated, watches one key through StageBevButtonClickInTime
 * and fires trigger lists on key down, key up and timeout. Reset builds the behavior with
 * callbacks bound to those arrays. Excute switches between active and inactive on command, firing
 * OnActive or OnDisactive only when the state actually changes. Update ticks the behavior only
 * while active.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stage button click timeout.
/// </summary>
[AddComponentMenu("关卡2/按键/一定时间内按键")]
public class StageButtonClickTimeout : StageState
{
	protected const int StateActive = 0;

	protected const int StateDisactive = 1;

	/// <summary>
	/// Set only by the timeout callback and not offered in GetCmds. Since it is not StateActive,
	/// Update stops ticking the behavior until a new activation.
	/// </summary>
	public const int StateTimeout = 2;

	public UnityEngine.KeyCode m_KeyCode = KeyCode.F;

	public StageGateTriggerArgsCombine[] OnActive;

	public StageGateTriggerArgsCombine[] OnDisactive;

	public StageGateTriggerArgsCombine[] OnDown;

	public StageGateTriggerArgsCombine[] OnUp;

	public StageGateTriggerArgsCombine[] OnTimeout;

	public StageBevButtonClickInTime m_BevButton;

	/// <summary>
	/// Read only when Reset builds the behavior, so later changes take effect at the next Reset.
	/// </summary>
	public float m_AfterTime;

	public override string GetGroup(string str) { return base.GetGroup("关卡2/按键/");}
    public override string GetTitle() { return "一定时间内按键"; }

	public override Dictionary<string, int> GetCmds()
	{
		Dictionary<string, int> dictionary = new Dictionary<string, int>();
		dictionary.Add("激活", StateActive);
		dictionary.Add("终止", StateDisactive);
		return dictionary;
	}





	public override void Reset()
	{
		base.Reset();
		m_BevButton = new StageBevButtonClickInTime(m_AfterTime, m_KeyCode, new Callback<KeyCode>(delegate(KeyCode key)
		{
			StageExParam.ExParam(OnDown);
		}), new Callback<KeyCode>(delegate(KeyCode key)
		{
			StageExParam.ExParam(OnUp);
		}), new Callback<KeyCode>(delegate(KeyCode key)
		{
			StageExParam.ExParam(OnTimeout);
			// Leaving StateActive here is what stops Update from ticking the behavior after the
			// timeout fires.
			m_State = StateTimeout;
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
			// Called on every activation, including a reactivation after a timeout.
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
		if (m_State == StateActive && m_BevButton != null)
		{
			m_BevButton.Update();
		}
	}
}
