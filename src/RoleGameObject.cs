/*
 * The body of a role: the GameObject instantiated from the role's model (RoleModelData gives the
 * prefab path by model id) with what the modules need from it: its Animation, CharacterController,
 * renderers, ragdoll rigidbodies, hit parts, effect and weapon attachment points, and the BindRole
 * component that leads from the body back to the role. CreatGO builds it; Destroy removes it.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoleGameObject
{
	private GameObject m_cBody;
	private int m_nModelID = 0;
	private RoleModelInfo m_cModelInfo;
	private BindRole m_cBind;
	private bool m_bHiding = false;

	private Dictionary<CHILD_EFFECT_POINT, Transform> m_dicEffectTrans = new Dictionary<CHILD_EFFECT_POINT, Transform>();
	private Dictionary<CHILD_RAGDOLL_POINT, Rigidbody> m_dicRagdoll = new Dictionary<CHILD_RAGDOLL_POINT, Rigidbody>();
	private Dictionary<HARM_PART, ColliderCheckObject> m_dicHarmPart = new Dictionary<HARM_PART, ColliderCheckObject>();

	public RoleGameObject()
	{
		foreach (CHILD_EFFECT_POINT p in System.Enum.GetValues(typeof(CHILD_EFFECT_POINT)))
			m_dicEffectTrans[p] = null;
	}

	#region 创建
	/// <summary>
	/// Instantiates model modelID at pos/rot. A model the table does not know, or whose prefab is
	/// missing, gives a bare body (a GameObject with a CharacterController), so the role still
	/// works. False only when modelID is not in the model table.
	/// </summary>
	public bool CreatGO(int modelID, Vector3 pos, Quaternion rot)
	{
		m_nModelID = modelID;
		m_cModelInfo = Singleton<RoleModelData>.GetInstance().GetRoleModelInfo(modelID);

		GameObject prefab = null;
		if (m_cModelInfo != null && !string.IsNullOrEmpty(m_cModelInfo.Path))
			prefab = ResourceLoader.Load(m_cModelInfo.Path, typeof(GameObject)) as GameObject;

		if (prefab != null)
			m_cBody = Object.Instantiate(prefab, pos, rot) as GameObject;
		if (m_cBody == null)
		{
			m_cBody = new GameObject("Role" + modelID);
			m_cBody.transform.position = pos;
			m_cBody.transform.rotation = rot;
		}
		m_cBody.name = m_cBody.name.Replace(EnemyConfig.CLONE_NAME, "");

		if (m_cBody.GetComponent<CharacterController>() == null)
			m_cBody.AddComponent<CharacterController>();
		m_cBind = m_cBody.GetComponent<BindRole>();
		if (m_cBind == null)
			m_cBind = m_cBody.AddComponent<BindRole>();

		CollectParts();
		m_bHiding = false;
		return m_cModelInfo != null;
	}

	private void CollectParts()
	{
		Transform root = m_cBody.transform;
		List<CHILD_EFFECT_POINT> keys = new List<CHILD_EFFECT_POINT>(m_dicEffectTrans.Keys);
		foreach (CHILD_EFFECT_POINT p in keys)
			m_dicEffectTrans[p] = NS_RoleBaseFun.RoleBaseFun.FindDescendants(root, p.ToString());
		if (m_dicEffectTrans[CHILD_EFFECT_POINT.TOP] == null)
			m_dicEffectTrans[CHILD_EFFECT_POINT.TOP] = root;

		m_dicRagdoll.Clear();
		foreach (CHILD_RAGDOLL_POINT p in System.Enum.GetValues(typeof(CHILD_RAGDOLL_POINT)))
		{
			Transform t = NS_RoleBaseFun.RoleBaseFun.FindDescendants(root, p.ToString());
			if (t != null && t.rigidbody != null)
				m_dicRagdoll[p] = t.rigidbody;
		}

		m_dicHarmPart.Clear();
		foreach (HARM_PART p in System.Enum.GetValues(typeof(HARM_PART)))
		{
			Transform t = NS_RoleBaseFun.RoleBaseFun.FindDescendants(root, p.ToString());
			if (t != null)
			{
				ColliderCheckObject cco = t.GetComponent<ColliderCheckObject>();
				if (cco != null)
					m_dicHarmPart[p] = cco;
			}
		}
	}

	public void Destroy()
	{
		if (m_cBody != null)
			Object.Destroy(m_cBody);
		m_cBody = null;
		m_cBind = null;
	}
	#endregion

	#region 属性
	public GameObject RoleBody
	{
		get { return m_cBody; }
	}

	public Transform RoleTransform
	{
		get { return m_cBody != null ? m_cBody.transform : null; }
	}

	public int ModelID
	{
		get { return m_nModelID; }
	}

	public RoleModelInfo ModelInfo
	{
		get { return m_cModelInfo; }
	}

	public BindRole RoleBind
	{
		get { return m_cBind; }
	}

	public Animation RoleAnimation
	{
		get
		{
			if (m_cBody == null)
				return null;
			Animation ani = m_cBody.GetComponent<Animation>();
			if (ani == null)
				ani = m_cBody.GetComponentInChildren<Animation>();
			return ani;
		}
	}

	public CharacterController RoleController
	{
		get { return m_cBody != null ? m_cBody.GetComponent<CharacterController>() : null; }
	}

	/// <summary>
	/// The body's own hit sensor, used by skills that hit with the body.
	/// </summary>
	public ColliderCheckObject RoleColliderCheck
	{
		get
		{
			if (m_cBody == null)
				return null;
			ColliderCheckObject cco = m_cBody.GetComponent<ColliderCheckObject>();
			if (cco == null)
				cco = m_cBody.GetComponentInChildren<ColliderCheckObject>();
			if (cco == null)
				cco = m_cBody.AddComponent<ColliderCheckObject>();
			return cco;
		}
	}

	public Renderer[] Renderers
	{
		get { return m_cBody != null ? m_cBody.GetComponentsInChildren<Renderer>() : new Renderer[0]; }
	}

	public Rigidbody[] Rigidbodys
	{
		get { return m_cBody != null ? m_cBody.GetComponentsInChildren<Rigidbody>() : new Rigidbody[0]; }
	}

	public BodyColliderBehaviour[] RoleBodyCollider
	{
		get { return m_cBody != null ? m_cBody.GetComponentsInChildren<BodyColliderBehaviour>() : new BodyColliderBehaviour[0]; }
	}

	public Dictionary<CHILD_EFFECT_POINT, Transform> EffectTrans
	{
		get { return m_dicEffectTrans; }
	}

	public Dictionary<CHILD_RAGDOLL_POINT, Rigidbody> RagdollTrans
	{
		get { return m_dicRagdoll; }
	}

	public Dictionary<HARM_PART, ColliderCheckObject> HarmPart
	{
		get { return m_dicHarmPart; }
	}

	public bool IsHiding
	{
		get { return m_bHiding; }
	}
	#endregion

	#region 功能
	/// <summary>
	/// Shows or hides the body's renderers (the body keeps running).
	/// </summary>
	public void EnableBodyRender(bool enable)
	{
		m_bHiding = !enable;
		foreach (Renderer r in Renderers)
		{
			if (r != null)
				r.enabled = enable;
		}
	}

	/// <summary>
	/// Deactivates (true) or activates (false) the whole body.
	/// </summary>
	public void DisableBody(bool disable)
	{
		if (m_cBody != null)
			m_cBody.SetActive(!disable);
	}

	/// <summary>
	/// Ragdoll on: the bones' rigidbodies follow physics and the controller is off; off: the
	/// rigidbodies are kinematic and the controller moves the body.
	/// </summary>
	public void EnableRagdoll(bool enable)
	{
		foreach (Rigidbody r in Rigidbodys)
		{
			if (r != null)
				r.isKinematic = !enable;
		}
		CharacterController cc = RoleController;
		if (cc != null)
			cc.enabled = !enable;
	}

	/// <summary>
	/// Switches the colliders of the hit parts on or off, so the role can or cannot be hit.
	/// </summary>
	public void EnableHurtCollider(bool enable)
	{
		if (m_cBody == null)
			return;
		foreach (HurtGameObject hurt in m_cBody.GetComponentsInChildren<HurtGameObject>())
		{
			Collider c = hurt.GetComponent<Collider>();
			if (c != null)
				c.enabled = enable;
		}
	}

	/// <summary>
	/// Binds effect effectID to an effect point of the body; returns the effect's handle.
	/// </summary>
	public int BindEffect(CHILD_EFFECT_POINT point, int effectID, Vector3 posOffset, Vector3 rotOffset)
	{
		Transform t = m_dicEffectTrans.ContainsKey(point) ? m_dicEffectTrans[point] : null;
		if (t == null)
			t = RoleTransform;
		if (t == null)
			return 0;
		return SingletonMono<EffectManager>.GetInstance().AddEffectBind(effectID, t.gameObject);
	}

	/// <summary>
	/// The weapon held at an attachment point, null when there is none.
	/// </summary>
	public GameObject GetAttachGO(ATTACHMENT point)
	{
		if (m_cBody == null)
			return null;
		string name = point == ATTACHMENT.LEFT_WEAPON ? "LEFT_WEAPON" : "RIGHT_WEAPON";
		Transform t = NS_RoleBaseFun.RoleBaseFun.FindDescendants(m_cBody.transform, name);
		if (t == null)
			t = NS_RoleBaseFun.RoleBaseFun.FindDescendants(m_cBody.transform, point == ATTACHMENT.LEFT_WEAPON ? "weapon_l" : "weapon_r");
		return t != null ? t.gameObject : null;
	}
	#endregion
}
