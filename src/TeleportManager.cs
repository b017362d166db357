/*
 * Places the teleport points for a scene and sends the player on when they touch one. InitTeleport
 * reads the cached teleport list for a scene ID and loads each prefab. It places the prefab at the
 * stored position with only a Y rotation. It then adds this component and hands it its
 * TeleportInfo. When something tagged "Player" enters the trigger, that info becomes the current
 * teleport and the target scene is loaded by name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TeleportManager : MonoBehaviour
{
    //===============for loading ==============
    private TeleportInfo teleportInfo;
    //========================================

    public static void InitTeleport(int sceneId)
    {
        List<TeleportInfo> teleports = GameData.Instance.cacheData.getTeleports(sceneId);
        foreach (TeleportInfo teleport in teleports)
        {
            // Load the prefab from a specified path using the ResourceLoader.
            GameObject prefab = ResourceLoader.Load(teleport.path, typeof(GameObject)) as GameObject;
            // Instantiate the prefab at the specified position and rotation.
            prefab = LoadMachine.InstantiateObject(prefab, new Vector3(teleport.posX, teleport.posY, teleport.posZ), Quaternion.Euler(new Vector3(0, teleport.telRotY, 0))) as GameObject;

            // Attach the TeleportManager script to the prefab and set its teleportInfo.
            TeleportManager script = prefab.AddComponent<TeleportManager>();
            // A teleport without this info, such as one placed in the scene by hand, does nothing
            // in OnTriggerEnter.
            script.teleportInfo = teleport;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("Player"))
        {
            if (teleportInfo == null)
            {
                //被直接加载进场景的时候
                return;
            }

            // This is recorded before loading so it is already set when the level load starts.
            SceneManager.currentTeleport = teleportInfo;
            SceneInfo targetScene = GameData.Instance.cacheData.getSceneInfo(teleportInfo.targetSceneId);

            // Teleporting within the current scene passes false as the second LoadLevel argument.
            // A different scene passes true. Every other argument is the same.
            if (SceneManager.scenenInfo != null && SceneManager.scenenInfo.id == targetScene.id)
            {
                SceneManager.LoadLevel(targetScene.name, false, true, false);
                return;
            }
            else
            { //场景id不一样
                SceneManager.LoadLevel(targetScene.name, true, true, false);
            }
        }
    }

}
