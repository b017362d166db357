/*
 * Loops the idle animation on entry and, each frame after the base update succeeds, checks whether
 * the role should switch to falling.
 */
using UnityEngine;


public class ControlStateIdle : ControlStateBase {
	
	public ControlStateIdle(Role role, CharacterController control, ModControlMFS mcm) 
	: base(role, control, mcm, CONTROL_STATE.IDLE) {

	}

    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        CheckToFallingState();
		return true;
	}

	public override bool OnEnter (ControlEventBase ceb)
	{
        m_cAnimation.PlayAnimation(ACTION_INDEX.AN_IDLE, WrapMode.Loop);
        return true;
	}

	public override void OnExit()
	{
        base.OnExit();
        // Leaving idle always requests idle again from the owning state machine.
        m_cControlMfs.ChangeStateToIdle();
	}
}
