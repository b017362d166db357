/*
 * Keeps a list of actions to tick; each Update call runs every action's Update and drops those
 * that return false.
 */
using System.Collections.Generic;

public class UpdateAction : Singleton<UpdateAction>
{
    List<Action> m_lstActionUpdate = new List<Action>();

    public UpdateAction()
    {
    }

    public bool Update()
    {
        // An action whose Update returns true stays in the list and is ticked again on the next
        // call.
        m_lstActionUpdate.RemoveAll(action => !action.Update());
        return true;
    }

    public void AddAction(Action act)
    {
        m_lstActionUpdate.Add(act);
    }

    public void Clear()
    {
        m_lstActionUpdate.Clear();
    }
}
