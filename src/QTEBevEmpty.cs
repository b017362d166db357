/*
 * Does nothing beyond the base class bookkeeping. Update keeps returning true while the behaviour
 * is bound and never checks the duration, so it ends only when Quit is called from outside.
 */
using UnityEngine;

public class QTEBevEmpty : QTEBev
{
    public QTEBevEmpty()
    {
        isMultiBev = false;
    }

    public QTEBevEmpty(QTEBevEmpty clone)
        : base(clone)
    {
        isMultiBev = false;
    }

    public override QTEBev Clone()
    {
        // The clone keeps the duration read by TextRead.
        QTEBev bev = new QTEBevEmpty(this);
        return bev;
    }

    public override bool Init(QTEBase qte)
    {
        if (!base.Init(qte))
        {
            return false;
        }

        return true;
    }

    public override void TextRead(System.Collections.Generic.List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
    }

    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }


        return true;
    }

    public override void Quit()
    {
        base.Quit();
    }
}
