/*
 * Fires a list of game events as one movie track. Read and TextRead rebuild the list from a count
 * followed by that many MovieEventData records. Update passes over all of the records every frame,
 * and Clear resets each one so the events can fire again on replay.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityUtility;
public class MovieEvent : MovieCombine
{
    private int m_iIndex;
    private List<MovieEventData> m_lstEvents = new List<MovieEventData>();

	public MovieEvent()
    {

    }

	public override void Destroy ()
	{
		base.Destroy ();
        foreach (MovieEventData data in m_lstEvents)
        {
            data.Destroy();
        }
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        m_lstEvents.Clear();
        int count = cs.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            MovieEventData med = new MovieEventData();
            med.Read(cs);
            m_lstEvents.Add(med);
        }
    }

    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_lstEvents.Count);
        foreach (MovieEventData data in m_lstEvents)
        {
            data.Write(cs);
        }
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_lstEvents.Clear();
        int count = System.Convert.ToInt32(infoList[index++]);
        for (int i = 0; i < count; i++)
        {
            MovieEventData med = new MovieEventData();
            med.TextRead(infoList, ref index);
            m_lstEvents.Add(med);
        }
    }

	public override void Clear ()
	{
		base.Clear ();
		m_iIndex = 0;
		foreach(MovieEventData med in m_lstEvents)
		{
			med.Clear();
		}
	}

    /// <summary>
    /// Once the base check passes this always returns true, so the only false result comes from
    /// base.Update. Each event fires once and then does nothing on later calls.
    /// </summary>
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        // 첨첩쨈.
        foreach (MovieEventData data in m_lstEvents)
        {
            data.Update();
        }
        return true;
    }
}
