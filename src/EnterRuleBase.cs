/*
 * A rule that a QTE key press must also satisfy for the input step (QTEBevInput) to succeed. The
 * rule's class name and fields come from the QTE table (TextRead). The base rule asks that the
 * QTE's target lies within MaxDistance of its source (always true when MaxDistance is 0 or less,
 * or when either end is missing).
 */
using UnityEngine;
using System.Collections.Generic;

public class EnterRuleBase
{
    public float MaxDistance;

    public virtual void TextRead(List<string> infoList, ref int index)
    {
        MaxDistance = System.Convert.ToSingle(infoList[index++], System.Globalization.CultureInfo.InvariantCulture);
    }

    public virtual bool Evaluate(QTEBase qte)
    {
        if (MaxDistance <= 0 || qte == null)
        {
            return true;
        }
        Transform source = qte.GetSourceTrans();
        Transform target = qte.GetTargetTrans();
        if (source == null || target == null)
        {
            return true;
        }
        return Vector3.Distance(source.position, target.position) <= MaxDistance;
    }
}
