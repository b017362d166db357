/*
 * Plays a list of effect spawns as one movie track, with all of them running in parallel. Read and
 * TextRead rebuild the list from a count followed by that many MovieEffectData records. Update
 * advances every record each frame, and Clear resets each record so the track can replay.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityUtility;
public class MovieEffect : MovieCombine
{
    private List<MovieEffectData> m_lstEffect;

	public MovieEffect()
    {
        m_lstEffect = new List<MovieEffectData>();
    }

	public override void Clear()
	{
		base.Clear();
		foreach(MovieEffectData mdd in m_lstEffect)
		{
			mdd.Clear();
		}
	}

    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_lstEffect.Count);
        for (int i = 0; i < m_lstEffect.Count; i++)
        {
            m_lstEffect[i].Write(cs);
        }
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        int count = cs.ReadInt32();

        m_lstEffect.Clear();
        for (int i = 0; i < count; i++)
        {
            MovieEffectData med = new MovieEffectData();
            med.Read(cs);
            m_lstEffect.Add(med);
        }
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        int count = System.Convert.ToInt32(infoList[index++]);
        m_lstEffect.Clear();
        for (int i = 0; i < count; i++)
        {
            MovieEffectData med = new MovieEffectData();
            med.TextRead(infoList, ref index);
            m_lstEffect.Add(med);
        }
    }

    /// <summary>
    /// Every record is updated on each frame with no early exit. The track stays active while any
    /// one record returns true, and an empty list returns false.
    /// </summary>
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
		bool seqdone = false;
        foreach (MovieEffectData data in m_lstEffect)
        {
            if (data.Update())
			{
				seqdone = true;
			}
        }
		return seqdone;
    }

    public override void Destroy()
    {
		base.Destroy();
        foreach (MovieEffectData data in m_lstEffect)
        {
            data.Destroy();
        }
    }
}
