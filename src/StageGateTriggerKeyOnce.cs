/*
 * Lets the player fire stage gates with the interact key while standing in the trigger. Entry
 * shows the one-shot key prompt and arms canEx, and exit hides it and disarms. Update runs only
 * while the base keeps the component enabled. It waits for the key, raises OnKeyDown and runs
 * Excute to forward to OnKeyDownStageGate.
 */
#region using

using System.Collections.Generic;
using UnityEngine;

#endregion

[AddComponentMenu("关卡/关卡触发器/一次性按键触发")]
public class StageGateTriggerKeyOnce : StageGateTrigger
{
    #region fields

    private bool canEx = true;

    public GameObject[] OnKeyDownStageGate;

    public bool Once = true;

    #endregion

    #region class method

    public event StageTriggerKeyEventHandler OnKeyDown;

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
        ExStageInGameObject(OnKeyDownStageGate, args);
        return true;
    }

    protected override void OnGetCollider(Role player)
    {
        // While ButtonEventManager is checking, entry shows no prompt and leaves canEx as it was.
        if (SingletonMono<ButtonEventManager>.GetInstance().IsChecking())
        {
            return;
        }
        QuickEventButton.Instance.ShowOnceKey();
        canEx = true;
    }

    protected override void OnLoseCollider(Role player)
    {
        QuickEventButton.Instance.HideOnceKey();
        canEx = false;
    }

    private void Update()
    {
        if (player == null)
            return;

        if (!canEx)
            return;
        if (!GetEnable())
        {
            return;
        }
        if (InputManager.GetMutualKeyDown())
        {
            if (OnKeyDown != null)
                OnKeyDown(this, new StageTriggerKeyArgs(player, KeyCode.F, EventType.KeyDown));
            if (Once)
            {
                // With Once set, a press disarms until the next entry re-arms canEx.
                QuickEventButton.Instance.HideOnceKey();
                canEx = false;
            }
            this.Excute(new StageGateTriggerArgs(player));
            // If this Excute left the gate disabled, the prompt is hidden and Update stops until a
            // new entry.
            if(!GetEnable())
            {
                QuickEventButton.Instance.HideOnceKey();
                enabled = false;
            }
        }
    }

    #endregion
}
