/*
 * Holds one debug command definition read from nine consecutive config lines: ID, description,
 * function name, command name and five parameter descriptions.
 */
using System;
using System.Collections.Generic;

public class GMCommandData
{
    private const int PARAMS_NUM = 5;

    private int m_iID;
    private string m_strDes;
    private string m_strFuncName;
    private string m_strCommandName;
    private string[] m_arrParamsDes = new string[0];

    public GMCommandData()
    {

    }

    public int ID
    {
        get { return m_iID; }
    }

    public string Description
    {
        get { return m_strDes; }
    }

    public string FuncName
    {
        get { return m_strFuncName; }
    }

    public string CommandName
    {
        get { return m_strCommandName; }
    }

    public string[] ParamsDes
    {
        get { return m_arrParamsDes; }
    }

    public void ReadConfig(List<string> infoList, ref int index)
    {
        // int.Parse throws if the ID line is not a number; too few remaining lines throw on
        // indexing.
        m_iID = int.Parse(infoList[index++]);
        m_strDes = infoList[index++];
        m_strFuncName = infoList[index++];
        // Lowercased so the name map holds lower-case keys only.
        m_strCommandName = infoList[index++].ToLower();

        List<string> list = new List<string>();
        for (int i = 0; i < PARAMS_NUM; i++)
        {
            string s = infoList[index++];
            // Parameter lines starting with "null" mark unused slots and are skipped, but each
            // still uses up one line; e.g. "a", "null", "b", "null", "null" gives two
            // descriptions.
            if (s.StartsWith("null"))
            {
                continue;
            }

            list.Add(s);
        }

        m_arrParamsDes = list.ToArray();
    }
}
