/*
 * Base event argument carrying an EVENT_TYPE. Its virtual getters return null for the role, game
 * object and transform, so each subclass overrides only what it actually supplies.
 */
using System;
using UnityEngine;

public class ActionEventArgs : EventArgs
{
    protected EVENT_TYPE eventType;
    public ActionEventArgs()
    {
    }
    public EVENT_TYPE EventType { get { return eventType; } set { eventType = value; } }

    public virtual Role GetActionRole()
    {
        return null;
    }

    public virtual GameObject GetActionGameObject()
    {
        return null;
    }

    public virtual Transform GetActionTransform()
    {
        return null;
    }
}
