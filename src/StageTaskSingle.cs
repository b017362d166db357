/*
 * Single task with active, inactive and finished states. Each command fires its handler list only
 * when it changes the state, and only after StageState.Excute has accepted it.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("关卡2/关卡列表/单任务")]
public class StageTaskSingle : StageState
{
    protected const int StateActive = 0;
    protected const int StateDisactive = 1;
    protected const int StateFinished = -1;

    public StageGateTriggerArgsCombine[] OnActive;
    public StageGateTriggerArgsCombine[] OnDisactive;

    public StageGateTriggerArgsCombine[] OnFinished;
    /// <summary>
    /// Ignores str and always passes the task-list path, which the base method reduces to its last
    /// segment.
    /// </summary>
    public override string GetGroup(string str)
    {
        return base.GetGroup("关卡2/关卡列表/");
    }
    public override string GetTitle()
    {
        return "单任务";
    }
    /// <summary>
    /// Labels mapped to the command values Excute handles; finishing uses -1.
    /// </summary>
    public override Dictionary<string, int> GetCmds()
    {
        Dictionary<string, int> result = new Dictionary<string, int>();
        result.Add("激活", StateActive);
        result.Add("取消激活", StateDisactive);
        result.Add("完成任务", StateFinished);
        return result;
    }
    public override bool Excute(StageGateTriggerArgs args)
    {
        if (false == base.Excute(args))
            return false;

        // Finished is not final: a later Active or Inactive command moves the task on and fires
        // that state's handlers.
        if (args.State == StateFinished && m_State != StateFinished)
        {
            m_State = StateFinished;
            StageExParam.ExParam(OnFinished);
        }
        else if (args.State == StateActive && m_State != StateActive)
        {
            m_State = StateActive;
            StageExParam.ExParam(OnActive);
        }
        else if (args.State == StateDisactive && m_State != StateDisactive)
        {
            m_State = StateDisactive;
            StageExParam.ExParam(OnDisactive);
        }
        return true;
    }
}
