/*
 * Hit check that keeps the first non-empty set of hit objects it is given and ignores any later
 * ones.
 */
using UnityEngine;

public class HarmRayCollider : HarmObjectBase
{
    protected HurtGameObject[] hurtGameObject;


    protected void SetHitObject(HurtGameObject[] hurtGo)
    {
        if (hurtGameObject == null || hurtGameObject.Length == 0)
        {
            hurtGameObject = hurtGo;
            return;
        }
    }
}
