/*
 * One stage gate table record: an integer ID, a name, the name of the component class to add and a
 * list of string arguments. It can be read and written through CSerializer in the same field
 * order, or parsed from a flat list of text entries.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityUtility;

public class StageGateData
{
    int m_iId;
    string m_strName;
    string m_strClassName;
    List<string> m_lstArgs = new List<string>();

    public StageGateData()
    { 

    }

    public int ID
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

    public string ClassName
    {
        get
        {
            return m_strClassName;
        }
    }

    public List<string> Args
    {
        get
        {
            return m_lstArgs;
        }
    }

    /// <summary>
    /// Read must mirror the order used by Write: ID, name, class name, argument count, then each
    /// argument. The list is cleared first so rereading an instance does not append.
    /// </summary>
    public void Read(CSerializer cs)
    {
        m_lstArgs.Clear();
        m_iId = cs.ReadInt32();
        m_strName = cs.ReadStr();
        m_strClassName = cs.ReadStr();
        int count = cs.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            string szTemp = cs.ReadStr();
            m_lstArgs.Add(szTemp);
        }
    }

    public void Write(CSerializer cs)
    {
        cs.Write(m_iId);
        cs.Write(m_strName);
        cs.Write(m_strClassName);
        cs.Write(m_lstArgs.Count);
        for (int i = 0; i < m_lstArgs.Count; i++)
        {
            cs.Write(m_lstArgs[i]);
        }
    }

    /// <summary>
    /// Consumes 4 + count entries starting at index and leaves index just after them. Example: the
    /// entries 7, Door, ActiveGameObject, 2, a, b give ID 7 with two args and move index by 6. A
    /// non-numeric ID or count makes Convert.ToInt32 throw.
    /// </summary>
    public void TextRead(List<string> infoList,ref int index)
    {
        m_lstArgs.Clear();
        m_iId = System.Convert.ToInt32( infoList[index++]);
        m_strName = infoList[index++];
        m_strClassName = infoList[index++];
        int count = System.Convert.ToInt32(infoList[index++]);
        for (int i = 0; i < count; i++)
        {
            m_lstArgs.Add( infoList[index++]);
        }
    }
}
