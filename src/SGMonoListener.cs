/*
 * Listener gate base that adds nothing to StageGateMonoBase; its Setting only forwards.
 */
using System.Collections.Generic;
using UnityEngine;

public class SGMonoListener : StageGateMonoBase
{

    public override void Setting(List<string> args)
    {
        base.Setting(args);
    }
}
