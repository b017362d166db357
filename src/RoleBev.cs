/*
 * Base behaviour bound to a Role: SetActor stores it, Update fails while the base check fails or
 * no role is set, and the helpers toggle the role's CharacterController and ragdoll, which needs a
 * role already set.
 */
using UnityEngine;
public class RoleBev:UpdateBevBase
{
    protected Role role;
    public virtual void SetActor(Role theRole)
    {
        this.role = theRole;
    }

    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        if (role == null)
        {
            return false;
        }
        return true;
    }

    public override void Destroy()
    {
        base.Destroy();

        role = null;
    }

    protected void DisableController(bool disable)
    {
        role.roleGameObject.RoleController.enabled = !disable;
    }
    protected void ChangeRagdoll(bool change)
    {
        role.ChangeRagdoll(change);
    }
}
