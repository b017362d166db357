/*
 * Role hit part whose collider set is only the collider on its own object.
 */
using UnityEngine;

/// <summary>
/// 受击碰撞部件
/// 功能：设置一个collider作为角色的受击碰撞
/// </summary>
[AddComponentMenu("角色受击体/受击碰撞部件")]
public class HurtRolePart : HurtRoleGameObject {
    public override Collider[] GetCollider() {
        return new Collider[] { collider };
    }
}
