/*
 * Turns Unity physics collision callbacks on a rigidbody and collider into OnHitEnter, OnHitStay
 * and OnHitExit events that carry the collider, the first contact and the relative velocity.
 */
using UnityEngine;

/** 通过刚体碰撞器来检测
 * 不利于优化。
 * 建议场景使用静态碰撞器，特效使用射线方式检测
 */
[AddComponentMenu("碰撞检测/刚体碰撞器(需要刚体和碰撞器)")]
public class ColliderCheckCollision : CollisionCheckCollider
{
    protected override void Start()
    {
        base.Start();
        if (collider != null)
        {
            // Unity sends OnCollision messages only for non-trigger colliders.
            collider.isTrigger = false;
        }
    }

    public override void OpenCheck()
    {
        base.OpenCheck();
    }

    public override void CloseCheck()
    {
        base.CloseCheck();
    }

    protected virtual void OnCollisionEnter(Collision collision)
    {
        EventCall(OnHitEnter, this, CreatEvent(collision));
    }

    protected virtual void OnCollisionExit(Collision collision)
    {
        EventCall(OnHitExit, this, CreatEvent(collision));
    }

    protected virtual void OnCollisionStay(Collision collision)
    {
        EventCall(OnHitStay, this, CreatEvent(collision));
    }

    protected HitEventArgs CreatEvent(Collision collision)
    {
        // Only the first contact point and its normal are kept.
        ContactPoint[] contacts = collision.contacts;
        if (contacts.Length == 0)
        {
            // No contact points (e.g. on exit): use this object's position and no normal.
            return new HitEventArgs(collision.collider, transform.position, Vector3.zero, collision.relativeVelocity);
        }
        return new HitEventArgs(collision.collider, contacts[0].point, contacts[0].normal, collision.relativeVelocity);
    }
}
