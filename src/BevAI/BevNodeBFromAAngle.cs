/*
 * B在A的角度内: passes when the target stands within angle degrees of the role's facing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace BevAI
{
    public class BevNodeBFromAAngle : BevNodeCondition
    {
        /// <summary>
        /// Half-angle of the cone in degrees: 45 accepts targets up to 45 degrees either side of
        /// forward, a 90-degree cone; Vector3.Angle never exceeds 180, so 180 or more accepts every
        /// direction.
        /// </summary>
        public float angle;

        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.targetRole == null)
                return false;
            Vector3 dir = input.targetRole.GetPos() - input.role.GetPos();
            // Both vectors are flattened onto the ground plane so height differences do not widen
            // the angle.
            dir.y = 0;
            Vector3 forward = input.role.GetTrans().forward;
            forward.y = 0;
            // A target at the same ground position gives a zero direction and passes outright
            // instead of reaching Vector3.Angle.
            if (dir == Vector3.zero || Vector3.Angle(forward, dir) <= angle)
            {
                lastTrueTime = GameTime.time;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tokens in order: angle.
        /// </summary>
        public override bool ReadData(string[] param, ref int idx)
        {
            // At least one token must remain at idx; on success idx moves past it, and text that
            // is not a number makes Convert.ToSingle throw rather than return false.
            if (idx < 0 || idx + 1 > param.Length)
                return false;
            angle = System.Convert.ToSingle(param[idx++]);
            return true;
        }

        public override bool ReadData(ref BinaryReader br)
        {
            // Reads exactly one float, the same type and order WriteData writes.
            angle = br.ReadSingle();
            return true;
        }

        public override bool WriteData(ref BinaryWriter bw)
        {
            bw.Write(angle);
            return true;
        }

        public override void CopyDataFromNode(BevNode node)
        {
            base.CopyDataFromNode(node);
            // A node of another type leaves angle unchanged after the base data is copied.
            BevNodeBFromAAngle other = node as BevNodeBFromAAngle;
            if (other == null)
                return;
            angle = other.angle;
        }
    }
}
