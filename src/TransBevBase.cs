/*
 * Base of the per-frame behaviours that act on a bare transform (turners, movers, shakers): the
 * owner gives the transform with SetActor and a speed with SetSpeed, then steps Update.
 */
using UnityEngine;

public class TransBevBase : UpdateBevBase
{
    public Transform Trans { get; protected set; }
    public float Speed { get; protected set; }

    public virtual void SetActor(Transform trans)
    {
        Trans = trans;
    }

    public virtual void SetSpeed(float speed)
    {
        Speed = speed;
    }

    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        return Trans != null;
    }
}
