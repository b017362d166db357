/*
 * Sets a game object's velocity directly, adding a Rigidbody if it has none and turning on
 * continuous collision detection so fast movement is less likely to pass through colliders.
 */
using UnityEngine;

public class RigidbodyMove
{
    public static void RigidbodyMoveBySpeed(GameObject target, Vector3 speed, bool useGravity)
    {
        if (target == null)
        {
            Debug.Log("Target is empty!");
            return;
        }
        Rigidbody rigibody = target.rigidbody;
        if (rigibody == null)
        {
            rigibody = target.AddComponent<Rigidbody>();
        }
        rigibody.useGravity = useGravity;
        rigibody.collisionDetectionMode = CollisionDetectionMode.Continuous;
        rigibody.velocity = speed;
    }
}
