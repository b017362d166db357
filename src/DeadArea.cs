/*
 * Trigger zone that removes any Monster role entering it through the role manager; other colliders
 * are ignored.
 */
using UnityEngine;
using NS_RoleBaseFun;

[AddComponentMenu("关卡/机关/死亡区")]
public class DeadArea : MonoBehaviour {
    void OnTriggerEnter(Collider other)
    {
        Role role = RoleBaseFun.GetRoleScriptFromGo(other.gameObject);
        if (role != null && role is Monster)
        {
            SceneManager.RoleMan.DelRole(role);
        }
    }
}
