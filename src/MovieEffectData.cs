/*
 * Spawns one effect after a delay at a stored position and rotation, and lets that effect steer
 * the main camera. Update records the time of its first call, asks the EffectManager for the
 * effect once the delay has passed, and keeps the id it returns. Clear and Destroy delete the
 * effect by that id.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityUtility;
public class MovieEffectData : MovieDataBase
{
    private int m_iId;
    private float m_fStartTime;
    private Vector3 m_vecTargetPos;
    private Vector3 m_vecTargetRotate;
    private float m_fTime;
    private int m_iRealId;

    public MovieEffectData()
    {
        m_vecTargetPos = Vector3.zero;
        m_vecTargetRotate = Vector3.zero;
        m_iId = 0;
    }

    public int Id
    {
        get
        {
            return m_iId;
        }
    }

    public float StartTime
    {
        get
        {
            return m_fStartTime;
        }
    }

    public Vector3 TargetPos
    {
        get
        {
            return m_vecTargetPos;
        }
    }

    public Vector3 TargetRotate
    {
        get
        {
            return m_vecTargetRotate;
        }
    }

    /// <summary>
    /// Rotation is written before position, and Read and TextRead use the same order.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iId);
        cs.Write(m_fStartTime);
        cs.Write(m_vecTargetRotate);
        cs.Write(m_vecTargetPos);
    }


    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        m_iId = cs.ReadInt32();
        m_fStartTime = cs.ReadFloat();
        m_vecTargetRotate = cs.ReadVector3();
        m_vecTargetPos = cs.ReadVector3();
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iId = System.Convert.ToInt32(infoList[index++]);
        m_fStartTime = System.Convert.ToSingle(infoList[index++]);
        float rx = System.Convert.ToSingle(infoList[index++]);
        float ry = System.Convert.ToSingle(infoList[index++]);
        float rz = System.Convert.ToSingle(infoList[index++]);
        m_vecTargetRotate = new Vector3(rx, ry, rz);
        float posx = System.Convert.ToSingle(infoList[index++]);
        float posy = System.Convert.ToSingle(infoList[index++]);
        float posz = System.Convert.ToSingle(infoList[index++]);
        m_vecTargetPos = new Vector3(posx, posy, posz);
    }

    public override void Clear()
    {
		base.Clear ();
        m_fTime = 0f;
        // Deletes any spawned effect so that a replay starts without it, then forgets the id.
        SingletonMono<EffectManager>.GetInstance().Delete(m_iRealId);
        m_iRealId = 0;
    }

    public override void Destroy()
    {
		base.Destroy ();
        SingletonMono<EffectManager>.GetInstance().Delete(m_iRealId);
    }

    /// <summary>
    /// With a delay of 1.5 and a first call at 10.0, the effect is added on the first frame where
    /// the game time reaches 11.5.
    /// </summary>
    public override bool Update()
    {
        if (!m_bStart)
        {
            m_bStart = true;
            m_fTime = GameTime.time;
        }
        if (!m_bDone)
        {
            if (m_fStartTime + m_fTime <= GameTime.time)
            {
                m_bDone = true;
                m_iRealId = SingletonMono<EffectManager>.GetInstance().AddEffect(m_iId, Vector3.zero, Vector3.zero, m_vecTargetPos, Quaternion.Euler(m_vecTargetRotate), null, true);
            }
        }
        // While the effect exists, a MovieCameraLookAt component anywhere beneath it sets the main
        // camera's position and rotation each frame.
        EffectBase effect = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iRealId);
        if (effect != null)
        {
            MovieCameraLookAt mla = effect.gameObject.GetComponentInChildren<MovieCameraLookAt>();
            if (mla != null)
            {
                Singleton<ActorManager>.GetInstance().MainCamera.transform.position = mla.transform.position;
                Singleton<ActorManager>.GetInstance().MainCamera.transform.rotation = mla.transform.rotation;
            }
        }
        // The step ends only after the effect has been spawned and the EffectManager no longer
        // reports it as existing.
        if (m_bDone)
        {
            if (!SingletonMono<EffectManager>.GetInstance().IsExist(m_iRealId))
            {
                return false;
            }
        }
        return true;
    }
}
