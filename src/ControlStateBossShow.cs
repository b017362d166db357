/*
 * Plays a boss intro animation, chosen by the ControlEventBossShow given to OnEnter, once through
 * PlayRoleAnimationOnce. Update returns false as soon as playback reports false, and exit requests
 * idle.
 */
using UnityEngine;

public class ControlStateBossShow : ControlStateBase
{
    ACTION_INDEX m_eAni;
    PlayRoleAnimationOnce play;
    public ControlStateBossShow(Role role, CharacterController control, ModControlMFS mcm)
        : base(role, control, mcm, CONTROL_STATE.BOSS_SHOW)
    {
        play = new PlayRoleAnimationOnce(m_cAnimation, 0);
        // ResetPlay is set once at construction; each entry only swaps the animation index and
        // resets playback.
        play.ResetPlay = true;
    }

    public override bool Update()
    {
        if (!base.Update())
            return false;

        if (!play.Update())
            return false;

        return true;
    }

    public override bool OnEnter(ControlEventBase ceb)
    {
        base.OnEnter(ceb);
        ControlEventBossShow eBring = (ControlEventBossShow)ceb;
        m_eAni = eBring.Ani;
        play.AniINdex = (int)m_eAni;
        play.Reset();
        return true;
    }

    public override void OnExit()
    {
        base.OnExit();
        m_cControlMfs.ChangeStateToIdle();
    }
}
