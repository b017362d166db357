/*
 * Stage state whose save record stores the inspector field RunState in place of its live state,
 * while its Excute takes any requested state directly and skips the rules in StageState.Excute.
 */
using UnityEngine;

public class StageSaveDataTest : StageState
{
    public int RunState = 0;

    public override SaveData.SDStageState SaveData()
    {
        SaveData.SDStageState result = base.SaveData();
        if (result != null)
        {
            result.State = RunState;
        }

        return result;
    }

    public override void LoadData(SaveData.SDStageState data)
    {
        base.LoadData(data);
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        m_State = args.State;
        

        return true;
    }
}
