/*
 * Shows a three-state colored UI toggle. Excute records the state and colors the toggle yellow,
 * white or red for states 1 to 3, or clears it for StateDisactive. It then dispatches the matching
 * On* bundles, and other values change nothing beyond base.Excute. Reset builds the toggle at
 * m_ShowPos, and ResetPos moves it back after edits.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("关卡2/显示/3状态切换")]
public class StageUIToggleState : StageState
{
    public const int StateDisactive = 0;
    public const int State1 = 1;
    public const int State2 = 2;
    public const int State3 = 3;

    private UIStateToggleBtn m_UIF;
    public StageGateTriggerArgsCombine[] OnDisactive;
    public StageGateTriggerArgsCombine[] On1;
    public StageGateTriggerArgsCombine[] On2;
    public StageGateTriggerArgsCombine[] On3;
    private StageBevUIToggle m_BevUiToggle;

    public Vector3 m_ShowPos = new Vector3(0, 128.8f, 30);


    public override string GetGroup(string str)
    {
        return base.GetGroup("关卡2/显示/");
    }

    public override string GetTitle()
    {
        return "状态切换";
    }

   public override  Dictionary<string, int> GetCmds()
    {
        // Only the hide command is listed. States 1 to 3 are handled by Excute but have no named
        // command.
        Dictionary<string, int> ret = new Dictionary<string, int>();
        ret.Add("隐藏", StateDisactive);
        return ret;
    }

    public override void Reset()
    {
        base.Reset();
        // Excute and ResetPos both use this toggle, so they depend on Reset having run first.
        m_BevUiToggle = new StageBevUIToggle(true, m_ShowPos);
    }

    [ContextMenu("ResetPos")]
    public void ResetPos()
    {
        m_BevUiToggle.ResetPos(m_ShowPos);
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
            return false;

        // Nothing compares against m_State, so repeating the current state repeats the color and
        // the dispatch.
        if (args.State == State1)
        {
            m_State = State1;
            m_BevUiToggle.Show(StageBevUIToggle.ColorType.Yellow);
            StageExParam.ExParam(On1);
        }
        else if (args.State == State2)
        {
            m_State = State2;
            m_BevUiToggle.Show(StageBevUIToggle.ColorType.White);
            StageExParam.ExParam(On2);
        }
        else if (args.State == State3)
        {
            m_State = State3;
            m_BevUiToggle.Show(StageBevUIToggle.ColorType.Red);
            StageExParam.ExParam(On3);
        }
        else if (args.State == StateDisactive)
        {
            m_State = StateDisactive;
            m_BevUiToggle.Show(StageBevUIToggle.ColorType.None);
            StageExParam.ExParam(OnDisactive);
        }
        return true;
    }
}
