/*
 * Eases a position toward a moving target, optionally leading it by the target's estimated speed
 * times prediction. Each Update estimates the target's per-second movement from the previously
 * stored target position. It then blends velocity toward the gap between that predicted point and
 * the current position, and advances position by velocity over the frame time. The reset overload
 * snaps all state onto the target. Without it, the first Update starts from zero and reads the
 * whole target offset as one frame of movement.
 */
using UnityEngine;
public class SmoothFollower
{
    private Vector3 targetPosition;
    private Vector3 position;
    private Vector3 velocity;
    private float smoothingTime;
    private float prediction;  //预测时间长度，如果为0，则不预测

    public SmoothFollower(float smoothingTime)
    {
        this.targetPosition = Vector3.zero;
        this.position = Vector3.zero;
        this.velocity = Vector3.zero;
        this.smoothingTime = smoothingTime;

        // A prediction of 1 leads the target by one second of its current motion.
        this.prediction = 1;
    }

    public SmoothFollower(float smoothingTime, float prediction)
    {
        this.targetPosition = Vector3.zero;
        this.position = Vector3.zero;
        this.velocity = Vector3.zero;
        this.smoothingTime = smoothingTime;
        this.prediction = prediction;
    }

    public Vector3 Update(Vector3 targetPositionNew, float deltaTime)
    {
        // Units per second, so deltaTime must be nonzero.
        Vector3 targetMovement = (targetPositionNew - targetPosition) / deltaTime;
        targetPosition = targetPositionNew;

        // For example, deltaTime 0.02 and smoothingTime 0.1 give 0.2. The cap at 1 makes velocity
        // equal the full gap when a frame outlasts the smoothing time.
        float accelerationBlend = Mathf.Min(1.0f, deltaTime / smoothingTime);
        velocity = velocity * (1 - accelerationBlend) + (targetPosition + targetMovement * prediction - position) * accelerationBlend;
        position += velocity * deltaTime;

        return position;
    }

    public Vector3 Update(Vector3 targetPositionNew, float deltaTime, bool reset)
    {
        if (reset)
        {
            this.targetPosition = targetPositionNew;
            this.position = targetPositionNew;
            this.velocity = Vector3.zero;
            return position;
        }
        else
        {
            return Update(targetPositionNew, deltaTime);
        }
    }

    public Vector3 GetPosition()
    {
        return position;
    }

    public Vector3 GetVelocity()
    {
        return velocity;
    }
}
