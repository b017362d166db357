/*
 * Trigger args for a stage gate, carrying the triggering role, an integer State that defaults to
 * 0, and an Others dictionary of extra named values. Copy returns a new instance with its own
 * shallow copy of the dictionary. Adding or removing keys on one instance does not affect the
 * other, but the role and the stored objects are shared.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class StageGateTriggerArgs : EventArgs
{
    public Int32 State = 0;
    public Dictionary<string, object> Others = new Dictionary<string, object>();

    public StageGateTriggerArgs() { }
    public StageGateTriggerArgs(Role trigger)
    {
        TriggerRole = trigger;
    }
    public StageGateTriggerArgs(Role trigger, Int32 state)
    {
        TriggerRole = trigger;
        State = state;
    }

    //碰撞到目标的角色
    public Role TriggerRole
    {
        get;
        protected set;
    }
    public static StageGateTriggerArgs Copy(StageGateTriggerArgs other)
    {
        // A null input gives a null result rather than an exception.
        if (other == null)
        {
            return null;
        }
        StageGateTriggerArgs info = new StageGateTriggerArgs();

        info.State = other.State;
        info.TriggerRole = other.TriggerRole;
        info.Others = new Dictionary<string, object>(other.Others);

        return info;
    }
    public void SetRole(Role role)
    {
        this.TriggerRole = role;
    }
}
