/*
 * Switches the role into a boss-show state that plays a configurable animation. It only does so
 * when a state machine exists, no skill is running and a target is present. The animation number
 * is the node's only data: it is read from text or binary, copied between nodes, and written back
 * as a single int.
 */
using System.IO;
using UnityEngine;

namespace BevAI
{
    public class BevNodeBossShow : BevNodeAction
    {
        /// <summary>
        /// Cast to ACTION_INDEX in Evaluate. A C# enum cast does not check its range, so the stored
        /// number must be a real animation index.
        /// </summary>
        public int aniIndex = 0;

        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.role.modMFS != null)
            {
                if (input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL)
                    return false;
                if (input.targetRole == null)
                    return false;
                if (input.role.modMFS.ChangeState(new ControlEventBossShow(false, (ACTION_INDEX)aniIndex)))
                {
                    input.type = BevNodeType.BossShow;
                    lastTrueTime = GameTime.time;
                    return true;
                }
                else
                    return false;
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
            aniIndex = System.Convert.ToInt32(param[idx]);
            idx++;
            return true;
        }

        public override bool ReadData(ref BinaryReader br)
        {
            aniIndex = br.ReadInt32();
            return true;
        }

        public override void CopyDataFromNode(BevNode node)
        {
            base.CopyDataFromNode(node);
            BevNodeBossShow leaf = node as BevNodeBossShow;
            if (leaf == null)
                return;
            aniIndex = leaf.aniIndex;
        }

        public override bool WriteData(ref BinaryWriter bw)
        {
            bw.Write(aniIndex);
            return true;
        }
    }
}
