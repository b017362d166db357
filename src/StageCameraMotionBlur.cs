/*
 * Three camera-effect stage components. The motion-blur component copies its settings into the
 * shared CameraEffectManager.motionBlur and turns it on or off. The fade component chains three
 * timeouts (fade out, stay, fade in) and fires a trigger list at each step. It disables hotkeys
 * for the whole span when CtlPlayer is set. The shake component passes m_ShockID to the
 * ScreenShockController singleton.
 */
using UnityEngine;
using System.Collections.Generic;

	[AddComponentMenu("关卡2/摄像机特效/移动模糊")]
	public class StageCameraMotionBlur : StageState
	{
		protected const int StateActive = 0;
		protected const int StateDisactive = 1;

		public bool extraBlur = false;
		public float blurAmount = 0.8f;

		public override string GetGroup(string str) { return base.GetGroup("关卡2/摄像机特效/"); }
		public override string GetTitle() { return "移动模糊"; }

		public override Dictionary<string, int> GetCmds()
		{
			Dictionary<string, int> dict = new Dictionary<string, int>();
			dict.Add("激活", StateActive);
			dict.Add("关闭", StateDisactive);
			return dict;
		}
		/// <summary>
		/// Excute calls this on each 激活, so inspector values are re-applied every activation, not
		/// only at reset.
		/// </summary>
		public override void Reset()
		{
			base.Reset();
			if (CameraEffectManager.motionBlur != null)
			{
				CameraEffectManager.motionBlur.blurAmount = blurAmount;
				CameraEffectManager.motionBlur.extraBlur = extraBlur;
			}
		}
		public override bool Excute(StageGateTriggerArgs args)
		{
			if(!base.Excute(args))
				return false;
			if(args.State == StateActive)
			{
				Reset();
				m_State = StateActive;
				CameraEffectManager.motionBlur.enabled = true;
			}
			else if(args.State == StateDisactive)
			{
				m_State = StateDisactive;
				CameraEffectManager.motionBlur.enabled = false;
			}
			return true;
		}
	}

	[AddComponentMenu("关卡2/摄像机特效/淡入淡出")]
	public class StageCameraMovieReveal : StageState
	{
		protected const int StateActive = 0;
		protected const int StateDisactive = 1;
		
		public StageGateTriggerArgsCombine[] OnActive;
		public StageGateTriggerArgsCombine[] OnDisactive;

		public StageGateTriggerArgsCombine[] OnMidPre;
		public StageGateTriggerArgsCombine[] OnMidNet;
		public StageGateTriggerArgsCombine[] OnEnd;

		public float m_OutTime = 1.0f;
		public float m_StayTime = 2.0f;
		public float m_InTime = 1.0f;
		public Color m_DampColor = Color.black;
		public override string GetGroup(string str) { return base.GetGroup("关卡2/摄像机特效/"); }
		public override string GetTitle() { return "淡入淡出"; }
		
		public override Dictionary<string, int> GetCmds()
		{
			Dictionary<string, int> dict = new Dictionary<string, int>();
			dict.Add("激活", StateActive);
			return dict;
		}
		public bool CtlPlayer = true;
		public override bool Excute(StageGateTriggerArgs args)
		{
			if(!base.Excute(args)) 
				return false;
			if(args.State == StateActive) // 激活
			{
				// m_State is set to StateDisactive here and nothing sets it active. A repeated 激活
				// is not filtered and starts another chain.
				m_State = StateDisactive;
				if(CtlPlayer) KeyManager.hotKeyEnabled = false;
				if(Player.Instance != null)
					Player.Instance.modMFS.ChangeState(new ControlEventIdle(true));
				GUIControl.MovieReveal(m_OutTime, m_DampColor);
				// With the defaults, the delays add up to 1 + 2 + 1 = 4 seconds from activation to
				// CallEnd. OnMidPre fires after m_OutTime, and OnMidNet after a further
				// m_StayTime.
				TimeOutManager.SetTimeOut(transform, m_OutTime, CallMidPre);
				StageExParam.ExParam(OnActive);
			}
			return true;
		}
		void CallMidPre()
		{
			TimeOutManager.SetTimeOut(transform, m_StayTime, CallMidNet);
			StageExParam.ExParam(OnMidPre);
		}
		void CallMidNet()
		{
			GUIControl.MovieHide(m_InTime, m_DampColor);
			TimeOutManager.SetTimeOut(transform, m_InTime, CallEnd);
			StageExParam.ExParam(OnMidNet);
		}
		void CallEnd()
		{
			// Hotkeys come back only at the end of the chain, after the fade-in delay.
			if(CtlPlayer) KeyManager.hotKeyEnabled = true;
			StageExParam.ExParam(OnEnd);
		}
	}

	[AddComponentMenu("关卡2/摄像机特效/振动")]
	public class StageCameraShock : StageState
	{
		protected const int StateActive = 0;
		
		public int m_ShockID;
		
		public override string GetGroup(string str) { return base.GetGroup("关卡2/摄像机特效/"); }
		public override string GetTitle() { return "振动"; }
		
		public override Dictionary<string, int> GetCmds()
		{
			Dictionary<string, int> dict = new Dictionary<string, int>();
			dict.Add("激活", StateActive);
			return dict;
		}
		public override bool Excute(StageGateTriggerArgs args)
		{
			if(!base.Excute(args)) 
				return false;
			if(args.State == StateActive) // 激活
			{
				m_State = StateActive;
				SingletonMono<ScreenShockController>.GetInstance().Shock(m_ShockID);
			}
			return true;
		}
	}
