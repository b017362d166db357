/*
 * Moves a CharacterController by the velocity Force each frame. After each move it subtracts a
 * horizontal drag, GroundDamp on the ground or AirDamp in the air, plus gravity when enabled. An
 * upward speed is flipped when the controller hits a ceiling. OrignForce and startDirection keep
 * the launch: Reset restarts from it, and the stop checks use it to spot the horizontal velocity
 * reversing. The behaviour disables itself when a stop condition holds. The SetForce overloads
 * build the launch from a raw force, a jump height plus horizontal speed, or a horizontal
 * distance.
 */
using UnityEngine;

/// <summary>
/// 简单地实现角色之间碰撞的效果，用directcontroller.move实现
/// 从idle开始飞行，需要填上初始方向和速度，如果是从handup开始，初始速度就是作用力，就是重力方向
/// </summary>
public class ControllerMovePhysics : GameObjectBevBase
{
    public CharacterController Controller { get; private set; }
    Transform ControllerTrans;

    /// <summary>
    /// 是否受重力影响
    /// </summary>
    public bool UseGravity { get; set; }
    /// <summary>
    /// Taken off Force.y every second. The height overload of SetForce hard-codes 17, so the two
    /// match only while this default is unchanged.
    /// </summary>
    public float Gravity = 17f;

    /// <summary>
    /// 在空中的空气阻力系数
    /// </summary>
    public float AirDamp = 1f;
    /// <summary>
    /// 击中地面时的减速
    /// </summary>
    public float GroundDamp = 15f;

    /// <summary>
    /// 初始的作用力和方向 
    ///Time_to_Peak = Velocity_y/Gravity。
    //Height_Of_Jump = Velocity_y * Time_ To Peak -( Gravity * Time_to_Peak^2 / 2)、
    /// </summary>
    public Vector3 OrignForce { get; private set; }
    public Vector3 Force { get; private set; }

    /// <summary>
    /// 保存最初给的作用力方向，判断转向用，多次碰撞后判断是大于180度，如果大于就判断为0
    /// </summary>
    Vector3 startDirection;
    public ControllerMovePhysics()
    { }
    public ControllerMovePhysics(CharacterController controller, Vector3 force,bool useGravity)
    {
        SetValue(controller, force, useGravity);
    }

    public void SetValue(CharacterController controller, Vector3 force,bool useGravity)
    {
        Controller = controller;
        UseGravity = useGravity;
        SetForce(force);
        if (controller != null)
        {
            ControllerTrans = Controller.transform;
        }
    }

    public void SetForce(Vector3 force)
    {
        Force = force;
        OrignForce = Force;
        // Keeps only the horizontal part of the launch, for the reversal check in Update.
        startDirection = force;
        startDirection.y = 0f;
    }

    public void SetForce(float height,float hSpeed,Vector3 hDIrection)
    {
        // Uses v = sqrt(2gh) with g = 17. Example: height 2 gives sqrt(68) ≈ 8.25.
        float velocityUp = Mathf.Sqrt(height*17f*2);//根据高度反算初始速度
        hDIrection.y = 0f;
        hDIrection = hDIrection.normalized * hSpeed;
        SetForce(new Vector3(0, velocityUp, 0) + hDIrection);

    }

    /// <summary>
    /// 已知水平抛出跳跃的距离，反算速度，用于keyboard
    /// </summary>
    /// <param name="distance"></param>
    /// <param name="hDIrection"></param>
    public void SetForce(float distance,Vector3 hDIrection)
    {
        hDIrection.y = 0f;
        //距离=t * 速度
        //速度=t * dPer
        //y1=v1 * t - 0.5*g*t * t  y1=0
        //distance = dPer * t 
        //dPer * t =(sqrt(2 * distance * g)) * t
        //dPer =sqrt(2 * distance * g) 
        float gravity = 15f;
        // This equals sqrt(2dg) with g = 15, and the result is purely horizontal. Example:
        // distance 3 gives 15·sqrt(0.4) ≈ 9.49.
        float dPer = gravity * Mathf.Sqrt(2*distance/gravity);
        hDIrection = hDIrection.normalized *dPer;
        SetForce(hDIrection);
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

        // The move uses this frame's velocity before the drag changes it.
        Controller.Move(Force*GameTime.deltaTime);

        Vector3 damp = Force;
        damp.y = 0;

        bool isGround = Controller.isGrounded;
        if (isGround)
        {
            // A unit horizontal vector times a constant gives a fixed deceleration against the
            // motion. Zero horizontal velocity normalizes to zero, so there is no drag.
            damp = damp.normalized * GroundDamp;

        }
        else
        {
            damp = damp.normalized * AirDamp;
            if (Force.y > 0 && (Controller.collisionFlags & CollisionFlags.Above) != 0)
            {
                //计算反弹方向
                Force = new Vector3(Force.x, -Force.y, Force.z);
            }
        }


        if (UseGravity)
        {
            // Gravity goes in as damp.y, so the subtraction below lowers Force.y by Gravity·dt.
            damp.y = Gravity;
        }
        else if (OrignForce == Vector3.zero)
        {
            // With no gravity and a zero launch there is nothing to do, so the behaviour stops.
            Enable = false;
            return false;
        }

        Force = Force - damp * GameTime.deltaTime;
       
        //停止条件---------------------------
        if(startDirection==Vector3.zero&&isGround)
        {
            // A purely vertical launch ends on landing.
            Enable = false;
            return false;
        }

        Vector3 horzontalAbsoluteForce = Force;
        horzontalAbsoluteForce.y = 0;
        // A negative dot product means the drag has pushed the horizontal velocity past zero.
        // Horizontal motion is cleared, and the behaviour stops on the ground or when gravity is
        // off; in the air with gravity it keeps falling straight down.
        if (Vector3.Dot(horzontalAbsoluteForce, startDirection) < 0)//判断方向是不是转向
        {
            Force = new Vector3(0, Force.y, 0);
            if (isGround)
            {
                Enable = false;
                return false;
            }
            else
            {
                if (!UseGravity)
                {
                    Enable = false;
                    return false;
                }
            }



        }
        //----------end



        return true;
    }
    /// <summary>
    /// 判断是不是落地了
    /// </summary>
    /// <returns></returns>
    public bool IsGrounded()
    {
        if (Controller == null)
        {
            return false;
        }
        return Controller.isGrounded;
    }

    /// <summary>
    /// 判断是不是往下落
    /// </summary>
    /// <returns></returns>
    public bool IsFallDown()
    {
        if (Controller == null)
        {
            return false;
        }
        // Only a negative vertical speed counts as falling; zero does not.
        if (Force.y >= 0)
        {
            return false;
        }
        return true; ;
    }

    public override void Reset()
    {
        base.Reset();

        // Puts back the launch velocity so the motion can run again.
        Force = OrignForce;
    }

    public override void Destroy()
    {
        base.Destroy();
        Controller = null;
        ControllerTrans = null;
    }
}
