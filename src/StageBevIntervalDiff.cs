/*
 * Runs a list of keys in order: the first key's callback fires on the first Start update, each
 * key's time is the wait before the next key, and the last key's time is the wait before the
 * time-end callback.
 */
using UnityEngine;
public class StageBevIntervalDiff : UpdateBevBase
{
	/// <summary>
	/// 这个是多差异时间调用
	/// </summary>
	public enum BevType
	{
		None = 0,
		Start,
		End,
		TimeEnd,
	}
	public class Key
	{
		public float m_Time;
		public Callback<float> m_Callback;
	}
	float m_AfterTime;
	float m_Time;
	int m_Index;
	BevType m_BevType;
	Callback<float> m_CallbackTimeEnd;
	public StageBevIntervalDiff(Key[] keys ,Callback<float> callBackTimeEnd)
	{
		m_Keys = keys;
		m_CallbackTimeEnd = callBackTimeEnd;
		ChangeBev (BevType.None);
	}
	public void ChangeBev( BevType bevtype )
	{
		if (bevtype == BevType.Start) {
			m_CurIndex = 0;
			m_Time = 0.0f;
			m_AfterTime = 0.0f;
			// With no keys the state goes straight to End with a zero wait, so the next Update
			// triggers TimeEnd.
			if (m_Keys.Length > 0) {
				m_BevType = BevType.Start;
			} else {
				ChangeBev (BevType.End);
			}
		} else if (bevtype == BevType.None) {
			m_BevType = BevType.None;
		} else if (bevtype == BevType.End) {
			m_BevType = BevType.End;
		} else if (bevtype == BevType.TimeEnd) {
			m_BevType = BevType.TimeEnd;
			EventUtility.SafeDo(m_CallbackTimeEnd,m_Time);
		}
	}
	Key [] m_Keys;
	int m_CurIndex;
	public override bool Update()
	{
		if (!base.Update ()) {
			return false;
		}
		if (m_BevType == BevType.Start) {
			if (m_Time >= m_AfterTime) {
				EventUtility.SafeDo(m_Keys[ m_CurIndex ].m_Callback,m_Time);
				m_Time = 0;
				// Example: key times 1 and 2 give key 0 at once, key 1 about 1 s later, and the
				// time-end callback about 2 s after that.
				m_AfterTime = m_Keys[ m_CurIndex ].m_Time;
				if (m_CurIndex >= m_Keys.Length - 1) {
					ChangeBev(BevType.End);
				} else {
					++m_CurIndex;
				}
			} else {
				m_Time += GameTime.deltaTime;
			}
		} else if (m_BevType == BevType.End) {
			if (m_Time >= m_AfterTime) {
				ChangeBev (BevType.TimeEnd);
			} else {
				m_Time += GameTime.deltaTime;
			}
		}
		return true;
	}

}
