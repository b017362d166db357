/*
 * Plays a list of dialog steps one after another as a single movie track. Read and TextRead
 * rebuild the list from a count followed by that many MovieDialogData records, in the same order
 * Write emits them. Update moves an index through the list and advances it once the current step
 * reports that it has finished. Clear rewinds the index and resets every step so the track can be
 * replayed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityUtility;

//Movie碌禄掳艧潞禄录砮隆垄,隆拢
public class MovieDialog : MovieCombine
{
    private List<MovieDialogData> m_lstDialogs;
	private int m_iIndex;

    public MovieDialog()
    {
        m_lstDialogs = new List<MovieDialogData>();
        m_bEnable = false;
    }

    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_lstDialogs.Count);
        for (int i = 0; i < m_lstDialogs.Count; i++)
        {
            m_lstDialogs[i].Write(cs);
        }
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        int count = cs.ReadInt32();
        m_lstDialogs.Clear();
        for (int i = 0; i < count; i++)
        {
            MovieDialogData dd = new MovieDialogData();
            dd.Read(cs);
            m_lstDialogs.Add(dd);
        }

    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        int count = System.Convert.ToInt32(infoList[index++]);
        m_lstDialogs.Clear();
        for (int i = 0; i < count; i++)
        {
            MovieDialogData dd = new MovieDialogData();
            dd.TextRead(infoList, ref index);
            m_lstDialogs.Add(dd);
        }
    }

	public int GetDialogCount()
	{
		return m_lstDialogs.Count;
	}

	public override void Clear ()
	{
		base.Clear ();
		m_iIndex = 0;
		foreach(MovieDialogData mdd in m_lstDialogs)
		{
			mdd.Clear();
		}
	}

    /// <summary>
    /// Returns true while steps remain. With two steps, the first is updated each frame until it
    /// returns false, and the index moves to 1 on that same frame. The call after the second step
    /// finishes returns false. An empty list returns false at once, once the base check passes.
    /// </summary>
    public override bool Update() 
    {
       
        if (!base.Update())
        {
            return false;
        } 
        if (m_iIndex < m_lstDialogs.Count)
        {
            if (!m_lstDialogs[m_iIndex].Update())
            {
                m_iIndex++;   //(隆隆)路缚脙芦脝盲脧脗陆酶陇禄禄隆
            }
            return true;
        }
        return false;
    }

    public override void Destroy()
    {
		base.Destroy();
        foreach (MovieDialogData mdd in m_lstDialogs)
        {
            mdd.Destroy();
        }
    }
}
