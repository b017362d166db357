/*
 * Behaves exactly like SGMonoTriggerOnHit, because every override only forwards to it; each player
 * hit fires the next configured event.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 触发器:敌人障碍
/// </summary>
public class SGMonoRoadblock : SGMonoTriggerOnHit
{    
    public override bool Excute()
    {
       return base.Excute();
    }

    public override void Setting(List<string> args)
    {
        base.Setting(args);
    }

    public override void OnHit(FightInfo info)
    {
        base.OnHit(info);
    }
}
