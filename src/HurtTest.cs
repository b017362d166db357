/*
 * Test hurt target that, besides the base handling, spawns a fixed effect one unit above itself.
 */
using UnityEngine;

public class HurtTest : HurtGameObject
{
    public override void Hurt(FightInfo info)
    {
        base.Hurt(info);
        Vector3 p = this.transform.position + new Vector3(0, 1, 0);
        SingletonMono<EffectManager>.GetInstance().AddEffect(159, p, p, p, Quaternion.identity);
    }
}
