/*
 * Event args for a stage gate that hold the acting role and the gate's scene object, both fixed at
 * construction. Unlike ActionEventNormal, GetActionTransform uses only the gate object and never
 * the role, so it returns null when the object is absent.
 */
using UnityEngine;

public class ActionEventStageGate : ActionEventArgs
{
    //设定发起事件的角色参数.
    public ActionEventStageGate(Role actor, GameObject gameObject)
    {
        Role_Actor = actor;
        GameObject_Stage = gameObject;
    }

    //发起事件的角色
    public Role Role_Actor
    {
        get;
        private set;
    }

    //发起事件的场景物体
    public GameObject GameObject_Stage
    {
        get;
        private set;
    }

    public override GameObject GetActionGameObject()
    {
        return GameObject_Stage;
    }
    public override Role GetActionRole()
    {
        return Role_Actor;
    }

    public override Transform GetActionTransform()
    {
        if (GameObject_Stage != null)
            return GameObject_Stage.transform;
        else
            return null;
    }
}
