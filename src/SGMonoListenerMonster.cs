/*
 * Once per interval, polls for enemies within the scaled radius of its sphere collider. It fires
 * one action list when enemies first appear and another when none remain. Update detects each
 * change, sets m_bInOut to pick the direction and calls Excute, which routes to ExcuteIn or
 * ExcuteOut.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(SphereCollider))]
public class SGMonoListenerMonster : SGMonoListener
{
	private List<int>			m_lstInActions = new List<int>();
	private List<int>			m_lstOutActions = new List<int>();
	/// <summary>
	/// Enemy count recorded when enemies appear. Only whether it is zero matters, since it is not
	/// refreshed while enemies stay.
	/// </summary>
	private int					m_iMonsterCount;
	private float				m_fIntervalTime	= 1.0f;
	private float				m_fStartTime;
	private bool				m_bInOut;

	private SphereCollider		m_cSphere;

	public override void Setting(List<string> args)
	{
		base.Setting(args);
		// Two counted lists from position 3: the values 2, a, b, 1, c give in actions a and b and
		// out action c.
		int iIndex = 3;
		m_lstInActions.Clear();
		m_lstOutActions.Clear();
		int iNum = int.Parse(args[iIndex++]);
		for(int i=0; i<iNum; i++)
		{
			m_lstInActions.Add(int.Parse(args[iIndex++]));
		}
		iNum = int.Parse(args[iIndex++]);
		for(int i=0; i<iNum; i++)
		{
			m_lstOutActions.Add(int.Parse(args[iIndex++]));
		}
	}
	
	public override bool Excute()
	{
		if(!base.Excute())
		{
			return false;
		}
		if(m_bInOut)
		{
			ExcuteIn();
		}
		else
		{
			ExcuteOut();
		}
		return true;
	}

	private void ExcuteIn()
	{
		if(!base.Excute())
		{
			return;
		}
		foreach(int iAction in m_lstInActions)
		{
			Singleton<EventActionManager>.GetInstance().ExcuteEvent(iAction, new EventActionFactor());
		}
	}

	private void ExcuteOut()
	{
		if(!base.Excute())
		{
			return;
		}
		foreach(int iAction in m_lstOutActions)
		{
			Singleton<EventActionManager>.GetInstance().ExcuteEvent(iAction, new EventActionFactor());
		}
	}

    protected override void Start()
    {
		m_fStartTime = GameTime.time;
		m_cSphere = GetComponent<SphereCollider>();
		// The collider is switched off and used only for its radius.
		m_cSphere.enabled = false;
    }

    void Update()
    {
		if (!GetEnable())
		{
			return;
		}
		if(GameTime.time - m_fStartTime < m_fIntervalTime)
		{
			return;
		}
		m_fStartTime = GameTime.time;

		// The search radius uses only the local x scale of the collider's transform: radius 2 with
		// local scale x 3 searches 6 units.
		List<Role> lstRole = SceneManager.RoleMan.GetNearestEnmitys(Player.Instance, transform.position, m_cSphere.radius * m_cSphere.transform.localScale.x);
		if (lstRole.Count > 0)
		{
			if(m_iMonsterCount == 0)
			{
				m_iMonsterCount = lstRole.Count;
				m_bInOut = true;
				Excute();
			}
		}
		else
		{
			if (m_iMonsterCount > 0)
			{
				m_iMonsterCount = 0;
				m_bInOut = false;
				Excute();
			}
		}
    }
}
