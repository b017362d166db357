/*
 * Hands control over to another QTE. On its only Update, it removes the current QTE's target role,
 * asks QTEManager to start QTE m_iQTEID with the chosen source or target role, then quits and
 * returns false. Init only checks that the chosen role exists.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class QTEBevRoleSingleNEW : QTEBev
{
    #region Expose

    public bool m_bIsSource { get; private set; }

    public int m_iQTEID { get; private set; }

    #endregion

    #region Construct

    public QTEBevRoleSingleNEW()
        : base()
    {
        isMultiBev = false;
    }
    public QTEBevRoleSingleNEW(QTEBevRoleSingleNEW clone)
        : base(clone)
    {
        isMultiBev = false;
        m_bIsSource = clone.m_bIsSource;
        m_iQTEID = clone.m_iQTEID;
    }
    #endregion

    #region Override

    public override QTEBev Clone()
    {
        return new QTEBevRoleSingleNEW(this);
    }

    public override bool Init(QTEBase qte)
    {
        if (!base.Init(qte))
            return false;

        // TRUE-prefixed text picks the source role; anything else picks the target.
        theRole = m_bIsSource ? m_cQTE.GetSourceRole() : m_cQTE.GetTargetRole();

        if (theRole == null)
            return false;

        return true;
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_bIsSource = infoList[index++].StartsWith("TRUE") ? true : false;
        m_iQTEID = int.Parse(infoList[index++]);
    }

    public override bool Update()
    {
        if (theRole == null)
            return false;
        // theRole was captured in Init, so removing the target here does not change which role the
        // new QTE receives.
        m_cQTE.RemoveTargetRole();

        Singleton<QTEManager>.GetInstance().StartQTE(theRole, m_iQTEID);

        Quit();

        return false;
    }
	
	public override void Quit()
    {
        base.Quit();

        theRole = null;
    }
    #endregion

    #region Private

    private Role theRole;

    #endregion
}
