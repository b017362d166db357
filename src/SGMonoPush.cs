/*
 * Base for push gates; holds the push power that subclasses read in Setting.
 */
using System.Collections.Generic;

public class SGMonoPush : StageGateMonoBase
{
    protected float m_fPower;

    public override void Setting(List<string> args)
    {
        base.Setting(args);
    }
}
