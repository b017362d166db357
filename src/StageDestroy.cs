/*
 * Destroys m_Target on its single command and then fires OnActive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("关卡2/简单/销毁物体")]
public class StageDestroy : StageState
{
    protected new const int StateActive = 0;
    public StageGateTriggerArgsCombine[] OnActive;
    public GameObject m_Target;

    public override string GetGroup(string str)
    {
        return base.GetGroup("关卡2/简单/");
    }

    public override string GetTitle()
    {
        return "销毁物体";
    }

    public override Dictionary<string, int> GetCmds()
    {
        Dictionary<string, int> dicCmd = new Dictionary<string, int>();
        dicCmd.Add("销毁物体", StateActive);
        return dicCmd;
    }

    public override void Reset()
    {
        base.Reset();
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }

        // There is no check of the current state, so every command repeats the destroy call and
        // fires OnActive again.
        if (args.State == StateActive)
        {
            m_State = StateActive;

            // Unity destroys the object at the end of the frame, so OnActive handlers run while it
            // still exists.
            UnityEngine.Object.Destroy(m_Target);
            StageExParam.ExParam(OnActive);
        }

        return true;
    }
}
