/*
 * Runs a set of MoviePlayer objects side by side as one movie step. Read and TextRead build the
 * players from a count followed by each player's data. Update advances every player on each tick
 * and returns true while at least one still reports running, and Clear and Destroy are passed on
 * to each player.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;


public class MoviePlayerComposite : MovieCombine
{
    List<MoviePlayer>                    m_lstPlayers = new List<MoviePlayer>();

    public MoviePlayerComposite()
    {

    }

    public override void Write(CSerializer cs)
    {
        base.Write(cs);

        cs.Write(m_lstPlayers.Count);
        for (int i = 0; i < m_lstPlayers.Count; i++)
        {
            m_lstPlayers[i].Write(cs);
        }
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        int c = cs.ReadInt32();

        m_lstPlayers.Clear();
        for (int i = 0; i < c; i++)
        {
            MoviePlayer mp = new MoviePlayer();
            mp.Read(cs);
            m_lstPlayers.Add(mp);
        }
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        int c = Convert.ToInt32(infoList[index++]);
        for (int i = 0; i < c; i++)
        {
            MoviePlayer mp = new MoviePlayer();
            mp.TextRead(infoList, ref index);
            m_lstPlayers.Add(mp);
        }
    }

    public override void Clear()
    {
        base.Clear();
        foreach (var item in m_lstPlayers)
        {
            item.Clear();
        }
    }

    public override bool Update()
    {
        if (!base.Update())
            return false;

        // There is no early exit, so every player is updated on each tick whatever the others
        // return.
        bool b_finish = false;
        for (int i = 0; i < m_lstPlayers.Count; i++)
        {
            if(m_lstPlayers[i].Update())
                b_finish = true;
        }

        return b_finish;
    }

    public override void Destroy()
    {
        base.Destroy();
        foreach (var item in m_lstPlayers)
        {
            item.Destroy();
        }
    }
}
