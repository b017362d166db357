/*
 * 删除某个buff: removes buff buffId from the role; fails while the role casts a skill.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace BevAI
{
    public class BevNodeDeluff : BevNodeAction
    {
        public int buffId;

        public override bool Evaluate(BevNodeInputParam input)
        {
            // In the SKILL state the node fails and leaves the buff alone; a role with no modMFS
            // skips this check.
            if (input.role.modMFS != null && input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL)
                return false;
            // The node passes after this call without checking whether the buff was present.
            input.Buff.DelBuff(buffId);
            lastTrueTime = GameTime.time;
            return true;
        }

        /// <summary>
        /// Tokens in order: buffId.
        /// </summary>
        public override bool ReadData(string[] param, ref int idx)
        {
            // Needs one token at idx and moves idx past it; a token that is not an integer throws.
            if (idx < 0 || idx + 1 > param.Length)
                return false;
            buffId = System.Convert.ToInt32(param[idx++]);
            return true;
        }

        public override bool ReadData(ref BinaryReader br)
        {
            // One Int32, in step with WriteData.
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
            // A node of another type keeps this buffId; only the base data is taken.
            BevNodeDeluff other = node as BevNodeDeluff;
            if (other == null)
                return;
            buffId = other.buffId;
        }
    }
}
