/*
 * Condition that holds while fewer allies than the configured attackingAlly are attacking the
 * current target, as counted by the role manager. The threshold is read as one integer and is
 * written back in the same binary order.
 */
using System;

namespace BevAI
{
    using UnityEngine;

    class BevNodeAttAllyCount : BevNodeCondition
    {
        public int attackingAlly = 0;

        public override bool Evaluate(BevNodeInputParam input)
        {
            int numOfAlly = SceneManager.RoleMan.GetAttackingAlly(input.role, input.targetRole);
            // The comparison is strict: with attackingAlly 3, two attackers give true and three
            // give false. With the default of 0, no non-negative count passes.
            if (numOfAlly < attackingAlly)
            {
                lastTrueTime = GameTime.time;
                return true;
            }
            return false;
        }

        public override void CopyDataFromNode(BevNode node)
        {
            base.CopyDataFromNode(node);
            BevNodeAttAllyCount bnac = node as BevNodeAttAllyCount;
            if (bnac == null)
            {
                return;
            }

            attackingAlly = bnac.attackingAlly;
        }

        public override bool ReadData(string[] param, ref int idx)
        {
            if (idx < 0 || idx >= param.Length)
            {
                return false;
            }
            attackingAlly = System.Convert.ToInt32(param[idx]);
            idx += 1;

            return true;
        }

        public override bool ReadData(ref System.IO.BinaryReader br)
        {
            attackingAlly = br.ReadInt32();
            return true;
        }

        public override bool WriteData(ref System.IO.BinaryWriter bw)
        {
            bw.Write(attackingAlly);
            return true;
        }
    }
}
