/*
 * Hits each target only once. Owner IDs already hurt are remembered across SetTarget and AddTarget
 * calls until Reset, so a target that leaves and re-enters the target set is not hit again.
 */
using UnityEngine;
using System.Collections.Generic;

public class HarmOnce : HarmUpdateBase
{
    List<int> hurtedObject = new List<int>();
    public override void SetTarget(HurtGameObject[] hurtGameObjects)
    {
        base.SetTarget(hurtGameObjects);

        if (hurtGameObjects == null || hurtGameObjects.Length == 0)
        {
            return;
        }
        // Iterates the base dictionary, which has already dropped null and duplicate-ID entries.
        foreach (var go in this.hurtTarget.Values)
        {
            if (hurtedObject.Contains(go.GetOwnerID()) == false)
            {
                DoHurt(go);
                hurtedObject.Add(go.GetOwnerID());
            }
        }
    }

    public override bool AddTarget(HurtGameObject target)
    {
        if (base.AddTarget(target))
        {
            if (hurtedObject.Contains(target.GetOwnerID()) == false)
            {
                DoHurt(target);
                hurtedObject.Add(target.GetOwnerID());
            }
            return true;
        }
        return false;
    }

    public override void Reset()
    {
        base.Reset();
        hurtedObject.Clear();
    }
}
