/*
 * A role's push collider: a trigger sphere on a child of the role's body that pushes the other
 * roles it overlaps out of the way (on the ground plane), so that a body which has no solid
 * collider against them (a puppet following the player) does not stand inside them.
 * Create(body, radius, height) adds it.
 */
using UnityEngine;

public class PushCollider : MonoBehaviour
{
	public const string CHILD_NAME = "PushCollider";

	public float Radius = 1f;
	public float Height = 1f;

	private GameObject m_cOwner;

	/// <summary>
	/// Adds the push collider to body (or returns the one it has): a trigger sphere of radius,
	/// its centre height above the body's origin.
	/// </summary>
	public static PushCollider Create(GameObject body, float radius, float height)
	{
		if (body == null)
			return null;
		Transform old = body.transform.Find(CHILD_NAME);
		if (old != null && old.GetComponent<PushCollider>() != null)
			return old.GetComponent<PushCollider>();
		GameObject go = new GameObject(CHILD_NAME);
		go.transform.parent = body.transform;
		go.transform.localPosition = new Vector3(0f, height, 0f);
		go.transform.localRotation = Quaternion.identity;
		go.layer = body.layer;
		SphereCollider sphere = go.AddComponent<SphereCollider>();
		sphere.isTrigger = true;
		sphere.radius = radius;
		PushCollider push = go.AddComponent<PushCollider>();
		push.Radius = radius;
		push.Height = height;
		push.m_cOwner = body;
		return push;
	}

	void OnTriggerStay(Collider other)
	{
		if (other == null || m_cOwner == null || other.transform.IsChildOf(m_cOwner.transform))
			return;
		Role role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(other.gameObject);
		if (role == null || role.gameObject == m_cOwner || role.GetTrans() == null)
			return;
		Vector3 d = role.GetPos() - transform.position;
		d.y = 0f;
		float dis = d.magnitude;
		if (dis >= Radius)
			return;
		Vector3 dir = dis > 0.001f ? d / dis : m_cOwner.transform.forward;
		Vector3 move = dir * (Radius - dis);
		CharacterController cc = role.roleGameObject.RoleController;
		if (cc != null && cc.enabled)
			cc.Move(move);
		else
			role.SetPos(role.GetPos() + move);
	}
}
