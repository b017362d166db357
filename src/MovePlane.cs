/*
 * Carries roles on a moving platform: any role that enters its trigger is parented to this
 * transform, and its saved parent is restored when it leaves. Saved parents are keyed by the
 * role's CharacterController. enabled goes true on each entry and false once no saved parent
 * remains.
 */
using UnityEngine;
using System.Collections.Generic;
using NS_RoleBaseFun;

[RequireComponent(typeof(Collider))]
[AddComponentMenu("关卡/其他/移动平台")]
public class MovePlane : MonoBehaviour
{
    private Dictionary<CharacterController, Transform> info = new Dictionary<CharacterController, Transform>();

    void Start()
    {
        // Starts disabled and is only switched on by a role entering.
        enabled = false;
    }

    void OnTriggerEnter(Collider other)
    {
        Role role = RoleBaseFun.GetRoleScriptFromGo(other.gameObject);
        if (role != null)
        {
            // Keep the first saved parent if the same controller enters twice without exiting.
            if (!info.ContainsKey(role.roleGameObject.RoleController))
                info.Add(role.roleGameObject.RoleController, role.GetTrans().parent);
            role.roleGameObject.RoleTransform.parent = transform;
            enabled = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        Role role = RoleBaseFun.GetRoleScriptFromGo(other.gameObject);
        if (role != null)
        {
            // A role with no saved entry keeps its current parent on exit.
            if (info.ContainsKey(role.roleGameObject.RoleController))
            {
                role.GetTrans().parent = info[role.roleGameObject.RoleController];
                info.Remove(role.roleGameObject.RoleController);
            }
            if (info.Count == 0)
            {
                enabled = false;
            }
        }
    }
}
