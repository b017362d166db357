/*
 * Turns a transform toward a target transform or a fixed Direction, flattened to the horizontal
 * plane, inside the window from StartRotateTime to EndRotateTime counted from the first Update. It
 * waits in ROTATE_BEFORE until the start time, rotates in ROTATING at a speed chosen by
 * RotateType, then disables itself in ROTATE_OVER. FollowType sets the aim: the direction seen on
 * the first Update, the direction when rotation began, or the live direction each frame. Update
 * returns false on a non-positive window, a zero direction or a non-positive BY_SPEED speed.
 */
using UnityEngine;

public class RotateToTarget:TransBevBase
{
    public enum ROTATE_FOLLOW_TYPE
    {
        START_COUNT = 1,
        START_ROTATE=2,
        FOLLOW_TARGET=3

    }
    public enum ROTATE_TYPE
    {
        BY_TIME = 1,
        BY_SPEED = 2
    }
    private enum STATE
    {
        ROTATE_BEFORE = 1,
        ROTATING = 2,
        ROTATE_OVER = 3
    }

    public ROTATE_FOLLOW_TYPE FollowType = ROTATE_FOLLOW_TYPE.START_ROTATE;
    public ROTATE_TYPE RotateType = ROTATE_TYPE.BY_SPEED;
    private Transform targetTrans;
    public float RotateSpeed;
    public float StartRotateTime;
    public float EndRotateTime;
    /// <summary>
    /// Seconds since the first Update, advanced only at the end of a frame that did not return
    /// early.
    /// </summary>
    private float timecount;
    public Vector3 Direction;
    private Rotate rotate;
    private STATE state = STATE.ROTATE_BEFORE;
    private Vector3 startDirection;
    private Vector3 startFollowDirection;
    private Vector3 currentDirection;
    private Vector3 startFollowMyForward;
    /// <summary>
    /// Time spent in FOLLOW_TARGET BY_TIME rotation, capped at the window length so the remaining
    /// time reaches exactly zero.
    /// </summary>
    private float rotateCostTime;

    /// <summary>
    /// A transform given here builds rotate at once; without one it is left unset, and Update then
    /// builds it lazily, but Reset needs it to exist.
    /// </summary>
    public RotateToTarget(Transform rotateTrans, Transform target)
    {
        targetTrans = target;
        SetActor(rotateTrans);
    }
    public RotateToTarget()
    { 

    }
    public override void SetActor(Transform trans)
    {
        base.SetActor(trans);
        rotate = new Rotate(Trans, 0, Vector3.zero);
    }
    public void SetTarget(Transform target)
    {
        targetTrans = target;
    }
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        if (rotate == null)
        {
            rotate = new Rotate(Trans, 0, Vector3.zero);
            rotate.Reset();
        }
        float day=EndRotateTime-StartRotateTime;

        if (day <= 0)
        {
            return false;
        }
        currentDirection = GetDirection();
        if (currentDirection == Vector3.zero)
        {
            return false;
        }
        switch (state)
        {
            case STATE.ROTATE_BEFORE:
                {
                    if (!isStarted)
                    {
                        startDirection = GetDirection();
                        isStarted = true;
                    }
                    if (timecount >= StartRotateTime)
                    {
                        startFollowDirection = GetDirection();
                        startFollowMyForward = Trans.forward;
                        state = STATE.ROTATING;
                    }

                }
                break;
            case STATE.ROTATING:
                {
                    // Only BY_SPEED is cut off at EndRotateTime, and BY_TIME runs until the helper
                    // reports it is done; this break leaves one more frame before ROTATE_OVER
                    // disables the behaviour.
                    if (RotateType != ROTATE_TYPE.BY_TIME)
                    {
                        if (timecount >= EndRotateTime)
                        {
                            state = STATE.ROTATE_OVER;
                            break;
                        }
                    }
                    Vector3 follow = Vector3.zero;
                    switch (FollowType)
                    {
                        case ROTATE_FOLLOW_TYPE.FOLLOW_TARGET:
                            follow = currentDirection;
                            break;
                        case ROTATE_FOLLOW_TYPE.START_COUNT:
                            follow = startDirection;
                            break;
                        case ROTATE_FOLLOW_TYPE.START_ROTATE:
                            follow = startFollowDirection;
                            break;
                    }
                    rotate.LookDirection = follow;

                    float speed=0;
                    switch (RotateType)
                    {
                        case ROTATE_TYPE.BY_SPEED:
                            if (RotateSpeed <= 0)
                            {
                                return false;
                            }
                            speed = RotateSpeed;
                            break;
                        case ROTATE_TYPE.BY_TIME:
                            // Speed is the remaining angle over the remaining time, re-aimed every
                            // frame. Example: a 1 second window with 0.75 seconds used and 30
                            // degrees left gives 120 degrees per second; once no time remains it
                            // falls back to RotateSpeed.
                            if (FollowType == ROTATE_FOLLOW_TYPE.FOLLOW_TARGET)
                            {
                                float day1 = day - rotateCostTime;
                                if (day1 == 0)
                                {
                                    speed = RotateSpeed;
                                }
                                else
                                {
                                    speed = Vector3.Angle(Trans.forward,follow) / day1;
                                }
                                rotateCostTime = Mathf.Min(rotateCostTime + GameTime.deltaTime, day);
                            }
							else
							{
								// A fixed speed covers the angle seen when rotation began over the
								// whole window; for example, 90 degrees in 0.5 seconds gives 180
								// degrees per second.
								speed=Vector3.Angle(startFollowMyForward,follow)/day;
							}
                            break;
                    }
                    
                    rotate.RotateSpeed=speed;
                    if (!rotate.Update())
                    {
                        // A live target is never finished, so the helper is reset and keeps
                        // turning toward the moving target.
                        if(FollowType==ROTATE_FOLLOW_TYPE.FOLLOW_TARGET)
                        {
                            rotate.Reset();
                        }
                        else
                        {
                            state = STATE.ROTATE_OVER;
                        }
                    }
                }
                break;
            case STATE.ROTATE_OVER:
                Enable = false;
                return false;
        }
        timecount += GameTime.deltaTime;
        return true;
    }

    public float GetCurrentAngle()
    {

        return Vector3.Angle(currentDirection, Trans.forward);
    }

    public bool IsReachTarget()
    {
        if (state == STATE.ROTATE_OVER)
        {
            return true;
        }
        if (state == STATE.ROTATING)
        {
            // The exact zero comparison means a rotation still a fraction of a degree away is not
            // reported as reached.
            return rotate.CurrentAngle==0 ? true : false;
        }
        return false;
    }
    public bool IsRotateRight()
    {
        return Vector3.Dot(Trans.right, currentDirection) > 0 ? true : false;
    }

   private Vector3 GetDirection()
   {
       Vector3 dir = Vector3.zero;
       if (targetTrans != null)
       {
           dir = targetTrans.position - Trans.position;
       }
       else
       {
           dir = Direction;
       }
       dir.y = 0;
       return dir;
   }


   public override void Reset()
   {
       base.Reset();

       rotate.Reset();
       timecount = 0;
       state = STATE.ROTATE_BEFORE;

       rotateCostTime = 0;
   }

   public override void SetSpeed(float speed)
   {
       base.SetSpeed(speed);
       RotateSpeed = speed;

       // Clears the cached direction, so GetCurrentAngle and IsRotateRight work from a zero vector
       // until the next Update.
       currentDirection = Vector3.zero;
   }
}
