/*
 * Showcase animation. On entry it plays the animation named by the event once, through a one-shot
 * player bound to the role's animation component. Each frame reports false as soon as that player
 * finishes, and exit then returns the role to idle.
 */
using UnityEngine;


public class ControlStateShowTime : ControlStateBase
{
	ACTION_INDEX	m_eAni;
    PlayRoleAnimationOnce play;

	public ControlStateShowTime(Role role, CharacterController control, ModControlMFS mcm)
	: base(role, control, mcm, CONTROL_STATE.SHOWTIME) {

       // m_cAnimation is already set here because the base constructor runs first.
       play = new PlayRoleAnimationOnce(m_cAnimation, 0);
	}

	public override bool Update()
	{
		if (!base.Update())
		{
			return false;
		}

        if (!play.Update())
        {
            return false;
        }

		return true;
	}

	public override bool OnEnter (ControlEventBase ceb)
	{
        base.OnEnter(ceb);

        ControlEventShowTime showTimeCeb = ceb as ControlEventShowTime;

        m_eAni = showTimeCeb.Ani;

        play.AniINdex = (int)m_eAni;
        play.Reset();
		return true;
	}

	public override void OnExit()
	{
        base.OnExit();
		m_cControlMfs.ChangeStateToIdle ();
	}
}
