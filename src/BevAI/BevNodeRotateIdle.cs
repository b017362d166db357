/*
 * Behaviour-tree action that asks the control state machine to rotate the role toward its target
 * using the role's turn speed, unless a skill is being cast or there is no target. On success it
 * marks the node RotateIdle and stamps lastTrueTime. A speed value is read from text or binary
 * data, written back and copied between nodes.
 */
using System;
using System.IO;
using UnityEngine;

namespace BevAI
{
    public class BevNodeRotateIdle : BevNodeAction
    {
        /// <summary>
        /// Defaults to 30 when no data has been read.
        /// </summary>
        public float speed = 30.0f;
        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.role.modMFS != null)
            {
                if (input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL)
                    return false;
                if (input.targetRole == null)
                    return false;
                if (input.role.modMFS.ChangeState(new ControlEventRotate(false, input.targetRole.GetTrans(),
                    input.role.GetTurnSpeed(), 45.0f)))
                {
                    input.type = BevNodeType.RotateIdle;

			        lastTrueTime = GameTime.time;
                    return true;
                }
                else
                    return false;
            }
            return false;
        }

        public override bool ReadData(string[] param, ref int idx)
        {
            if (idx < 0 || idx >= param.Length)
                return false;

            // Convert.ToSingle parses with the current culture's number format.
            speed = System.Convert.ToSingle(param[idx++]);
            return true;
        }

        /// <summary>
        /// Reads a single four-byte float, matching WriteData.
        /// </summary>
        public override bool ReadData(ref System.IO.BinaryReader br)
        {
            speed = br.ReadSingle();
            return true;
        }

        public override void CopyDataFromNode(BevNode node)
        {
            base.CopyDataFromNode(node);

            BevNodeRotateIdle srcnode = node as BevNodeRotateIdle;
            if (srcnode == null)
                return;

            speed = srcnode.speed;
        }

        public override bool WriteData(ref System.IO.BinaryWriter bw)
        {
            bw.Write(speed);
            return true;
        }
    }
}
