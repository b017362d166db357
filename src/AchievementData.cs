/*
 * Reads the achievement table once, at construction, into a dictionary keyed by achievement ID. It
 * exposes both the dictionary and a lookup that returns null on a miss. The table is a flat list
 * of tokens that each AchData consumes through a shared index, so records must follow one another
 * with exact field counts. Each AchData then tracks its own progress toward a target that comes
 * from the table or from its number of child achievements, and the condition (an event of play)
 * that makes it grow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;


//Achievement.conf的内存对象
public class AchievementData : Singleton<AchievementData>
{
    const string ACHIEVEMENT_PATH = "conf/Note/Achievement/Achievement";

    Dictionary<int, AchData> achievement = new Dictionary<int, AchData>();

	public	Dictionary<int,AchData> Achievement {
        get { return achievement; }
    }

    public enum ACH_TYPE
    {
        STORY,
        BATTEL,
        MISCELLANY,
    }

    /// <summary>
    /// The event of play that an achievement counts (Handbook.RecordEvent): a role slain, items
    /// gained, a level entered; NONE for one that only its children complete.
    /// </summary>
    public enum ACH_CONDITION
    {
        NONE,
        KILL,
        ITEM,
        LEVEL,
    }

    public AchievementData()
	{
        //读成就表
		ReadAchievementData(ACHIEVEMENT_PATH);
	}

    public AchData GetAchData(int id)
    {
       if (achievement.ContainsKey(id))
       {
          return achievement[id];
       }
       return null;
    }

	
	//初始化表格的内存对象
	private void ReadAchievementData(string path)
	{
		List<string> info = UnityUtility.UtilityLoader.LoadConfText(path);
		if(info.Count < 0)
		{
			return;
		}
		
		int i = 0;
		while(i < info.Count)
		{
			AchData data = new AchData();
			// ReadConfig advances i past exactly one record. A duplicate ID makes Dictionary.Add
			// throw, which stops the load.
			data.ReadConfig(info, ref i);
			achievement.Add(data.ID, data);
		}
	}

    public class AchData
    {
        private string regDes;
        private int finishNum;
        private int progress;
        private bool finished;
        private int[] childAch = new int[0];

        private KeyValuePair<int, int>[] reward = new KeyValuePair<int, int>[0];

        public AchData()
        {
            progress = 0;
        }

		public int ID
		{
			get; private set;
		}
		
		public int Type
		{
			get; private set;
		}
		
		public string Name
		{
			get; private set;
		}
		
		public string IconPath
		{
			get; private set;
		}
		
		public string Desc
		{
			get; private set;
		}

        public string ImagePath
        {
            get; private set;
        }

        public string RegDes
        {
            get { return regDes; }
        }

		/// <summary>
		/// An achievement with children targets its child count and ignores the table value. Two
		/// child IDs give a target of 2 even if the table says 10.
		/// </summary>
		public int FinishNum
		{
			get 
			{
				if(ChildCount == 0)
				{
					return finishNum;
				}
				else
				{
					return ChildCount;
				}
			}
		}

        public int OwnerAch
        {
            get;
            private set;
        }

        public ACH_CONDITION Condition
        {
            get;
            private set;
        }

        /// <summary>
        /// What the condition names: the monster, the item kind or the scene id; 0 for any.
        /// </summary>
        public int ConditionID
        {
            get;
            private set;
        }

        public int[] ChildAch
        {
            get { return childAch; }
        }

        public int Progress
        {
            get { return progress; }
            // Values are clamped to 0..FinishNum, so with a target of 3, setting 5 stores 3 and
            // marks the achievement finished. Nothing here sets finished back to false, and a
            // target of 0 finishes on any assignment.
            set
            {
                progress = value;
                progress = Mathf.Clamp(progress, 0, FinishNum);
                if (progress >= FinishNum)
                {
                    finished = true;
                }
            }
        }

        public int ChildCount
        {
            get
            {
                return childAch.Length;
            }
        }
		
		public int RewardType
		{
			get; 
			private set;
		}

        public KeyValuePair<int, int>[] Reward
        {
            get { return reward; }
        }

        public bool Finished
        {
            get { return finished; }
        }
        public void AddProgress()
        {
            Progress++;
        }

        public bool Active
        {
            get;
            set;
        }

        /// <summary>
        /// A record holds ten fixed fields, then a child count followed by that many child IDs,
        /// then a reward count followed by that many pairs of integers, then the condition (its
        /// ACH_CONDITION and the id it names). With 2 children and 1 reward, the record takes
        /// 11+2+1+2+2 = 18 tokens. int.Parse throws on non-numeric text, which ends the load.
        /// </summary>
        public void ReadConfig(List<string> infoList, ref int index)
        {
            ID = int.Parse(infoList[index++]);
            Type = int.Parse(infoList[index++]);
            Name = infoList[index++];
            IconPath = infoList[index++];
            Desc = infoList[index++];
            ImagePath = infoList[index++];
            finishNum = int.Parse(infoList[index++]);
            regDes = infoList[index++];
            OwnerAch = int.Parse(infoList[index++]);
            RewardType = int.Parse(infoList[index++]);
            int cannum = int.Parse(infoList[index++]);
            childAch = new int[cannum];
            for (int i = 0; i < cannum; i++)
            {
                childAch[i] = int.Parse(infoList[index++]);
            }

            int rewardnum = int.Parse(infoList[index++]);
            reward = new KeyValuePair<int, int>[rewardnum];
            for (int i = 0; i < rewardnum; i++)
            {
                reward[i] = new KeyValuePair<int, int>(int.Parse(infoList[index++]), int.Parse(infoList[index++]));
            }
            Condition = (ACH_CONDITION)int.Parse(infoList[index++]);
            ConditionID = int.Parse(infoList[index++]);
        }
    }
}
