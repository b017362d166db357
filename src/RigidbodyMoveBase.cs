/*
 * Base behaviour that caches the Rigidbody of the object given to SetGameObject and makes Update
 * report false whenever the base check fails or that object has no Rigidbody.
 */
using UnityEngine;

public class RigidbodyMoveBase:GameObjectBevBase
{
    protected Rigidbody rigibody;
    public override void SetGameObject(GameObject go)
    {
        base.SetGameObject(go);
        if (go != null)
        {
            rigibody = go.rigidbody;
        }
    }
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        if (rigibody == null)
        {
            return false;
        }
        return true;
    }
    public override void Destroy()
    {
        base.Destroy();
        rigibody = null;
    }
}
