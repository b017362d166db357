/*
 * Collider-based hit check that puts the object on layer 8 and keeps its collider enabled only
 * between OpenCheck and CloseCheck.
 */
using UnityEngine;

public class HarmCollider : HarmObjectBase
{

    protected override void Start()
    {
        base.Start();
        gameObject.layer = 8;
    }

    public override void OpenCheck()
    {
        base.OpenCheck();

        collider.enabled = true;
    }

    public override void CloseCheck()
    {
        base.CloseCheck();
        collider.enabled = false;
    }
}
