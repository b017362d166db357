/*
 * Groups the HurtRolePart components under this object into one role hit body. It passes SetRole
 * on to each part and returns all their colliders as its collider set.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 受击碰撞部件组合
/// 功能：将多个可受击的collider作为角色的受击碰撞集
/// </summary>
[AddComponentMenu("角色受击体/受击碰撞部件组合")]
public class HurtRolePartCombine : HurtRoleGameObject {
    private HurtRolePart[] parts;
    protected override void Start()
    {
        base.Start();
        FindChildPart();
    }
    public override void SetRole(Role theRole)
    {
        base.SetRole(theRole);
        FindChildPart();
        if (parts != null)
        {
            for (int i = 0; i < parts.Length; ++i)
            {
                if (parts[i] != null && parts[i] != this)
                {
                    parts[i].SetRole(theRole);
                }
            }
        }
    }
    private void FindChildPart() {
        // The parts are found once and cached, so parts added later are not included.
        if (parts == null)
        {
            parts = GetComponentsInChildren<HurtRolePart>();
        }
    }
    public override Collider[] GetCollider()
    {
        FindChildPart();
        if (parts != null)
        {
            List<Collider> colliders = new List<Collider>();
            for (int i = 0; i < parts.Length; ++i)
            {
                colliders.Add(parts[i].collider);
            }
            // With no parts this returns an empty array, not null.
            return colliders.ToArray();
        }
        return null;
    }
}
