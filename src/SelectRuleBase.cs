/*
 * A filter rule of a QTE with several possible targets (QTEGameObjPrelude, QTERolePrelude): when
 * the key is pressed, each rule in turn keeps the candidates that pass it. The rule's class name
 * and its fields come from the QTE table (TextRead). The base rule keeps candidates within
 * MaxDistance of the source (all of them when MaxDistance is 0 or less).
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectRuleBase
{
    public float MaxDistance;

    public virtual void TextRead(List<string> infoList, ref int index)
    {
        MaxDistance = System.Convert.ToSingle(infoList[index++], System.Globalization.CultureInfo.InvariantCulture);
    }

    public virtual SelectRuleBase Clone()
    {
        return (SelectRuleBase)MemberwiseClone();
    }

    protected virtual bool Pass(Vector3 candidate, Role source)
    {
        if (MaxDistance <= 0 || source == null)
        {
            return true;
        }
        return Vector3.Distance(candidate, source.GetPos()) <= MaxDistance;
    }

    public virtual GameObject[] Evaluate(GameObject[] candidates, Role source)
    {
        List<GameObject> result = new List<GameObject>();
        foreach (GameObject go in candidates)
        {
            if (go != null && Pass(go.transform.position, source))
            {
                result.Add(go);
            }
        }
        return result.ToArray();
    }

    public virtual Role[] Evaluate(Role[] candidates, Role source)
    {
        List<Role> result = new List<Role>();
        foreach (Role role in candidates)
        {
            if (role != null && Pass(role.GetPos(), source))
            {
                result.Add(role);
            }
        }
        return result.ToArray();
    }
}
