/*
 * Action event raised either by a Role or by a scene GameObject; each constructor sets one of them
 * and leaves the other null. GetActionTransform uses the role's transform first, then falls back
 * to the game object's transform, and returns null when neither is set.
 */
using UnityEngine;

public class ActionEventNormal : ActionEventArgs
{
    //设定发起事件的角色参数.
    public ActionEventNormal(Role role)
    {
        SetValue(role, null);
    }

    public ActionEventNormal(GameObject gameObject)
    {
        SetValue(null, gameObject);
    }

    //发起事件的角色
    public Role Role_Actor
    {
        get;
        private set;
    }

    //发起事件的场景物体
    public GameObject GameObject_Actor
    {
        get;
        private set;
    }

    void SetValue(Role role, GameObject gameObject)
    {
        Role_Actor = role;
        GameObject_Actor = gameObject;
    }

    public override GameObject GetActionGameObject()
    {
        return GameObject_Actor;
    }
    public override Role GetActionRole()
    {
        return Role_Actor;
    }

    public override Transform GetActionTransform()
    {
        // The role takes priority over the game object, although neither constructor ever sets
        // both.
        if (Role_Actor != null)
        {
            return Role_Actor.GetTrans();
        }
        else
        {
            if (GameObject_Actor != null)
                return GameObject_Actor.transform;
            else
                return null;
        }
    }
}
