/*
 * 技能距离: passes when skill skillId is ready and the target is within that skill's distance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace BevAI
{
    /// <summary>
    /// Condition node that combines a readiness check from input.Skill with a range check taken
    /// from the skill's static data.
    /// </summary>
    public class BevNodeSKillIdDistance : BevNodeCondition
    {
        public int skillId;

        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.targetRole == null)
                return false;
            var skill = Singleton<CSkillStaticManager>.GetInstance().GetSkill(skillId);
            // Missing static data fails the node before readiness is asked. Both checks use the
            // same skillId.
            if (skill == null || !input.Skill.SkillIsReady(skillId))
                return false;
            // The distance is 3D, height included, and equality passes: with skill.Distance 3, a
            // target at 3 passes and one at 3.01 fails.
            float dis = Vector3.Distance(input.role.GetPos(), input.targetRole.GetPos());
            if (dis > skill.Distance)
                return false;
            // input.dis is written only once both the readiness check and the range check have
            // passed.
            input.dis = dis;
            lastTrueTime = GameTime.time;
            return true;
        }

        /// <summary>
        /// Tokens in order: skillId.
        /// </summary>
        public override bool ReadData(string[] param, ref int idx)
        {
            // One integer token, the skill id.
            if (idx < 0 || idx + 1 > param.Length)
                return false;
            skillId = System.Convert.ToInt32(param[idx++]);
            return true;
        }

        public override bool ReadData(ref BinaryReader br)
        {
            skillId = br.ReadInt32();
            return true;
        }

        public override bool WriteData(ref BinaryWriter bw)
        {
            bw.Write(skillId);
            return true;
        }

        public override void CopyDataFromNode(BevNode node)
        {
            base.CopyDataFromNode(node);
            // A node of another type gives null, and only the base data is copied.
            BevNodeSKillIdDistance other = node as BevNodeSKillIdDistance;
            if (other == null)
                return;
            skillId = other.skillId;
        }
    }
}
