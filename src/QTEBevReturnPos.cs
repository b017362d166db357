/*
 * Restores one QTE transform to the position and rotation it had when Init ran. Init records these
 * values from the source or target transform. The first Update writes them back, quits and returns
 * false, so the snapshot is taken at Init rather than at construction or when the text is read.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class QTEBevReturnPos : QTEBev
{
    #region Expose

    public bool m_bIsSource { get; private set; }

    #endregion

    #region Construct

    public QTEBevReturnPos()
        : base()
    {
        isMultiBev = true;
    }
    public QTEBevReturnPos(QTEBevReturnPos clone)
        : base(clone)
    {
        isMultiBev = true;
        m_bIsSource = clone.m_bIsSource;
    }
    #endregion

    #region Override

    public override QTEBev Clone()
    {
        return new QTEBevReturnPos(this);
    }

    public override bool Init(QTEBase qte)
    {
        if (!base.Init(qte))
            return false;

        // TRUE-prefixed text selects the source transform; anything else selects the target.
        theTrans = m_bIsSource ? m_cQTE.GetSourceTrans() : m_cQTE.GetTargetTrans();

        if (theTrans == null)
            return false;

        // Any movement of the transform between Init and this Update is undone.
        orignPos = theTrans.position;
        orignEuler = theTrans.eulerAngles;

        return true;
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_bIsSource = infoList[index++].StartsWith("TRUE") ? true : false;

    }

    public override bool Update()
    {
        if (theTrans == null)
            return false;

        theTrans.position = orignPos;
        theTrans.eulerAngles = orignEuler;

        Quit();
        return false;
    }
	
	public override void Quit()
    {
        base.Quit();
        theTrans = null;
    }
    #endregion

    #region Private

    private Vector3 orignPos;
    private Vector3 orignEuler;

    private Transform theTrans;

    #endregion
}
