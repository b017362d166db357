/*
 * The hotkey registry. Screens bind UI keys (addUIKey: Esc, C, B, K, M ...), level objects bind
 * normal play keys (addNormalKey), tools bind Ctrl+key (addCtrlKey). Each frame Update calls the
 * callback of every bound key that went down. KeyGroupMask switches whole groups off (a message
 * box or a QTE sets None); hotKeyEnabled off (a menu, a dialogue, a feature state) stops the play
 * keys while the UI keys still answer, so the key that opened a menu also closes it. controlRole is
 * the role the player's keys drive (the player, or the role it is bound to): while input, the play
 * keys and the Normal group are on, the move axes (W/A/S/D, arrows; relative to the camera) walk
 * it, letting go ends the walk, the left mouse button starts its weapon combo (held, it gathers
 * strength, and letting it go casts the gathered skill once the strength is full) and Space jumps it
 * (toward where it walks), Shift rolls it (toward where it walks, else ahead); the use key (InputManager's mutual key, F) uses the first operable in
 * the player's reach that can be used now. The keys only act when the role is free: standing, walking, in the
 * combat idle or in a state that marked itself free.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class KeyManager : MonoBehaviour
{
	[Flags]
	public enum eKeyGroupMask
	{
		None = 0,
		Normal = 1,
		UI = 2,
		Ctrl = 4,
		All = Normal | UI | Ctrl,
	}

	public static bool hotKeyEnabled = true;
	public static eKeyGroupMask KeyGroupMask = eKeyGroupMask.All;
	public static Role controlRole;

	public const KeyCode ATTACK_KEY = KeyCode.Mouse0;
	public const KeyCode JUMP_KEY = KeyCode.Space;
	public const KeyCode ROLL_KEY = KeyConstant.LeftShift;

	/// <summary>
	/// Seconds the attack key is held before the player gathers strength.
	/// </summary>
	public const float GATHER_HOLD_TIME = 0.4f;

	/// <summary>
	/// Seconds the attack key has been held since it went down; below 0 when it is not held.
	/// </summary>
	private static float s_fAttackHeld = -1f;

	/// <summary>
	/// Seconds of walking ahead of the role that a walk key aims at.
	/// </summary>
	private const float WALK_AHEAD_TIME = 0.5f;

	/// <summary>
	/// The role that the move keys walk now, null when they walk none.
	/// </summary>
	private static Role s_cKeyWalkRole;

	private static Dictionary<KeyCode, Callback> s_UIKeys = new Dictionary<KeyCode, Callback>();
	private static Dictionary<KeyCode, Callback> s_NormalKeys = new Dictionary<KeyCode, Callback>();
	private static Dictionary<KeyCode, Callback> s_CtrlKeys = new Dictionary<KeyCode, Callback>();

	/// <summary>
	/// Binds a UI key; a second binding of the same key replaces the first.
	/// </summary>
	public static void addUIKey(KeyCode key, Callback call)
	{
		s_UIKeys[key] = call;
	}

	public static void removeUIKey(KeyCode key)
	{
		s_UIKeys.Remove(key);
	}

	public static void addNormalKey(KeyCode key, Callback call)
	{
		s_NormalKeys[key] = call;
	}

	public static void removeNormalKey(KeyCode key)
	{
		s_NormalKeys.Remove(key);
	}

	/// <summary>
	/// Binds Ctrl+key.
	/// </summary>
	public static void addCtrlKey(KeyCode key, Callback call)
	{
		s_CtrlKeys[key] = call;
	}

	/// <summary>
	/// Forgets every binding (a new game).
	/// </summary>
	public static void Clear()
	{
		s_UIKeys.Clear();
		s_NormalKeys.Clear();
		s_CtrlKeys.Clear();
		hotKeyEnabled = true;
		KeyGroupMask = eKeyGroupMask.All;
		s_cKeyWalkRole = null;
		controlRole = null;
		s_fAttackHeld = -1f;
	}

	private void Update()
	{
		CheckKeys();
		DriveControlRole();
	}

	/// <summary>
	/// Turns the move, attack and jump keys into control events of controlRole (the player when
	/// none is set).
	/// </summary>
	public static void DriveControlRole()
	{
		Role role = controlRole != null ? controlRole : Player.Instance;
		if (s_cKeyWalkRole != null && s_cKeyWalkRole != role)
		{
			StopKeyWalk();
		}
		if (!InputManager.enableInput || !hotKeyEnabled || (KeyGroupMask & eKeyGroupMask.Normal) == 0
			|| role == null || role.modMFS == null || !role.isAlive())
		{
			StopKeyWalk();
			return;
		}
		ModControlMFS mfs = role.modMFS;
		Vector3 move = GetMoveDirection();

		Player player = role as Player;
		if (player != null && InputManager.GetMutualKeyDown())
		{
			foreach (OperableItemBase op in player.EnableOperables.ToArray())
			{
				if (op != null && op.ActiveItem())
				{
					op.Call();
					return;
				}
			}
		}

		if (player != null && DriveGather(player, mfs))
		{
			return;
		}
		if (InputManager.GetKeyDown(ATTACK_KEY) && IsFree(mfs))
		{
			s_cKeyWalkRole = null;
			Vector3 dir = move != Vector3.zero ? move : role.GetTrans().forward;
			mfs.ChangeState(new ControlEventAttack(false, dir, null, 0, 0));
			return;
		}
		if (InputManager.GetKeyDown(JUMP_KEY) && IsFree(mfs))
		{
			s_cKeyWalkRole = null;
			Vector3 start = role.GetPos();
			Vector3 end = start + move * role.GetMoveSpeed() * ControlStateJump.DEFAULT_JUMP_TIME;
			mfs.ChangeState(new ControlEventJump(false, start, end, ControlStateJump.DEFAULT_JUMP_TIME, ControlStateJump.DEFAULT_JUMP_HEIGHT));
			return;
		}
		if (InputManager.GetKeyDown(ROLL_KEY) && IsFree(mfs))
		{
			s_cKeyWalkRole = null;
			Vector3 dir = move != Vector3.zero ? move : role.GetTrans().forward;
			mfs.ChangeState(new ControlEventRoll(false, ACTION_INDEX.AN_DODGE, dir));
			return;
		}
		if (move == Vector3.zero)
		{
			StopKeyWalk();
			return;
		}
		if (!IsFree(mfs))
		{
			return;
		}
		float speed = role.GetMoveSpeed();
		Vector3 target = role.GetPos() + move * Mathf.Max(speed * WALK_AHEAD_TIME, 1f);
		if (mfs.ChangeState(new ControlEventMoveForward(false, target, ACTION_INDEX.AN_RUN, speed, true)))
		{
			s_cKeyWalkRole = role;
		}
	}

	/// <summary>
	/// Holding the attack key past GATHER_HOLD_TIME sends the player into the gather state (its
	/// weapon and talent level give the charge); letting the key go casts the gathered skill once
	/// the strength is full, else ends the gather. True while the gather takes the keys.
	/// </summary>
	private static bool DriveGather(Player player, ModControlMFS mfs)
	{
		if (mfs.GetCurrentStateId() == CONTROL_STATE.GATHER_STRENGTH)
		{
			s_fAttackHeld = -1f;
			if (InputManager.GetKey(ATTACK_KEY))
			{
				return true;
			}
			ModFight fight = player.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;
			if (!fight.IsStrengthFull || !fight.UseGatherSkill())
			{
				mfs.ChangeStateToIdle();
			}
			return true;
		}
		if (InputManager.GetKeyDown(ATTACK_KEY))
		{
			s_fAttackHeld = 0f;
			return false;
		}
		if (s_fAttackHeld < 0f || !InputManager.GetKey(ATTACK_KEY))
		{
			s_fAttackHeld = -1f;
			return false;
		}
		s_fAttackHeld += GameTime.deltaTime;
		if (s_fAttackHeld < GATHER_HOLD_TIME)
		{
			return false;
		}
		s_fAttackHeld = -1f;
		return mfs.ChangeState(new ControlEventGatherStrength(false));
	}

	/// <summary>
	/// The ground direction of the move axes: forward is away from the main camera (the world's
	/// +z without one); zero when no axis is held.
	/// </summary>
	public static Vector3 GetMoveDirection()
	{
		float h = InputManager.GetHorizontal();
		float v = InputManager.GetVertical();
		if (h == 0f && v == 0f)
		{
			return Vector3.zero;
		}
		Vector3 forward = Vector3.forward;
		Vector3 right = Vector3.right;
		Camera cam = Camera.main;
		if (cam != null)
		{
			Vector3 f = cam.transform.forward;
			f.y = 0f;
			if (f.sqrMagnitude > 0.0001f)
			{
				forward = f.normalized;
				right = new Vector3(forward.z, 0f, -forward.x);
			}
		}
		Vector3 dir = forward * v + right * h;
		return dir.sqrMagnitude > 0.0001f ? dir.normalized : Vector3.zero;
	}

	/// <summary>
	/// Whether the keys may give the role a new action now.
	/// </summary>
	private static bool IsFree(ModControlMFS mfs)
	{
		ControlStateBase cur = mfs.CurrentState;
		if (cur == null || cur.IsFree)
		{
			return true;
		}
		switch (cur.StateId)
		{
			case CONTROL_STATE.IDLE:
			case CONTROL_STATE.ATTACK_IDLE:
			case CONTROL_STATE.BACK_WEAPON:
			case CONTROL_STATE.CASUAL:
			case CONTROL_STATE.WALK_FORWARD:
				return true;
		}
		return false;
	}

	/// <summary>
	/// Ends the walk that the move keys started, if the role still walks.
	/// </summary>
	private static void StopKeyWalk()
	{
		Role role = s_cKeyWalkRole;
		s_cKeyWalkRole = null;
		if (role != null && role.modMFS != null && role.modMFS.GetCurrentStateId() == CONTROL_STATE.WALK_FORWARD)
		{
			role.modMFS.ChangeStateToIdle();
		}
	}

	/// <summary>
	/// Calls the bound callbacks of the keys that went down this frame.
	/// </summary>
	public static void CheckKeys()
	{
		if (!InputManager.enableInput || KeyGroupMask == eKeyGroupMask.None)
		{
			return;
		}
		bool ctrl = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
		if (ctrl)
		{
			if ((KeyGroupMask & eKeyGroupMask.Ctrl) != 0)
			{
				Fire(s_CtrlKeys);
			}
			return;
		}
		if ((KeyGroupMask & eKeyGroupMask.UI) != 0)
		{
			Fire(s_UIKeys);
		}
		if ((KeyGroupMask & eKeyGroupMask.Normal) != 0 && hotKeyEnabled)
		{
			Fire(s_NormalKeys);
		}
	}

	private static void Fire(Dictionary<KeyCode, Callback> keys)
	{
		if (keys.Count == 0)
		{
			return;
		}
		// A callback may bind or free keys, so the pressed ones are collected first.
		List<Callback> calls = new List<Callback>();
		foreach (KeyValuePair<KeyCode, Callback> pair in keys)
		{
			if (pair.Value != null && Input.GetKeyDown(pair.Key))
			{
				calls.Add(pair.Value);
			}
		}
		foreach (Callback call in calls)
		{
			try
			{
				call();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}
}
