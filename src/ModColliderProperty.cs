/*
 * The attack colliders of a role (or of an effect): the hit sensors (ColliderCheckObject) on its
 * body, by part number in the order they are found (parts count from 1). Start opens them with a
 * hit (FightInfo); each enemy role they touch is hurt once per Start through its ModFight, each
 * breakable (HurtGameObject) through its Hurt, each level gate on a struck object through its
 * OnHit. Stop closes the parts the last Start opened; StopAll closes every sensor.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModColliderProperty : Module
{
	private GameObject m_cRoot;
	private List<ColliderCheckObject> m_lstCheck = new List<ColliderCheckObject>();
	private List<ColliderCheckObject> m_lstOpen = new List<ColliderCheckObject>();
	private FightInfo m_cFightInfo;
	private int m_nHurtBev;
	private List<Role> m_lstHitRole = new List<Role>();
	private List<HurtGameObject> m_lstHitObj = new List<HurtGameObject>();

	public ModColliderProperty(Role role) : base(role)
	{
		ModType = MODULE_TYPE.MT_COLLIDER;
		Init();
	}

	/// <summary>
	/// For an effect's colliders: the sensors under root, no owner role.
	/// </summary>
	public ModColliderProperty(GameObject root) : base(null)
	{
		ModType = MODULE_TYPE.MT_COLLIDER;
		m_cRoot = root;
		Init();
	}

	public override bool Init()
	{
		if (m_cRole != null)
			m_cRoot = m_cRole.gameObject;
		m_lstCheck.Clear();
		if (m_cRoot != null)
		{
			foreach (ColliderCheckObject cco in m_cRoot.GetComponentsInChildren<ColliderCheckObject>())
			{
				// A combined sensor reports for its children, so they are not opened twice.
				if (cco.transform.parent != null && cco.transform.parent.GetComponentInParent<ColliderCheckCombine>() != null)
					continue;
				m_lstCheck.Add(cco);
			}
		}
		return true;
	}

	public void Start()
	{
		Start(m_cFightInfo, m_nHurtBev);
	}

	public void Start(FightInfo info)
	{
		Start(info, m_nHurtBev);
	}

	/// <summary>
	/// Opens every sensor with hit info; hurtBev, when not 0, is the hit reaction of the targets.
	/// </summary>
	public void Start(FightInfo info, int hurtBev)
	{
		Open(info, hurtBev, m_lstCheck);
	}

	/// <summary>
	/// Opens the sensors of the listed parts (1-based; 0 entries are skipped).
	/// </summary>
	public void Start(FightInfo info, int[] parts)
	{
		List<ColliderCheckObject> list = new List<ColliderCheckObject>();
		if (parts != null)
		{
			foreach (int p in parts)
			{
				if (p > 0 && p <= m_lstCheck.Count)
					list.Add(m_lstCheck[p - 1]);
			}
		}
		Open(info, m_nHurtBev, list);
	}

	private void Open(FightInfo info, int hurtBev, List<ColliderCheckObject> list)
	{
		CloseOpen();
		m_cFightInfo = info;
		m_nHurtBev = hurtBev;
		m_lstHitRole.Clear();
		m_lstHitObj.Clear();
		foreach (ColliderCheckObject cco in list)
		{
			if (cco == null)
				continue;
			cco.OnHitEnter = OnHit;
			cco.OpenCheck();
			m_lstOpen.Add(cco);
		}
	}

	private void CloseOpen()
	{
		foreach (ColliderCheckObject cco in m_lstOpen)
		{
			if (cco != null)
				cco.CloseCheck();
		}
		m_lstOpen.Clear();
	}

	public void Stop()
	{
		CloseOpen();
	}

	public void StopAll()
	{
		CloseOpen();
		foreach (ColliderCheckObject cco in m_lstCheck)
		{
			if (cco != null)
				cco.CloseCheck();
		}
	}

	public override bool Remove()
	{
		StopAll();
		return true;
	}

	private void OnHit(object sender, HitEventArgs e)
	{
		if (e == null || e.collider == null || m_cFightInfo == null)
			return;
		GameObject go = e.collider.gameObject;
		Role target = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(go);
		Vector3 point = e.hitPoint != Vector3.zero ? e.hitPoint : e.collider.transform.position;
		if (target != null)
		{
			if (target == m_cRole || m_lstHitRole.Contains(target) || !target.isAlive())
				return;
			Role attacker = m_cFightInfo._role != null ? m_cFightInfo._role : m_cRole;
			if (attacker != null)
			{
				ModOrganization org = attacker.GetModule(MODULE_TYPE.MT_ORGANIZATION) as ModOrganization;
				if (org != null && !org.IsEnmity(target))
					return;
			}
			m_lstHitRole.Add(target);
			ModFight fight = target.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;
			if (fight == null)
				return;
			FightInfo info = m_cFightInfo.Clone();
			info.hurtPoint = point;
			if (m_nHurtBev != 0)
				info.hurtBev = m_nHurtBev;
			fight.Hurt(info);
			return;
		}
		HurtGameObject hurt = go.GetComponent<HurtGameObject>();
		if (hurt != null && !m_lstHitObj.Contains(hurt))
		{
			m_lstHitObj.Add(hurt);
			FightInfo info = m_cFightInfo.Clone();
			info.hurtPoint = point;
			hurt.Hurt(info);
		}
		// A level gate that reacts to hits (SGMonoTriggerOnHit, SGMonoRoadblock) takes them on its object.
		foreach (StageGateMonoBase gate in go.GetComponents<StageGateMonoBase>())
			gate.OnHit(m_cFightInfo);
	}
}
