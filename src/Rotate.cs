/*
 * Turns a transform about world up toward LookDirection at RotateSpeed degrees per second. Update
 * returns false (and the behaviour disables itself) once the transform faces the direction, or
 * when there is no direction; CurrentAngle is the angle still to turn.
 */
using UnityEngine;

public class Rotate : UpdateBevBase
{
    public Transform Trans;
    public Vector3 LookDirection;
    public float RotateSpeed;

    public float CurrentAngle { get; private set; }

    public Rotate(Transform trans, float speed, Vector3 lookDirection)
    {
        Trans = trans;
        RotateSpeed = speed;
        LookDirection = lookDirection;
    }

    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        if (Trans == null)
        {
            return false;
        }

        Vector3 dir = LookDirection;
        dir.y = 0;
        if (dir == Vector3.zero)
        {
            CurrentAngle = 0;
            Enable = false;
            return false;
        }

        Quaternion look = Quaternion.LookRotation(dir);
        Vector3 forward = Trans.forward;
        forward.y = 0;
        float angle = Vector3.Angle(forward, dir);
        float step = RotateSpeed * GameTime.deltaTime;
        if (angle <= step || angle < 0.01f)
        {
            Trans.rotation = Quaternion.Euler(Trans.eulerAngles.x, look.eulerAngles.y, Trans.eulerAngles.z);
            CurrentAngle = 0;
            Enable = false;
            return false;
        }

        float sign = Vector3.Dot(Trans.right, dir) >= 0 ? 1f : -1f;
        Trans.Rotate(Vector3.up, sign * step, Space.World);
        CurrentAngle = angle - step;
        return true;
    }

    public override void Reset()
    {
        base.Reset();
        CurrentAngle = 0;
    }

    public float GetCurrentAngle()
    {
        return CurrentAngle;
    }
}
