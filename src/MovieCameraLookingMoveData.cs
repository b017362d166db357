/*
 * Moves a camera object in a straight line, with linear timing, from where it stands when first
 * updated to a target point over a set time. SetMainObj must be called before the first Update.
 * Update returns true while moving and false once the time has run out, after placing the object
 * on the stored target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MovieCameraLookingMoveData : MovieDataBase {

    private Vector3 m_vecPos;
    public Vector3 Pos { get { return m_vecPos; } }
    private float m_fCostTime;
    public float CostTime { get { return m_fCostTime; } }
    private float m_fTime;

    private Vector3 m_vecStartPos;

    private GameObject m_cMainObj;
    private GameObject m_cPosObj;

    /// <summary>
    /// Copies target, cost time, timing state and start position; the object references are left
    /// unset.
    /// </summary>
    public MovieCameraLookingMoveData Clone()
    {
        MovieCameraLookingMoveData data = new MovieCameraLookingMoveData();
        data.m_vecPos = this.m_vecPos;
        data.m_fCostTime = this.m_fCostTime;
        data.m_fTime = this.m_fTime;
        data.m_vecStartPos = this.m_vecStartPos;

        return data;
    }

    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_vecPos);
        cs.Write(m_fCostTime);
    }

    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        m_vecPos = cs.ReadVector3();
        m_fCostTime = cs.ReadFloat();
    }

	public override void TextRead(List<string> infoList, ref int index)
	{
        base.TextRead(infoList, ref index);
        float x = 0.0f;
        float y = 0.0f;
        float z = 0.0f;
        x = Convert.ToSingle(infoList[index++]);
        y = Convert.ToSingle(infoList[index++]);
        z = Convert.ToSingle(infoList[index++]);
        m_vecPos = new Vector3(x, y, z);
        this.m_fCostTime = Convert.ToSingle(infoList[index++]);
	}

    public override void Clear()
    {
        base.Clear();
        m_fTime = 0;
        m_vecStartPos = Vector3.zero;
        m_cMainObj = null;
        m_cPosObj = null;
    }

    public override bool Update()
    {
        Vector3 vecPos = m_vecPos;
        // In the editor, a set helper object replaces the target each frame for live previewing.
        if (Application.isEditor && m_cPosObj != null)
        {
            vecPos = m_cPosObj.transform.position;
        }

        if (!this.m_bStart)
        {
            this.m_bStart = true;
            this.m_fTime = GameTime.time;
            this.m_vecStartPos = m_cMainObj.transform.position;
        }
        if (GameTime.time - this.m_fTime >= this.m_fCostTime)
        {
            m_cMainObj.transform.position = m_vecPos;
            return false;
        }


        if( m_cMainObj == null )
        {
            Debug.LogError("No Main Object");
        }

        float fPercent = 1.0f;
        // A zero cost time never reaches here, since the elapsed-time check above has already
        // returned; e.g. with a cost of 4 seconds, 1 second in puts the object a quarter of the
        // way.
        if (m_fCostTime != 0)
        {
            fPercent = (GameTime.time - m_fTime) / m_fCostTime;
        }
        m_cMainObj.transform.position = Vector3.Lerp(m_vecStartPos, vecPos, fPercent);
        return true;
    }

    public void SetMainObj(GameObject go)
    {
        this.m_cMainObj = go;
    }

    public void SetPosObj(GameObject go)
    {
        this.m_cPosObj = go;
    }
}
