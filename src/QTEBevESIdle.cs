/*
 * Acts once: the first Update sends ControlEventIdle to the chosen role's state machine, then
 * quits and returns false. TextRead reads the duration and a source flag. Init chooses the source
 * or target role and fails if it is null.
 */
using System;
using UnityEngine;

// QTE设置状态为Idle袍子休闲状态
public class QTEBevESIdle : QTEBev
{
	public bool m_bIsSource { get; private set; }
	
	protected Role theRole;

	
	public QTEBevESIdle ()
	{
	}
	
    public QTEBevESIdle(QTEBevESIdle clone)
        : base(clone)
    {
        m_bIsSource = clone.m_bIsSource;
    }
	
    public override QTEBev Clone()
    {
        QTEBev bev = new QTEBevESIdle(this);
	
        return bev;
    }
	
	public override bool Init (QTEBase qte)
	{
        if (!base.Init(qte))
        {
            return false;
        }
        // isMultiBev is set here rather than in the constructors, so it stays false, including on
        // clones, until Init runs.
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
	
	public override bool Update ()
	{
        if (theRole == null)
        {
            return false;
        }

	    // The state change goes straight through modMFS, with no timer check, so the duration is
	    // read but never used.
	    theRole.modMFS.ChangeState(new ControlEventIdle(true));

        Quit();
        return false;
	}
	
	public override void Quit ()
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
