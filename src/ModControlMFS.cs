/*
 * The control state machine of a role (MFS): the role is in one ControlStateBase at a time (idle,
 * walk, attack, hurt, skill, roll ...). ChangeState(event) moves it into the state that the
 * event's input asks for: the current state may refuse to be replaced (Destory false, or
 * IsLocked) unless the event is forced, and the new state may refuse the event (OnEnter false).
 * Process updates the current state every frame; a state whose Update returns false has ended:
 * its OnExit picks the next state, or the machine goes back to idle. The states are made on first
 * use, one object per state, by class name (ControlState + name).
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ModControlMFS : Module
{
	private GameObject m_cGameObject;
	private ControlStateBase m_cCurState;
	private Dictionary<CONTROL_STATE, ControlStateBase> m_dicState = new Dictionary<CONTROL_STATE, ControlStateBase>();

	private static readonly Dictionary<CONTROL_STATE, string[]> s_dicStateClass = new Dictionary<CONTROL_STATE, string[]>
	{
		{ CONTROL_STATE.IDLE, new string[] { "ControlStateIdle" } },
		{ CONTROL_STATE.ATTACK_IDLE, new string[] { "ControlStateAttackIdle" } },
		{ CONTROL_STATE.WALK_FORWARD, new string[] { "ControlStateWalkForward", "ControlStateMoveForward", "ControlStateWalk" } },
		{ CONTROL_STATE.ATTACK, new string[] { "ControlStateAttack" } },
		{ CONTROL_STATE.HURT, new string[] { "ControlStateHurt" } },
		{ CONTROL_STATE.REBORN, new string[] { "ControlStateReborn" } },
		{ CONTROL_STATE.SKILL, new string[] { "ControlStateSkill" } },
		{ CONTROL_STATE.BACK_WEAPON, new string[] { "ControlStateBackWeapon" } },
		{ CONTROL_STATE.DIE, new string[] { "ControlStateDie" } },
		{ CONTROL_STATE.FALLING, new string[] { "ControlStateFalling" } },
		{ CONTROL_STATE.SHOWTIME, new string[] { "ControlStateShowTime" } },
		{ CONTROL_STATE.HORIZONTAL, new string[] { "ControlStateHorizontal", "ControlStateMoveHorizontal" } },
		{ CONTROL_STATE.FALL_BACK, new string[] { "ControlStateFallBack", "ControlStateMoveFallBack" } },
		{ CONTROL_STATE.FLEE, new string[] { "ControlStateFlee" } },
		{ CONTROL_STATE.ROTATE, new string[] { "ControlStateRotate" } },
		{ CONTROL_STATE.MOVIE, new string[] { "ControlStateMovie" } },
		{ CONTROL_STATE.CASUAL, new string[] { "ControlStateCasual" } },
		{ CONTROL_STATE.ROLL, new string[] { "ControlStateRoll" } },
		{ CONTROL_STATE.SPAWN, new string[] { "ControlStateSpawn" } },
		{ CONTROL_STATE.FEATURE, new string[] { "ControlStateFeature" } },
		{ CONTROL_STATE.JUMP, new string[] { "ControlStateJump" } },
		{ CONTROL_STATE.BUFF, new string[] { "ControlStateBuff" } },
		{ CONTROL_STATE.WEAKNESS, new string[] { "ControlStateWeakness" } },
		{ CONTROL_STATE.QTE, new string[] { "ControlStateQTE" } },
		{ CONTROL_STATE.BE_CONTROLL, new string[] { "ControlStateBeControl" } },
		{ CONTROL_STATE.SWIM, new string[] { "ControlStateSwim" } },
		{ CONTROL_STATE.FLY, new string[] { "ControlStateFly" } },
		{ CONTROL_STATE.PUSH, new string[] { "ControlStatePush" } },
		{ CONTROL_STATE.WALK_SURROUND, new string[] { "ControlStateWalkSurround" } },
		{ CONTROL_STATE.GATHER_STRENGTH, new string[] { "ControlStateGatherStrength" } },
		{ CONTROL_STATE.BOSS_SHOW, new string[] { "ControlStateBossShow" } },
	};

	public ModControlMFS(GameObject go, Role role) : base(role)
	{
		ModType = MODULE_TYPE.MT_CONTROL_MFS;
		m_cGameObject = go;
	}

	public ControlStateBase CurrentState
	{
		get { return m_cCurState; }
	}

	public CONTROL_STATE GetCurrentStateId()
	{
		return m_cCurState != null ? m_cCurState.StateId : CONTROL_STATE.NONE;
	}

	/// <summary>
	/// The state an input leads to.
	/// </summary>
	public static CONTROL_STATE GetStateByInput(CONTROL_INPUT input)
	{
		switch (input)
		{
			case CONTROL_INPUT.IDLE:
			case CONTROL_INPUT.RESTORE_IDLE:
				return CONTROL_STATE.IDLE;
			case CONTROL_INPUT.ATTACK_IDLE:
			case CONTROL_INPUT.RESTORE_ATTACK_IDLE:
				return CONTROL_STATE.ATTACK_IDLE;
			case CONTROL_INPUT.MAX:
				return CONTROL_STATE.MAX;
			case CONTROL_INPUT.NONE:
				return CONTROL_STATE.NONE;
		}
		CONTROL_STATE state;
		if (Enum.TryParse<CONTROL_STATE>(input.ToString(), out state))
			return state;
		return CONTROL_STATE.NONE;
	}

	/// <summary>
	/// The machine's state object for id, made on first use; null when the game has no such state.
	/// </summary>
	public ControlStateBase GetState(CONTROL_STATE id)
	{
		ControlStateBase state;
		if (m_dicState.TryGetValue(id, out state))
			return state;
		string[] names;
		if (!s_dicStateClass.TryGetValue(id, out names))
			return null;
		CharacterController control = m_cRole != null && m_cRole.roleGameObject != null ? m_cRole.roleGameObject.RoleController : null;
		foreach (string name in names)
		{
			Type t = typeof(ModControlMFS).Assembly.GetType(name);
			if (t == null || !typeof(ControlStateBase).IsAssignableFrom(t))
				continue;
			state = Activator.CreateInstance(t, new object[] { m_cRole, control, this }) as ControlStateBase;
			break;
		}
		m_dicState[id] = state;
		return state;
	}

	public bool ChangeState(ControlEventBase ev)
	{
		if (ev == null || m_cRole == null)
			return false;
		if (!m_cRole.isAlive())
			return false;
		ControlStateBase next = GetState(GetStateByInput(ev.InputId));
		if (next == null)
			return false;
		ControlStateBase cur = m_cCurState;
		if (cur != null)
		{
			if (cur.IsLocked && !ev.Forced)
				return false;
			if (!cur.Destory() && !ev.Forced)
				return false;
		}
		if (!next.OnEnter(ev))
			return false;
		if (cur != null)
			cur.ExitProcess();
		m_cCurState = next;
		next.EnterProcess();
		return true;
	}

	public bool ChangeStateToIdle()
	{
		return ChangeState(new ControlEventIdle(true));
	}

	public override void Process()
	{
		// A dying role's die behaviour has the body: its state stops with it.
		if (m_cCurState == null || m_cRole == null || !m_cRole.isAlive())
			return;
		ControlStateBase cur = m_cCurState;
		if (cur.Update())
			return;
		cur.OnExit();
		if (m_cCurState == cur)
		{
			if (cur.StateId == CONTROL_STATE.IDLE)
				return;
			cur.ExitProcess();
			m_cCurState = null;
			ChangeStateToIdle();
		}
	}

	public override bool Remove()
	{
		if (m_cCurState != null)
		{
			m_cCurState.Destory();
			m_cCurState.ExitProcess();
		}
		m_cCurState = null;
		m_dicState.Clear();
		return true;
	}

	public override void Reset()
	{
		if (m_cCurState != null)
			m_cCurState.ExitProcess();
		m_cCurState = null;
	}
}
