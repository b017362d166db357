/*
 * Plays the weapon sheathe animation once through PlayRoleAnimationOnce (animation 660). For the
 * player, it opens the weapon on entry and then closes it smoothly once the weapon's close time
 * has passed. Leaving the state always requests idle.
 */
using UnityEngine;

public class ControlStateBackWeapon : ControlStateBase
{
    PlayRoleAnimationOnce play;
    public ControlStateBackWeapon(Role role, CharacterController control, ModControlMFS mcm)
        : base(role, control, mcm, CONTROL_STATE.BACK_WEAPON)
    {
        play = new PlayRoleAnimationOnce(m_cAnimation, 660);
    }

    public override bool Update()
    {
        if (!base.Update())
            return false;

        if (!play.Update())
            return false;

        // The close time is looked up from PlayerFightData each frame by current weapon type. Once
        // it has passed since entry, SmoothClose is called on every later frame the state lasts.
        if (m_cRole._roleType == ROLE_TYPE.RT_PLAYER && GameTime.time - m_fStateStartTime > Singleton<PlayerFightData>.GetInstance().GetCloseWeaponTime(Player.Instance.weaponManager.currentWeaponType))
        {
            Player.Instance.weaponManager.SmoothClose();
        }
        return true;
    }

    public override bool OnEnter(ControlEventBase ceb)
    {
        m_fStateStartTime = GameTime.time;
        if (m_cRole._roleType == ROLE_TYPE.RT_PLAYER)
        {
            Player.Instance.weaponManager.OpenWeapon();
        }
        play.Reset();
        return true;
    }

    public override bool Destory()
    {
        base.Destory();
        return true;
    }

    public override void OnExit()
    {
        base.OnExit();
        m_cControlMfs.ChangeStateToIdle();
    }
}
