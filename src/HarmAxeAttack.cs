/*
 * Axe hit check that keeps HarmRay's timed casting unchanged; its only added work is clearing a
 * first-check flag on Reset.
 */
using UnityEngine;

public class HarmAxeAttack : HarmRay
{
    public Transform[] ChildTrans;

    Vector3[] lastChilePos;

    bool firstCheck = false;

    protected override void Start()
    {
        base.Start();

    }

    protected override void Update()
    {
        base.Update();


    }

    public override void Reset()
    {
        base.Reset();
        firstCheck = false;
    }

    void OnDrawGizmos()
    {
    }
}
