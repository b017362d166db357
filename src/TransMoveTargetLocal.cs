/*
 * Moves a transform in a straight line to a position local to its parent at constant speed;
 * Update returns false once it is there.
 */
using UnityEngine;

public class TransMoveTargetLocal : TransMoveTarget
{
    protected override Vector3 GetPos()
    {
        return Trans.localPosition;
    }

    protected override void SetPos(Vector3 pos)
    {
        Trans.localPosition = pos;
    }

    public override void Destroy()
    {
        base.Destroy();
        Trans = null;
    }
}
