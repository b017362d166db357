/*
 * Dodge roll. It plays the chosen roll animation once, turns the role toward the roll direction
 * and makes it invincible. A timeline set to the animation length fires effect callbacks during
 * the roll: the start callback hides the body and spawns an effect, a second effect is attached to
 * the body right after, and the end callback shows the body and ends invincibility. When the
 * remaining animation time falls within backTime, the state marks itself free, clears
 * invincibility and calls its over method.
 */
using UnityEngine;


public class ControlStateRoll : ControlStateBase
{
    PlayRoleAnimationOnce play;
    ModFight modFight;

    /// <summary>
    /// Both timings are overwritten from PlayerFightData in the constructor, so these literals are
    /// only initial values.
    /// </summary>
    float backTime = 0.5f;
    float startInputTime = 0.8f;

    /// <summary>
    /// startHideTime is never assigned, so it stays 0 and the start effect fires at the very start
    /// of the roll.
    /// </summary>
    float startHideTime;
    /// <summary>
    /// This is a fraction of the animation length, not seconds: with a 1.0 s clip the end callback
    /// fires at 0.23 s.
    /// </summary>
    float endHideTime = 0.23f;

    int startEffectID = 589;
    int moveEffectID = 590;
    int endEffectID = 591;
    
    /// <summary>
    /// Handle EffectManager returns for the move effect attached to the body; it is reset to 0 on
    /// each entry.
    /// </summary>
    int effectInstance;

    TimeLineEvent timeEvent;

    public ControlStateRoll(Role role, CharacterController control, ModControlMFS mcm)
        : base(role, control, mcm, CONTROL_STATE.ROLL)
    {
        play = new PlayRoleAnimationOnce();
        play.SetActor(role);
        play.ResetPlay = true;
        play.FadeLength = 0.2f;

        modFight = role.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;

        timeEvent = new TimeLineEvent();

        backTime = Singleton<PlayerFightData>.GetInstance().RollBackTime;
        startInputTime = Singleton<PlayerFightData>.GetInstance().RollCheckInputTime;
    }

	public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        // The timeline advances before the animation check, so callbacks due this frame still fire
        // on the frame the animation ends.
        timeEvent.Update();

        if (!play.Update())
        {
            return false;
        }

        // With a 1.2 s clip and backTime 0.5, this holds from 0.7 s on, and it runs again on every
        // later frame.
        if (play.AniLength - play.CurrentTime <= backTime)
        {
            IsFree = true;
            modFight.IsInvincible = false;
            CallOverMethod();
        }

        CheckToFallingState();
        return true;
    }

    public override float GetBeforTime()
    {
        if (play != null)
        {
            // Input window start before the free point, e.g. a 1.5 s clip with backTime 0.5 and
            // startInputTime 0.8 gives 0.2.
            return play.AniLength - backTime - startInputTime;
        }
        return 0;
    }

	public override bool OnEnter (ControlEventBase ceb)
	{
        base.OnEnter(ceb);

        ControlEventRoll roll = ceb as ControlEventRoll;

        // The event picks which animation plays; AniLength is read only after Reset, when building
        // the timeline below.
        play.AniINdex = (int)roll.Ani;
        play.Reset();

        if (m_cRole._roleType == ROLE_TYPE.RT_PLAYER)
        {
            Player.Instance.weaponManager.CloseWeapon();
            Player.Instance.m_cModCamera.isSmooth = true;
        }

        effectInstance = 0;

        // The timeline is cleared and rebuilt on each entry, so callbacks from an earlier roll are
        // not kept.
        timeEvent.ClearEvent();
        timeEvent.SetValue(play.AniLength);
        timeEvent.Reset();
        timeEvent.AddEvent(CreatStartEffect, play.AniLength * startHideTime);
        // The move effect follows the start effect by 0.03 s.
        timeEvent.AddEvent(CreatMoveEffect, play.AniLength * startHideTime + 0.03f );
        timeEvent.AddEvent(CreatEndEffect, play.AniLength * endHideTime);

        // The look target keeps the role's own height, so only the horizontal part of roll.Dir
        // changes the facing.
        Vector3 targetPos = m_cRole.GetPos() + roll.Dir;
        targetPos.y = m_cRole.GetPos().y;
        m_cRole.GetTrans().LookAt(targetPos);

        // Invincibility is lifted by the end callback, by the free window in Update, or by
        // Destory.
        modFight.IsInvincible = true;

        return true;
	}

	public override void OnExit ()
	{
        if (m_cRole._roleType == ROLE_TYPE.RT_PLAYER)
        {
            Player.Instance.m_cModCamera.isSmooth = false;
        }
        base.OnExit();
		m_cControlMfs.ChangeStateToIdle();
	}

    public override bool Destory()
    {
        base.Destory();
        if (m_cRole._roleType == ROLE_TYPE.RT_PLAYER)
        {
            Player.Instance.m_cModCamera.isSmooth = false;
        }
        // If invincibility is still on, the end callback may not have shown the body yet, so
        // rendering is turned back on here as well.
        if (modFight.IsInvincible)
        {
            modFight.IsInvincible = false;
            m_cRole.roleGameObject.EnableBodyRender(true);
        }
        return true;
    }

    /// <summary>
    /// Spawns the effect as a child of the role body and keeps its handle in effectInstance; ids of
    /// 0 or less do nothing.
    /// </summary>
    void CreatEffectStay(int id)
    {
        if (id <= 0)
        {
            return;
        }

        Vector3 pos = m_cRole.GetTrans().position;

        GameObject parent = m_cRole.roleGameObject.RoleBody;

        effectInstance = SingletonMono<EffectManager>.GetInstance().AddEffect(id, pos, Vector3.zero, pos, m_cRole.GetTrans().rotation, parent, false);
    }

    /// <summary>
    /// Spawns an effect with no parent at the role's current position and rotation, so it stays
    /// where the roll was; its handle is not kept.
    /// </summary>
    void CreatEffect(int id)
    {
        if (id <= 0)
        {
            return;
        }

        Vector3 pos = m_cRole.GetTrans().position;

        GameObject parent = null;

        SingletonMono<EffectManager>.GetInstance().AddEffect(id, pos, Vector3.zero, pos, m_cRole.GetTrans().rotation, parent, false);
    }

    void CreatStartEffect()
    {
        m_cRole.roleGameObject.EnableBodyRender(false);
        CreatEffect(startEffectID);
    }

    void CreatEndEffect()
    {
        m_cRole.roleGameObject.EnableBodyRender(true);
        modFight.IsInvincible = false;
        CreatEffect(endEffectID);
    }

    void CreatMoveEffect()
    {
        CreatEffectStay(moveEffectID);
    }

    void DeletaMoveEffect()
    {
        if (effectInstance > 0)
        {
            
            SingletonMono<EffectManager>.GetInstance().Delete(effectInstance);
        }
    }
}
