/*
 * Update behaviour bound to a GameObject: Update passes on the base result unchanged, and Destroy
 * drops the reference after the base cleanup.
 */
using UnityEngine;

public class GameObjectBevBase : UpdateBevBase
{
    protected GameObject gameObject;

    public virtual void SetGameObject(GameObject go)
    {
        this.gameObject = go;
    }

    public override bool Update()
    {
        if (base.Update() == false)
        {
            return false;
        }
        return true;
    }

    public override void Destroy()
    {
        base.Destroy();
        this.gameObject = null;
    }
}
