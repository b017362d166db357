/*
 * Trigger variant: each HurtGameObject that enters is added to the harm updater and each one that
 * leaves is removed, and every frame the object is nudged by a tiny vertical offset.
 */
using UnityEngine;

public class HarmTriggerCollider : HarmCollider
{
    private Vector3 positionChange = new Vector3(0, 0.00000001f, 0);

    protected override void Start()
    {
        base.Start();
        collider.isTrigger = true;
    }

    protected override void Update()
    {
        base.Update();

        ChangeColliderPos();
    }

    void OnTriggerEnter(Collider other)
    {
        // The touch is counted before the target is added, so a hit that reaches the limit is
        // still registered.
        CheckTouchTimesOut();

        if (m_cFightInfo != null)
        {
            m_cFightInfo.hurtPoint = transform.position;
        }

        HurtGameObject target = other.GetComponent<HurtGameObject>();
        harmUpdate.AddTarget(target);
    }

    void OnTriggerExit(Collider other)
    {
        HurtGameObject target = other.GetComponent<HurtGameObject>();
        harmUpdate.RemoveTarget(target);
    }

    void ChangeColliderPos()
    {
        // The sign flips on each call, so the position alternates between one step down and where
        // it started.
        positionChange = -positionChange;
        float y = transform.position.y;
        while (y + positionChange.y == y && !float.IsInfinity(positionChange.y))
        {
            positionChange *= 2f;
        }
        transform.position += positionChange;
    }
}
