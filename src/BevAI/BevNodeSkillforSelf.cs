/*
 * Action node that casts a random useable group-1 skill on its own role, unless the role is in the
 * SKILL control state. Every skill whose static target type is SKT_Self or SKT_Party is paired
 * with input.role. One pair is chosen uniformly and cast, with input.type set to SkillForSelf.
 * When nothing can be cast after the state check, input.type is set to Idle; the node has no
 * parameters.
 */
using UnityEngine;
using System.Collections.Generic;
namespace BevAI
{
    /// <summary>
    /// 自己给自己释放技能（恢复技能）
    /// </summary>
    public class BevNodeSkillforSelf : BevNodeAction
    {
        public class UseSkillAction
        {
            public MonsterSkill ms;
            public Role target;
            public UseSkillAction(MonsterSkill monskl, Role tag)
            {
                ms = monskl;
                target = tag;
            }
        }
        public List<UseSkillAction> ResumeSkillList = new List<UseSkillAction>();

        public void AddResumeskillList(UseSkillAction ms)
        {
            if (!ResumeSkillList.Contains(ms))
            {
                ResumeSkillList.Add(ms);
            }
        }

        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL)
            {
                return false;
            }

            // Clearing keeps pairs from an earlier tick out of this pick.
            ResumeSkillList.Clear();
            /// 获取恢复技能
            List<MonsterSkill> mylist = input.role.GetUseableSkill(1);
            for (int i = 0; i < mylist.Count; i++)
            {
                // Party-targeted skills count too and are cast with the role itself as target.
                // There is no HP check, so the node casts whenever any skill qualifies.
                if (Singleton<CSkillStaticManager>.GetInstance().GetSkill(mylist[i].SkillID).TargetType == CSkillEffect.SKT_Self ||
                    Singleton<CSkillStaticManager>.GetInstance().GetSkill(mylist[i].SkillID).TargetType == CSkillEffect.SKT_Party)
                {
                    UseSkillAction selfAction = new UseSkillAction(mylist[i], input.role);
                    AddResumeskillList(selfAction);
                }
            }
            //随机释放
            if (ResumeSkillList.Count != 0)
            {
                // Uniform over qualifying skills: with 3 of them, each has a 1 in 3 chance.
                int idx = Random.Range(0, ResumeSkillList.Count);
                UseSkillAction selfAction = ResumeSkillList[idx];
                if (selfAction.target != null)
                {
                    input.type = BevNodeType.SkillForSelf;
                    input.Skill.UseSkillById(selfAction.ms.SkillID, selfAction.target, Vector3.zero);
                    lastTrueTime = GameTime.time;
                    return true;
                }
                else
                {
                    // Both failure branches after the list is built report Idle through
                    // input.type, while the early SKILL-state return leaves input.type as it was.
                    input.type = BevNodeType.Idle;
                    return false;
                }
            }
            else
            {
                input.type = BevNodeType.Idle;
                return false;
            }
        }
    }
}
