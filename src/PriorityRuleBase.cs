/*
 * The rule that picks one target when a QTE with several possible targets still has more than one
 * after its filters (QTEGameObjPrelude, QTERolePrelude). The rule's class name and fields come
 * from the QTE table (TextRead). The base rule picks the candidate nearest to the source.
 */
using UnityEngine;
using System.Collections.Generic;

public class PriorityRuleBase
{
    public virtual void TextRead(List<string> infoList, ref int index)
    {
    }

    public virtual GameObject Evaluate(GameObject[] candidates, Role source)
    {
        GameObject best = null;
        float bestDis = float.MaxValue;
        foreach (GameObject go in candidates)
        {
            if (go == null)
                continue;
            float dis = source != null ? Vector3.Distance(go.transform.position, source.GetPos()) : 0;
            if (best == null || dis < bestDis)
            {
                best = go;
                bestDis = dis;
            }
        }
        return best;
    }

    public virtual Role Evaluate(Role[] candidates, Role source)
    {
        Role best = null;
        float bestDis = float.MaxValue;
        foreach (Role role in candidates)
        {
            if (role == null)
                continue;
            float dis = source != null ? Vector3.Distance(role.GetPos(), source.GetPos()) : 0;
            if (best == null || dis < bestDis)
            {
                best = role;
                bestDis = dis;
            }
        }
        return best;
    }
}
