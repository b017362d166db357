/*
 * Base of the level's trigger volumes (fog, sun shafts, transforms): a box collider set as a
 * trigger and a use count. When the player walks in, DoScriptMoudle runs the subclass's work and
 * one use is spent; a count of -1 never runs out, a count of 0 does nothing.
 */
using UnityEngine;

public class GameTrigger : MonoBehaviour
{
    public int _count = 1;
    public BoxCollider boxCollider;

    public virtual void DoScriptMoudle()
    {
    }

    void OnTriggerEnter(Collider other)
    {
        if (other == null || !other.CompareTag("Player"))
            return;
        if (_count == 0)
            return;
        DoScriptMoudle();
        if (_count > 0)
            _count--;
    }
}
