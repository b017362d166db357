/*
 * Action node that picks a random buff skill to cast on an ally who has none of that skill's
 * buffs. Each Evaluate rebuilds BuffkillList from the role's useable skills of group 2 whose
 * static target type is SKT_Party. It pairs each such skill with every ally from GetAllyRole
 * lacking all of the skill's buff ids. One pair is chosen at random and cast through UseSkillById,
 * with input.type set to BuffForParty. The node has no parameters to read, write or copy.
 */
using UnityEngine;
using System.Collections.Generic;
namespace BevAI
{
    /// <summary>
    /// 队伍内的加buff技能
    /// </summary> 
    public class BevNodeBuffforParty : BevNodeAction
    {
        /// <summary>
        /// One candidate cast: the skill to use and the role it is aimed at.
        /// </summary>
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
        public List<UseSkillAction> BuffkillList = new List<UseSkillAction>();

        /// <summary>
        /// UseSkillAction does not override Equals, so Contains compares references and every newly
        /// built pair is added.
        /// </summary>
        public void AddBuffskillList(UseSkillAction ms)
        {
            if (!BuffkillList.Contains(ms))
            {
                BuffkillList.Add(ms);
            }
        }

        public override bool Evaluate(BevNodeInputParam input)
        {
            // The list is per-call scratch; clearing it keeps pairs from an earlier tick out of
            // this tick's random pick.
            BuffkillList.Clear();
            /// 获取所有buff技能
            List<MonsterSkill> mylist = input.role.GetUseableSkill(2);
            for (int i = 0; i < mylist.Count; i++)
            {
                List<int> _UseIdBuffid = Singleton<CSkillStaticManager>.GetInstance().GetSkill(mylist[i].SkillID).GetBuffValue();
                /// 释放给队友的技能
                if (Singleton<CSkillStaticManager>.GetInstance().GetSkill(mylist[i].SkillID).TargetType == CSkillEffect.SKT_Party)
                {
                    List<Role> roles = SceneManager.RoleMan.GetAllyRole(input.role);
                    for (int j = 0; j < roles.Count; j++)
                    {
                        bool haveBuff = false;
                        // An ally counts as buffed if it holds any one of the skill's buff ids.
                        // For buffs {A, B}, an ally holding only B is skipped.
                        for (int k = 0; k < _UseIdBuffid.Count; k++)
                        {
                            if (roles[j].HaveBuff(_UseIdBuffid[k]))
                            {
                                haveBuff = true;
                                break;
                            }
                        }
                        // If the skill lists no buff ids, haveBuff stays false and every ally
                        // becomes a candidate.
                        if (!haveBuff)
                        {
                            UseSkillAction partyAction = new UseSkillAction(mylist[i], roles[j]);
                            Logger.Log(new object[] { "Add BuffSKill:" + mylist[i].SkillID + " to ally " + roles[j].name });
                            AddBuffskillList(partyAction);
                        }
                    }
                }
            }

            //随机释放
            if (BuffkillList.Count > 0)
            {
                // The integer Random.Range excludes its upper bound, so 3 candidates give an index
                // of 0, 1 or 2.
                int idx = Random.Range(0, BuffkillList.Count);
                UseSkillAction partyAction = BuffkillList[idx];
                if (partyAction.target != null)
                {
                    input.type = BevNodeType.BuffForParty;
                    // The target is passed as a role, so the position argument is Vector3.zero.
                    input.Skill.UseSkillById(partyAction.ms.SkillID, partyAction.target, Vector3.zero);
                    lastTrueTime = GameTime.time;
                    return true;

                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
    }
}
