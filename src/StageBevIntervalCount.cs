/*
 * Calls a callback with an increasing index at a fixed interval while in the Start state, then
 * moves to End and makes Update return false after the last call.
 */
using UnityEngine;

public class StageBevIntervalCount : UpdateBevBase {
	/// <summary>
	/// 这个是时间一到马上触发
	/// </summary>
	Callback<int> m_Callback;
	float m_IntervalTime;
	float m_Time;
	int m_Index;
	int m_MaxCount;
	public enum BevType
	{
		None = 0,
		Start,
		End,
	}
	BevType m_BevType;
	public StageBevIntervalCount(float time,Callback<int> callback,int count)
	{
		m_Callback = callback;
		m_IntervalTime = time;
		m_Time = 0.0f;
		m_Index = 0;
		m_MaxCount = count;
		ChangeBev (BevType.None);
	}
	public void ChangeBev(BevType type)
	{
		m_BevType = type;
		if (m_BevType == BevType.Start) {
			m_Time = 0.0f;
			m_Index = 0;
		}
	}
	public override bool Update()
	{
		if (!base.Update ()) {
			return false;
		}
		if (m_BevType == BevType.Start) {
			if (m_Time >=  m_IntervalTime*m_Index) {
				if (m_Callback != null) {
					m_Callback (m_Index);
				}
				++m_Index;
				// Indices run from 0 through the count, so a count of 2 gives three calls (0, 1,
				// 2); time does not advance on a frame that makes a call.
				if (m_Index > m_MaxCount) {
					
					m_BevType = (BevType.End);
					return false;
				}
			} else {
				m_Time += GameTime.deltaTime;
			}
		}
		return true;
	}
}
