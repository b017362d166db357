/*
 * Kills the player outright on command 0 by calling Die(false); other commands are accepted and
 * ignored.
 */
using UnityEngine;

/// <summary>
/// 直接杀死自己
/// </summary>
public class StageQTEDie : StageState
{
    protected const int StateActive = 0;

    public StageGateTriggerArgsCombine[] OnActive;

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }

        if (args.State == StateActive)
        {
            Player.Instance.Die(false);
        }
        return true;
    }
}
