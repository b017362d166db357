/*
 * Mechanism config row. Count 0 means single-use and 1 means reusable; Time is the delay before
 * results fire.
 */
using UnityEngine;

public class OperableOrganInfo : OperableItemInfoBase
{
	public int ID;
	public int Do;
	public int Count;
	public string Name;
	public string EffectName;
	public string AniName;
	public int AniID;
	public float Time;
	public string StageName;
	public string StageColl;

	public float EffectPositionX;
	public float EffectPositionY;
	public float EffectPositionZ;
}
