/*
 * A stage-gate state component that shows or hides a list of GameObjects on command. Excute first
 * defers to the StageState base check. State 0 then activates each non-null target and fires
 * OnActive, while state 1 deactivates them and fires OnDisactive; GetCmds exposes these two states
 * under their menu labels.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("关卡2/简单/激活物体")]
public class StageActiveGO : StageState
{
    protected const int StateBegin = 0;
    protected const int StateEnd = 1;

    public GameObject[] m_Targets;

    public StageGateTriggerArgsCombine[] OnActive;
    public StageGateTriggerArgsCombine[] OnDisactive;

    /// <summary>
    /// Ignores str and passes a fixed group prefix to the base.
    /// </summary>
    public override string GetGroup(string str)
    {
        return base.GetGroup("关卡2/简单/");
    }
    public override string GetTitle()
    {
        return "激活物体";
    }

    public override Dictionary<string, int> GetCmds()
    {
        Dictionary<string, int> dic = new Dictionary<string, int>();
        dic.Add("激活", StateBegin);
        dic.Add("隐藏", StateEnd);

        return dic;
    }

    protected override void Awake()
    {
        base.Awake();
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }

        // Any other state value is accepted and returns true without changing anything.
        if (args.State == StateBegin)
        {
            m_State = StateBegin;
            foreach (GameObject go in m_Targets)
            {
                if (go != null)
                {
                    go.SetActive(true);
                }
                else
                {
                    // A null slot is reported by a warning and skipped, so the remaining targets
                    // still switch.
                    Debug.LogWarning(DU.Warning(gameObject.name));
                }
            }

            StageExParam.ExParam(OnActive);
        }
        else if (args.State == StateEnd)
        {
            m_State = StateEnd;
            foreach (GameObject go in m_Targets)
            {
                if (go != null)
                {
                    go.SetActive(false);
                }
                else
                {
                    Debug.LogWarning(DU.Warning(gameObject.name));
                }
            }

            StageExParam.ExParam(OnDisactive);
        }

        return true;
    }

}
