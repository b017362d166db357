/*
 * Action node that resets the cooldown of the configured skill id through input.Skill on every
 * evaluation. Its only gate is that a target role is present; the target is not otherwise used,
 * and the control state is not checked. id is read from one string entry or one Int32.
 */
using System.IO;
namespace BevAI
{
    //重置技能冷却时间
    public class BevNodeResetCoolTime : BevNodeAction
    {
        int id;//技能ID

        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.targetRole == null)
            {
                return false;
            }
            // This runs each time the node is evaluated, so the cooldown is reset again on every
            // successful tick.
            input.Skill.ResetCoolDownTime(id);
            lastTrueTime = GameTime.time;
            return true;
        }

        public override bool ReadData(string[] param, ref int idx)
        {
            if (idx < 0 || idx >= param.Length)
            {
                return false;
            }
            // Convert.ToInt32 throws FormatException on a non-numeric entry.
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
            base.CopyDataFromNode(node);
            BevNodeResetCoolTime realTypeNode = node as BevNodeResetCoolTime;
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
