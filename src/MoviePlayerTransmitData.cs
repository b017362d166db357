/*
 * A cut-scene move step that puts the role at a place at once (the position x, y, z, relative to
 * nothing: world coordinates) and ends in the same tick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class MoviePlayerTransmitData : MovieDataBase
{
    Vector3 m_vecPos = Vector3.zero;
    int m_iRoleType = 0;
    int m_iTypeId = 0;

    public MoviePlayerTransmitData(int role_type, int type_id)
    {
        m_iRoleType = role_type;
        m_iTypeId = type_id;
    }

    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_vecPos);
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        m_vecPos = cs.ReadVector3();
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        float x = Convert.ToSingle(infoList[index++], System.Globalization.CultureInfo.InvariantCulture);
        float y = Convert.ToSingle(infoList[index++], System.Globalization.CultureInfo.InvariantCulture);
        float z = Convert.ToSingle(infoList[index++], System.Globalization.CultureInfo.InvariantCulture);
        m_vecPos = new Vector3(x, y, z);
    }

    public override bool Update()
    {
        if (!m_bStart)
        {
            m_bStart = true;
            Role role = SceneManager.RoleMan.GetRoleByType((ROLE_TYPE)m_iRoleType, m_iTypeId);
            if (role != null)
                role.GetTrans().position = m_vecPos;
        }
        return false;
    }
}
