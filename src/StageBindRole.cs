/*
 * Reparents the player under m_TargetPoint on a Bind request and restores its earlier parent, kept
 * per role in info, on UnBind. A request for the state already held changes nothing, but once the
 * base check passes the call still returns true.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageBindRole: StageState
{
	protected const int Bind = 0;
	protected const int UnBind = 1;

	public GameObject m_TargetPoint;

	private Dictionary<Role, Transform> info = new Dictionary<Role, Transform>();

	public override bool Excute(StageGateTriggerArgs args)
	{
		if (!base.Excute(args))
			return false;
		if (args.State == Bind && m_State != Bind)
		{
			m_State = Bind;
			Role role = Player.Instance;
			if(role != null)
			{
				info.Add(role,role.GetTrans().parent);
				role.roleGameObject.RoleTransform.parent = m_TargetPoint.transform;
			}
		}
		else if (args.State == UnBind && m_State != UnBind)
		{
			m_State = UnBind;
			Role role = Player.Instance;
			if(role != null && info.ContainsKey(role))
			{
				role.GetTrans().parent = info[role];
				info.Remove(role);
			}
		}
		return true;
	}
}
