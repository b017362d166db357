/*
 * Action node that adds one configured buff to its own role on each evaluation unless the role is
 * in the SKILL control state. buffId is its only parameter: one string entry, or one Int32 in the
 * binary form, and WriteData writes it back the same way.
 */
using System.IO;
namespace BevAI
{
    //自己对自己释放buff
    public class BevNodeBuffIdSelf : BevNodeAction
    {
        int buffId;

        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL)
            {
                return false;
            }

            // The buff is added on every successful evaluation; nothing here checks whether the
            // role already has it.
            input.Buff.AddBuff(buffId);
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
            buffId = System.Convert.ToInt32(param[idx]);
            idx++;
            return true;
        }

        public override void CopyDataFromNode(BevNode node)
        {
            base.CopyDataFromNode(node);
            BevNodeBuffIdSelf realTypeNode = node as BevNodeBuffIdSelf;
            if (realTypeNode == null)
            {
                // When the source is another node type, only the base fields are copied and buffId
                // keeps its current value.
                return;
            }
            buffId = realTypeNode.buffId;
        }
        public override bool ReadData(ref BinaryReader br)
        {
            buffId = br.ReadInt32();
            return true;
        }

        public override bool WriteData(ref BinaryWriter bw)
        {
            bw.Write(buffId);
            return true;
        }
    }

}
