/*
 * The name shown above a role (NPCs get one when they are created). It follows the body and keeps
 * the text that the UI draws.
 */
using UnityEngine;

public class RolePop : MonoBehaviour
{
	public Role TheRole;
	public string Text = string.Empty;
	public float Height = 2.2f;

	public static RolePop Create(Role role)
	{
		if (role == null || role.gameObject == null)
			return null;
		RolePop pop = role.gameObject.GetComponent<RolePop>();
		if (pop == null)
			pop = role.gameObject.AddComponent<RolePop>();
		pop.TheRole = role;
		pop.Text = role.RoleName;
		return pop;
	}
}
