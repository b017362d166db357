/*
 * Shows or hides its own GameObject: Setting reads the starting visibility, Start applies it, and
 * each successful Excute flips it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SGMonoDisAppearAtOnce : SGMonoDisAppear
{
    private bool m_bDisAppear;

    public override void Setting(List<string> args)
    {
        base.Setting(args);
        int iIndex = 3;
        m_bDisAppear = bool.Parse(args[iIndex++]);
    }

    public override bool Excute()
    {
        if (!base.Excute())
        {
            return false;
        }
        // m_bDisAppear holds the active state, so a configured "False" hides the object in Start
        // and the first Excute shows it.
        m_bDisAppear = !m_bDisAppear;
        gameObject.SetActive(m_bDisAppear);
        return true;
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }
        return true;
    }

    protected override void Start()
    {
        gameObject.SetActive(m_bDisAppear);
    }
}
