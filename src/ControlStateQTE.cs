/*
 * Quick-time-event state. On entry it takes or builds a QTE object from the event, then drives it
 * each frame until the QTE's own update reports false. The QTE can come ready-made on the event,
 * or be fetched by ID and bound to a target object, a target role or only the acting role. A
 * negative ID makes the state run with no QTE at all. While the state is active the AI behaviour
 * module is paused. On exit or destruction the QTE is quit and any target role is sent back to
 * idle.
 */
using UnityEngine;

public class ControlStateQTE : ControlStateBase
{
    QTEBase qte;
	
	/// <summary>
	/// Set when the event's ID is negative; Update then keeps returning true for as long as the
	/// base update does.
	/// </summary>
	bool doNothing;

	public ControlStateQTE(Role role, CharacterController control, ModControlMFS mcm) 
        : base(role, control, mcm, CONTROL_STATE.QTE) {

		modBevAi = m_cRole.GetModule(MODULE_TYPE.MT_AI_BEHAVIOR) as ModBehaviorAI;
	}

	public override bool Update()
	{
		if (!base.Update())
		{
			return false;
		}

        if (doNothing)
        {
            return true;
        }

        if (qte == null)
        {
            return false;
        }

		if (!qte.Update())
		{
			return false;
		}

		return true;
	}

	public override bool OnEnter (ControlEventBase ceb)
	{
		base.OnEnter(ceb);
        doNothing = false;
        // Precondition: ceb must be a ControlEventQTE, because its fields are read without a type
        // check.
        ControlEventQTE qteEvent = ceb as ControlEventQTE;
        // Branch order sets priority: a prepared QTE first, then a target object, then a target
        // role, then a negative ID, and last a plain ID lookup.
        if (qteEvent.QTE != null)
        {
            qte = qteEvent.QTE;
        }
        else if (qteEvent.TargetGameObject != null)
        {
            qte = Singleton<QTEManager>.GetInstance().GetQTE(qteEvent.ID);
            if (qte == null)
            {
                // OnEnter reports failure when the manager has no QTE for this ID.
                return false;
            }


            qte.Init(m_cRole, qteEvent.TargetGameObject);
        }
        else if (qteEvent.TargetRole != null)///需要动态去创建
        {
            qte = Singleton<QTEManager>.GetInstance().GetQTE(qteEvent.ID);
            if (qte == null)
            {
                return false;
            }


            qte.Init(m_cRole, qteEvent.TargetRole);

            ModControlMFS mcsm = qteEvent.TargetRole.GetModule(MODULE_TYPE.MT_CONTROL_MFS) as ModControlMFS;
            // The target role's own state machine is also moved into a QTE state, using an event
            // built with ControlEventQTE(true).
            mcsm.ChangeState(new ControlEventQTE(true));///状态被打断
        }
        else if (qteEvent.ID < 0)
        {
			qte = null;
			doNothing = true;
        }
        else
        {
            qte = Singleton<QTEManager>.GetInstance().GetQTE(qteEvent.ID);
            if (qte == null)
            {
                return false;
            }

            qte.Init(m_cRole);
        }

        // When the role is the player and a weapon is active, the weapon is put away before the
        // QTE runs.
        if(m_cRole._roleType == ROLE_TYPE.RT_PLAYER && Player.Instance.weaponManager.weaponeActive)
        {
            Player.Instance.weaponManager.CloseWeapon();
        }
		return true;
	}

	public override void OnExit()
	{
        base.OnExit();

        if (qte != null)
        {
            qte.Quit();
        }

        // The target role is reset to idle only after the QTE has quit, which undoes the switch
        // made on entry.
        if (qte != null && qte.GetTargetRole() != null)
        {
            ModControlMFS mcsm = qte.GetTargetRole().GetModule(MODULE_TYPE.MT_CONTROL_MFS) as ModControlMFS;
            mcsm.ChangeStateToIdle();
        }
		
		m_cControlMfs.ChangeStateToIdle();
	}

    /// <summary>
    /// Repeats OnExit's quit and target-role reset, but does not request idle for this role.
    /// </summary>
    public override bool Destory()
    {
        base.Destory();

        if (qte != null)
        {
            qte.Quit();
        }

        if (qte != null && qte.GetTargetRole() != null)
        {
            ModControlMFS mcsm = qte.GetTargetRole().GetModule(MODULE_TYPE.MT_CONTROL_MFS) as ModControlMFS;
            mcsm.ChangeStateToIdle();
        }

        return true;
    }

    public override void EnterProcess()
    {
        base.EnterProcess();

        if (modBevAi != null)
            modBevAi.bPause = true;
    }

    public override void ExitProcess()
    {
        base.ExitProcess();
        if (modBevAi != null)
            modBevAi.bPause = false;
    }
}
