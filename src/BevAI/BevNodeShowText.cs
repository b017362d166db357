/*
 * Action node that posts a battle-info message through the script manager, using text looked up by
 * a string-table id. When type is 0 it puts the role's name before the text and passes 0 as the
 * last argument; any other value sends the bare text and passes 1. It always succeeds, and its two
 * parameters are read and written in the order strId, then type.
 */
using System.IO;
namespace BevAI
{
    public class BevNodeShowText : BevNodeAction
    {

        /// <summary>
        /// This int field named type hides the inherited BevNodeType type field, so inside this
        /// class type means the message mode, while base.CopyDataFromNode copies the inherited one.
        /// </summary>
        int strId, type;

        private string showStr;
        public override bool Evaluate(BevNodeInputParam input)
        {
            if (type == 0)
            {
                // The message is the role's name, a single space, and then the looked-up text.
                showStr = input.role.GetName() + " " + GameData.Instance.GetStr(strId);
                GameData.Instance.ScrMan.Exec((int)SCRIPT_COMMAND.NC_BATTLEINFO, showStr, 0);
            }
            else
            {
                showStr = GameData.Instance.GetStr(strId);
                GameData.Instance.ScrMan.Exec((int)SCRIPT_COMMAND.NC_BATTLEINFO, showStr, 1);
            }
            lastTrueTime = GameTime.time;
            return true;
        }
        public override bool ReadData(string[] param, ref int idx)
        {
            if (idx < 0 || idx >= param.Length)
            {
                return false;
            }
            strId = System.Convert.ToInt32(param[idx]);
            idx++;
            // Only the first index is bounds-checked; the type entry must follow strId, or this
            // indexing throws IndexOutOfRangeException.
            type = System.Convert.ToInt32(param[idx]);
            idx++;
            return true;
        }
        public override bool ReadData(ref BinaryReader br)
        {
            strId = br.ReadInt32();
            type = br.ReadInt32();
            return true;
        }

        public override void CopyDataFromNode(BevNode node)
        {
            base.CopyDataFromNode(node);
            BevNodeShowText realTypeNode = node as BevNodeShowText;
            if (realTypeNode == null)
            {
                return;
            }
            // Both ints come from the source node; when the source is another node type they are
            // left unchanged.
            strId = realTypeNode.strId;
            type = realTypeNode.type;
        }
        public override bool WriteData(ref BinaryWriter bw)
        {
            bw.Write(strId);
            bw.Write(type);
            return true;
        }

    }
}
