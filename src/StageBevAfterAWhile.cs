/*
 * Fires a callback once after a delay in game time: in the Start state Update adds each frame's
 * delta to the elapsed time, and once that reaches the delay the callback gets the elapsed time,
 * the state becomes End and Update returns false for that frame.
 */
using UnityEngine;

public class StageBevAfterAWhile : UpdateBevBase {
	/// <summary>
	/// 在一段时间之后触发
	/// </summary>
	Callback<float> m_Callback;
	float m_Time;
	float m_AfterTime;
	BevType m_BevType;
	public enum BevType
	{
		None = 0,
		Start,
		End,
	}
	public StageBevAfterAWhile(float time,Callback<float> callback,BevType bevtype)
	{
		m_Callback = callback;
		m_AfterTime = time;
		m_Time = 0.0f;
		ChangeBev (bevtype);
	}
	public override void Reset()
	{
		base.Reset();
		m_Time = 0.0f;
	}
	/// <summary>
	/// Changes the bev.
	/// </summary>
	/// <param name="bevtype">Bevtype.</param>
	public void ChangeBev(BevType bevtype)
	{
		if (bevtype == BevType.Start) {
			m_Time = 0.0f;
			m_BevType = BevType.Start;
		} else if (bevtype == BevType.None) {
			m_BevType = BevType.None;
		} else if (bevtype == BevType.End) {
			m_BevType = BevType.End;
		}
	}
	public override bool Update ()
	{
		if (!base.Update ()) {
			return false;
		}
		if (m_BevType == BevType.Start) {
			// Checked before this frame's delta is added, so a delay of 0 fires on the first Start
			// update.
			if (m_Time >= m_AfterTime) {
				if(m_Callback!=null)
				{
					m_Callback(m_Time);
				}
				ChangeBev(BevType.End);
				return false;
			}
			m_Time+=GameTime.deltaTime;
		}
		return true;
	}
}
