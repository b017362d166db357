/*
 * Two key-watching stage components, each driven by an activate and a deactivate command.
 * StageButtonTaptapAfterTime updates a tap helper and a timer from Update while active. The tap
 * helper's down callback starts the timer and its up callback sets it back to None. The timer's
 * callback moves the component to finished. StageButtonToggle sends its toggle helper's down and
 * up events to separate trigger lists, chosen by the helper's first/second flag. Both reset their
 * helper on activation and ignore a command that repeats the current state.
 */
using UnityEngine;
using System.Collections.Generic;

	[AddComponentMenu("关卡2/按键/连击一定时间检测")]
	public class StageButtonTaptapAfterTime : StageState
	{
		protected const int StateActive = 0;
		protected const int StateDisactive = 1;
		public const int StateDown = 2;
		public const int StateUp = 3;
		/// <summary>
		/// -1 is not among the command values in GetCmds, so only the timer callback reaches it.
		/// Update runs the helpers only in StateActive, so both stop once finished.
		/// </summary>
		public const int StateFinished = -1;

		public StageGateTriggerArgsCombine[] OnActive;
		public StageGateTriggerArgsCombine[] OnDisactive;
		public StageGateTriggerArgsCombine[] OnDown;
		public StageGateTriggerArgsCombine[] OnUp;
		public StageGateTriggerArgsCombine[] OnFinished;

		public KeyCode m_KeyCode = KeyCode.F;
		public float m_DeltaTime = 0.2f;
		public float m_AfterTime = 3;

		StageBevButtonTaptap m_BevTaptap;
		StageBevAfterAWhile m_BevAfterTime;

		public override string GetGroup(string str) { return base.GetGroup("关卡2/按键/"); }
		public override string GetTitle() { return "连击一定时间检测"; }

		public override Dictionary<string, int> GetCmds()
		{
			Dictionary<string, int> dict = new Dictionary<string, int>();
			dict.Add("激活", StateActive);
			dict.Add("终止", StateDisactive);
			return dict;
		}
		public override void Reset()
		{
			base.Reset();
			// The timer is built before the tap helper because the tap callbacks capture
			// m_BevAfterTime. It starts as BevType.None, so it does not run until a down event
			// switches it to Start.
			m_BevAfterTime = new StageBevAfterAWhile(m_AfterTime, (time)=>
			{
				To(StateFinished);
			}, StageBevAfterAWhile.BevType.None);
			m_BevTaptap  = new StageBevButtonTaptap(
				m_KeyCode, m_DeltaTime,
				(key)=>
				{
					m_BevAfterTime.ChangeBev(StageBevAfterAWhile.BevType.Start);
					StageExParam.ExParam(OnDown);
				},
				(key)=>
				{
					m_BevAfterTime.ChangeBev(StageBevAfterAWhile.BevType.None);
					StageExParam.ExParam(OnUp);
				});
		}
		public override bool Excute(StageGateTriggerArgs args)
		{
			if(!base.Excute(args))
				return false;
			// The m_State check makes a repeated 激活 a no-op, so the tap helper is not reset
			// mid-sequence. After finishing (-1), 激活 is accepted again and resets only the tap
			// helper; m_BevAfterTime is left as it was.
			if (args.State == StateActive && m_State != StateActive)
			{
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
		void To(int state)
		{
			if (state == StateFinished)
			{
				m_State = StateFinished;
				StageExParam.ExParam(OnFinished);
			}
		}
		/// <summary>
		/// This is a Unity message. In the deactivated or finished state neither helper is updated,
		/// so the key is ignored.
		/// </summary>
		void Update()
		{
			if (m_State == StateActive)
			{
				if (m_BevTaptap != null)
					m_BevTaptap.Update();
				if (m_BevAfterTime != null)
					m_BevAfterTime.Update();

			}
		}
	}


	[AddComponentMenu("关卡2/按键/开关检测")]
	public class StageButtonToggle : StageState
	{
		protected const int StateActive = 0;
		protected const int StateDisactive = 1;

		public StageGateTriggerArgsCombine[] OnActive;
		public StageGateTriggerArgsCombine[] OnDisactive;
		public StageGateTriggerArgsCombine[] OnFirstDown;
		public StageGateTriggerArgsCombine[] OnFirstUp;
		public StageGateTriggerArgsCombine[] OnSecondDown;
		public StageGateTriggerArgsCombine[] OnSecondUp;
		public KeyCode m_KeyCode = KeyCode.F;
		public StageBevButtonToggle m_BevToggle;

		public override string GetGroup(string str) { return base.GetGroup("关卡2/按键/"); }
		public override string GetTitle() { return "开关检测"; }

		public override Dictionary<string, int> GetCmds()
		{
			Dictionary<string, int> dict = new Dictionary<string, int>();
			dict.Add("激活", StateActive);
			dict.Add("终止", StateDisactive);
			return dict;
		}
		protected override void Awake()
		{
			base.Awake();
			// The helper is created in Awake, so it exists before any Excute call. m_KeyCode is
			// captured at that moment.
			m_BevToggle = new StageBevButtonToggle(
				m_KeyCode,
				(key, first)=>
				{
					// The helper's first flag picks the First or Second list for the same key, so
					// one press-release pair fires OnFirstDown and OnFirstUp, and the next fires
					// the Second lists.
					if (first)
						StageExParam.ExParam(OnFirstDown);
					else
						StageExParam.ExParam(OnSecondDown);
				},
				(key, first)=>
				{
					if (first)
						StageExParam.ExParam(OnFirstUp);
					else
						StageExParam.ExParam(OnSecondUp);
				});

		}
		public override bool Excute(StageGateTriggerArgs args)
		{
			if (!base.Excute(args))
				return false;
			if (args.State == StateActive && m_State != StateActive)
			{
				m_BevToggle.Reset();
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
		void Update()
		{
			if (m_State == StateActive && m_BevToggle != null)
			{
				m_BevToggle.Update();
			}
		}
	}
