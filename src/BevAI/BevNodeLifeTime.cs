/*
 * 存在时间: passes once lifeTime seconds have passed since the node was first evaluated.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace BevAI
{
    public class BevNodeLifeTime : BevNodeCondition
    {
        public float lifeTime;
        /// <summary>
        /// -1 marks a clock not yet started; it starts at the first Evaluate, not when the node is
        /// built or loaded, and CopyDataFromNode does not copy it.
        /// </summary>
        private float startTime = -1;

        public override bool Evaluate(BevNodeInputParam input)
        {
            // Nothing shown resets startTime, so once the node passes it keeps passing on later
            // evaluations.
            if (startTime < 0)
                startTime = GameTime.time;
            // E.g. lifeTime 5 first evaluated at 10 s passes from 15 s on; lifeTime 0 or less
            // passes at the first evaluation.
            if (GameTime.time - startTime >= lifeTime)
            {
                lastTrueTime = GameTime.time;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tokens in order: lifeTime.
        /// </summary>
        public override bool ReadData(string[] param, ref int idx)
        {
            // Needs one token at idx and moves idx past it; a non-numeric token makes
            // Convert.ToSingle throw.
            if (idx < 0 || idx + 1 > param.Length)
                return false;
            lifeTime = System.Convert.ToSingle(param[idx++]);
            return true;
        }

        public override bool ReadData(ref BinaryReader br)
        {
            // One float, matching WriteData.
            lifeTime = br.ReadSingle();
            return true;
        }

        public override bool WriteData(ref BinaryWriter bw)
        {
            bw.Write(lifeTime);
            return true;
        }

        public override void CopyDataFromNode(BevNode node)
        {
            base.CopyDataFromNode(node);
            BevNodeLifeTime other = node as BevNodeLifeTime;
            if (other == null)
                return;
            lifeTime = other.lifeTime;
        }
    }
}
