/*
 * Repeats a callback at a fixed interval in game time for as long as the state is Start, with no
 * end; ChangeBev(Start) restarts the count only when it is not already running.
 */
using UnityEngine;

public class StageBevInterval : UpdateBevBase
{
	/// <summary>
	/// 这个是时间一到马上触发
	/// </summary>
	Callback<float> m_Callback;
	float m_IntervalTime;
	float m_Time;
	int m_Index;
	BevType m_BevType;
	public enum BevType
	{
		None = 0,
		Start,
	}
	public StageBevInterval(float time,Callback<float> callback)
	{
		m_Callback = callback;
		m_IntervalTime = time;
		m_Time = 0.0f;
		m_Index = 0;
		m_BevType = BevType.None;
	}
	public void ChangeBev(BevType bevtype)
	{
		if (bevtype == BevType.Start && m_BevType != BevType.Start) {
			m_BevType = bevtype;
			m_Time = 0.0f;
			m_Index = 0;
		} else if (bevtype == BevType.None) {
			m_BevType = bevtype;
		}
	}
	public override bool Update()
	{
		if (!base.Update()) {
			return false;
		}

		if (m_BevType == BevType.Start) {
			m_Time += GameTime.deltaTime;
			// The n-th call waits for n times the interval, so with 0.5 the calls come at 0, 0.5
			// and 1.0 seconds, at most one per frame.
			if (m_Time >=  m_IntervalTime*m_Index) {
				if(m_Callback!=null)
				{
					m_Callback (m_Time);
				}
				++ m_Index;
			}
		}
		return true;
	}
}
