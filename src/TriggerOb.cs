/*
 * Declares the trigger event handler signature and whether triggers fire by collision or script.
 */
using UnityEngine;

public delegate void TriggerEventHandler(object sender, TrggerEventArgs e);

public enum TriggerType
{
    collision,
    script
}
