/*
 * 检测并肩作战的友军有没有buff: passes when a living ally carries buff buffId.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace BevAI
{
    /// <summary>
    /// Condition node that passes on the first living ally found carrying buffId. The allies come
    /// from GetAllyRole for input.role.
    /// </summary>
    public class BevNodePartyBuff : BevNodeCondition
    {
        public int buffId;

        public override bool Evaluate(BevNodeInputParam input)
        {
            List<Role> allies = SceneManager.RoleMan.GetAllyRole(input.role);
            // An empty ally list fails. The loop stops at the first ally that matches.
            for (int i = 0; i < allies.Count; i++)
            {
                // Dead allies are skipped, so a buff left on a corpse does not satisfy the node.
                if (allies[i] == null || allies[i].IsDead())
                    continue;
                if (allies[i].HaveBuff(buffId))
                {
                    lastTrueTime = GameTime.time;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Tokens in order: buffId.
        /// </summary>
        public override bool ReadData(string[] param, ref int idx)
        {
            // One integer token. Convert.ToInt32 throws on a token such as "1.5".
            if (idx < 0 || idx + 1 > param.Length)
                return false;
            buffId = System.Convert.ToInt32(param[idx++]);
            return true;
        }

        /// <summary>
        /// A single Int32, matching WriteData.
        /// </summary>
        public override bool ReadData(ref BinaryReader br)
        {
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
            // A node of another type gives null, and only the base data is copied.
            BevNodePartyBuff other = node as BevNodePartyBuff;
            if (other == null)
                return;
            buffId = other.buffId;
        }
    }
}
