/*
 * Blinks a UI toggle while active. Activation creates a StageBevInterval with m_DampTime, whose
 * callback flips m_Show and shows or hides the element. Update advances the interval only in the
 * active state. Deactivation hides a shown element, and Reset drops the interval. Checks against
 * m_State make a repeated command of the current state do nothing, so a second activation does not
 * stack another interval.
 */
using UnityEngine;

[AddComponentMenu("关卡2/显示/连击")]
public class StageUIShowTaptap : StageState
{
    public const int StateActive = 0;
    public const int StateDisactive = 1;

    private StageBevInterval m_BevInterval;
    private bool m_Show;
    private StageBevUIToggle m_BevUi;
    public float m_DampTime = 0.2f;


    public override string GetGroup(string str)
    {
        return base.GetGroup("关卡2/显示/");
    }

    public override string GetTitle()
    {
        return "连击";
    }

    public override System.Collections.Generic.Dictionary<string, int> GetCmds()
    {
        System.Collections.Generic.Dictionary<string, int> ret = new System.Collections.Generic.Dictionary<string, int>();
        ret.Add("显示", StateActive);
        ret.Add("隐藏", StateDisactive);
        return ret;
    }

    protected override void Awake()
    {
        base.Awake();
        // Built in Awake rather than Reset, so the toggle outlives Reset, which only clears the
        // blink state.
        m_BevUi = new StageBevUIToggle(true);
    }

    public override void Reset()
    {
        base.Reset();
        m_Show = false;
        m_BevInterval = null;
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
            return false;

        if (args.State == StateActive && m_State != StateActive)
        {
            m_BevInterval = new StageBevInterval(m_DampTime,
                (time) =>
                {
                    m_Show = !m_Show;
                    ShowF(m_Show);
                }
                );
            m_BevInterval.ChangeBev(StageBevInterval.BevType.Start);
            m_State = StateActive;

        }
        else if (args.State == StateDisactive && m_State != StateDisactive)
        {
            // A blink left in its shown phase is hidden; Reset then drops the interval, ending the
            // flips.
            if (m_Show)
                ShowF(false);
            // m_State is assigned after Reset so it holds Disactive whatever base.Reset does.
            Reset();
            m_State = StateDisactive;
        }
        return true;
    }

    private void Update()
    {
        if (m_State == StateActive)
        {
            if (m_BevInterval != null)
                m_BevInterval.Update();
        }
    }

    private void ShowF(bool bo)
    {
        if (bo)
        {
            m_BevUi.Show(StageBevUIToggle.ColorType.Default);
        }
        else
        {
            m_BevUi.Show(StageBevUIToggle.ColorType.None);
        }
    }
}
