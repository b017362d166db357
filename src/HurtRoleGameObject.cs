/*
 * Base of a role's hit parts (角色受击体): the collider(s) that attacks test against when they hit a
 * role. SetRole binds the part to its role; a hit on the part goes to the role's fight module, and
 * every part of one role reports the same owner id so a harm counts a role once. A part placed on a
 * role's model finds its role by the body's BindRole when nothing bound it.
 */
using UnityEngine;

public class HurtRoleGameObject : HurtGameObject
{
    protected Role role;

    protected override void Start()
    {
        base.Start();
        if (role == null)
        {
            role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(gameObject);
        }
    }

    public virtual void SetRole(Role theRole)
    {
        role = theRole;
    }

    public Role GetRole()
    {
        return role;
    }

    public override void Hurt(FightInfo info)
    {
        if (role == null || info == null)
        {
            return;
        }
        ModFight fight = role.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;
        if (fight != null)
        {
            fight.Hurt(info);
        }
    }

    public override int GetOwnerID()
    {
        return role != null ? System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(role) : GetInstanceID();
    }

    public override Collider[] GetCollider()
    {
        return GetComponentsInChildren<Collider>();
    }
}
