/*
 * One buff on a role: a row of the buff table (what it changes, by how much, for how long) and
 * when it started. The named ids are buffs that code gives by name.
 */
using UnityEngine;

public class Buff
{
	public const int Buff_ZM_1 = 901;
	public const int Buff_ZM_2 = 902;
	public const int Buff_ZM_3 = 903;

	public int ID;
	public BUFF_VALUE_TYPE ValueType = BUFF_VALUE_TYPE.NONE;
	public float Value;
	/// <summary>
	/// Seconds; 0 or less lasts until it is removed.
	/// </summary>
	public float Duration;
	public bool IsDebuff;
	public string IconPath = string.Empty;

	public float StartTime;
	/// <summary>
	/// The attribute change actually made, undone on removal.
	/// </summary>
	public float AppliedValue;

	public Buff Clone()
	{
		return (Buff)MemberwiseClone();
	}

	public bool IsOver(float now)
	{
		return Duration > 0f && now - StartTime >= Duration;
	}

	public float LeftTime(float now)
	{
		if (Duration <= 0f)
			return -1f;
		return Mathf.Max(0f, Duration - (now - StartTime));
	}
}
