/*
 * While the gate is enabled, fires every configured event action again each time the interval
 * elapses.
 */
using System.Collections.Generic;
using UnityEngine;

public class SGMonoLooperTime : SGMonoLooper
{
	private float				m_fIntervalTime;
	private float				m_fStartTime;

	public override void Setting(List<string> args)
	{
		base.Setting(args);
		int iIndex = 3;
		m_fIntervalTime = float.Parse(args[iIndex++]);
		// Every value after the interval is read as an action id, up to the end of the list.
		m_lstActions.Clear();
		while(iIndex < args.Count)
		{
			m_lstActions.Add(int.Parse(args[iIndex++]));
		}		
	}
	
	public override bool Excute()
	{
		if(!base.Excute())
		{
			return false;
		}
		foreach(int iAction in m_lstActions)
		{
			Singleton<EventActionManager>.GetInstance().ExcuteEvent(iAction, new EventActionFactor());
		}
		return true;
	}

    void Update()
    {
		// m_fStartTime starts at 0, so the first firing waits until the clock passes the interval.
		// An interval of 0 fires every frame.
		if(GetEnable() && GameTime.time - m_fStartTime >= m_fIntervalTime)
		{
			m_fStartTime = GameTime.time;
			Excute();
		}
    }
}
