/*
 * One row of the role model table: the prefab path of a model, the animation set its clips come
 * from (AniInfoStaticManager) and the attack tables it uses.
 */
using System.Collections.Generic;

public class RoleModelInfo
{
	public int ID;
	public string Path = string.Empty;
	public int AnimationIndex;
	public List<int> AttackTable = new List<int>();
}
