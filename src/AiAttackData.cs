/*
 * Loads the enemy combat tuning table once, when the singleton is constructed, and serves records
 * by behaviour id. ReadData takes the whole config as a flat list of text tokens and lets each
 * Data consume its share through a shared ref index, storing the result in aiData. GetData answers
 * lookups, falls back to the id 0 record when an id is missing, and returns null only when neither
 * exists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// AI各种设置的持续时间
/// </summary>
public class AiAttackData : Singleton<AiAttackData>
{
    private const string CONFIG_PATH = "conf/RoleActionData";
    private const int DEFAULT_ID = 0;
    /// <summary>
    /// Filled only by ReadData in the constructor; Dictionary.Add throws ArgumentException if two
    /// records share an ID.
    /// </summary>
    Dictionary<int, Data> aiData = new Dictionary<int, Data>();

    public AiAttackData()
    {
        ReadData();
    }

    public Data GetData(int id)
    {
        if (aiData.ContainsKey(id))
        {
            return aiData[id];
        }
        else if (aiData.ContainsKey(DEFAULT_ID))
        {
            return aiData[DEFAULT_ID];
        }
        else
        {
            return null;
        }
    }

    private void ReadData()
    {
        List<string> strs = UnityUtility.UtilityLoader.LoadConfText(CONFIG_PATH);
        if (strs.Count <= 0)
            return;
        int index = 0;
        // Each pass lets Data.ReadData advance index by exactly 21 tokens, so records start at
        // tokens 0, 21, 42 and so on; a token count not divisible by 21 makes the last record read
        // past the list and throw ArgumentOutOfRangeException.
        while (index < strs.Count)
        {
            Data data = new Data();
            data.ReadData(strs, ref index);
            aiData.Add(data.ID, data);
        }
    }

    public class Data
    {

        public int ID { get; private set; }//计时索引
        public float OutMinRange { get; private set; }//外围层最小范围
        public float OutMaxRange { get; private set; }//外围层最大范围
        public float InMinRange { get; private set; }//内围层最小范围
        public float InMaxRange { get; private set; }//内围层最大范围
        public float MinDistance { get; private set; }//人物相互之间最小距离，应该于内外围层范围相吻合
        public float HMoveMinTime { get; private set; }//水平移动最小时间
        public float HMoveMaxTime { get; private set; }//水平移动最大时间
        public float HRunMinTime { get; private set; }//水平运动最小时间
        public float HRunMaxTime { get; private set; }//水平运动最大时间
        public float BMoveMinTime { get; private set; }//后退运动最小时间
        public float BMoveMaxTime { get; private set; }//后退运动最大时间
        public float FMoveMinTime { get; private set; }//前进运动最小时间
        public float FMoveMaxTime { get; private set; }//前进运动最大时间
        public float IdleMinTime { get; private set; }//最小静息时间
        public float IdleMaxTime { get; private set; }//最大静息时间
        public float MaxSurroundAmount { get; private set; }//最大围攻AI数量
        public float AttackIdleTurnSpeed { get; private set; }//待机模式下转向速度
        public float RotateToTargetSpeed { get; private set; }//迅速转向目标的速度，攻击时静息用到
        public float AttackTimeMin { get; private set; }//最短攻击时间
        public float AttacktimeMax { get; private set; }//最长攻击时间 

        public void ReadData(List<string> infoList, ref int index)
        {
            // Tokens are read in a fixed column order: ID, the inner range pair, the outer range
            // pair, minimum distance, four min/max move-time pairs, the idle pair, surround count,
            // two turn speeds and the attack-time pair.
            ID = int.Parse(infoList[index++]);
            
            InMinRange = float.Parse(infoList[index++]);
            InMaxRange = float.Parse(infoList[index++]);
            OutMinRange = float.Parse(infoList[index++]);
            OutMaxRange = float.Parse(infoList[index++]);
            MinDistance = float.Parse(infoList[index++]);

            HMoveMinTime = float.Parse(infoList[index++]);
            HMoveMaxTime = float.Parse(infoList[index++]);
            HRunMinTime = float.Parse(infoList[index++]);
            HRunMaxTime = float.Parse(infoList[index++]);
            BMoveMinTime = float.Parse(infoList[index++]);
            BMoveMaxTime = float.Parse(infoList[index++]);
            FMoveMinTime = float.Parse(infoList[index++]);
            FMoveMaxTime = float.Parse(infoList[index++]);
            
            IdleMinTime = float.Parse(infoList[index++]);
            IdleMaxTime = float.Parse(infoList[index++]);
            // Parsed with int.Parse although the property is float, so this column must hold a
            // whole number such as 3; text like 3.5 throws FormatException.
            MaxSurroundAmount = int.Parse(infoList[index++]);
            AttackIdleTurnSpeed = float.Parse(infoList[index++]);
            RotateToTargetSpeed = float.Parse(infoList[index++]);
            AttackTimeMin = float.Parse(infoList[index++]);
            AttacktimeMax = float.Parse(infoList[index++]);

        }

    }
}
