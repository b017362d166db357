/*
 * Holds one drop rule as plain fields: a condition kind with its value, a rule type, and the list
 * of candidate items, each with a chance and a count range.
 */
using System.Collections.Generic;

public class DropItemRuleInfo
{
    public static int CHANCE_RANGE = 0xf4240;
    public enum ConditionType
    {
        Normal,
        Mission,
        Buff
    }

    public string explain;
    public int ID;
    public ConditionType ConType;
    public int ConDate;
    public RuleType type;
    public List<DropItemInfo> DropItemInfoList;

    public class DropItemInfo
    {
        public int Chance;
        public int ItemID;
        public int MinCount;
        public int MaxCount;
    }

    public enum RuleType
    {
        AllRandom = 0,
        SelectOne = 1,
        All = 2
    }
}
