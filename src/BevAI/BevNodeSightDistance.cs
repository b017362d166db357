/*
 * 警戒范围: passes when the target is alive and within sightDis (the role's view range when
 * sightDis is 0 or less); the distance is left in input.dis.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace BevAI
{
    /// <summary>
    /// Condition node for a detection range. Unlike BevNodeParameterForDistance, it also rejects
    /// dead targets, and it has only an upper bound.
    /// </summary>
    public class BevNodeSightDistance : BevNodeCondition
    {
        public float sightDis;

        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.targetRole == null || input.targetRole.IsDead())
                return false;
            // When sightDis is 0 or less, ATT_VIEW_RANGE is read from input.Att on every
            // evaluation, so a change to that attribute takes effect at once. Example: with
            // sightDis 0 and a view range of 8, a target at 8 passes and one at 8.5 fails.
            float range = sightDis > 0 ? sightDis : input.Att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_VIEW_RANGE);
            // The distance is 3D with height included, and equality with the range passes.
            float dis = Vector3.Distance(input.role.GetPos(), input.targetRole.GetPos());
            if (dis > range)
                return false;
            // input.dis is written only on a pass.
            input.dis = dis;
            lastTrueTime = GameTime.time;
            return true;
        }

        /// <summary>
        /// Tokens in order: sightDis.
        /// </summary>
        public override bool ReadData(string[] param, ref int idx)
        {
            // One token. A value of 0 selects the view-range attribute.
            if (idx < 0 || idx + 1 > param.Length)
                return false;
            sightDis = System.Convert.ToSingle(param[idx++]);
            return true;
        }

        public override bool ReadData(ref BinaryReader br)
        {
            sightDis = br.ReadSingle();
            return true;
        }

        public override bool WriteData(ref BinaryWriter bw)
        {
            bw.Write(sightDis);
            return true;
        }

        public override void CopyDataFromNode(BevNode node)
        {
            base.CopyDataFromNode(node);
            // A node of another type gives null, and only the base data is copied.
            BevNodeSightDistance other = node as BevNodeSightDistance;
            if (other == null)
                return;
            sightDis = other.sightDis;
        }
    }
}
