/*
 * Attaches an effect to a target object at its local origin with no rotation, then removes it
 * through the effect manager once its lifetime passes. A null target only logs a warning and
 * leaves the effect unparented, and a lifetime of zero or less keeps it until it is deleted
 * elsewhere.
 */
using UnityEngine;

/// <summary>
/// 特效類別: 光圈.
/// </summary>
public class EffectBind : EffectBase
{
	/// <summary>
	/// 設定類別.
	/// </summary>
	/// <param name="id">識別ID</param>
	/// <param name="obj">父物件</param>
	/// <param name="time">設定存活時間</param>
	public void SetParam(int id, GameObject obj, float time)
	{
		m_sEffectType = 2;
		m_iId = id;
		m_goTarget = obj;
		if(m_goTarget==null)
		{
			Debug.LogWarning("target Null");
		}
		m_fLastTime = time;
		if(m_goTarget!=null)
			transform.parent = m_goTarget.transform;
		transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        m_fStartTime = GameTime.time;
	}

	void Update()
	{
		if (m_fLastTime > 0.0f && GameTime.time > m_fStartTime + m_fLastTime)
		{
			SingletonMono<EffectManager>.GetInstance().Delete(m_iId);
		}
	}
}
