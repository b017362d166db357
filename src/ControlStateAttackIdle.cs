/*
 * Runs the combat-ready idle state. On entry it plays a looping animation; for monsters it also
 * takes the animation index, facing target and duration from the entering event, and it uses 405
 * when no index is given. Each update returns false if the base update fails, if the player's
 * weapon is inactive, or once a monster's time runs out. A player who has stayed past
 * WeaponStayTime is sent a ControlEventBackWeapon, and a monster keeps turning toward its target.
 * On exit the control module is asked to change to plain idle.
 */
using UnityEngine;

// 战斗待机状态
public class ControlStateAttackIdle : ControlStateBase {
    private Rotate rotate;
    private Transform target;

    private float lastTime;
    private float timeCount;

    public ControlStateAttackIdle(Role role, CharacterController control, ModControlMFS mcm)
            : base(role, control, mcm, CONTROL_STATE.ATTACK_IDLE) {
        rotate = new Rotate(role.GetTrans(),1500,Vector3.zero);
	}

	public override bool Update(){
		if (!base.Update ()) {
			return false;
		}

	    CheckToFallingState();

        if (m_cRole._roleType == ROLE_TYPE.RT_PLAYER && !Player.Instance.weaponManager.weaponeActive)
        {
            return false;
        }

        if (m_cRole._roleType == ROLE_TYPE.RT_PLAYER && (Player.Instance != null && GameTime.time - m_fStateStartTime > Singleton<PlayerFightData>.GetInstance().WeaponStayTime))
        {
            ModControlMFS mcm = ((ModControlMFS)m_cRole.GetModule(MODULE_TYPE.MT_CONTROL_MFS));
            mcm.ChangeState(new ControlEventBackWeapon(false));
        }

        if (m_cRole._roleType == ROLE_TYPE.RT_MONSTER)
        {
            timeCount += GameTime.deltaTime;
            if (timeCount >= lastTime)
                return false;
            if (target != null)
            {
                Vector3 dir = target.position - m_cRole.GetTrans().position;
                // Zeroing y keeps the turn on the ground plane, so a target above or below does
                // not tilt the role.
                dir.y = 0;
                rotate.LookDirection = dir;
                if (!rotate.Update())
                {
                    rotate.Reset();
                }
            }
        }

		return true;
	}

    public override bool OnEnter(ControlEventBase ceb)
    {
        base.OnEnter(ceb);
        int temp = 0;
        if (m_cRole._roleType == ROLE_TYPE.RT_MONSTER) {
            // Monsters must enter with a ControlEventAttackIdle, because this cast throws for any
            // other event type.
            ControlEventAttackIdle ceAI = (ControlEventAttackIdle)ceb;
            temp = ceAI.AniIndex;
            target = ceAI.Target;
            lastTime = ceAI.LastTime;
            timeCount = 0;
            rotate.Reset();
        }

        if (temp == 0)
        {
            temp = (int)ACTION_INDEX.AN_BATTLE_STAND;
        }
        m_cAnimation.PlayAnimation((ACTION_INDEX)temp, WrapMode.Loop);
        return true;
    }
	
	public override bool Destory(){
		base.Destory ();
		return true;
	}
	
	public override void OnExit(){
        base.OnExit();
		m_cControlMfs.ChangeStateToIdle ();
	}
}
