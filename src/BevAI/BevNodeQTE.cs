/*
 * Action node that starts the QTE with the configured id once, between its role and that role's
 * target. It needs a target and requires the role not to be in the SKILL control state. After the
 * first start the once flag stays false and later evaluations return false. id is read from one
 * string entry or one Int32.
 */
using UnityEngine;
using System.IO;

namespace BevAI
{
    //表字段
    public class BevNodeQTE : BevNodeAction
    {
        int id;//QTE数据ID

        bool once = true;
        public override bool Evaluate(BevNodeInputParam input)
        {
            // A missing target fails before the once flag is consumed, so the QTE can still start
            // on a later tick.
            if (input.targetRole == null)
            {
                return false;
            }

            if (input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL)
            {
                return false;
            }

            if (once)
            {
                // The argument order depends on who runs the node. If the acting role is RT_NPC,
                // the call is StartQTE(role, target); otherwise it is StartQTE(target, role), so
                // the acting role goes first only when it is an NPC.
                if (input.role._roleType == ROLE_TYPE.RT_NPC)
                {
                    Singleton<QTEManager>.GetInstance().StartQTE(input.role, input.targetRole, id);//开始QTE
                }
                else
                {
                    Singleton<QTEManager>.GetInstance().StartQTE(input.targetRole, input.role, id);//开始QTE
                }
                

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
            base.CopyDataFromNode(node);
            // Only id is copied; the copy's once flag keeps its own value.
            BevNodeQTE realTypeNode = node as BevNodeQTE;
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
