/*
 * Walks a CharacterController toward Target at Speed units per second. When the remaining distance
 * fits inside one frame's step, it snaps onto the target and disables itself. With GravityEnabled,
 * the distance is measured horizontally only, the snap keeps the current height, and a fixed
 * downward move is added while the controller is not grounded.
 */
using UnityEngine;

/// <summary>
/// 简单地实现角色之间碰撞的效果，用directcontroller.move实现
/// 
/// </summary>
public class ControllerMoveTarget : GameObjectBevBase
{
    public CharacterController Controller { get; private set; }
    Transform ControllerTrans;

    public Vector3 Target { get; set; }
    public float Speed { get; set; }

    public bool GravityEnabled = true;
    public ControllerMoveTarget(CharacterController controller, Vector3 taregt, float speed,bool gravity)
    {
        SetValue(controller, taregt, speed, gravity);
    }

    public void SetValue(CharacterController controller, Vector3 taregt, float speed, bool gravity)
    {
        Controller = controller;
        Target = taregt;
        Speed = speed;
        // Reading controller.transform throws if controller is null.
        ControllerTrans = Controller.transform;
        GravityEnabled = gravity;
        Reset();
        
    }


    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        if (Controller == null)
        {
            return false;
        }
        Vector3 dir = Target - ControllerTrans.position;
        if (GravityEnabled)
        {
            dir.y = 0;
        }
        
        // Example: speed 5 and deltaTime 0.02 give a step of 0.1, so any remaining distance within
        // 0.1 snaps.
        if (dir.magnitude <= Speed * GameTime.deltaTime)
        {

            if (GravityEnabled)
            {
                // Setting the transform directly skips the controller's collision handling for
                // this last step.
                ControllerTrans.position = new Vector3(Target.x, ControllerTrans.position.y, Target.z);
            }
            else
            {
                ControllerTrans.position = Target;
            }
            Enable = false;
            return false;
        }


        dir = dir.normalized;

        Controller.Move(dir * Speed * GameTime.deltaTime);

        if (GravityEnabled && Controller.isGrounded == false)
        {
            // A constant 17 units per second downward, which does not build up over time.
            Controller.Move(-Vector3.up * 17f * GameTime.deltaTime);
        }
        return true;
    }

    public override void Reset()
    {
        base.Reset();
    }

    public override void Destroy()
    {
        Controller = null;
        ControllerTrans = null;
    }

   
}
