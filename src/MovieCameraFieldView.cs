/*
 * Animates the camera's field of view for cutscenes. MovieCameraFieldView owns a list of keyframes
 * that all run side by side. Each keyframe waits its own start delay, then blends the field of
 * view from whatever it is at that moment to a target over a set time. The container stays alive
 * while any keyframe is still working.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MovieCameraFieldView : MovieCombine
{

    private List<MovieCameraFieldViewData> m_lstFieldView;
    private int m_iIndex = 0;

    public MovieCameraFieldView() {
        m_lstFieldView = new List<MovieCameraFieldViewData>();
    }
    
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_lstFieldView.Count);
        for(int i=0;i<m_lstFieldView.Count;++i)
        {
            m_lstFieldView[i].Write(cs);
        }
    }

    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        Int32 iCount = cs.ReadInt32();
        m_lstFieldView.Clear();
        for (int i = 0; i < iCount; ++i)
        {
            MovieCameraFieldViewData data = new MovieCameraFieldViewData();
            data.Read(cs);
            m_lstFieldView.Add(data);
        }
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        Int32 iCount = Convert.ToInt32(infoList[index++]);
        m_lstFieldView.Clear();
        for (int i = 0; i < iCount; ++i)
        {
            MovieCameraFieldViewData data = new MovieCameraFieldViewData();
            data.TextRead(infoList, ref index);
            m_lstFieldView.Add(data);
        }
    }

    public override void Clear()
    {
        base.Clear();
        m_iIndex = 0;
        foreach(MovieCameraFieldViewData data in m_lstFieldView)
        {
            data.Clear();
        }
    }

    public override bool Update()
    {
        if (!base.Update())
            return false;

        bool bAliveNode = false;
        // Every node is updated each frame, not only the first live one, so overlapping keyframes
        // all advance.
        for (int i = 0; i < m_lstFieldView.Count; ++i)
        {
            if (m_lstFieldView[i].Update())
                bAliveNode = true;
        }

        return bAliveNode;
    }

    public override void Destroy()
    {
        base.Destroy();
        foreach (MovieCameraFieldViewData data in m_lstFieldView)
        {
            data.Destroy();
        }
    }
}

public class MovieCameraFieldViewData : MovieDataBase {

    /// <summary>
    /// Delay in seconds, counted from the first Update, before this keyframe begins to change the
    /// field of view.
    /// </summary>
    private float m_fStartFiledViewTime;
    private float m_fFieldView;
    private float m_fCostTime;
    private float m_fTime;
    private float m_fStartFieldView;
    private GameObject m_cCameraObj;
    private bool m_bDone = false;

    private bool m_bStartWorking = false;
    private float m_fStartWorkingTime;

    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_fStartFiledViewTime);
        cs.Write(m_fFieldView);
        cs.Write(m_fCostTime);
    }

    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        m_fStartFiledViewTime = cs.ReadFloat();
        m_fFieldView = cs.ReadFloat();
        m_fCostTime = cs.ReadFloat();
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_fStartFiledViewTime = Convert.ToSingle(infoList[index++]);
        m_fFieldView = Convert.ToSingle(infoList[index++]);
        m_fCostTime = Convert.ToSingle(infoList[index++]);
    }

    public override void Clear()
    {
        base.Clear();
        this.m_cCameraObj = null;
        this.m_fTime = 0.0f;
        this.m_fStartFieldView = 0;
        this.m_bDone = false;
        this.m_bStartWorking = false;
    }

    public override bool Update()
    {
        if (!this.m_bStart)
        {
            this.m_bStart = true;
            // The cutscene camera object is looked up by name on the first Update, falling back to
            // the main camera held by ActorManager.
            this.m_cCameraObj = UnityEngine.GameObject.Find("MovieCameraObj");
            if (this.m_cCameraObj == null)
            {
                this.m_cCameraObj = Singleton<ActorManager>.GetInstance().MainCamera;
            }
            m_fTime = GameTime.time;
        }
        
        if (m_fStartFiledViewTime > GameTime.time - m_fTime)
            return true;

        if (this.m_bDone)
            return false;

        // The starting field of view is taken when the delay ends rather than at load time, so a
        // keyframe continues smoothly from whatever an earlier one left.
        if (!m_bStartWorking)
        {
            m_bStartWorking = true;
            m_fStartWorkingTime = GameTime.time;
            Camera startCamera = m_cCameraObj.GetComponent<Camera>();
            if (startCamera)
                m_fStartFieldView = startCamera.fieldOfView;
        }

        // A zero or negative cost time passes this test on the first working frame, so the target
        // is applied at once and the division below is never reached with a zero divisor.
        if (GameTime.time - m_fStartWorkingTime >= m_fCostTime)
        {
            this.m_bDone = true;
            Camera endCamera = m_cCameraObj.GetComponent<Camera>();
            if (endCamera)
                endCamera.fieldOfView = this.m_fFieldView;
            return false;
        }

        // Example: starting at 60 with a target of 30 and a cost of 2 seconds, 0.5 seconds in
        // gives fPercent 0.25 and a field of view of 52.5.
        float fPercent = (GameTime.time - m_fStartWorkingTime) / m_fCostTime;
        if (fPercent >= 1.0f)
            fPercent = 1.0f;

        Camera camera = m_cCameraObj.GetComponent<Camera>();
        if (camera)
        {
            camera.fieldOfView = Mathf.Lerp(m_fStartFieldView, m_fFieldView, fPercent);
        }
        return true;
    }
}
