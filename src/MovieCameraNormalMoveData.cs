/*
 * Moves a camera object to a target point over a set time with a chosen easing curve. SetMainObj
 * must be called before the first Update, which reads the object's position as the start point.
 * Each later Update places the object along a spherical interpolation between start and target
 * until the time is used up; it then snaps the object onto the target and returns false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MovieCameraNormalMoveData : MovieDataBase {

    private Vector3 m_vecPos;
    public Vector3 Pos { get { return m_vecPos; } }
    private float m_fCostTime;
    public float CostTime { get { return m_fCostTime; } }
    /// <summary>
    /// Read as a float but used as an integer easing selector: 0 is sine in-out, 1 sine in, 2 sine
    /// out, 3 linear, and anything else sine in-out.
    /// </summary>
    private float m_fMoveType;
    public float MoveType { get { return m_fMoveType; } }
    private float m_fTime;

    private Vector3 m_vecStartPos;
    private Vector3 m_vecMidPos;

    private GameObject m_cPosObj;
    private GameObject m_cMainObj;

    /// <summary>
    /// Copies the serialized fields and timing state but not the object references, so SetMainObj,
    /// and SetPosObj in the editor, have to be called on the copy.
    /// </summary>
    public MovieCameraNormalMoveData Clone()
    {
        MovieCameraNormalMoveData data = new MovieCameraNormalMoveData();
        data.m_vecPos = this.m_vecPos;
        data.m_fCostTime = this.m_fCostTime;
        data.m_fMoveType = this.m_fMoveType;
        data.m_fTime = this.m_fTime;
        data.m_vecStartPos = this.m_vecStartPos;

        return data;
    }

    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_vecPos);
        cs.Write(m_fCostTime);
        cs.Write(m_fMoveType);
    }

    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        m_vecPos = cs.ReadVector3();
        m_fCostTime = cs.ReadFloat();
        m_fMoveType = cs.ReadFloat();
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
        this.m_fMoveType = Convert.ToSingle(infoList[index++]);
	}

    public override void Clear()
    {
        base.Clear();
        m_fTime = 0;
        m_cMainObj = null;
        m_cPosObj = null;
    }

    public override bool Update()
    {
        Vector3 vecPos = m_vecPos;
        // In the editor a helper object, when set, overrides the stored target and is re-read
        // every frame so the target can be dragged while previewing.
        if (Application.isEditor && m_cPosObj != null)
        {
            vecPos = m_cPosObj.transform.position;
        }

        if (!this.m_bStart)
        {
            this.m_bStart = true;
            this.m_fTime = GameTime.time;
            this.m_vecStartPos = m_cMainObj.transform.position;

            Vector3 tempVec = vecPos - m_vecStartPos;
            m_vecMidPos = m_vecStartPos + tempVec * 0.5f + Quaternion.Euler(new Vector3(0, 90f, 0)) * tempVec.normalized * m_fMoveType;
        }
        // With a cost time of 0 this branch is taken on the first call, which places the object at
        // the target straight away.
        if (GameTime.time - this.m_fTime >= this.m_fCostTime)
        {
            m_cMainObj.transform.position = vecPos;
            return false;
        }

        if (m_cMainObj == null)
        {
            Debug.LogError("No Camera");
        }

        float fPercent = 1.0f;
        if (m_fCostTime != 0)
        {
            fPercent = (GameTime.time - m_fTime) / m_fCostTime;

            switch ((int)m_fMoveType)
            {
                case 0:
                    fPercent = UnityUtility.CMath.SineInOut(fPercent, 0f, 1f, 1f);
                    break;
                case 1:
                    fPercent = UnityUtility.CMath.SineIn(fPercent, 0f, 1f, 1f);
                    break;
                case 2:
                    fPercent = UnityUtility.CMath.SineOut(fPercent, 0f, 1f, 1f);
                    break;
                case 3:
                    fPercent = fPercent;
                    break;
                default:
                    fPercent = UnityUtility.CMath.SineInOut(fPercent, 0f, 1f, 1f);
                    break;
            }
        }
        // Vector3.Slerp treats the two positions as vectors from the world origin, so the path
        // curves around the origin rather than running straight, unless both points lie on one ray
        // from it.
        m_cMainObj.transform.position = Vector3.Slerp(m_vecStartPos, vecPos, fPercent);
        return true;
    }

    public void SetPosObj(GameObject go)
    {
        this.m_cPosObj = go;
    }

    public void SetMainObj(GameObject go)
    {
        this.m_cMainObj = go;
    }
}
