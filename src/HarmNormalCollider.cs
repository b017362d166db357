/*
 * Solid-collider variant: the first collision hands the struck object's HurtGameObject to the harm
 * updater and then destroys this object.
 */
using UnityEngine;

public class HarmNormalCollider : HarmCollider
{
    protected override void Start()
    {
        base.Start();
        collider.isTrigger = false;
    }

    void OnCollisionEnter(Collision other)
    {
        if (m_cFightInfo != null)
        {
        }

        // This passes null when the struck collider has no HurtGameObject.
        HurtGameObject target = other.collider.GetComponent<HurtGameObject>();
        harmUpdate.AddTarget(target);

        Destroy(gameObject  );
    }

    void OnCollisionExit(Collision other)
    {
        HurtGameObject target = other.collider.GetComponent<HurtGameObject>();
        harmUpdate.RemoveTarget(target);
    }
}
