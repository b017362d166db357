/*
 * Holds one action definition (id, name, action type and cool time) plus exactly four SActionProp
 * slots. TextRead fills it from a flat list of config strings and Read fills it from a binary
 * stream. Write emits the same field order that Read consumes, so the two must change together.
 */
using System.Collections.Generic;
using UnityUtility;

public class SActionInfo
{
    private int m_iId;
    private string m_strName;
    private short m_sActionType;
    private float m_fCoolTime;
    private SActionProp[] m_lstAction;

    public SActionInfo()
    {
        // The array always has length 4, and its slots stay null until Read or TextRead fills
        // them.
        m_lstAction = new SActionProp[4];
    }

    public int Id
    {
        get
        {
            return m_iId;
        }
    }

    public string Name
    {
        get
        {
            return m_strName;
        }
    }

    public short ActionType
    {
        get
        {
            return m_sActionType;
        }
    }

    public float CoolTime
    {
        get
        {
            return m_fCoolTime;
        }
    }

    public SActionProp GetAction(int index)
    {
        // Indices outside 0..3 give null, so GetAction(4) returns null rather than throwing.
        if (index >= 0 && index < m_lstAction.Length)
        {
            return m_lstAction[index];
        }
        return null;
    }
    public void Write(CSerializer cs)
    {
        cs.Write(m_iId);
        cs.Write(m_strName);
        cs.Write(m_sActionType);
        cs.Write(m_fCoolTime);

        for (int i = 0; i < 4; ++i)
        {
            m_lstAction[i].Write(cs);
        }
    }
    public void Read(CSerializer cs)
    {
        m_iId = cs.ReadInt32();
        m_strName = cs.ReadStr();
        m_sActionType = cs.ReadInt16();
        m_fCoolTime = cs.ReadFloat();

        for (int i = 0; i < 4; ++i)
        {
            m_lstAction[i] = new SActionProp();
            m_lstAction[i].Read(cs);
        }
    }

    public void TextRead(List<string> infoList, ref int index)
    {
        // TextRead consumes four header strings (id, name, type, cool time). The four props then
        // continue from the same shared index, so on return index points just past the whole
        // record.
        m_iId = System.Convert.ToInt32(infoList[index++]);

        m_strName = new string(infoList[index++].ToCharArray());

        m_sActionType = System.Convert.ToInt16(infoList[index++]);

        m_fCoolTime = System.Convert.ToSingle(infoList[index++]);

        for (int i = 0; i < 4; ++i)
        {
            m_lstAction[i] = new SActionProp();
            m_lstAction[i].TextRead(infoList, ref index);
        }
    }
}
