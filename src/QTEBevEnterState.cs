/*
 * Binds to the source or target role and ends on its first Update without acting on that role.
 * Unlike QTEBevESIdle, its Update returns true on that call.
 */
using UnityEngine;


public class QTEBevEnterState : QTEBev
{
    public bool m_bIsSource { get; private set; }

    protected Role theRole;

    public QTEBevEnterState()
    {

    }

    public QTEBevEnterState(QTEBevEnterState clone)
        : base(clone)
    {
        m_bIsSource = clone.m_bIsSource;
    }

    public override QTEBev Clone()
    {
        QTEBev bev = new QTEBevEnterState(this);

        return bev;
    }

    public override bool Init(QTEBase qte)
    {
        if (!base.Init(qte))
        {
            return false;
        }
        // isMultiBev becomes true only during Init, because the constructors leave it false.
        isMultiBev = true;

        if (m_bIsSource)
        {
            theRole = qte.GetSourceRole();
        }
        else
        {
            theRole = qte.GetTargetRole();
        }

        if (theRole == null)
        {
            return false;
        }


        return true;
    }

    public override bool Update()
    {
        if (theRole == null)
        {
            return false;
        }

        // Quit clears theRole, so every later Update returns false.
        Quit();
        return true;
    }

    public override void Quit()
    {
        base.Quit();
        theRole = null;
    }

    public override void TextRead(System.Collections.Generic.List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_bIsSource = infoList[index++].StartsWith("TRUE") ? true : false;
    }
}
