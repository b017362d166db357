/*
 * Sits on a role's body and leads from the GameObject back to its Role (RoleBaseFun.
 * GetRoleScriptFromGo, trigger scripts that check what entered them).
 */
using UnityEngine;

public class BindRole : MonoBehaviour
{
	public Role TheRole;

	public void SetRole(Role role)
	{
		TheRole = role;
	}

	public Role GetRole()
	{
		return TheRole;
	}
}
