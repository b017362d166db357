/*
 * Action node that casts a useable group-2 skill on its own role when the role is not already in
 * the SKILL control state. A skill qualifies when its static target type is SKT_Self or SKT_Party.
 * It then adds one pair with input.role for each buff id it lists, so a skill with no buff ids
 * adds nothing. The random pick and cast sit inside the loop over skills, so the first skill that
 * adds any pair is cast with input.type BuffSkillForSelf, and later skills are not examined.
 */
using UnityEngine;
using System.Collections.Generic;
namespace BevAI
{
    /// <summary>
    /// 第一个自己对自己给自己释放技能
    /// </summary>
    public class BevNodeBuffforSelf : BevNodeAction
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
        public List<UseSkillAction> BuffkillList = new List<UseSkillAction>();

        public void AddBuffskillList(UseSkillAction ms)
        {
            if (!BuffkillList.Contains(ms))
            {
                BuffkillList.Add(ms);
            }
        }
        public override bool Evaluate(BevNodeInputParam input)
        {

            if (input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL)
            {
                return false;
            }


            // Clearing keeps pairs from the previous tick out of this tick's pick.
            BuffkillList.Clear();
            /// 获取所有buff技能
            List<MonsterSkill> mylist = input.role.GetUseableSkill(2);
            for (int i = 0; i < mylist.Count; i++)
            {
                List<int> _UseIdBuffid = Singleton<CSkillStaticManager>.GetInstance().GetSkill(mylist[i].SkillID).GetBuffValue();
                /// 释放给自己或队伍的技能
                if (Singleton<CSkillStaticManager>.GetInstance().GetSkill(mylist[i].SkillID).TargetType == CSkillEffect.SKT_Self ||
                    Singleton<CSkillStaticManager>.GetInstance().GetSkill(mylist[i].SkillID).TargetType == CSkillEffect.SKT_Party)
                {
                    // The loop runs once per buff id, so a skill with 3 buff ids adds 3 separate
                    // pairs, all for the same skill and role.
                    for (int j = 0; j < _UseIdBuffid.Count; j++)
                    {

                        {
                            UseSkillAction selfAction = new UseSkillAction(mylist[i], input.role);
                            Logger.Log(new object[] { "Add BuffSKill:" + mylist[i].SkillID + " to role " + input.role.name });
                            AddBuffskillList(selfAction);
                        }
                    }
                }
                //随机释放
                if (BuffkillList.Count != 0)
                {
                    // Only pairs from the current skill can be in the list at this point, so the
                    // pick is among entries for that one skill.
                    int idx = Random.Range(0, BuffkillList.Count);
                    UseSkillAction selfAction = BuffkillList[idx];
                    if (selfAction.target != null)
                    {
                        input.type = BevNodeType.BuffSkillForSelf;
                        input.Skill.UseSkillById(selfAction.ms.SkillID, selfAction.target, Vector3.zero);
                        lastTrueTime = GameTime.time;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            // Reached when no useable skill qualified or none listed any buff ids.
            return false;
        }
    }
}
