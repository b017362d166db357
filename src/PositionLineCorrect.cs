/*
 * Watches a transform each frame, and once it moves off the horizontal line given by Direction,
 * puts it back at the last accepted position and disables itself. The first Update only records
 * the start position, and a zero Direction or an unmoved frame is always accepted.
 */
using UnityEngine;

public class PositionLineCorrect : UpdateBevBase
{
    private Vector3 lastPos;
    private Transform trans;
    public PositionLineCorrect(Transform transform)
    {
        trans = transform;
    }
    public Vector3 Direction { get; set; }
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        if (trans == null)
        {
            return true;
        }
        if (!isStarted)
        {
            lastPos = trans.position;
            isStarted = true;
            return true;
        }
        if (Direction == Vector3.zero)
        {
            return true;
        }
        Vector3 moveDir = trans.position - lastPos;
        if (moveDir == Vector3.zero)
        {
            return true;
        }
        Vector3 targetDir = Direction;
        targetDir.y = 0;
        moveDir.y = 0;

        // Truncating to int lets drift under one degree pass, so 0.9 degrees is accepted and 1.0
        // rejected.
        if (((int)Vector3.Angle(targetDir, moveDir)) != 0)
        {
            trans.position = lastPos;
            Enable = false;
            return false;
        }
        lastPos = trans.position;
        return true;
    }

    public override void Reset()
    {
        base.Reset();
        lastPos = Vector3.zero;
    }

    public override void Destroy()
    {
        base.Destroy();
        trans = null;
    }
}
