/*
 * Box the player can push. While a player stands in one of its child triggers, the checking phase
 * arms an F-key event, and key presses alternate between starting a push and stopping it. Starting
 * builds a QTEPushBox aimed along the entered trigger's forward and hands it to the role's control
 * state machine. Only if that state change is accepted is the box marked as pushing and
 * OnStartPushStage fired. StopMutual and StopChecking tear the interaction down.
 */
using UnityEngine;

[AddComponentMenu("关卡/机关/可推动箱子（需要进入触发器）")]
public class PushBox : PlayerMutualObject
{
    private bool isPushing;
    private Role pushRole;
    private Transform triggerTrans;

    public float VerticalSpeed;
    public float HorizontalSpeed;

    public GameObject[] OnStartPushStage;

    protected override void Start()
    {
        base.Start();
        CharacterController cc = GetComponent<CharacterController>();
        if (cc != null)
        {
            //防止拉扯导致的抖动
            cc.Move(-Vector3.up * 20);
        }
    }

    protected override void RoleEnterCall(object sender, StageGateTriggerArgs e)
    {
        base.RoleEnterCall(sender, e);
        // Remembers which trigger was entered, because BeginPush uses its position and forward as
        // the push start and direction. sender is cast directly, so it must be a
        // StageGateTriggerEnter.
        triggerTrans = ((StageGateTriggerEnter)sender).transform;
    }

    protected override void RoleExitCall(object sender, StageGateTriggerArgs e)
    {
        base.RoleExitCall(sender, e);
    }

    public override void StartChecking()
    {
        base.StartChecking();
        QuickEventButton.Instance.ShowOnceKey();

        SingletonMono<ButtonEventManager>.GetInstance().StartButtonEvent(CreatButtonEvent(FirstClick));
        // pushRole is taken from triggerRole here, so BeginPush and StopPush act on the role that
        // was present when checking began.
        pushRole = triggerRole;
    }

    /// <summary>
    /// Each handler arms the next event: a refused push re-arms FirstClick so the player can retry,
    /// and an accepted one hides the prompt and arms SeconClick.
    /// </summary>
    void FirstClick()
    {
        BeginPush();
        if (!isPushing)
        {
            SingletonMono<ButtonEventManager>.GetInstance().StartButtonEvent(CreatButtonEvent(FirstClick));
            return;
        }
        QuickEventButton.Instance.HideOnceKey();
        SingletonMono<ButtonEventManager>.GetInstance().StartButtonEvent(CreatButtonEvent(SeconClick));
    }

    ButtonOnceEvent CreatButtonEvent(Callback call)
    {
        ButtonOnceEvent btnEvent = new ButtonOnceEvent(KeyCode.F);
        btnEvent.SetKeyDownCall( call );
        return btnEvent;
    }

    void SeconClick()
    {
        StopPush();
        QuickEventButton.Instance.ShowOnceKey();
        SingletonMono<ButtonEventManager>.GetInstance().StartButtonEvent(CreatButtonEvent(FirstClick));
    }

    void BeginPush()
    {
        if (pushRole == null)
        {
            return;
        }
        QTEPushBox qte = new QTEPushBox();
        qte.Init(pushRole, gameObject);
        qte.SetValue(triggerTrans.position, triggerTrans.forward, VerticalSpeed, HorizontalSpeed, 0);
        ModControlMFS smod = pushRole.GetModule(MODULE_TYPE.MT_CONTROL_MFS) as ModControlMFS;
        // ChangeState returns false when the control module does not take the QTE; isPushing then
        // stays false and no stage objects fire.
        if (smod.ChangeState(new ControlEventQTE(false, qte)))
        {
            isPushing = true;
            StageGateMonoBase.ExStageInGameObject(OnStartPushStage, new StageGateTriggerArgs(pushRole));
        }
    }

    void StopPush()
    {
        if (pushRole == null)
        {
            return;
        }
        ModControlMFS smod = pushRole.GetModule(MODULE_TYPE.MT_CONTROL_MFS) as ModControlMFS;
        smod.ChangeStateToIdle();
        isPushing = false;
    }

    /// <summary>
    /// 取消交互，有可能被其他方式打断，退出交互状态
    /// </summary>
    public override void StopMutual()
    {
        // The base first removes the box from the player's mutual list and stops checking. Any
        // active push is then ended before the role and trigger are cleared, because StopPush
        // needs pushRole.
        base.StopMutual();
        if (pushRole == null)
        {
            return;
        }

        //处理交互状态
        if (isPushing)
        {
            StopPush();
        }
        pushRole = null;
        triggerTrans = null;
    }

    public override void StopChecking()
    {
        base.StopChecking();
        QuickEventButton.Instance.HideOnceKey();
        SingletonMono<ButtonEventManager>.GetInstance().StopButtonEvent();
    }

    /// <summary>
    /// 是否正在交互中
    /// </summary>
    /// <returns></returns>
    public override bool IsInMutual()
    {
        return isPushing;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
