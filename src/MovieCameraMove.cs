/*
 * Drives the camera during a movie frame. MovieCameraMove plays two independent tracks at once,
 * one moving the camera object and one moving a hidden look target, and then turns the main camera
 * to face that target. Before updating each current step, it stores a Clone of that step in
 * MovieCameraMoveEx's static fields. MovieCameraMoveEx later replays just those two stored steps
 * with a fresh look target. MovieCameraRotate instead plays MovieCameraRotateData steps one after
 * another, each turning the main camera to a stored Euler rotation over a set time. Every class
 * runs only while the MovieCombine base Update reports enabled and not stopped.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityUtility;

public class MovieCameraMove : MovieCombine
{
    /// <summary>
    /// Index of the current step in m_lstMoves; it equals m_lstMoves.Count once that track is done.
    /// </summary>
    int m_iIndex = 0;
    /// <summary>
    /// Same as m_iIndex, but for m_lstLookingMoves; the two indices advance independently.
    /// </summary>
    int m_iLookingIndex = 0;
    List<MovieDataBase> m_lstMoves = new List<MovieDataBase>();  //要呈现出的动作
    List<MovieDataBase> m_lstLookingMoves = new List<MovieDataBase>();  //摄像机要看的目标的动作
    GameObject m_cLookingObj;

    /// <summary>
    /// Scene objects that are destroyed and cleared when the sequence ends and on Destroy.
    /// </summary>
    List<GameObject> m_lstEditorPos = new List<GameObject>();
    List<GameObject> m_lstEditorLook = new List<GameObject>();

    public GameObject LookObj
    {
        get
        {
            return m_cLookingObj;
        }
    }
    
    /// <summary>
    /// Writes the base fields, then a count and each entry for both lists. Read rebuilds moves as
    /// MovieCameraNormalMoveData and look moves as MovieCameraLookingMoveData, so entries must be
    /// of those types to round-trip.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_lstMoves.Count);
        for (int i = 0; i < m_lstMoves.Count; ++i)
        {
            m_lstMoves[i].Write(cs);
        }
        cs.Write(m_lstLookingMoves.Count);
        for (int i = 0; i < m_lstLookingMoves.Count; ++i)
        {
            m_lstLookingMoves[i].Write(cs);
        }
    }

    /// <summary>
    /// Binary layout read here is: base fields, move count, moves, look-move count, look moves.
    /// Write emits the same layout, so data written here can be read back by Read.
    /// </summary>
    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        int iCount = cs.ReadInt32();
        m_lstMoves.Clear();
        for (int i = 0; i < iCount; ++i)
        {
            MovieCameraNormalMoveData data = new MovieCameraNormalMoveData();
            data.Read(cs);
            m_lstMoves.Add(data);
        }

        iCount = cs.ReadInt32();
        m_lstLookingMoves.Clear();
        for (int i = 0; i < iCount; ++i)
        {
            MovieCameraLookingMoveData data = new MovieCameraLookingMoveData();
            data.Read(cs);
            m_lstLookingMoves.Add(data);
        }
    }

    /// <summary>
    /// Follows the same order as Read, one list entry per value; index ends just past the last
    /// value consumed.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        int iCount = System.Convert.ToInt32(infoList[index++]);
        m_lstMoves.Clear();
        for (int i = 0; i < iCount; ++i)
        {
            MovieCameraNormalMoveData data = new MovieCameraNormalMoveData();
            data.TextRead(infoList, ref index);
            m_lstMoves.Add(data);
        }

        iCount = System.Convert.ToInt32(infoList[index++]);
        m_lstLookingMoves.Clear();
        for (int i = 0; i < iCount; ++i)
        {
            MovieCameraLookingMoveData data = new MovieCameraLookingMoveData();
            data.TextRead(infoList, ref index);
            m_lstLookingMoves.Add(data);
        }
    }

    /// <summary>
    /// Rewinds both tracks and each step so the sequence can play again. base.Clear resets
    /// m_bStart, so the next Update binds the steps again and creates a new look target. The old
    /// look target reference is dropped here, not destroyed.
    /// </summary>
    public override void Clear()
    {
        base.Clear();
        m_iIndex = 0;
        m_iLookingIndex = 0;
        m_cLookingObj = null;
        foreach ( MovieDataBase data in m_lstMoves)
        {
            data.Clear();
        }
        foreach ( MovieDataBase data in m_lstLookingMoves)
        {
            data.Clear();
        }

        m_lstEditorPos.Clear();
        m_lstEditorLook.Clear();
    }

    public override bool Update()
    {
        if (!base.Update()) return false;

        // Runs on the first running frame only: creates the look target and binds every step to
        // the object it moves.
        if (!m_bStart)
        {
            m_bStart = true;
            m_cLookingObj = new GameObject();
            m_cLookingObj.name = "CameraLookingObj";
            for (int i = 0; i < m_lstMoves.Count; ++i)
            {
                MovieCameraNormalMoveData data = (MovieCameraNormalMoveData)m_lstMoves[i];

                GameObject cameraObj = null;
                // When the player's camera module is present, the camera control object is moved
                // and the inner camera transforms are zeroed, so the control's position and
                // rotation alone place the view. Otherwise the ActorManager main camera is moved
                // directly.
                if (Player.Instance == null || Player.Instance.m_cModCamera == null)
                {
                    cameraObj = Singleton<ActorManager>.GetInstance().MainCamera;
                }
                else
                {
                    cameraObj = Player.Instance.m_cModCamera.cameraControl;
                    Player.Instance.m_cModCamera.cameraTransform.localPosition = Vector3.zero;
                    Player.Instance.m_cModCamera.mainCamera.transform.localPosition = Vector3.zero;
                    Player.Instance.m_cModCamera.cameraTransform.localRotation = Quaternion.identity;
                    Player.Instance.m_cModCamera.mainCamera.transform.localRotation = Quaternion.identity;
                }
                data.SetMainObj(cameraObj);
            }

            for ( int i = 0; i< m_lstLookingMoves.Count;++i)
            {
                MovieCameraLookingMoveData data = (MovieCameraLookingMoveData)m_lstLookingMoves[i];
                data.SetMainObj(m_cLookingObj);
            }
        }

        // Both tracks are finished, so the look target and editor objects are released and the
        // part reports done. A shorter track waits here for the other; for example, 2 moves and 1
        // look move keep playing until the second move ends.
        if (m_iIndex >= m_lstMoves.Count && m_iLookingIndex >= m_lstLookingMoves.Count )
        {
            if (m_cLookingObj != null)
            {
                GameObject.Destroy(m_cLookingObj);
                m_cLookingObj = null;
            }

            foreach (GameObject obj in m_lstEditorPos )
            {
                GameObject.Destroy(obj);
            }
            m_lstEditorPos.Clear();

            foreach( GameObject obj in m_lstEditorLook )
            {
                GameObject.Destroy(obj);
            }
            m_lstEditorLook.Clear();

            if( !Application.isEditor)
                Debug.Log("MovieCameraMove1 : "+m_iIndex+"___"+m_lstMoves.Count);
            return false ;
        }
        
        // A step whose Update returns false moves its index on, and the next step in that track
        // starts on the following call.
        if (m_iLookingIndex < m_lstLookingMoves.Count) 
        {
            // The Clone is taken before the update on every call while the step is current, so
            // MovieCameraMoveEx holds whichever step ran last.
            MovieCameraMoveEx.m_cLastLookingMove = ((MovieCameraLookingMoveData)m_lstLookingMoves[m_iLookingIndex]).Clone();
            if(!m_lstLookingMoves[m_iLookingIndex].Update())
            {
                m_iLookingIndex++;
            }
        }

        if ( m_iIndex < m_lstMoves.Count)
        {
            MovieCameraMoveEx.m_cLastMove = ((MovieCameraNormalMoveData)m_lstMoves[m_iIndex]).Clone();
            if (!m_lstMoves[m_iIndex].Update()) 
            {
                m_iIndex++;
            }
        }

        //Fix Rotation
        Singleton<ActorManager>.GetInstance().MainCamera.transform.LookAt(m_cLookingObj.transform.position);

        return true;
    }

    /// <summary>
    /// Destroys each step, then the look target and editor objects, and ends with Clear so the
    /// indices and m_bStart are reset.
    /// </summary>
    public override void Destroy()
    {
        base.Destroy();
        foreach (MovieDataBase data in m_lstLookingMoves)
        {
            data.Destroy();
        }
        foreach (MovieDataBase data in m_lstMoves)
        {
            data.Destroy();
        }

        if (m_cLookingObj != null)
        {
            GameObject.Destroy(m_cLookingObj);
            m_cLookingObj = null;
        }
        foreach (GameObject obj in m_lstEditorPos)
        {
            GameObject.Destroy(obj);
        }
        m_lstEditorPos.Clear();

        foreach (GameObject obj in m_lstEditorLook)
        {
            GameObject.Destroy(obj);
        }
        m_lstEditorLook.Clear();

        Clear();
    }
}

/// <summary>
/// Replays the two steps that MovieCameraMove last stored in the static fields.
/// </summary>
public class MovieCameraMoveEx : MovieCombine
{
    /// <summary>
    /// These fields are shared by every instance. MovieCameraMove overwrites them on each call that
    /// runs a step, and Clear on any MovieCameraMoveEx sets both to null.
    /// </summary>
    public static MovieCameraNormalMoveData m_cLastMove;
    public static MovieCameraLookingMoveData m_cLastLookingMove;

    GameObject m_cLookingObj;

    public GameObject LookObj
    {
        get
        {
            return m_cLookingObj;
        }
    }

    /// <summary>
    /// Only the base fields are serialized; the steps come from the static fields at run time.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
    }

    public override void Clear()
    {
        base.Clear();
        m_cLastMove = null;
        m_cLastLookingMove = null;
    }

    public override bool Update()
    {
        if (!base.Update()) return false;

        // The statics should already hold moves before the first running frame; a missing one is
        // skipped.
        if (!m_bStart)
        {
            m_cLookingObj = new GameObject();
            m_cLookingObj.name = "CameraLookingObj";
            // The replayed move is bound to the ActorManager main camera, not to the player's
            // camera control.
            if (m_cLastMove != null)
                m_cLastMove.SetMainObj(Singleton<ActorManager>.GetInstance().MainCamera);
            if (m_cLastLookingMove != null)
                m_cLastLookingMove.SetMainObj(m_cLookingObj);

            m_bStart = true;
        }

        // A null step counts as finished. The replay ends only when both steps report done, so a
        // finished move with a running look move keeps it going.
        bool bNormalMove = false;
        bool bLookingMove = false;
        if (m_cLastMove != null)
        {
            bNormalMove = m_cLastMove.Update();
        }
        if (m_cLastLookingMove != null)
        {
            bLookingMove = m_cLastLookingMove.Update();
        }

        if (!bNormalMove && !bLookingMove)
        {
            if (m_cLookingObj != null)
            {
                GameObject.Destroy(m_cLookingObj);
                m_cLookingObj = null;
            }
            return false;
        }
        
        //Fix Rotation
        Singleton<ActorManager>.GetInstance().MainCamera.transform.LookAt(m_cLookingObj.transform.position);

        return true;
    }

    /// <summary>
    /// Destroy runs on the shared static steps as well as on this instance's look target; the
    /// static references stay set until Clear.
    /// </summary>
    public override void Destroy()
    {
        base.Destroy();
        if (m_cLastMove != null)
            m_cLastMove.Destroy();
        if (m_cLastLookingMove != null)
            m_cLastLookingMove.Destroy();
        if (m_cLookingObj != null)
        {
            GameObject.Destroy(m_cLookingObj);
            m_cLookingObj = null;
        }
    }
}

/// <summary>
/// One timed turn of the main camera from its rotation at step start toward m_vecRotation.
/// </summary>
public class MovieCameraRotateData : MovieDataBase
{
    /// <summary>
    /// Target rotation given as Euler angles for Quaternion.Euler.
    /// </summary>
    Vector3 m_vecRotation;
    /// <summary>
    /// Duration, measured in GameTime.time units.
    /// </summary>
    float m_fCostTime;
    /// <summary>
    /// GameTime.time at the step's first Update.
    /// </summary>
    float m_fTime;

    GameObject m_cCameraObj;
    Vector3 m_vecStartRotation;
    /// <summary>
    /// Writes x, y and z of the target, then the duration; Read and TextRead take the same four
    /// values in that order.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_vecRotation.x);
        cs.Write(m_vecRotation.y);
        cs.Write(m_vecRotation.z);
        cs.Write(m_fCostTime);
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        float x = cs.ReadFloat();
        float y = cs.ReadFloat();
        float z = cs.ReadFloat();

        m_vecRotation = new Vector3(x, y, z);
        m_fCostTime = cs.ReadFloat();
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        string strx = infoList[index++];
        string stry = infoList[index++];
        string strz = infoList[index++];

        float x = System.Convert.ToSingle(strx);
        float y = System.Convert.ToSingle(stry);
        float z = System.Convert.ToSingle(strz);
        m_vecRotation = new Vector3(x, y, z);

        string strTime = infoList[index++];
        m_fCostTime = System.Convert.ToSingle(strTime);
    }

    public override void Clear()
    {
        base.Clear();
        m_fTime = 0.0f;
        m_cCameraObj = null;
        m_vecStartRotation = Vector3.zero;
    }

    public override bool Update()
    {
        // The first call captures the start time, the camera and its current rotation, so the turn
        // begins wherever the previous step left the camera.
        if (!m_bStart)
        {
            m_bStart = true;
            m_fTime = GameTime.time;
            m_cCameraObj = Singleton<ActorManager>.GetInstance().MainCamera;
            m_vecStartRotation = m_cCameraObj.transform.rotation.eulerAngles;
        }

        // Once the elapsed time reaches the duration, the camera snaps exactly to the target and
        // the step reports done. A duration of 0 or less ends on the first call, before any
        // division by it.
        if ((GameTime.time - m_fTime) >= m_fCostTime)
        {
            m_cCameraObj.transform.rotation = Quaternion.Euler(m_vecRotation);
            
            return false;
        }

        if (m_cCameraObj == null)
        {
            Debug.LogError("No Camera ");
            return false;
        }

        // The elapsed fraction of the duration sets the blend. For example, a duration of 2 with
        // 0.5 elapsed gives 0.25 of the way from start to target.
        m_cCameraObj.transform.rotation = Quaternion.Lerp(Quaternion.Euler(m_vecStartRotation),Quaternion.Euler(m_vecRotation), (GameTime.time - m_fTime)/m_fCostTime);

        return true;
    }
}

/// <summary>
/// Plays its rotation steps strictly one after another.
/// </summary>
public class MovieCameraRotate : MovieCombine
{
    int m_iIndex = 0;
    List<MovieCameraRotateData> m_lstRotates = new List<MovieCameraRotateData>();
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_lstRotates.Count);
        for (int i = 0; i < m_lstRotates.Count; ++i)
        {
            m_lstRotates[i].Write(cs);
        }
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        int iCount = cs.ReadInt32();
        m_lstRotates.Clear();
        for (int i = 0; i < iCount; ++i)
        {
            MovieCameraRotateData data = new MovieCameraRotateData();
            data.Read(cs);
            m_lstRotates.Add(data);
        }
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        int iCount = System.Convert.ToInt32(infoList[index++]);
        m_lstRotates.Clear();
        for (int i = 0; i < iCount; ++i)
        {
            MovieCameraRotateData data = new MovieCameraRotateData();
            data.TextRead(infoList, ref index);
            m_lstRotates.Add(data);
        }

    }


    /// <summary>
    /// Rewinds to the first step and resets each step, so its start time and rotation are captured
    /// again.
    /// </summary>
    public override void Clear()
    {
        base.Clear();
        m_iIndex = 0;
        foreach (MovieCameraRotateData data in m_lstRotates)
        {
            data.Clear();
        }
    }

    public override bool Update()
    {
        if (!base.Update()) return false;

        if (m_iIndex >= m_lstRotates.Count)
        {
            return false;
        }

        // A finished step advances the index and the next step starts on the following call; once
        // the index passes the end, the part reports done.
        if (!m_lstRotates[m_iIndex].Update())
        {
            m_iIndex++;
        }
        return true;
    }

    public override void Destroy()
    {
        base.Destroy();
        foreach (MovieCameraRotateData data in m_lstRotates)
        {
            data.Destroy();
        }
    }
}
