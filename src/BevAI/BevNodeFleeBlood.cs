/*
 * 判断自身血量的百分比: passes when the role's HP percent (0..1) is below fleeBlood, the point at
 * which it runs away.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace BevAI
{
    public class BevNodeFleeBlood : BevNodeCondition
    {
        /// <summary>
        /// Threshold as a fraction, e.g. 0.3 passes once HP drops below 30 percent.
        /// </summary>
        public float fleeBlood;

        public override bool Evaluate(BevNodeInputParam input)
        {
            // Strictly below: with fleeBlood 0.3 and HP at exactly 0.3 the node fails.
            if (input.role.GetCurHpPercent() < fleeBlood)
            {
                lastTrueTime = GameTime.time;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tokens in order: fleeBlood.
        /// </summary>
        public override bool ReadData(string[] param, ref int idx)
        {
            // One token at idx is consumed and idx moves past it; a non-numeric token makes
            // Convert.ToSingle throw.
            if (idx < 0 || idx + 1 > param.Length)
                return false;
            fleeBlood = System.Convert.ToSingle(param[idx++]);
            return true;
        }

        public override bool ReadData(ref BinaryReader br)
        {
            // One float, matching WriteData.
            fleeBlood = br.ReadSingle();
            return true;
        }

        public override bool WriteData(ref BinaryWriter bw)
        {
            bw.Write(fleeBlood);
            return true;
        }

        public override void CopyDataFromNode(BevNode node)
        {
            base.CopyDataFromNode(node);
            // From a node of another type only the base data is copied.
            BevNodeFleeBlood other = node as BevNodeFleeBlood;
            if (other == null)
                return;
            fleeBlood = other.fleeBlood;
        }
    }
}
