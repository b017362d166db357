/*
 * Behaviour-tree action that casts its configured skill at the target each time the skill is ready
 * and no skill is in progress, setting the node type and a random exit delay. Otherwise it fails
 * and reports Idle. The id persists in text, binary and copied form.
 */
using System;
using System.IO;

namespace BevAI
{
    public class BevNodeSkill : BevNodeAction
    {
        int id = 0;
        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL)
                return false;
            if (input.targetRole == null)
                return false;
            if (input.Skill.SkillIsReady(id))
            {
                input.type = BevNodeType.SkillID;
                input.Skill.UseSkillById(id,input.targetRole,input.targetRole.GetPos());
                // The exit delay lies between the attack data's AttackTimeMin and AttacktimeMax.
                input.exitTime = UnityEngine.Random.Range(input.AttackData.AttackTimeMin, input.AttackData.AttacktimeMax);

                lastTrueTime = GameTime.time;
                return true;
            }
            input.type = BevNodeType.Idle;
            return false;
        }

        /// <summary>
        /// Reads one entry and advances idx past it; a non-numeric entry makes Convert.ToInt32
        /// throw FormatException.
        /// </summary>
        public override bool ReadData(string[] param, ref int idx)
        {
            if (idx < 0 || idx >= param.Length)
                return false;

            id = System.Convert.ToInt32(param[idx++]);
            return true;
        }

        public override bool ReadData(ref System.IO.BinaryReader br)
        {
            id = br.ReadInt32();
            return true;
        }

        public override void CopyDataFromNode(BevNode node)
        {
            base.CopyDataFromNode(node);

            BevNodeSkill srcnode = node as BevNodeSkill;
            if (srcnode == null)
                return;

            id = srcnode.id;
        }

        public override bool WriteData(ref System.IO.BinaryWriter bw)
        {
            bw.Write(id);
            return true;
        }
    }
}
