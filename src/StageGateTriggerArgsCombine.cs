/*
 * Serializable pairs of a target GameObject and the StageGateTriggerArgs to send it, plus an array
 * wrapper for storing a list of them. The state constructor builds args with a null first
 * argument. Copy keeps the same Obj, copies Param through StageGateTriggerArgs.Copy, and returns
 * null for null input.
 */
using System;
using UnityEngine;

[Serializable]
public class StageGateTriggerArgsCombineArray
{
    public StageGateTriggerArgsCombine[] m_Value;
    public StageGateTriggerArgsCombine[] Value
    {
        get { return m_Value; }
        set { m_Value = value; }
    }
}

[Serializable]
public class StageGateTriggerArgsCombine
{
    public GameObject Obj;
    public StageGateTriggerArgs Param;

    // Commands that a StageTriggerCollider takes: back to active, or switched off.
    public enum CmdType
    {
        /// <summary>
        /// Values come from StageTriggerCollider's state constants, so casting a member to int
        /// yields that constant.
        /// </summary>
        Revert = StageTriggerCollider.StateActive,
        Disactive = StageTriggerCollider.StateDisactive,
    }

    public StageGateTriggerArgsCombine() { }
    public StageGateTriggerArgsCombine(GameObject obj, int state)
    {
        Obj = obj;
        Param = new StageGateTriggerArgs(null, state);
    }

    public static StageGateTriggerArgsCombine Copy(StageGateTriggerArgsCombine other)
    {
        if (other == null)
            return null;
        StageGateTriggerArgsCombine ret = new StageGateTriggerArgsCombine();
        ret.Obj = other.Obj;
        ret.Param = StageGateTriggerArgs.Copy(other.Param);
        return ret;
    }
}
