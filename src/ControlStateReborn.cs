/*
 * Respawn run. On entry it starts the run animation and resets a plain mover. Each frame it
 * advances the mover and reports false once the run animation is no longer playing, and exit then
 * requests idle.
 */
using UnityEngine;


public class ControlStateReborn : ControlStateBase
{
    MoveBase m_cMove;

	public ControlStateReborn(Role role, CharacterController control, ModControlMFS mcm) 
	: base(role, control, mcm, CONTROL_STATE.REBORN) {

        m_cMove = new MoveBase(role, control);
	}

    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        m_cMove.Update();

        if (!m_cAnimation.IsPlaying(ACTION_INDEX.AN_RUN))
        {
            return false;
        }

        return true;
    }

	public override bool OnEnter (ControlEventBase ceb)
	{
        base.OnEnter(ceb);

		m_cAnimation.PlayAnimation (ACTION_INDEX.AN_RUN);
		m_cMove.Reset ();

		return true;
	}

	public override void OnExit()
	{
        base.OnExit();
		m_cControlMfs.ChangeStateToIdle ();
	}
}
