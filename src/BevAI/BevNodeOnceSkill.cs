/*
 * Behaviour-tree action that casts its configured skill at the target a single time per node
 * instance. Every failing evaluation, including all those after the cast, reports the node type as
 * Idle.
 */
using System;
using System.IO;

namespace BevAI
{
    public class BevNodeOnceSkill : BevNodeAction
    {
        /// <summary>
        /// The skill id to cast, 0 until loaded; it is persisted in text, binary and copied form.
        /// </summary>
        int id = 0;

        /// <summary>
        /// Cleared only when UseSkillById reports success, so a refused cast is retried on later
        /// evaluations.
        /// </summary>
        bool once = true;
        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.targetRole == null)
                return false;
            if (input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL)
                return false;
            if(once&&input.Skill.SkillIsReady(id))
            {
                // Set before the cast and replaced by Idle below if the cast is refused.
                input.type = BevNodeType.SkillOnce;
                if(input.Skill.UseSkillById(id, input.targetRole, input.targetRole.GetPos()))
                {
                    once = false;
                    lastTrueTime = GameTime.time;
                    return true;
                }
            }
            input.type = BevNodeType.Idle;
            return false;
        }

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

        public override bool WriteData(ref System.IO.BinaryWriter bw)
        {
            bw.Write(id);
            return true;
        }

        public override void CopyDataFromNode(BevNode node)
        {
            base.CopyDataFromNode(node);

            BevNodeOnceSkill srcnode = node as BevNodeOnceSkill;
            if (srcnode == null)
                return;

            id = srcnode.id;
        }
    }
}
