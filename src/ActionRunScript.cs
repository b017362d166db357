/*
 * Action that runs one numbered scene script (ScriptDataManager.RunScript: the rows of conf/ScriptTable
 * with that id, each through GameData.Instance.ScrMan). Its data is the script id (TextRead / Read /
 * SetValue), followed by nothing else.
 */
using System.Collections.Generic;

public class ActionRunScript : Action
{
    private int m_iScriptId = -1;

    public override void Do()
    {
        if (m_iScriptId < 0 || GameData.Instance == null)
        {
            return;
        }
        Singleton<ScriptDataManager>.GetInstance().RunScript(m_iScriptId);
    }

    public override void Do(ActionEventStageGate stageArgs)
    {
        Do();
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        m_iScriptId = System.Convert.ToInt32(infoList[index++]);
    }

    public override void SetValue(string[] value)
    {
        if (value != null && value.Length > 0)
        {
            m_iScriptId = System.Convert.ToInt32(value[0]);
        }
    }

    public override void Write(CSerializer cs)
    {
        cs.Write(m_iScriptId);
    }

    public override void Read(CSerializer cs)
    {
        m_iScriptId = cs.ReadInt32();
    }
}
