/*
 * Condition stage components. StageConditionCount fires one item's list for each 增加次数 and finishes
 * after the last item; it saves its progress as an encoded state. StageConditionStateAndOr and
 * StageConditionStateOrAnd test nested groups of (stage, state) pairs and fire OnIf or OnElse for
 * each item. StageConditionStateMachine selects a row with values of 100 and up, then fires an
 * entry of that row with lower values. StageConditionStateSingle finishes when every target holds
 * its wanted state.
 */
using UnityEngine;
using System.Collections.Generic;

	[AddComponentMenu("关卡2/条件检测/满足一定次数")]
	public class StageConditionCount : StageState
	{
		protected const int StateFinished = -1;
		protected const int StateActive = 0;
		protected const int StateDisactive = 1;

		protected const int StateAdd = 2;

		public StageGateTriggerArgsCombine[] OnFinished;

		[System.Serializable]
		public class Item
		{
			public StageGateTriggerArgsCombine[] OnConditionComplete;
		}
		public StageConditionCount.Item[] OnItems;

		int m_CompleteCount = 0;

		public override string GetGroup(string str) { return base.GetGroup("关卡2/条件检测/"); }
		public override string GetTitle() { return "满足一定次数"; }
		
		public override Dictionary<string, int> GetCmds()
		{
			Dictionary<string, int> dict = new Dictionary<string, int>();
			dict.Add("激活", StateActive);
			dict.Add("关闭", StateDisactive);
			dict.Add("增加次数", StateAdd);
			return dict;
		}
		public override bool Excute(StageGateTriggerArgs args)
		{
			if(!base.Excute(args))
				return false;
			// Only StateAdd acts here. Every other value, including 激活, 关闭 and the -1 or 1000-plus
			// values LoadData passes in, only logs a warning.
			if(args.State == StateAdd)
			{
				To(StateAdd);
			}
			else
			{
				Debug.LogWarning(DU.Warning(gameObject + "##" + args.State));
			}
			return true;
		}
		void To(int state)
		{
			if(state == StateFinished)
			{
				m_CompleteCount = 0;
				m_State = StateFinished;
				StageExParam.ExParam(OnFinished);
			}
			else if(state == StateAdd)
			{
				// With three items, adds one and two fire items 0 and 1. The third fires item 2,
				// reaches the count of 3 and finishes, which resets the count to 0, so a fourth
				// add, if the base accepts it, fires item 0 again. With no items nothing fires and
				// it never finishes.
				if (m_CompleteCount < OnItems.Length)
				{
					StageExParam.ExParam(OnItems[m_CompleteCount].OnConditionComplete);
					m_CompleteCount++;
					if (m_CompleteCount >= OnItems.Length)
					{
						To(StateFinished);
					}
				}
			}
		}
		/// <summary>
		/// Saves only when id is nonzero and m_IsSDEx is set. A finished stage is stored as -1;
		/// otherwise the count is stored offset by 1000, so two adds save 1002. An id of 0 logs a
		/// warning and returns null.
		/// </summary>
		public override SaveData.SDStageState SaveData()
		{
			if(id != 0 && m_IsSDEx)
			{
				SaveData.SDStageState data = new SaveData.SDStageState(); 
				data.ID = id;
				if (m_State == StateFinished)
					data.State = m_State;
				else 
					data.State = 1000 + m_CompleteCount;
				return data;
			}
			else if(id == 0)
			{
				Debug.LogWarning(DU.Warning(gameObject.name, "ID not ", 0));
				return null;
			}
			return null;
		}
		public override void LoadData(SaveData.SDStageState data)
		{
			if(data == null)
			{
				this.Excute(new StageGateTriggerArgs(null, m_InitState));
				return ;
			}
			// The count is restored from values of 1000 and up, and the raw value is then passed
			// on to Excute.
			if (data.State >= 1000)
			{
				m_CompleteCount = data.State - 1000;
			}
			this.Excute(new StageGateTriggerArgs(null, data.State));
			
		}
	}

	[AddComponentMenu("关卡2/条件检测/状态和或者检测")]
	public class StageConditionStateAndOr : StageState
	{
		protected const int StateActive = 0;
		public Item[] m_Items;
		[System.Serializable]
		public class StageSt
		{
			public StageState m_Stage;
			public int m_State;
			public bool IsFinished()
			{
				return m_Stage.State == m_State;
			}
		}
		[System.Serializable]
		public class StageSts
		{
			public StageSt[] m_Items;
		}
		
		[System.Serializable]
			public class Item
		{
			public StageSts[] m_Items;
			public StageGateTriggerArgsCombine[] OnIf;
			public StageGateTriggerArgsCombine[] OnElse;
			/// <summary>
			/// OR of ANDs: returns true as soon as any group has every pair matching. An empty
			/// group counts as matching; with no groups the result is false.
			/// </summary>
			public bool IsFinished()
			{
				foreach ( StageSts emStageSts in m_Items)
				{
					bool bBlFinish = true;
					foreach (StageSt emStageSt in emStageSts.m_Items)
					{
						if (!emStageSt.IsFinished())
						{
							bBlFinish = false;
							break;
						}
					}
					if (bBlFinish)
						return true;
				}
				return false;
			}
		}
		
		public override string GetGroup(string str) { return base.GetGroup("关卡2/条件检测/"); }
		public override string GetTitle() { return "状态和或者检测"; }
		
		public override Dictionary<string, int> GetCmds()
		{
			Dictionary<string, int> dict = new Dictionary<string, int>();
			dict.Add("激活检测", StateActive);
			return dict;
		}
		public override bool Excute(StageGateTriggerArgs args)
		{
			if(!base.Excute(args))
				return false;
			if(args.State == StateActive)
			{
				 To(StateActive);
			}
			else 
			{
				Debug.LogWarning(DU.Warning(gameObject + "##" + args.State));
			}
			return true;
		}
		void To(int state)
		{
			m_State = state;
			if(m_State == StateActive)
			{
				foreach(Item emItem in m_Items)
				{
					if (emItem.IsFinished())
					{
						StageExParam.ExParam(emItem.OnIf);
					}
					else
					{
						StageExParam.ExParam(emItem.OnElse);
					}
				}
			}
		}
	}

	[AddComponentMenu("关卡2/条件检测/状态或者和检测")]
	public class StageConditionStateOrAnd : StageState
	{
		protected const int StateActive = 0;
		public Item[] m_Items;
		[System.Serializable]
		public class StageSt
		{
			public StageState m_Stage;
			public int m_State;
			public bool IsFinished()
			{
				return m_Stage.State == m_State;
			}
		}
		[System.Serializable]
		public class StageSts
		{
			public StageSt[] m_Items;
		}
		
		[System.Serializable]
			public class Item
		{
			public StageSts[] m_Items;
			public StageGateTriggerArgsCombine[] OnIf;
			public StageGateTriggerArgsCombine[] OnElse;

			/// <summary>
			/// AND of ORs: every group needs at least one matching pair. An empty group fails; with
			/// no groups the result is true.
			/// </summary>
			public bool IsFinished()
			{
				foreach(StageSts emStageSts in m_Items)
				{
					bool bBlFinish = false;
					foreach(StageSt emStageSt in emStageSts.m_Items)
					{
						if(emStageSt.IsFinished())
						{
							bBlFinish = true;
							break;
						}
					}
					if (bBlFinish == false)
					{
						return false;
					}
				}
				return true;
			}
		}
		public override string GetGroup(string str) { return base.GetGroup("关卡2/条件检测/"); }
		public override string GetTitle() { return "状态或者和检测"; }
		
		public override Dictionary<string, int> GetCmds()
		{
			Dictionary<string, int> dict = new Dictionary<string, int>();
			dict.Add("激活检测", StateActive);
			return dict;
		}
		public override bool Excute(StageGateTriggerArgs args)
		{
			if(!base.Excute(args))
				return false;
			if(args.State == StateActive)
			{
				To(StateActive);
			}
			else 
			{
				Debug.LogWarning(DU.Warning(gameObject + "##" + args.State));
			}
			return true;
		}
		void To(int state)
		{
			m_State = state;
			if(m_State == StateActive)
			{
				foreach(Item emItem in m_Items)
				{
					if (emItem.IsFinished())
					{
						StageExParam.ExParam(emItem.OnIf);
					}
					else
					{
						StageExParam.ExParam(emItem.OnElse);
					}
				}
			}
		}
	}

	[AddComponentMenu("关卡2/条件检测/状态容器")]
	public class StageConditionStateMachine : StageState
	{
		[System.Serializable]
		public class StageSt
		{
			public StageGateTriggerArgsCombine[] OnActive;
		}
		[System.Serializable]
		public class Item
		{
			public StageSt[] m_Items;
		}

		public Item[] m_Items;
		int m_StateIndex;

		public override string GetGroup(string str) { return base.GetGroup("关卡2/条件检测/"); }
		public override string GetTitle() { return "状态容器"; }
		
		public override Dictionary<string, int> GetCmds()
		{
			Dictionary<string, int> dict = new Dictionary<string, int>();
			dict.Add("大于等于100,设置状态", 100);
			dict.Add("小于100设置命令", 0);
			return dict;
		}
		public override bool Excute(StageGateTriggerArgs args)
		{
			if(!base.Excute(args))
				return false;
			// A value of 100 or more selects a row: 102 selects row 2 and fires nothing. A lower
			// value fires that entry of the current row, which starts at 0, and becomes m_State.
			if(args.State >= 100 )
			{
				m_StateIndex = args.State - 100;
			}
			else if (args.State < 100)
			{
				if (m_StateIndex >= 0 )
				{
					if (m_StateIndex < m_Items.Length )
					{
						if (args.State < m_Items[m_StateIndex].m_Items.Length)
						{
							m_State = args.State;
							StageExParam.ExParam(m_Items[m_StateIndex].m_Items[args.State].OnActive);
						}
						else
						{
							Debug.LogWarning(DU.Warning("No such cmd"));
						}
					}
					else
					{
						Debug.LogWarning(DU.Warning("No Such State"));
					}
				}
			}
			else 
			{
				Debug.LogWarning(DU.Warning(gameObject + "##" + args.State));
			}
			return true;
		}
	}

	[AddComponentMenu("关卡2/条件检测/状态单一检测")]
	public class StageConditionStateSingle : StageState
	{
		protected const int StateActive = 0;
		protected const int StateFinished = -1;

		[System.Serializable]
		public class ConditionItem
		{
			public GameObject m_Target;
			public int m_ConditionState;
			/// <summary>
			/// A target without a StageState never counts as finished.
			/// </summary>
			public bool IsFinished()
			{
				var stage = m_Target.GetComponent<StageState>();
				if (stage == null)
					return false ;
				if (stage.State == m_ConditionState)
					return true ;
				return false ;
			}
		}
		public StageGateTriggerArgsCombine[] OnFinished;
		public List<ConditionItem> m_Items = new List<ConditionItem>();
		public override string GetGroup(string str) { return base.GetGroup("关卡2/条件检测/"); }
		public override string GetTitle() { return "状态单一检测"; }
		
		public override Dictionary<string, int> GetCmds()
		{
			Dictionary<string, int> dict = new Dictionary<string, int>();
			dict.Add("检测", StateActive);
			return dict;
		}
		public override bool Excute(StageGateTriggerArgs args)
		{
			if(!base.Excute(args))
				return false;
			if(args.State == StateActive)
			{
				To(StateActive);
			}
			else 
			{
				Debug.LogWarning(DU.Warning(gameObject + "##" + args.State));
			}
			return true;
		}
		void To(int state)
		{
			if(state == StateFinished)
			{
				m_State = StateFinished;
				StageExParam.ExParam(OnFinished);
			}
			else if(state == StateActive)
			{
				// The check runs once per 检测 and is not polled, so targets that match later need
				// another 检测.
				m_State = StateActive;
				if(UpdateCondition())
				{
					To(StateFinished);
				}
			}
		}
		/// <summary>
		/// An empty list passes, so 检测 with no items finishes at once.
		/// </summary>
		bool UpdateCondition()
		{
			foreach (ConditionItem em in m_Items)
			{
				if (!em.IsFinished())
				{
					return false;
				}
			}
			return true;
		}
	}
