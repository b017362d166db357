/*
 * Holds a camera track: an ordered list of camera actions (moves, rotations, field-of-view
 * changes) that play one after another. Read and TextRead rebuild the list from a type tag
 * followed by each action's own data. Update drives the current action and steps to the next when
 * that action reports it has finished. Clear rewinds the track so it can be played again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class MovieCamera:MovieCombine {

    /// <summary>
    /// Position of the action now playing; reset to 0 by Clear.
    /// </summary>
    private int m_iIndex = 0;
    private List<MovieCombine> m_lstCameraActions = new List<MovieCombine>();

    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_lstCameraActions.Count);
        for(int i=0;i<m_lstCameraActions.Count;++i)
        {
            MovieCombine a = m_lstCameraActions[i];
            cs.Write((short)(a is MovieCameraMove ? E_Movie_Camera_Events.MOVE : a is MovieCameraMoveEx ? E_Movie_Camera_Events.MOVEEX : a is MovieCameraRotate ? E_Movie_Camera_Events.ROTATE : E_Movie_Camera_Events.FILEDVIEW));
            m_lstCameraActions[i].Write(cs);
        }
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        // The binary layout is a count, then for each action an Int16 event type followed by that
        // action's fields; NONE and unrecognised types only log and add nothing to the list.
        Int32 iCount = cs.ReadInt32();

        m_lstCameraActions.Clear();
        for (int i = 0; i < iCount; ++i)
        {
            Int16 sType = cs.ReadInt16();

            switch ((E_Movie_Camera_Events)sType)
            {
                case E_Movie_Camera_Events.NONE:
                    Debug.Log("Action None");
                    break;
                case E_Movie_Camera_Events.MOVE:
                    MovieCameraMove m = new MovieCameraMove();
                    m.Read(cs);
                    m_lstCameraActions.Add(m);
                    break;
                case E_Movie_Camera_Events.MOVEEX:
                    MovieCameraMoveEx mex = new MovieCameraMoveEx();
                    mex.Read(cs);
                    m_lstCameraActions.Add(mex);
                    break;
                case E_Movie_Camera_Events.ROTATE:
                    MovieCameraRotate r = new MovieCameraRotate();
                    r.Read(cs);
                    m_lstCameraActions.Add(r);
                    break;
                case E_Movie_Camera_Events.FILEDVIEW:
                    MovieCameraFieldView f = new MovieCameraFieldView();
                    f.Read(cs);
                    m_lstCameraActions.Add(f);
                    break;
                default:
                    Debug.LogError("No Action");
                    break;
            }
        }
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        // The text form mirrors the binary one, consuming tokens from infoList in order and
        // advancing the shared index so that each nested action reads from where the previous one
        // stopped.
        Int32 iCount = Convert.ToInt32(infoList[index++]);

        m_lstCameraActions.Clear();
        for (int i = 0; i < iCount; ++i)
        {
            Int16 sType = Convert.ToInt16(infoList[index++]);
            
            switch ((E_Movie_Camera_Events)sType)
            {
                case E_Movie_Camera_Events.NONE:
                    Debug.LogError("Action None");
                    break;
                case E_Movie_Camera_Events.MOVE:
                    MovieCameraMove m = new MovieCameraMove();
                    m.TextRead(infoList, ref index);
                    m_lstCameraActions.Add(m);
                    break;
                case E_Movie_Camera_Events.MOVEEX:
                    MovieCameraMoveEx mex = new MovieCameraMoveEx();
                    mex.TextRead(infoList, ref index);
                    m_lstCameraActions.Add(mex);
                    break;
                case E_Movie_Camera_Events.ROTATE:
                    MovieCameraRotate r = new MovieCameraRotate();
                    r.TextRead(infoList, ref index);
                    m_lstCameraActions.Add(r);
                    break;
                case E_Movie_Camera_Events.FILEDVIEW:
                    MovieCameraFieldView f = new MovieCameraFieldView();
                    f.TextRead(infoList, ref index);
                    m_lstCameraActions.Add(f);
                    break;
                default:
                    Debug.LogError("No Action");
                    break;
            }
        }
    }

    public override void Clear()
    {
        base.Clear();
        m_iIndex = 0;
        foreach (MovieCombine data in m_lstCameraActions)
        {
            data.Clear();
        }
    }

    public override bool Update()
    {
        // Returns true while an action is still running, and false once the base refuses to run or
        // every action has finished.
        if (!base.Update())
            return false;

        if (m_iIndex >= m_lstCameraActions.Count)
            return false;

        // When the current action reports it is done, the recursive call starts the next one
        // within the same frame. A run of actions that finish at once, such as zero-duration ones,
        // therefore passes through without a frame gap between them.
        if (!m_lstCameraActions[m_iIndex].Update())
        {
            ++m_iIndex;
            return Update();
        }

        return true;
    }

    public override void Destroy()
    {
        base.Destroy();
        foreach (MovieCombine data in m_lstCameraActions)
        {
            data.Destroy();
        }
    }
}
