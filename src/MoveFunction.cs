/*
 * Closed-form helpers for ballistic jumps under constant gravity: the time to fall through a
 * height, the start speed that covers a distance under constant deceleration, and the launch
 * velocity that reaches an end point.
 */
using UnityEngine;

public static class MoveFunction
{
    /// <summary>
    /// Time to fall the height from rest: height 5 and gravity 10 give sqrt(1) = 1 s; zero or
    /// negative gravity returns 0.
    /// </summary>
    public static float CalculateJumpTime(float height, float gravity)
    {
        height = Mathf.Abs(height);
        if (gravity <= 0)
        {
            return 0;
        }
        return Mathf.Sqrt(2 * height / gravity);
    }

    public static Vector3 CalculateJumpFoceBetweenPoints( float height,float gravity,float airDamp, Vector3 startPoint, Vector3 endPoint)
    {
        height = Mathf.Abs(height);
        if (height <= 0)
            return Vector3.zero;

        //不能跳到比原始高度要高的地方
        if (startPoint.y + height <= endPoint.y)
            return Vector3.zero;

        // t1 is the rise to the peak and t2 the fall from the peak to the end height. Start y 0,
        // end y 1, height 5 and gravity 10 give t1 = 1 s, t2 ≈ 0.89 s and an upward speed of
        // t1·gravity = 10.
        float t1 = CalculateJumpTime(height, gravity);
        float t2 = CalculateJumpTime(startPoint.y + height - endPoint.y, gravity);
        
        Vector3 hDirection = (endPoint - startPoint);
        hDirection.y = 0;
        float fHSpeed = CalculateSpeedByDistance(hDirection.magnitude, airDamp, (t1+t2));
        
        hDirection = hDirection.normalized * fHSpeed;

        
        float fUpSpeed = t1 * gravity;

        return (Vector3.up * fUpSpeed + hDirection);
    }

    public static Vector3 CalculateJumpFoceBetweenPointsByTime(float time ,float gravity, float airDamp, Vector3 startPoint, Vector3 endPoint)
    {
        if (time <= 0)
            return Vector3.zero;

        float t1 = CalculateJumpTime((endPoint.y - startPoint.y), gravity);

        Vector3 direction = (endPoint - startPoint);

        // When falling through the height difference takes at least the given time, it launches
        // along the straight start-to-end line, slowed by gravity plus airDamp horizontally.
        // Otherwise it derives a peak height from time, gravity and height difference and uses the
        // height-based form.
        if (t1 >= time)
        {
            Vector3 point2d = new Vector3(direction.x, 0, direction.z);
            point2d = point2d.normalized;
            Vector3 a = new Vector3(0, gravity, 0) + point2d * airDamp;
            return direction.normalized * CalculateSpeedByDistance(direction.magnitude, a.magnitude, time);
        }
        else
        {
            float deltaY = endPoint.y - startPoint.y;
            float deltaTime = (gravity * time * time + 2 * deltaY);
            float maxHight = deltaTime * deltaTime / (8 * deltaTime - 16 * deltaY);

            return CalculateJumpFoceBetweenPoints(maxHight, gravity, airDamp, startPoint, endPoint);
        }
    }

    /// <summary>
    /// 已知距离，持续时间，自由落体加速度，求起始速度
    /// </summary>
    public static float CalculateSpeedByDistance(float distance, float damp, float time)
    {
        if (time <= 0)
        {
            return 0;
        }

        // Example: distance 10, damp 2 and time 2 give (10 + 4) / 2 = 7, and 7·2 − ½·2·4 = 10
        // checks back.
        float speed = (distance + 0.5f * damp * time * time) / time;
        return speed;
    }

}
