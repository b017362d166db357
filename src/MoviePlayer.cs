/*
 * Drives one role through a sequence of actions such as moving, rotating and animating. A header
 * of role type and type id comes first, then a count, then for each action an Int16 tag that picks
 * the action class. Every action is built with the header's role type and type id. Update runs the
 * actions one at a time and moves to the next when the current one returns false. Clear rewinds
 * the index and resets each action.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityUtility;
public class MoviePlayer : MovieCombine
{
    private int m_sRoleType;
    private int m_sTypeId;
    private int m_iIndex;
    private List<MovieCombine> m_lstPlayerActions = new List<MovieCombine>();
    
    public MoviePlayer()
    {
    }

    /// <summary>
    /// Each action is written after an Int16 type tag using the same tags that Read expects;
    /// an action of an unknown type is written as tag 0 with no payload.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_sRoleType);
        cs.Write(m_sTypeId);
        cs.Write(m_lstPlayerActions.Count);
        foreach (MovieCombine data in m_lstPlayerActions)
        {
            // The checks run in order and the first match wins, so an action that matches more
            // than one test receives the earlier tag.
            short type = 0;
            if (data is MoviePlayerAnimateBlend) type = 4;
            else if (data is MoviePlayerAnimate) type = 3;
            else if (data is MoviePlayerRotate) type = 2;
            else if (data is MoviePlayerMove) type = 1;
            cs.Write(type);
            if (type != 0)
            {
                data.Write(cs);
            }
        }
    }

    /// <summary>
    /// Role type and type id are read before the actions because each action is constructed with
    /// them.
    /// </summary>
    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        m_sRoleType = cs.ReadInt32();
        m_sTypeId = cs.ReadInt32();
        int count = cs.ReadInt32();
        m_lstPlayerActions.Clear();
        for (int i = 0; i < count; i++)
        {
			// Tag 0 adds no action and reads no payload. An unknown tag logs an error and also
			// reads no payload.
			short type = cs.ReadInt16();
            switch (type)
            {
                case 0:
                    Debug.Log("Action None");
                    break;
                case 1:
                    {
                        MoviePlayerMove mpm = new MoviePlayerMove(m_sRoleType, m_sTypeId);
                        mpm.Read(cs);
                        m_lstPlayerActions.Add(mpm);
                        break;
                    }
                case 2:
                    {
                        MoviePlayerRotate mpr = new MoviePlayerRotate(m_sRoleType, m_sTypeId);
                        mpr.Read(cs);
                        m_lstPlayerActions.Add(mpr);
                        break;
                    }
                case 3:
                    {
                        MoviePlayerAnimate mpa = new MoviePlayerAnimate(m_sRoleType, m_sTypeId);
                        mpa.Read(cs);
                        m_lstPlayerActions.Add(mpa);
                        break;
                    }
                case 4:
                    {
                        MoviePlayerAnimateBlend mpa = new MoviePlayerAnimateBlend(m_sRoleType, m_sTypeId);
                        mpa.Read(cs);
                        m_lstPlayerActions.Add(mpa);
                        break;
                    }
                default:
                    Debug.LogError("No Action");
                    break;
            }
        }
    }

    /// <summary>
    /// Uses the same layout as Read, with one token per value. For example, the tokens 3, 7, 1, 1
    /// give role type 3, type id 7 and one action with tag 1, a MoviePlayerMove, whose TextRead
    /// then consumes its own tokens.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_sRoleType = System.Convert.ToInt32(infoList[index++]);
        m_sTypeId = System.Convert.ToInt32(infoList[index++]);
        int count = System.Convert.ToInt32(infoList[index++]);
        m_lstPlayerActions.Clear();
        for (int i = 0; i < count; i++)
        {
            short type = System.Convert.ToInt16(infoList[index++]);
            switch (type)
            {
                case 0:
                    Debug.Log("Action None");
                    break;
                case 1:
                    {
                        MoviePlayerMove mpm = new MoviePlayerMove(m_sRoleType, m_sTypeId);
                        mpm.TextRead(infoList, ref index);
                        m_lstPlayerActions.Add(mpm);
                        break;
                    }
                case 2:
                    {
                        MoviePlayerRotate mpr = new MoviePlayerRotate(m_sRoleType, m_sTypeId);
                        mpr.TextRead(infoList, ref index);
                        m_lstPlayerActions.Add(mpr);
                        break;
                    }
                case 3:
                    {
                        MoviePlayerAnimate mpa = new MoviePlayerAnimate(m_sRoleType, m_sTypeId);
                        mpa.TextRead(infoList, ref index);
                        m_lstPlayerActions.Add(mpa);
                        break;
                    }
                case 4:
                    {
                        MoviePlayerAnimateBlend mpa = new MoviePlayerAnimateBlend(m_sRoleType, m_sTypeId);
                        mpa.TextRead(infoList, ref index);
                        m_lstPlayerActions.Add(mpa);
                        break;
                    }
                default:
                    Debug.LogError("No Action");
                    break;
            }
        }
    }

	public override void Clear ()
	{
		base.Clear ();
		m_iIndex = 0;
		foreach(MovieCombine mc in m_lstPlayerActions)
		{
			mc.Clear();
		}
	}

    /// <summary>
    /// Returns true while an action remains. An action that returns false is left behind, and the
    /// next action starts on the following call. With three actions, the call after the third one
    /// finishes returns false.
    /// </summary>
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        if (m_iIndex >= m_lstPlayerActions.Count)
        {
			return false;
        }
        if (!m_lstPlayerActions[m_iIndex].Update())
        {
            m_iIndex++;
        }
        return true;
    }

    public override void Destroy()
    {
		base.Destroy();
        foreach (MovieCombine data in m_lstPlayerActions)
        {
            data.Destroy();
        }
    }
}
