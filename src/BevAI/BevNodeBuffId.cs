/*
 * 玩家有指定的buffID: passes when the target role carries buff buffId.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace BevAI
{
    public class BevNodeBuffId : BevNodeCondition
    {
        public int buffId;

        public override bool Evaluate(BevNodeInputParam input)
        {
            // Checks the target, not the role itself; with no target the node fails.
            if (input.targetRole != null && input.targetRole.HaveBuff(buffId))
            {
                lastTrueTime = GameTime.time;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tokens in order: buffId.
        /// </summary>
        public override bool ReadData(string[] param, ref int idx)
        {
            // One token is needed at idx; idx advances past it, and a non-integer token throws in
            // Convert.ToInt32.
            if (idx < 0 || idx + 1 > param.Length)
                return false;
            buffId = System.Convert.ToInt32(param[idx++]);
            return true;
        }

        public override bool ReadData(ref BinaryReader br)
        {
            // One Int32, matching what WriteData writes.
            buffId = br.ReadInt32();
            return true;
        }

        public override bool WriteData(ref BinaryWriter bw)
        {
            bw.Write(buffId);
            return true;
        }

        public override void CopyDataFromNode(BevNode node)
        {
            base.CopyDataFromNode(node);
            BevNodeBuffId other = node as BevNodeBuffId;
            // From a node of another type only the base data is copied and buffId stays as it was.
            if (other == null)
                return;
            buffId = other.buffId;
        }
    }
}
