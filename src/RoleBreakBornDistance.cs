/*
 * Break spawn that shatters the frozen body once the player comes within a distance read from
 * data.
 */
using UnityEngine;

public class RoleBreakBornDistance : RoleBreakBorn
{
    private float distance;
    public RoleBreakBornDistance()
        : base()
    {

    }

    public RoleBreakBornDistance(RoleBreakBornDistance clone)
        : base(clone)
    {
        this.distance = clone.distance;
    }

    public override void ReadData(string[] str, ref int index)
    {
        base.ReadData(str, ref index);
        distance = float.Parse(str[index++]);
    }

    public override RoleBornBev Clone()
    {
        return new RoleBreakBornDistance(this);
    }

    public override bool Update()
    {
        if (base.Update() == false)
        {
            return false;
        }

        if (state == State.FROZEN && Player.Instance != null && frozenBody != null)
        {
            // Compares squared lengths to avoid a square root: with distance 3 the threshold is 9,
            // so a player offset by (2, 0, 2), with squared length 8, triggers the break.
            if ((frozenBody.transform.position - Player.Instance.GetTrans().position).sqrMagnitude <= distance * distance)
            {
                Break();
            }
        }
        return true;
    }
}
