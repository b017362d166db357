/*
 * QTE event args that expose source and target roles and game objects through virtual getters.
 * This class never assigns the four private fields, so an instance of it returns null from every
 * getter. Subclasses provide values by overriding the getters.
 */
using UnityEngine;

public class ActionEventQTE : ActionEventArgs {


    private Role sourceRole;
    private GameObject sourceGameObject;
    private Role targetRole;
    private GameObject targetGameObject;

    public ActionEventQTE()
    {

    }

    public virtual Role GetSourceRole()
    {
        return this.sourceRole;
    }
    public virtual Role GetTargetRole()
    {
        return this.targetRole;
    }
    public virtual GameObject GetSourceGameObject()
    {
        return this.sourceGameObject;
    }
    public virtual GameObject GetTargetGameObject()
    {
        return this.targetGameObject;
    }


}
