/*
 * Forwards each CharacterController contact, while enabled, to TouchAGameObject between
 * StartHandle and LastHandle.
 */
using UnityEngine;

/** 下压角色控制器
 */
[AddComponentMenu("碰撞检测/角色控制器")]
public class ColliderCheckCharacterController : ColliderCheckRay
{
    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (!enabled)
            return;

        StartHandle();

        TouchAGameObject(hit.collider, hit.point, hit.normal);

        LastHandle();
    }
}
