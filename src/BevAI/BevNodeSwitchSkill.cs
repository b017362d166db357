/*
 * Action node that alternates between two skills, id and twoID, both cast at the target's
 * position. The once flag records whose turn it is: true casts id and false casts twoID, and it
 * flips only after a successful cast. The node needs a target and requires the role not to be in
 * the SKILL control state. If the skill whose turn it is isn't ready, it returns false and waits
 * for that same skill rather than using the other. Parameters are id, then twoID.
 */
using System.IO;


namespace BevAI
{
    //两技能的不断替换
    public class BevNodeSwitchSkill : BevNodeAction
    {
        int id;//技能ID;

        int twoID;

        /// <summary>
        /// Example: once is true and id is ready, so id is cast and once becomes false. Next tick
        /// twoID isn't ready, so false is returned and once stays false. When twoID becomes ready
        /// it is cast and once returns to true.
        /// </summary>
        bool once = true;

        public override bool Evaluate(BevNodeInputParam input)
        {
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
                if (input.Skill.SkillIsReady(id))
                {

                    input.type = BevNodeType.SkillOnce;
                    input.Skill.UseSkillById(id, input.targetRole, input.targetRole.GetPos());
                    lastTrueTime = GameTime.time;
                    once = false;
                    return true;
                }
            }
            else
            {
                if (input.Skill.SkillIsReady(twoID))
                {
                    input.type = BevNodeType.SkillOnce;
                    input.Skill.UseSkillById(twoID, input.targetRole, input.targetRole.GetPos());
                    lastTrueTime = GameTime.time;
                    once = true;
                    return true;
                }
            }
            return false;
        }

        public override bool ReadData(string[] param, ref int idx)
        {
            if (idx < 0 || idx >= param.Length)
            {
                return false;
            }
            id = System.Convert.ToInt32(param[idx]);
            idx++;
            // Only the first index is bounds-checked; twoID must follow id, or this indexing
            // throws IndexOutOfRangeException.
            twoID = System.Convert.ToInt32(param[idx]);
            idx++;
            return true;
        }

        public override bool ReadData(ref BinaryReader br)
        {
            id = br.ReadInt32();
            twoID = br.ReadInt32();
            return true;
        }

        public override void CopyDataFromNode(BevNode node)
        {
            base.CopyDataFromNode(node);
            // once is not copied, so the copy's turn is whatever its own flag holds, which is id
            // for a new instance.
            BevNodeSwitchSkill realTypeNode = node as BevNodeSwitchSkill;
            if (realTypeNode == null)
            {
                return;
            }
            id = realTypeNode.id;
            twoID = realTypeNode.twoID;
        }

        public override bool WriteData(ref BinaryWriter bw)
        {
            bw.Write(id);
            bw.Write(twoID);
            return true;
        }
    }
}
