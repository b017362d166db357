/*
 * 自己的血量是否位于指定参数的范围内: passes when the role's HP percent (0..1) lies between
 * minBlood and maxBlood.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace BevAI
{
    /// <summary>
    /// Condition node over the role's own HP percent, with both ends of the range inclusive.
    /// </summary>
    public class BevNodeSelfBloodRange : BevNodeCondition
    {
        public float minBlood;
        public float maxBlood;

        public override bool Evaluate(BevNodeInputParam input)
        {
            float hp = input.role.GetCurHpPercent();
            // Example: with minBlood 0.2 and maxBlood 0.5, HP 0.2 and HP 0.5 both pass and 0.51
            // fails. If minBlood is above maxBlood, no HP can pass.
            if (hp >= minBlood && hp <= maxBlood)
            {
                lastTrueTime = GameTime.time;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tokens in order: minBlood, maxBlood.
        /// </summary>
        public override bool ReadData(string[] param, ref int idx)
        {
            // Two tokens, minBlood then maxBlood. When the guard fails, idx is left unchanged.
            if (idx < 0 || idx + 2 > param.Length)
                return false;
            minBlood = System.Convert.ToSingle(param[idx++]);
            maxBlood = System.Convert.ToSingle(param[idx++]);
            return true;
        }

        /// <summary>
        /// The read order must stay the same as in WriteData.
        /// </summary>
        public override bool ReadData(ref BinaryReader br)
        {
            minBlood = br.ReadSingle();
            maxBlood = br.ReadSingle();
            return true;
        }

        public override bool WriteData(ref BinaryWriter bw)
        {
            bw.Write(minBlood);
            bw.Write(maxBlood);
            return true;
        }

        public override void CopyDataFromNode(BevNode node)
        {
            base.CopyDataFromNode(node);
            // A node of another type gives null, and only the base data is copied.
            BevNodeSelfBloodRange other = node as BevNodeSelfBloodRange;
            if (other == null)
                return;
            minBlood = other.minBlood;
            maxBlood = other.maxBlood;
        }
    }
}
