/*
 * Fires one game event, by id, through the EventActionManager the first time it is updated.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityUtility;
public class MovieEventData : MovieDataBase
{
    private int m_iId;
    private bool m_bIsIsUsed;

	public MovieEventData()
    {
        m_bIsIsUsed = false;
    }

	public override void Destroy ()
	{
		base.Destroy ();
	}

    public override void Clear()
    {
		base.Clear();
        m_bIsIsUsed = false;
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        m_iId = cs.ReadInt32();
    }

    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iId);
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iId = System.Convert.ToInt32(infoList[index++]);
    }

    /// <summary>
    /// Returns false on every call, so the step counts as finished at once. The used flag keeps
    /// later calls from firing the event again until Clear resets it.
    /// </summary>
    public override bool Update()
    {
        if (m_bIsIsUsed)
        {
            return false;
        }
		Singleton<EventActionManager>.GetInstance().ExcuteEvent(m_iId, new EventActionFactor());
        m_bIsIsUsed = true;
        return false;
    }
}
