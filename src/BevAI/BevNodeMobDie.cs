/*
 * Kills the role. With an animator present, it clears the default animation, calls Die(false) and
 * succeeds; without one, it tags the input as Idle and fails.
 */
using UnityEngine;

namespace BevAI
{
    public class BevNodeMobDie : BevNodeAction
    {
        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.Ani != null)
            {
                input.type = BevNodeType.MobDie;
                input.Ani.DefaultAni = ACTION_INDEX.AN_NONE;
                input.role.Die(false);
                lastTrueTime = GameTime.time;
                return true;
            }
            else
            {
                input.type = BevNodeType.Idle;
                return false;
            }
        }
    }
}
