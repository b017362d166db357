/*
 * Event args naming the GameObject that fired a trigger; the constructor sets it once.
 */
using System;
using UnityEngine;

public class TrggerEventArgs : EventArgs
{
    public TrggerEventArgs(GameObject trigger)
    {
        TiggerObject = trigger;
    }

    public GameObject TiggerObject
    {
        get;
        private set;
    }
}
