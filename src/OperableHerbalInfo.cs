/*
 * One herb config row. A Do value of 1 makes it usable, and DropRuleList holds five rule IDs.
 */
using UnityEngine;
using System.Collections.Generic;

public class OperableHerbalInfo : OperableItemInfoBase
{
	public int ID;
	public int Do;
	public int LootID;
	public string Name;
	public string AniName;
	public int OpenSoundID;

	public List<int> DropRuleList = new List<int>();
}
