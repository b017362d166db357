/*
 * 是否离某个位置足够近: passes when the role is within dis of the point (x, y, z), measured on the
 * ground plane.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace BevAI
{
    /// <summary>
    /// Condition node that tests the role against a fixed point from the data rather than against a
    /// target, so it works without any targetRole.
    /// </summary>
    public class BevNodePosDis : BevNodeCondition
    {
        public float x;
        public float y;
        public float z;
        public float dis;

        public override bool Evaluate(BevNodeInputParam input)
        {
            Vector3 delta = input.role.GetPos() - new Vector3(x, y, z);
            // Zeroing the height means the y from the data never affects the result. Example: the
            // role is at (3, 10, 4) and the point at (0, 0, 0). The offset becomes (3, 0, 4) with
            // magnitude 5, which passes for dis 5, since the bound is inclusive, and fails for dis
            // 4.9.
            delta.y = 0;
            // input.dis is not written here, unlike in the nodes that measure to a target.
            if (delta.magnitude <= dis)
            {
                lastTrueTime = GameTime.time;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tokens in order: x, y, z, dis.
        /// </summary>
        public override bool ReadData(string[] param, ref int idx)
        {
            // Four tokens in the order x, y, z, dis. y is stored and serialized even though
            // evaluation drops it.
            if (idx < 0 || idx + 4 > param.Length)
                return false;
            x = System.Convert.ToSingle(param[idx++]);
            y = System.Convert.ToSingle(param[idx++]);
            z = System.Convert.ToSingle(param[idx++]);
            dis = System.Convert.ToSingle(param[idx++]);
            return true;
        }

        /// <summary>
        /// The read order x, y, z, dis must stay the same as in WriteData.
        /// </summary>
        public override bool ReadData(ref BinaryReader br)
        {
            x = br.ReadSingle();
            y = br.ReadSingle();
            z = br.ReadSingle();
            dis = br.ReadSingle();
            return true;
        }

        public override bool WriteData(ref BinaryWriter bw)
        {
            bw.Write(x);
            bw.Write(y);
            bw.Write(z);
            bw.Write(dis);
            return true;
        }

        public override void CopyDataFromNode(BevNode node)
        {
            base.CopyDataFromNode(node);
            // A node of another type gives null, and only the base data is copied.
            BevNodePosDis other = node as BevNodePosDis;
            if (other == null)
                return;
            x = other.x;
            y = other.y;
            z = other.z;
            dis = other.dis;
        }
    }
}
