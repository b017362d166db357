/*
 * 幻影是否在播放动画: passes while fantasy widget fantasyId of the loaded scene is playing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace BevAI
{
    public class BevNodeFantasyIsPlaying : BevNodeCondition
    {
        public int fantasyId;

        public override bool Evaluate(BevNodeInputParam input)
        {
            // With no FantasyGod instance the node fails instead of throwing.
            if (FantasyGod.Instance == null)
                return false;
            // The lookup passes the current level name together with fantasyId, so the id is
            // checked in the scope of the scene now loaded.
            if (FantasyGod.Instance.Actor.IsPlayingHandle(Application.loadedLevelName, fantasyId))
            {
                lastTrueTime = GameTime.time;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tokens in order: fantasyId.
        /// </summary>
        public override bool ReadData(string[] param, ref int idx)
        {
            // Requires one token at idx and advances idx past it; Convert.ToInt32 throws on text
            // that is not an integer.
            if (idx < 0 || idx + 1 > param.Length)
                return false;
            fantasyId = System.Convert.ToInt32(param[idx++]);
            return true;
        }

        public override bool ReadData(ref BinaryReader br)
        {
            // One Int32, the same as WriteData writes.
            fantasyId = br.ReadInt32();
            return true;
        }

        public override bool WriteData(ref BinaryWriter bw)
        {
            bw.Write(fantasyId);
            return true;
        }

        public override void CopyDataFromNode(BevNode node)
        {
            base.CopyDataFromNode(node);
            // A node of another type leaves fantasyId unchanged after the base copy.
            BevNodeFantasyIsPlaying other = node as BevNodeFantasyIsPlaying;
            if (other == null)
                return;
            fantasyId = other.fantasyId;
        }
    }
}
