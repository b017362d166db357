/*
 * Hit part that forwards the owner ID, material type and damage to the HurtBody that linked it in
 * its own Start.
 */
using UnityEngine;

public class HurtPart : HurtGameObject
{
    public HurtBody body;

    public override int GetOwnerID()
    {
        return body.GetOwnerID();
    }

    public override int GetBodyMaterialType()
    {
        return body.GetBodyMaterialType();
    }

    public override void Hurt(FightInfo info)
    {
        body.Hurt(info);
    }
}
