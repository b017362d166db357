/*
 * Spawn behaviour that launches the role with a jump built from horizontal and vertical forces
 * read from data, and finishes when the jump reports it is done.
 */
using UnityEngine;

public class RoleJumpBorn : RoleBornBev
{

    private float HForce = 0;
    private float VForce = 0;
    private RoleJump jump;

    public RoleJumpBorn()
        : base()
    {

    }

    public RoleJumpBorn(RoleJumpBorn clone)
        : base(clone)
    {
        this.HForce = clone.HForce;
        this.VForce = clone.VForce;
    }

    public override void ReadData(string[] str, ref int index)
    {
        base.ReadData(str, ref index);
        HForce = float.Parse(str[index++]);
        VForce = float.Parse(str[index++]);
    }

    public override RoleBornBev Clone()
    {
        return new RoleJumpBorn(this);
    }

    /// <summary>
    /// SetActor must run before Update or Reset, since it creates the jump.
    /// </summary>
    public override void SetActor(Role theRole)
    {
        base.SetActor(theRole);
        jump = new RoleJump();
        jump.SetActor(theRole);
    }

    public override bool Update()
    {
        if (base.Update() == false)
        {
            return false;
        }

        if (isStarted == false)
        {
            // The force follows the role's facing at the first update: HForce 5 and VForce 10 for
            // a role facing +Z with up +Y give (0, 10, 5).
            Vector3 f = role.GetTrans().forward * HForce + role.GetTrans().up * VForce;
            jump.Force = f;
            isStarted = true;
        }

        if (jump.Update() == false)
        {
            return false;
        }
        return true;
    }

    public override void Reset()
    {
        base.Reset();
        jump.Reset();
    }
}
