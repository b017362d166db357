/*
 * Keeps a role pinned to another role while that role carries or controls it. OnEnter only stores
 * the event. EnterProcess then reads the bind info, pauses this role's AI, disables its
 * CharacterController and registers the binding on the binding role. In Control mode it also
 * pauses the binder's AI and gives KeyManager input to the binder. Update copies position and
 * rotation every frame. OnExit removes the binding and restores input, and ExitProcess resumes
 * whichever AIs were paused.
 */
using UnityEngine;

class ControlStateBeControl : ControlStateBase
{
    BindRoleInfo bindRoleInfo;
    private ModBehaviorAI BeBindRoleAi;
    private ModBehaviorAI bindRoleAi;
    ControlEventBase ConEB;
    Vector3 offsetPos;

    public ControlStateBeControl(Role role, CharacterController control, ModControlMFS mcm)
        : base(role, control, mcm, CONTROL_STATE.BE_CONTROLL)
    {

    }

    public override bool Update()
    {
        if (!base.Update())
            return false;

        {
            // Position follows the bind transform, but rotation follows the binding role's own
            // transform, not bindTrans.
            m_cRole.SetPos(bindRoleInfo.bindTrans.position);
            m_cRole.SetRat(bindRoleInfo.role.GetTrans().rotation);

        }

        return true;
    }

    public override bool OnEnter(ControlEventBase ceb)
    {
        base.OnEnter(ceb);
        ConEB = ceb;
        return true;
    }

    public override void OnExit()
    {
        base.OnExit();

        // KeyManager.controlRole goes back to the player in both bind types, including when this
        // state never took it. The CharacterController is re-enabled so normal movement works
        // again.
        if (bindRoleInfo != null)
            bindRoleInfo.role.RemoveBindRole(bindRoleInfo);
        KeyManager.controlRole = Player.Instance;

        CharacterController cc = m_cRole.GetTrans().GetComponent<CharacterController>();
        if (cc != null)
            cc.enabled = true;
    }

    public override bool Destory()
    {
        base.Destory();
        // Teardown runs OnExit itself, so unbinding and the input hand-back happen even when the
        // state is destroyed instead of exited.
        OnExit();

        return true;
    }


    public override void EnterProcess()
    {
        base.EnterProcess();
        // ConEB must already hold a ControlEventBeControlled from OnEnter; any other event type
        // makes this cast throw.
        bindRoleInfo = ((ControlEventBeControlled)ConEB).BRInfo;
        // Only the Control type pauses the binder's AI and moves input to the binder. Both
        // branches freeze this role in a looping idle with its controller off.
        if (bindRoleInfo.type == BindRoleType_L.Control)
        {
            m_cAnimation.PlayAnimation(ACTION_INDEX.AN_IDLE, 1, WrapMode.Loop, false, false);
            BeBindRoleAi = m_cRole.GetModule(MODULE_TYPE.MT_AI_BEHAVIOR) as ModBehaviorAI;
            if (BeBindRoleAi != null)
                BeBindRoleAi.bPause = true;

            CharacterController cc = m_cRole.GetTrans().GetComponent<CharacterController>();
            if (cc != null)
                cc.enabled = false;

            bindRoleAi = bindRoleInfo.role.GetModule(MODULE_TYPE.MT_AI_BEHAVIOR) as ModBehaviorAI;
            if (bindRoleAi != null)
                bindRoleAi.bPause = true;

            KeyManager.controlRole = bindRoleInfo.role;
        }
        else
        {
            m_cAnimation.PlayAnimation(ACTION_INDEX.AN_IDLE, 1, WrapMode.Loop, false, false);
            BeBindRoleAi = m_cRole.GetModule(MODULE_TYPE.MT_AI_BEHAVIOR) as ModBehaviorAI;
            if (BeBindRoleAi != null)
                BeBindRoleAi.bPause = true;

            CharacterController cc = m_cRole.GetTrans().GetComponent<CharacterController>();
            if (cc != null)
                cc.enabled = false;

        }

        // The binding is registered with the binder in both branches and removed again in OnExit.
        bindRoleInfo.role.AddBindRole(bindRoleInfo);
    }

    public override void ExitProcess()
    {
        base.ExitProcess();
        if (BeBindRoleAi != null)
            BeBindRoleAi.bPause = false;

        if (bindRoleAi != null)
            bindRoleAi.bPause = false;

    }
}
