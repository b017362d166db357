/*
 * Config row for a soul ball, with a prefab path and behaviour fields.
 */
using UnityEngine;
public class SoulBallInfo : OperableItemInfoBase
{
	public int ID;
	public string PrefabPath;
	public bool AutoActive;
	public int ModId;
	public float ModData;
	public float LastTime;

	public int roleEffectIdx;
}
