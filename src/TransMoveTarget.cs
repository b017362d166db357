/*
 * Moves a transform in a straight line to a world position at constant speed; Update returns false
 * once it is there.
 */
using UnityEngine;

public class TransMoveTarget : TransBevBase
{
    public Vector3 TargetPos { get; protected set; }

    public void SetPosAndSpeed(Vector3 pos, float speed)
    {
        TargetPos = pos;
        SetSpeed(speed);
    }

    protected virtual Vector3 GetPos()
    {
        return Trans.position;
    }

    protected virtual void SetPos(Vector3 pos)
    {
        Trans.position = pos;
    }

    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        Vector3 pos = GetPos();
        Vector3 dir = TargetPos - pos;
        float step = Speed * GameTime.deltaTime;
        if (dir.magnitude <= step || Speed <= 0)
        {
            SetPos(TargetPos);
            Enable = false;
            return false;
        }
        SetPos(pos + dir.normalized * step);
        return true;
    }
}
