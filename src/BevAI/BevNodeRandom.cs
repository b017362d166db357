/*
 * 随机数条件: passes with a chance of percent out of 100.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace BevAI
{
    /// <summary>
    /// Condition node that makes a fresh roll on every evaluation and keeps nothing between calls.
    /// </summary>
    public class BevNodeRandom : BevNodeCondition
    {
        public int percent;

        public override bool Evaluate(BevNodeInputParam input)
        {
            // UnityEngine.Random.Range with int arguments excludes the upper bound, so the roll is
            // 0..99. With percent 30, rolls 0..29 pass, which is 30 in 100. A percent of 0 or less
            // never passes, and 100 or more always passes.
            if (Random.Range(0, 100) < percent)
            {
                lastTrueTime = GameTime.time;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tokens in order: percent.
        /// </summary>
        public override bool ReadData(string[] param, ref int idx)
        {
            // One integer token from idx.
            if (idx < 0 || idx + 1 > param.Length)
                return false;
            percent = System.Convert.ToInt32(param[idx++]);
            return true;
        }

        public override bool ReadData(ref BinaryReader br)
        {
            percent = br.ReadInt32();
            return true;
        }

        public override bool WriteData(ref BinaryWriter bw)
        {
            bw.Write(percent);
            return true;
        }

        public override void CopyDataFromNode(BevNode node)
        {
            base.CopyDataFromNode(node);
            // A node of another type gives null, and only the base data is copied.
            BevNodeRandom other = node as BevNodeRandom;
            if (other == null)
                return;
            percent = other.percent;
        }
    }
}
