/*
 * Fires stage gates as the player enters or leaves the volume. Each transition sets isEnter,
 * dispatches the matching parameter bundles with the player role, and runs this component's own
 * Excute, which forwards to OnEnterStageGate or OnExitStageGate. It then raises OnEnter or OnExit.
 * Load, Save, Reset and Setting only defer to the base.
 */
#region using

using System.Collections.Generic;
using UnityEngine;

#endregion

[AddComponentMenu("关卡/关卡触发器/玩家进入触发")]
public class StageGateTriggerEnter : StageGateTrigger
{
    #region fields

    private bool isEnter;
    public GameObject[] OnEnterStageGate;
    public GameObject[] OnExitStageGate;
    public StageGateTriggerArgsCombine[] OnEnterParams;
    public StageGateTriggerArgsCombine[] OnExitParams;

    #endregion


    #region class method

    public event StageTriggerEventHandler OnEnter;
    public event StageTriggerEventHandler OnExit;

    public override void Reset()
    {
        base.Reset();
    }

    public override void Load()
    {
        base.Load();
    }

    public override void Save()
    {
        base.Save();
    }

    public override void Setting(List<string> args)
    {
        base.Setting(args);
    }

    public override bool Excute()
    {
        if (!base.Excute())
            return false;
        return true;
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
            return false;
        // isEnter picks the array, so it must be set before Excute runs. A direct Excute call uses
        // whichever transition happened last, and before any transition isEnter is false, which
        // picks the exit array.
        if (isEnter)
            ExStageInGameObject(OnEnterStageGate, args);
        else
            ExStageInGameObject(OnExitStageGate, args);
        return true;
    }

    protected override void OnGetCollider(Role player)
    {
        isEnter = true;
        StageExParam.ExParam(OnEnterParams, player);
        this.Excute(new StageGateTriggerArgs(player));
        if (OnEnter != null)
            OnEnter(this, new StageGateTriggerArgs(player));
    }

    protected override void OnLoseCollider(Role player)
    {
        isEnter = false;
        StageExParam.ExParam(OnExitParams, player);
        this.Excute(new StageGateTriggerArgs(player));
        if (OnExit != null)
            OnExit(this, new StageGateTriggerArgs(player));
    }

    #endregion

  
    private void Update()
    {

    }
}
