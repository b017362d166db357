/*
 * 当前技能的施放的次数: passes while the role has attacked fewer than count times in this round
 * (input.hadAttackTimes).
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace BevAI
{
    /// <summary>
    /// Condition node that caps attacks by comparing input.hadAttackTimes with count. The node only
    /// reads that counter and never changes it.
    /// </summary>
    public class BevNodeSkillCount : BevNodeCondition
    {
        public int count;

        public override bool Evaluate(BevNodeInputParam input)
        {
            // The test is strict: with count 3, the node passes at 0, 1 and 2 attacks and fails
            // from 3 on. A count of 0 or less never passes.
            if (input.hadAttackTimes < count)
            {
                lastTrueTime = GameTime.time;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tokens in order: count.
        /// </summary>
        public override bool ReadData(string[] param, ref int idx)
        {
            // One integer token from idx.
            if (idx < 0 || idx + 1 > param.Length)
                return false;
            count = System.Convert.ToInt32(param[idx++]);
            return true;
        }

        /// <summary>
        /// A single Int32, matching WriteData.
        /// </summary>
        public override bool ReadData(ref BinaryReader br)
        {
            count = br.ReadInt32();
            return true;
        }

        public override bool WriteData(ref BinaryWriter bw)
        {
            bw.Write(count);
            return true;
        }

        public override void CopyDataFromNode(BevNode node)
        {
            base.CopyDataFromNode(node);
            // A node of another type gives null, and only the base data is copied.
            BevNodeSkillCount other = node as BevNodeSkillCount;
            if (other == null)
                return;
            count = other.count;
        }
    }
}
