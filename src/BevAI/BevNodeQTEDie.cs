/*
 * Kills the role with a configurable time. With an animator present, it clears the default
 * animation, calls Die(false, time), tags the input as QTEDie and succeeds; otherwise it fails and
 * leaves the input type unchanged. The time is the node's only data and is read, copied and
 * written as one float.
 */
using UnityEngine;
using System.IO;

namespace BevAI
{
    public class BevNodeQTEDie : BevNodeAction
    {
        /// <summary>
        /// Stays positive infinity when no data is read, and is passed to Die and written exactly
        /// as stored.
        /// </summary>
        float time = float.PositiveInfinity;

        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.Ani != null)
            {
                input.type = BevNodeType.QTEDie;
                input.Ani.DefaultAni = ACTION_INDEX.AN_NONE;
                input.role.Die(false, time);
                lastTrueTime = GameTime.time;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Consumes one entry at idx and advances idx past it.
        /// </summary>
        public override bool ReadData(string[] param, ref int idx)
        {
            if (idx < 0 || idx >= param.Length)
                return false;
            time = System.Convert.ToSingle(param[idx]);
            idx++;
            return true;
        }

        public override bool ReadData(ref BinaryReader br)
        {
            time = br.ReadSingle();
            return true;
        }

        public override void CopyDataFromNode(BevNode node)
        {
            base.CopyDataFromNode(node);
            BevNodeQTEDie leaf = node as BevNodeQTEDie;
            if (leaf == null)
                return;
            time = leaf.time;
        }

        public override bool WriteData(ref BinaryWriter bw)
        {
            bw.Write(time);
            return true;
        }
    }
}
