/*
 * 判断两个参数的距离: passes when the distance to the target lies between minDis and maxDis; the
 * distance is left in input.dis.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace BevAI
{
    public class BevNodeParameterForDistance : BevNodeCondition
    {
        public float minDis;
        public float maxDis;

        public override bool Evaluate(BevNodeInputParam input)
        {
            // With no target there is nothing to measure, so input.dis keeps whatever value it
            // already had.
            if (input.targetRole == null)
                return false;
            float dis = Vector3.Distance(input.role.GetPos(), input.targetRole.GetPos());
            // A failure returns before input.dis is written, so later nodes only see this distance
            // after a pass.
            if (dis < minDis || dis > maxDis)
                return false;
            input.dis = dis;
            lastTrueTime = GameTime.time;
            return true;
        }

        /// <summary>
        /// Tokens in order: minDis, maxDis.
        /// </summary>
        public override bool ReadData(string[] param, ref int idx)
        {
            // Needs two tokens from idx on. When the guard fails, neither idx nor the fields
            // change. Convert.ToSingle throws on a token that is not a number, and by then idx has
            // already moved past it.
            if (idx < 0 || idx + 2 > param.Length)
                return false;
            minDis = System.Convert.ToSingle(param[idx++]);
            maxDis = System.Convert.ToSingle(param[idx++]);
            return true;
        }

        /// <summary>
        /// The read order minDis, maxDis must stay the same as in WriteData, or the two floats
        /// swap.
        /// </summary>
        public override bool ReadData(ref BinaryReader br)
        {
            minDis = br.ReadSingle();
            maxDis = br.ReadSingle();
            return true;
        }

        public override bool WriteData(ref BinaryWriter bw)
        {
            bw.Write(minDis);
            bw.Write(maxDis);
            return true;
        }

        public override void CopyDataFromNode(BevNode node)
        {
            base.CopyDataFromNode(node);
            // A node of any other type gives null here, so only the base data is copied.
            BevNodeParameterForDistance other = node as BevNodeParameterForDistance;
            if (other == null)
                return;
            minDis = other.minDis;
            maxDis = other.maxDis;
        }
    }
}
