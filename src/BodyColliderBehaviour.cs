/*
 * Marks a role's body collider object (RoleGameObject.RoleBodyCollider): the colliders on it are
 * the body that other roles and the role's own CharacterController must not push against, and it
 * keeps the role it belongs to.
 */
using UnityEngine;

public class BodyColliderBehaviour : MonoBehaviour
{
    public Role owner;
}
