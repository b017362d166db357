/*
 * The hit part of a following effect (EffectManager.AddEffectFllow, which moves the effect after
 * its target): when the effect's collider strikes another, the callback set by the skill gets the
 * effect's instance id, the object struck and the contact points; the skill decides whether the
 * effect ends there.
 */
using UnityEngine;
using UnityUtility;

public class EffectFllow : MonoBehaviour
{
	Callback<int, GameObject, ContactPoint[]> m_cCallBack;

	public void SetCallBackFun(Callback<int, GameObject, ContactPoint[]> callBack)
	{
		m_cCallBack = callBack;
	}

	void OnDisable()
	{
		// A pooled effect comes back without the last skill's callback.
		m_cCallBack = null;
	}

	void OnCollisionEnter(Collision collision)
	{
		if (m_cCallBack == null)
		{
			return;
		}
		EffectBase effect = GetComponent<EffectBase>();
		m_cCallBack(effect != null ? effect.m_iId : 0, collision.gameObject, collision.contacts);
	}
}
