/*
 * Fans trigger arguments out to stage states. For each bundle it collects every StageState
 * component on the bundle's target object and calls Excute on each, in the order GetComponents
 * returns them. The first overload passes the stored Param unchanged. The other two work on a Copy
 * of each bundle and set the player role or an extra named value on the copy's Param before
 * dispatch.
 */
using UnityEngine;

public class StageExParam
{
    public static void ExParam(StageGateTriggerArgsCombine[] combines)
    {
        if (combines == null)
            return;
        foreach (var o in combines)
        {
            if (o != null && o.Obj != null)
            {
                var tmp = o.Obj.GetComponents<StageState>();
                StageExParam.ExStage(tmp, o.Param);
            }
        }
    }

    public static void ExParam(StageGateTriggerArgsCombine[] combines, Role player)
    {
        if (combines == null)
            return;
        foreach (var o in combines)
        {
            // Copy maps null entries to null, so the check below skips them as well as bundles
            // without a target.
            var tmp = StageGateTriggerArgsCombine.Copy(o);
            if(tmp != null && tmp.Obj != null)
            {
                tmp.Param.SetRole(player);
                var com = tmp.Obj.GetComponents<StageState>();
                StageExParam.ExStage(com, tmp.Param);
            }
        }
    }

    public static void ExParam(StageGateTriggerArgsCombine[] combines,string name, object obj)
    {
        if (combines == null)
            return;
        foreach (var o in combines)
        {
            var tmp = StageGateTriggerArgsCombine.Copy(o);
            if (tmp != null && tmp.Obj != null)
            {
                tmp.Param.Others.Add(name, obj);
                var com = tmp.Obj.GetComponents<StageState>();
                StageExParam.ExStage(com, tmp.Param);
            }
        }
    }

    public static void ExStage(StageState[] stageGate, StageGateTriggerArgs e)
    {
        if (stageGate == null)
            return;
        foreach (StageState o in stageGate)
        {
            if (o != null)
            {
                o.Excute(e);
            }
        }
    }
}
