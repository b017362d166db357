/*
 * Fields shared by every saved operable item; PrintData logs them on one line.
 */
using UnityEngine;

[System.Serializable]
public class OperableSaveDataBase
{
	public int id;
	public OperableItemBase.OperableItemType type;
	public bool bState;
	public int index;

	public bool useAble;

	public virtual void PrintData()
	{
		Logger.Log("Operable    id:" + id + ",type:" + type + ",bState:" + bState + ",index:" + this.index + ",useAble:" + useAble + ".");
	}
}
