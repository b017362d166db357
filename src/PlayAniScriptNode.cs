/*
 * Scene-script node that holds the ACTION_INDEX of an action to play; the constructor sets it, and
 * ActIdx only reads it.
 */
using UnityEngine;

public class PlayAniScriptNode : ScriptNodeBase
{
    private ACTION_INDEX _actionIdx;

    public ACTION_INDEX ActIdx
    {
        get { return _actionIdx; }
    }

    public PlayAniScriptNode(uint id, SCRIPT_NODE_TYPE scrNodeId, ACTION_INDEX actIdx)
        : base(id, scrNodeId)
    {
        this._actionIdx = actIdx;
    }
}
