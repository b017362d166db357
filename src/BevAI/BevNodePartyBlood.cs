/*
 * 检测并肩作战的友军血量有没有低于某个百分比: passes when a living ally's HP percent (0..1) is below
 * partyBlood.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace BevAI
{
    /// <summary>
    /// Condition node that scans the allies GetAllyRole returns for input.role. The comparison is
    /// strict: with partyBlood 0.3, an ally at 0.29 passes and one at exactly 0.3 does not.
    /// </summary>
    public class BevNodePartyBlood : BevNodeCondition
    {
        public float partyBlood;

        public override bool Evaluate(BevNodeInputParam input)
        {
            List<Role> allies = SceneManager.RoleMan.GetAllyRole(input.role);
            // An empty ally list fails. The loop returns at the first match, so lastTrueTime is
            // stamped once however many allies qualify.
            for (int i = 0; i < allies.Count; i++)
            {
                // Null and dead allies are skipped, so a fallen ally at 0 HP never counts as
                // wounded.
                if (allies[i] == null || allies[i].IsDead())
                    continue;
                if (allies[i].GetCurHpPercent() < partyBlood)
                {
                    lastTrueTime = GameTime.time;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Tokens in order: partyBlood.
        /// </summary>
        public override bool ReadData(string[] param, ref int idx)
        {
            // Reads one token from idx. idx advances only when the guard passes.
            if (idx < 0 || idx + 1 > param.Length)
                return false;
            partyBlood = System.Convert.ToSingle(param[idx++]);
            return true;
        }

        /// <summary>
        /// A single float, the same layout WriteData writes.
        /// </summary>
        public override bool ReadData(ref BinaryReader br)
        {
            partyBlood = br.ReadSingle();
            return true;
        }

        public override bool WriteData(ref BinaryWriter bw)
        {
            bw.Write(partyBlood);
            return true;
        }

        public override void CopyDataFromNode(BevNode node)
        {
            base.CopyDataFromNode(node);
            // A node of another type gives null, and then only the base data is copied.
            BevNodePartyBlood other = node as BevNodePartyBlood;
            if (other == null)
                return;
            partyBlood = other.partyBlood;
        }
    }
}
