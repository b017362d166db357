/*
 * Watches the horizontal movement of a CharacterController between frames. The first time that
 * movement heads away from Direction's horizontal heading, it moves the controller back to the
 * last accepted position and disables itself. The first frame after start only records the
 * position. Frames with a zero Direction or no movement return early without updating lastPos.
 */
using UnityEngine;

/// <summary>
/// 简单地实现角色之间碰撞的效果，用directcontroller.move实现
/// </summary>
public class ControlllerPositionCorrect : GameObjectBevBase
{
    Vector3 lastPos;
    Transform trans;
    public ControlllerPositionCorrect(CharacterController con)
    {
        controller = con;
        trans = con.transform;
    }

    public Vector3 Direction { get; set; }
    CharacterController controller;
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        if (controller == null)
        {
            // With no controller, it returns true and does nothing.
            return true;
        }
        if (isStarted == false)
        {
            lastPos = trans.position;
            isStarted = true;
            return true;
        }

        if (Direction == Vector3.zero)
        {
            return true;
        }
        Vector3 latdir = trans.position - lastPos;
        if (latdir == Vector3.zero)
        {
            return true;
        }

        Vector3 dir = Direction;
        dir.y = 0;

        latdir.y = 0;
        // Vector3.Angle is never negative, and the int cast truncates it, so deviations under 1°
        // pass. Example: 0.7° becomes 0.
        if ((int)Vector3.Angle(dir, latdir) != 0)
        {
            //需要矫正回去
            Vector3 lenPos = lastPos - trans.position;
            // Moving back through the controller keeps collisions in effect.
            controller.Move(lenPos);
            Enable = false;
            return false;
        }
            
        lastPos = trans.position; 
        return true;
    }

    public override void Reset()
    {
        base.Reset();
        // Zeroed here; the first-frame branch in Update records a real position.
        lastPos = Vector3.zero;
    }

    public override void Destroy()
    {
        base.Destroy();
        trans = null;
    }


}
