/*
 * Plays idle fidget animations: OnEnter points the one-shot player at index 300 with random play,
 * and Update returns false once playback reports false. Exit requests idle.
 */
using UnityEngine;

class ControlStateCasual : ControlStateBase
{
    PlayRoleAnimationOnce play = new PlayRoleAnimationOnce();
    public ControlStateCasual(Role role, CharacterController control, ModControlMFS mcm)
        : base(role, control, mcm, CONTROL_STATE.CASUAL)
    {
        play.SetValue(m_cAnimation, 0);
        play.SetActor(m_cRole);
    }

    public override bool Update()
    {
        if (!base.Update())
            return false;

        if (!play.Update())
            return false;

        // The fall check runs only on frames where the fidget animation is still playing.
        CheckToFallingState();
        return true;
    }

    public override bool OnEnter(ControlEventBase ceb)
    {
        base.OnEnter(ceb);
        play.AniINdex = 300;
        play.Reset();
        play.RandomPlay = true;

        return true;
    }

    public override void OnExit()
    {
        base.OnExit();
        m_cControlMfs.ChangeStateToIdle();
    }
}
