/*
 * Two item types that add nothing to CItemBase beyond their own type.
 */
using UnityEngine;

public class CFolder : CItemBase
{
	public CFolder()
	{
	}
}
public class CItem : CItemBase
{
	public CItem()
	{
	}
}
