/*
 * Action node that plays the movie with the configured id once per node instance. After the first
 * play the once flag stays false, so every later evaluation returns false. The flag is neither
 * copied nor serialized, so each instance starts ready to play. id is read from one string entry
 * or one Int32.
 */
using System.IO;

namespace BevAI
{
    //表字段
    public class BevNodeMovie : BevNodeAction
    {
        int id;//电影数据ID

        bool once = true;
        public override bool Evaluate(BevNodeInputParam input)
        {
            // This check comes before the once test, so a node that is blocked by the SKILL state
            // keeps its single play for later.
            if (input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL)
            {
                return false;
            }

            if (once)
            {
                MovieManager.MovieMag.PlayMovie(id);

                once = false;
                lastTrueTime = GameTime.time;
                return true;
            }

            return false; ;
        }

        public override bool ReadData(string[] param, ref int idx)
        {
            if (idx < 0 || idx >= param.Length)
            {
                return false;
            }
            id = System.Convert.ToInt32(param[idx]); idx++;
            return true;
        }

        public override bool ReadData(ref BinaryReader br)
        {
            id = br.ReadInt32();
            return true;
        }

        public override void CopyDataFromNode(BevNode node)
        {
            // Only id is carried over; the copy's once flag keeps its own value.
            base.CopyDataFromNode(node);
            BevNodeMovie realTypeNode = node as BevNodeMovie;
            if (realTypeNode == null)
            {
                return;
            }
            id = realTypeNode.id;
        }

        public override bool WriteData(ref BinaryWriter bw)
        {
            bw.Write(id);
            return true;
        }
    }
}
