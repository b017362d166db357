/*
 * Turns a role in place toward TargetPos through a Rotate helper while looping a left or right
 * turning clip scaled to the rotation speed. SetActor must come first because it builds the helper
 * and measures the left turn clip. The first Update fixes the direction, speed and clip scale.
 * Update ends as soon as the helper's Update returns false.
 */
using UnityEngine;

public class RoleRotate:RoleBev
{
    private Rotate rotate;
    private ModAnimation modAni;
    public Vector3 TargetPos;
    public float RotateSpeed;
    private bool rotateToRight=false;
    private bool rotateToLeft=false;

    private float orignSpeed;
    private float aniScale;
    public override void SetActor(Role theRole)
    {
        base.SetActor(theRole);
        modAni = role.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
        rotate = new Rotate(role.GetTrans(), 0, Vector3.zero);

        float length = modAni.GetAnimationLength(ACTION_INDEX.AN_ROTATE_LEFT);
        if (length != 0)
        {
            // Example: a 1.5 second clip gives 60, and a RotateSpeed of 120 later yields an
            // aniScale of 2; a zero length leaves orignSpeed at zero and aniScale unchanged.
            orignSpeed = 90 / length;
        }
    }
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        if (rotate == null)
        {
            return false;
        }
        if (modAni == null)
        {
            return false;
        }
        if (!isStarted)
        {
            if (orignSpeed != 0)
            {
                aniScale = RotateSpeed / orignSpeed;
            }
            SetDirection(TargetPos);
            rotate.RotateSpeed = RotateSpeed;
            isStarted = true;
        }
        if (!rotate.Update())
        {
            return false;
        }
        // A positive dot product with the role's right vector means the target is on the right,
        // and zero, straight ahead or behind, counts as left. The flags start a clip only when the
        // side changes, not every frame.
        bool isRight = Vector3.Dot(role.GetTrans().right, rotate.LookDirection) > 0 ? true : false;

        if (isRight)
        {
            if (!rotateToRight)
            {
                
                modAni.PlayAnimation(ACTION_INDEX.AN_ROTATE_RIGHT, aniScale, WrapMode.Loop, false,false);
                rotateToRight = true;
                rotateToLeft = false;
            }
        }
        else
        {
            if (!rotateToLeft)
            {
                
                modAni.PlayAnimation(ACTION_INDEX.AN_ROTATE_LEFT, aniScale, WrapMode.Loop, false,false);
                rotateToLeft = true;
                rotateToRight = false;
            }
        }
        return true;
    }

    public void SetDirection(Vector3 targetPos)
    {
        TargetPos = targetPos;
        Vector3 dir = TargetPos - role.GetTrans().position;
        dir.y = 0;
        rotate.LookDirection = dir;
    }
    public override void Reset()
    {
        base.Reset();
        rotate.Reset();

        rotateToRight = false;
        rotateToLeft = false;
    }

    public float GetCurrentAngle()
    {
        if (rotate == null)
        {
            return 0;
        }
        return rotate.GetCurrentAngle();
    }
}
