/*
 * 朝camera射线去检查碰撞盒子: casts a ray from the role's chest toward the main camera and passes
 * when a collider on layerMask (all layers when 0) stands between them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace BevAI
{
    public class BevNodeIsRayCastBox : BevNodeCondition
    {
        public int layerMask;

        public override bool Evaluate(BevNodeInputParam input)
        {
            // Camera.main is the camera tagged MainCamera; with none the node fails.
            Camera cam = Camera.main;
            if (cam == null)
                return false;
            // The ray starts one unit above the role's position so it does not begin at ground
            // level.
            Vector3 from = input.role.GetPos() + Vector3.up;
            Vector3 dir = cam.transform.position - from;
            // 0 becomes -1, every bit set, which Physics.Raycast treats as all layers; e.g. 256
            // tests only layer 8.
            int mask = layerMask == 0 ? -1 : layerMask;
            // The ray is only as long as the distance to the camera, so colliders beyond it are
            // ignored, and Physics.Raycast does not report a collider the ray starts inside.
            if (Physics.Raycast(from, dir.normalized, dir.magnitude, mask))
            {
                lastTrueTime = GameTime.time;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tokens in order: layerMask.
        /// </summary>
        public override bool ReadData(string[] param, ref int idx)
        {
            // One token at idx is read and idx advances; a non-integer token throws in
            // Convert.ToInt32.
            if (idx < 0 || idx + 1 > param.Length)
                return false;
            layerMask = System.Convert.ToInt32(param[idx++]);
            return true;
        }

        public override bool ReadData(ref BinaryReader br)
        {
            // One Int32, in the order WriteData writes it.
            layerMask = br.ReadInt32();
            return true;
        }

        public override bool WriteData(ref BinaryWriter bw)
        {
            bw.Write(layerMask);
            return true;
        }

        public override void CopyDataFromNode(BevNode node)
        {
            base.CopyDataFromNode(node);
            // A node of another type leaves layerMask unchanged after the base copy.
            BevNodeIsRayCastBox other = node as BevNodeIsRayCastBox;
            if (other == null)
                return;
            layerMask = other.layerMask;
        }
    }
}
