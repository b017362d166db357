/*
 * Turns drop-rule ids into a flat list that alternates item id and count, e.g. [id, count, id,
 * count]. Each rule is fetched from GameData and dispatched by condition type and then by rule
 * type. One selection method runs on the rule's item entries. Entries with item id 0 or chance 0
 * are always skipped. Counts come from UnityEngine.Random.Range on integers, whose upper bound is
 * exclusive, so a count lies in MinCount to MaxCount minus one. When MinCount equals MaxCount, the
 * count is MinCount.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DropItemManager
{
    public static float DROP_COEF = 1;
    /// <summary>
    /// 会递归解析，如果ID为0会直接跳过该ID
    /// </summary>
    /// <param name="ruleId">掉落规则ID列表</param>
    /// <returns>物品ID与数量交替排列的列表</returns>
    public static List<int> GetItemIdList(List<int> ruleId)
    {
        List<int> ret = new List<int>();
        // Results of all rules are appended in order, so several rules can yield the same item id
        // more than once. Rule ids that are unknown or 0 are skipped.
        for (int i = 0; i < ruleId.Count; i++)
        {
            if (ruleId[i] == 0)
                continue;
            DropItemRuleInfo ruleInfo = GameData.Instance.RoleData.GetDropItemRuleInfoById(ruleId[i]);
            if (ruleInfo == null)
            {
                continue;
            }
            var result = GetItemIdList(ruleInfo);
            // A null result from an unhandled type adds nothing.
            if (result != null)
                for (int j = 0; j < result.Count; j++)
                    ret.Add(result[j]);
        }
        return ret;
    }

    private static List<int> GetItemIdList(DropItemRuleInfo ruleInfo)
    {
        // A condition type not listed here yields null.
        switch (ruleInfo.ConType)
        {
            case DropItemRuleInfo.ConditionType.Normal:
                return GetNormalDropItem(ruleInfo);
            case DropItemRuleInfo.ConditionType.Mission:
                return GetMissionDropItem(ruleInfo);
            case DropItemRuleInfo.ConditionType.Buff:
                return GetBuffDropItem(ruleInfo);
        }
        return null;
    }

    private static List<int> GetMissionDropItem(DropItemRuleInfo ruleInfo)
    {
        return null;
    }

    private static List<int> GetBuffDropItem(DropItemRuleInfo ruleInfo)
    {
        return null;
    }

    private static List<int> GetNormalDropItem(DropItemRuleInfo ruleInfo)
    {
        switch (ruleInfo.type)
        {
            case DropItemRuleInfo.RuleType.AllRandom:
                return GetAllRandom(ruleInfo.DropItemInfoList);
            case DropItemRuleInfo.RuleType.SelectOne:
                return GetSelectOne(ruleInfo.DropItemInfoList);
            case DropItemRuleInfo.RuleType.All:
                return GetAllItem(ruleInfo.DropItemInfoList);
        }
        return null;
    }

    //全部随机，可能会一个都不选或者选择多个
    private static List<int> GetAllRandom(List<DropItemRuleInfo.DropItemInfo> list)
    {
        List<int> ret = new List<int>();
        int ran = DropItemRuleInfo.CHANCE_RANGE;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].ItemID == 0 || list[i].Chance == 0)
                continue;
            // Each entry rolls on its own, so any number of entries can drop. Because the roll is
            // 0 to CHANCE_RANGE minus one, a Chance of CHANCE_RANGE or more always drops.
            ran = UnityEngine.Random.Range(0, DropItemRuleInfo.CHANCE_RANGE);
            if (list[i].Chance > ran)
            {
                ret.Add(list[i].ItemID);
                ret.Add(UnityEngine.Random.Range(list[i].MinCount, list[i].MaxCount));
            }
        }
        return ret;
    }

    //只选一个，可能为不选
    private static List<int> GetSelectOne(List<DropItemRuleInfo.DropItemInfo> list)
    {
        List<int> ret = new List<int>();
        // One roll is shared by all entries. Subtracting each failed entry's chance walks
        // cumulative bands. For example, with chances 30 then 50 and a roll of 60, the first fails
        // and the roll becomes 30, so the second drops. If the chances sum below CHANCE_RANGE, a
        // high roll drops nothing.
        int ran = UnityEngine.Random.Range(0, DropItemRuleInfo.CHANCE_RANGE);
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].Chance == 0 || list[i].ItemID == 0)
                continue;
            if (list[i].Chance > ran)
            {
                ret.Add(list[i].ItemID);
                ret.Add(UnityEngine.Random.Range(list[i].MinCount, list[i].MaxCount));
                break;
            }
            ran -= list[i].Chance;
        }
        return ret;
    }

    //掉所有物品
    private static List<int> GetAllItem(List<DropItemRuleInfo.DropItemInfo> list)
    {
        List<int> ret = new List<int>();
        for (int i = 0; i < list.Count; i++)
        {
            // The chance is not rolled here, but a zero chance still excludes the entry.
            if (list[i].ItemID == 0 || list[i].Chance == 0)
                continue;
            ret.Add(list[i].ItemID);
            ret.Add(UnityEngine.Random.Range(list[i].MinCount, list[i].MaxCount));
        }
        return ret;
    }
}
