/*
 * A ray effect: it flies from where it was created with a constant velocity given in its own
 * local space (so Vector3.forward * speed flies along its rotation), in game time. When it hits a
 * collider, the callback set by the skill gets the effect id, the object hit and the contact
 * points; the skill decides whether the effect ends there.
 */
using System;
using UnityEngine;
using UnityUtility;

public class EffectRadial : EffectBase
{
    public Vector3 m_vecVelocity;

    Callback<int, GameObject, ContactPoint[]> m_actCallBack;

    public void SetParam(int id, Vector3 velocity, float time)
    {
        m_sEffectType = (int)CEffectData.EFFECT_TYPE.EFFECT_TYPE_RAY;
        m_iId = id;
        m_vecVelocity = velocity;
        m_fLastTime = time;
        m_fStartTime = GameTime.time;
    }

    public void SetCallBackFun(Callback<int, GameObject, ContactPoint[]> callBack)
    {
        m_actCallBack = callBack;
    }

    void OnDisable()
    {
        // A pooled effect comes back without the last skill's callback.
        m_actCallBack = null;
    }

    void Update()
    {
        if (m_vecVelocity != Vector3.zero)
            transform.Translate(m_vecVelocity * GameTime.deltaTime, Space.Self);
    }

    void OnCollisionEnter(Collision collision)
    {
        if (m_actCallBack != null)
            m_actCallBack(m_iId, collision.gameObject, collision.contacts);
    }
}
