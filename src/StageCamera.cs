/*
 * Camera stage components. StageCameraIdle unlocks the player camera and moves the camera control
 * to the player. Its static ResetCamera is reused by StageCameraSpline for break, skip and C.
 * StageCameraSpline locks the camera on activation and walks m_Items in order: each item waits its
 * stay time, then moves the camera father along the item's transforms, and after the last item the
 * sequence ends at C. ResetStayTime and ResetSpline clear both behaviours before creating one, and
 * Update drives whichever is set.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

	[AddComponentMenu("关卡2/摄像机/解锁")]
	public class StageCameraIdle : StageState
	{
		protected const int StateActive = 0;

		public StageGateTriggerArgsCombine[] OnActive;

		public GameObject[] m_Targets;

		public override string GetGroup(string str) { return base.GetGroup("关卡2/摄像机/"); }
		public override string GetTitle() { return "解锁"; }

		public override Dictionary<string, int> GetCmds()
		{
			Dictionary<string, int> dict = new Dictionary<string, int>();
			dict.Add("激活", StateActive);
			return dict;
		}
		public override bool Excute(StageGateTriggerArgs args)
		{
			if (!base.Excute(args))
				return false;
			if (args.State == StateActive)
			{
				// StateEnable matches no command value, so a later 激活 is never skipped as a repeat.
				m_State = StateEnable;
				ResetCamera();
				StageExParam.ExParam(OnActive);
			}
			return true;
		}

		/// <summary>
		/// Returns with no change when there is no player. Otherwise it puts the camera control at
		/// the player's position and clears the lock that MoveCameraA sets.
		/// </summary>
		public static void ResetCamera()
		{
			if(Player.Instance == null)
				return;
			StageRoleCtl.GetCameraControl().transform.position = Player.Instance.GetTrans().position;
			Player.Instance.m_cModCamera.isLockCamera = false;
		}
	}

	[AddComponentMenu("关卡2/摄像机/曲线相对")]
	public class StageCameraSpline : StageState
	{
		public const int StateActive = 0;
		public const int StateBreak = 1;
		public const int StateC = 2;
		public const int StateSkip = 3;
		public const int StateDisactive = 4;

		public StageGateTriggerArgsCombine[] OnActive;
		public StageGateTriggerArgsCombine[] OnDisactive;
		public StageGateTriggerArgsCombine[] OnBreak;
		public StageGateTriggerArgsCombine[] OnC;
		public enum BToCType
		{
			Nothing,
			InstantA,
		}

		[System.Serializable]
		public class Item
		{
			public Transform m_Root;
			public eOrientationMode m_OrtMode;
			public enum SmoothType
			{
				Smooth,
				Relative,
				JumpPoint,
			}
			public SmoothType m_SmoothType;
			public float m_Duration = 3;
			public float m_StayTime = 1;
			public StageGateTriggerArgsCombine[] OnA;
			public StageGateTriggerArgsCombine[] OnB;
			public StageGateTriggerArgsCombine[] OnBTimeEnd;
			Transform[] m_Trans;
			/// <summary>
			/// The transforms are computed on first call and cached. A null result is recomputed on
			/// the next call.
			/// </summary>
			public Transform[] GetTrans()
			{
				if (m_Trans == null)
				{
					m_Trans = SplineController.GetTransforms(m_Root);
				}
				return m_Trans;
			}
		}

		public StageCameraSpline.Item[] m_Items;
		int m_CurIndex = 0;

		StageBevSplineInerpolator m_BevSpline;
		StageBevAfterAWhile m_BevAfterAWhile;

		public override string GetGroup(string str) { return base.GetGroup("关卡2/摄像机/"); }
		public override string GetTitle() { return "曲线相对";}

		public override Dictionary<string, int> GetCmds()
		{
			Dictionary<string, int> dict = new Dictionary<string, int>();
			dict.Add("激活", StateActive);
			dict.Add("打断", StateBreak);
			dict.Add("直接到C点", StateC);
			return dict;
		}
		public override void Reset()
		{
			base.Reset();
		}
		/// <summary>
		/// Returns false, with both behaviours left null, when there is no main camera or the item
		/// has no transforms; Update then fires OnB and advances. Smooth prepends the camera
		/// father, so three item transforms give a four-point path that starts where the camera is.
		/// Relative uses the item's transforms alone. JumpPoint first snaps the camera father to
		/// the first transform.
		/// </summary>
		public bool ResetSpline()
		{
			m_BevSpline = null;
			m_BevAfterAWhile = null;
			if ( (Camera.main!=null) && (m_Items[m_CurIndex].GetTrans() != null))
			{
				if (m_Items[m_CurIndex].m_SmoothType == StageCameraSpline.Item.SmoothType.Smooth)
				{
					List<Transform> lst = new List<Transform>();
					lst.Add(StageRoleCtl.GetCameraFather());
					lst.AddRange(m_Items[m_CurIndex].GetTrans());
					m_BevSpline = new StageBevSplineInerpolator(StageRoleCtl.GetCameraFather(), m_Items[m_CurIndex].m_OrtMode, 
					                                            StageBevSplineInerpolator.MoveType.AtoB,
					                                            lst.ToArray(), 
					                                            m_Items[m_CurIndex].m_Duration, 
					                                            m_Items[m_CurIndex].m_Duration);
				}
				else if (m_Items[m_CurIndex].m_SmoothType == StageCameraSpline.Item.SmoothType.Relative)
				{
					m_BevSpline = new StageBevSplineInerpolator(StageRoleCtl.GetCameraFather(), m_Items[m_CurIndex].m_OrtMode, 
					                                            StageBevSplineInerpolator.MoveType.AtoB, 
					                                            m_Items[m_CurIndex].GetTrans(), 
					                                            m_Items[m_CurIndex].m_Duration, 
					                                            m_Items[m_CurIndex].m_Duration);
				}
				else if (m_Items[m_CurIndex].m_SmoothType == StageCameraSpline.Item.SmoothType.JumpPoint)
				{
					var transArray = m_Items[m_CurIndex].GetTrans();
					if( transArray.Length > 0 )
					{
						MoveCamera( transArray[0].position, transArray[0].rotation );
					}

					m_BevSpline = new StageBevSplineInerpolator(StageRoleCtl.GetCameraFather(), m_Items[m_CurIndex].m_OrtMode, 
					                                            StageBevSplineInerpolator.MoveType.AtoB, 
					                                            transArray, 
					                                            m_Items[m_CurIndex].m_Duration, 
					                                            m_Items[m_CurIndex].m_Duration);
				}



				return true;
			}
			return false;
		}
		/// <summary>
		/// The timer has no callback. Update detects its end when Update returns false.
		/// </summary>
		public void ResetStayTime()
		{
			m_BevSpline = null;
			m_BevAfterAWhile = null;
			m_BevAfterAWhile = new StageBevAfterAWhile(m_Items[m_CurIndex].m_StayTime, null, StageBevAfterAWhile.BevType.Start);
		}
		public override bool Excute(StageGateTriggerArgs args)
		{
			if(!base.Excute(args))
				return false;
			// Activation with an empty m_Items returns false, since item 0 would be read. A
			// repeated 激活 while active is ignored. Break, C and deactivate are accepted in any
			// state, skip only while active, and any other value returns false.
			if(args.State == StateActive && m_State != StateActive)
			{
				if (m_Items.Length < 1)
					return false;
				To(StateActive);
			}
			else if(args.State == StateDisactive)
			{
				To(StateDisactive);
			}
			else if(args.State == StateBreak)
			{
				To(StateBreak);
			}
			else if (args.State == StateC)
			{
				To(StateC);
			}
			else if (args.State == StateSkip && m_State == StateActive)
			{
				To(StateSkip);
			}
			else
			{
				return false;
			}
			return true;
		}
		protected void To(int state)
		{
			// Activation starts with item 0's stay time, not its spline.
			if (state == StateActive) // 激活
			{
				m_State = StateActive;
				MoveCameraA();
				m_CurIndex = 0;
				ResetStayTime();
				StageExParam.ExParam(OnActive);
			}
			else if (state == StateC) // 结束了
			{
				m_BevAfterAWhile = null;
				m_BevSpline = null;
				m_State = StateC;
				MoveCameraC();
				StageExParam.ExParam(OnC);
			}
			else if (state == StateBreak) // 打断了 重新回到
			{				
				m_State = StateBreak;
				m_BevAfterAWhile = null;
				m_BevSpline = null;
				StageCameraIdle.ResetCamera();
				StageExParam.ExParam(OnBreak);
			}
			else if (state == StateSkip) // 打断了 重新回到
			{				
				m_State = StateSkip;
				m_BevAfterAWhile = null;
				m_BevSpline = null;
				StageCameraIdle.ResetCamera();
				StageExParam.ExParam(OnC);
			}
			else if (state == StateDisactive) // 终止了
			{
				m_State = StateDisactive;
				m_BevAfterAWhile = null;
				m_BevSpline = null;
			}
		}
		void Update()
		{
			if (m_State == StateActive)
			{
				// A stay timer that stops updating ends the wait; when the index is past the
				// last item, the sequence goes to C instead of starting another spline.
				if ( m_BevAfterAWhile != null && !m_BevAfterAWhile.Update())
				{
					StageExParam.ExParam(m_Items[m_CurIndex].OnBTimeEnd);
					if (m_CurIndex >= m_Items.Length)
						To(StateC);
					else
					{
						StageExParam.ExParam(m_Items[m_CurIndex].OnA);
						if (!ResetSpline())
						{
							StageExParam.ExParam(m_Items[m_CurIndex].OnB);
							m_CurIndex++;
							if (m_CurIndex >= m_Items.Length)
								To(StateC);
							else
								ResetStayTime();
						}
					}
				}
				// When the stay timer ends and ResetSpline succeeds, the new spline gets its first
				// Update in the same frame.
				if (m_BevSpline != null)
				{
					// A finished spline moves to the next item's stay time, or to C after the
					// last item.
					if(!m_BevSpline.Update())
					{
						StageExParam.ExParam(m_Items[m_CurIndex].OnB);
						m_CurIndex++;
						if (m_CurIndex >= m_Items.Length)
							To(StateC);
						else
							ResetStayTime();
					}
				}
				// Editor-only shortcut: Ctrl+Q skips the running sequence.
				if (Application.isEditor && Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Q))
				{
					To(StateSkip);
				}
			}
		}

		void MoveCamera(Vector3 vector3, Quaternion rot)
		{
			if (StageRoleCtl.GetCameraFather() != null)
			{
				StageRoleCtl.GetCameraFather().position = vector3;
				StageRoleCtl.GetCameraFather().rotation = rot;
			}
		}

		/// <summary>
		/// This does not move the camera; it only locks it so the spline owns the camera father.
		/// </summary>
		void MoveCameraA()
		{
			if(Player.Instance == null)
				return;
			Player.Instance.m_cModCamera.isLockCamera = true;
		}
		void MoveCameraC()
		{
			StageCameraIdle.ResetCamera();
		}
	}
