/*
 * Keeps gates with a positive id in one dictionary keyed by id so other scripts can find or
 * execute them. StageGateMonoBase registers itself in Awake, and ClearStageGate empties the table.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 关卡id管理器，退出场景时关卡由该管理器管理清除
/// </summary>
public class StageGateIDManager : Singleton<StageGateIDManager>
{
    Dictionary<int,StageGateMonoBase> satgeCollection = new Dictionary<int,StageGateMonoBase>();

    /// <summary>
    /// 登记关卡
    /// </summary>
    public bool RegistStageGate(StageGateMonoBase stage)
    {
        if (stage == null)
        {
            return false;
        }
        bool regist = true;
        // A duplicate id is accepted only when the stored component has since been destroyed,
        // which Unity reports as equal to null. The stale entry is removed first, because Add
        // throws on an existing key.
        if (satgeCollection.ContainsKey(stage.id))
        {
            if (satgeCollection[stage.id] == null)
            {
                satgeCollection.Remove(stage.id);
                regist = true;
            }
            else
            {
                regist = false;
            }
        }
        if(regist == true)
        {
            satgeCollection.Add(stage.id, stage);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 清除关卡对象
    /// </summary>
    public void ClearStageGate()
    {
        satgeCollection.Clear();
    }

    /// <summary>
    /// 根据关卡id获得对象方便其他需要关卡功能的脚本
    /// </summary>
    public StageGateMonoBase GetStageGateByID(int id)
    {
        if (satgeCollection.ContainsKey(id) )
        {
            return satgeCollection[id];
        }
        return null;
    }

    /// <summary>
    /// 执行对象
    /// </summary>
    public void ExStageGate(int id)
    {
        StageGateMonoBase sg = GetStageGateByID(id);
        if (sg != null)
        {
            // With null args, gates such as SGMonoAction set no actor before running.
            sg.Excute(null);
        }
    }
    /// <summary>
    /// 执行对象
    /// </summary>
    public void ExStageGate(int id,int state)
    {
        StageGateMonoBase sg = GetStageGateByID(id);
        if (sg != null)
        {
            // The args carry only the state, with no triggering role.
            sg.Excute(new StageGateTriggerArgs(null,state));
        }
    }
}
