/*
 * Input record holding a Type flag plus float, int and bool value slots; a default instance has
 * every field zeroed.
 */
using UnityEngine;

public struct PlayerInputValue
{
	public PLAYER_CONTROL_INPUTFLAG Type;

	public float FloatValue;

	public int IntValue;

	public bool BoolValue;
}
