/*
 * Stage trigger args that also record a key and its Unity EventType, so that a key press can act
 * as the trigger. The base Copy returns a plain StageGateTriggerArgs, so it does not carry over
 * Key or KeyType.
 */
using UnityEngine;

public class StageTriggerKeyArgs : StageGateTriggerArgs
{
    public StageTriggerKeyArgs() { }
    public StageTriggerKeyArgs(Role role, KeyCode code, EventType type)
    {
        TriggerRole = role;
        Key = code;
        KeyType = type;
    }

    public KeyCode Key
    {
        get;
        private set;
    }

    public EventType KeyType
    {
        get;
        private set;
    }

}
