/*
 * One role carrying or controlling another: the carrier (role), the point on it the carried role
 * is held at (bindTrans) and how (type: carried, or controlled by the carrier's input).
 */
using UnityEngine;

public class BindRoleInfo
{
	public Player role;
	public Transform bindTrans;
	public BindRoleType_L type = BindRoleType_L.Carry;

	public BindRoleInfo()
	{
	}

	public BindRoleInfo(Player carrier, Transform point, BindRoleType_L bindType)
	{
		role = carrier;
		bindTrans = point;
		type = bindType;
	}
}
