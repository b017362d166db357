/*
 * Action node that walks the role along a configured path until the role reaches the last point,
 * then turns itself off. While still far from the final point, it asks the role's state machine
 * for a move-forward state carrying the whole path and locks that state. Once within one frame's
 * move distance of the last point, it unlocks the current state, sets beUsed and returns false
 * from then on. The path is parsed from one combined string entry.
 */
using UnityEngine;
using BevAI;

/// <summary>
/// 怪物寻路的点，最后一个点为怪物行走最后的必达点，可以穿插其他行为
/// </summary>
public class BevNodeMoveByPath : BevNodeAction
{
    Vector3[] path;
    /// <summary>
    /// Never copied or reset here, so each instance walks its path once.
    /// </summary>
    bool beUsed = false;

    public override bool Evaluate(BevNodeInputParam input)
    {
        if (beUsed)
        {
            return false;
        }
        if (input.role.modMFS == null)
        {
            return false;
        }

        if (input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL)
        {
            return false;
        }

        if (path == null || path.Length == 0)
        {
            return false;
        }

        const float FIX_Y = 0f;

        Vector3 curDes = path[path.Length - 1];
        Vector3 curDelta = curDes - input.role.GetPos();
        // Height is zeroed, so only horizontal distance to the final point counts.
        curDelta.y = FIX_Y;
        float moveSpeed = input.Att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MOVESPEED);
        // Arrival means the horizontal distance fits in one frame's step. With speed 4 and
        // deltaTime 0.05 the step is 0.2, so a distance of 0.15 counts as arrived.
        if (curDelta.magnitude <= moveSpeed * GameTime.deltaTime)
        {
            if (input.role.modMFS.CurrentState != null)
            {
                input.role.modMFS.CurrentState.IsLocked = false;
            }
            beUsed = true;
            return false;
        }
        else
        {
            // Tried on every tick until arrival; the new state is locked only when ChangeState
            // reports success.
            if (input.role.modMFS.ChangeState(new ControlEventMoveForward(false, ACTION_INDEX.AN_WALK, moveSpeed, true, path)))
            {
                input.role.modMFS.CurrentState.IsLocked = true;
                input.type = BevNodeType.MoveByPath;
                lastTrueTime = GameTime.time;
                return true;
            }
            return false;
        }
    }

    public override bool ReadData(string[] param, ref int idx)
    {
        // The index is not bounds-checked; one entry is consumed and idx is moved past it.
        path = UtilityStringData.GetVector3FromCombineStr(param[idx++]);
        return true;
    }

    public override void CopyDataFromNode(BevNode node)
    {
        base.CopyDataFromNode(node);
        BevNodeMoveByPath realTypeNode = node as BevNodeMoveByPath;
        // The as cast yields null for other node types, so the source must be a BevNodeMoveByPath.
        // The path is copied element by element into a new array, so the two nodes do not share
        // it.
        if (realTypeNode.path != null)
        {
            path = new Vector3[realTypeNode.path.Length];
            for (int i = 0; i < realTypeNode.path.Length; ++i)
            {
                path[i] = realTypeNode.path[i];
            }
        }
    }
}
