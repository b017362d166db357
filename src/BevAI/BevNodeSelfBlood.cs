/*
 * 当前角色血量比较: with below 1 passes when the role's HP percent (0..1) is below blood, with below
 * 0 when it is at or above it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace BevAI
{
    /// <summary>
    /// Condition node with one threshold and a direction switch, so the same class covers both a
    /// low-HP branch and a healthy branch.
    /// </summary>
    public class BevNodeSelfBlood : BevNodeCondition
    {
        public float blood;
        public int below;

        public override bool Evaluate(BevNodeInputParam input)
        {
            float hp = input.role.GetCurHpPercent();
            // Any nonzero value of below, not only 1, selects the strict test. With blood 0.5 and
            // HP 0.5, the node fails when below is 1 and passes when below is 0. The two settings
            // therefore split the range with no gap and no overlap.
            bool pass = below != 0 ? hp < blood : hp >= blood;
            if (pass)
                lastTrueTime = GameTime.time;
            return pass;
        }

        /// <summary>
        /// Tokens in order: blood, below.
        /// </summary>
        public override bool ReadData(string[] param, ref int idx)
        {
            // Two tokens: blood as a float, then below as an int. A token such as "1.0" for below
            // makes Convert.ToInt32 throw.
            if (idx < 0 || idx + 2 > param.Length)
                return false;
            blood = System.Convert.ToSingle(param[idx++]);
            below = System.Convert.ToInt32(param[idx++]);
            return true;
        }

        /// <summary>
        /// A float and then an Int32, the order WriteData writes.
        /// </summary>
        public override bool ReadData(ref BinaryReader br)
        {
            blood = br.ReadSingle();
            below = br.ReadInt32();
            return true;
        }

        public override bool WriteData(ref BinaryWriter bw)
        {
            bw.Write(blood);
            bw.Write(below);
            return true;
        }

        public override void CopyDataFromNode(BevNode node)
        {
            base.CopyDataFromNode(node);
            // A node of another type gives null, and only the base data is copied.
            BevNodeSelfBlood other = node as BevNodeSelfBlood;
            if (other == null)
                return;
            blood = other.blood;
            below = other.below;
        }
    }
}
