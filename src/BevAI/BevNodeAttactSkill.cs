/*
 * Behaviour-tree action that casts one of the role's usable monster skills at its target. It turns
 * each usable skill with a non-zero ID into a candidate with its static cast distance and use
 * rule. It then picks a random CD-rule candidate if any exist, or else the candidate whose range
 * best fits the current distance. The pick is cast only when the target is within its range and
 * the skill is ready.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BevAI
{
    public class BevNodeAttactSkill : BevNodeAction
    {
        public class Action
        {
            public ActionType at;
            public int actionValue = 0;
            public float actionRange = 0f;
            public SkillUselRule useRule;  //技能使用频率规则
        }
        public enum ActionType
        {
            normal_attack = 0,  //普通攻击
            skill_attack,//技能攻击
            
        }
        
        /// <summary>
        /// The last chosen candidate; it keeps its value after Evaluate returns, including after
        /// failed evaluations.
        /// </summary>
        public Action curAction = null;  //目标行为

        private bool skillCount = true;

        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.targetRole == null)
                return false;
            if (input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL)
                return false;

            // This fresh distance drives the scoring, while the range check below uses input.dis.
            float dis = Vector3.Distance(input.targetRole.GetPos(), input.role.GetPos());

            List<Action> actionInfo = new List<Action>();
            Action action1 = new Action();
            
            List<MonsterSkill> skills = input.role.GetUseableSkill();

            if (skills.Count == 0)
                return false;

            for (int i = 0; i < skills.Count; i++)
            {
                // ID 0 entries are skipped, so a list made only of such skills leaves no
                // candidates.
                if (skills[i].SkillID == 0)
                    continue;
                action1 = new Action();
                action1.at = ActionType.skill_attack;
                action1.actionValue = skills[i].SkillID;
                action1.useRule = skills[i].UseRule;
                action1.actionRange = Singleton<CSkillStaticManager>.GetInstance().GetSkill(skills[i].SkillID).Distance;
                actionInfo.Add(action1);
            }

            // Starting at MaxValue makes the first candidate win. Ties keep the earlier candidate
            // because the comparison is strict.
            float mindis = float.MaxValue;
            Action tar = null;

            List<Action> aList = new List<Action>();

            for (int i = 0; i < actionInfo.Count; i++)
            {
                if (actionInfo[i].useRule == SkillUselRule.CD) //cd技能
                {
                    aList.Add(actionInfo[i]);
                }


                // Scores how closely the skill range fits the current distance; lower is better,
                // and longer ranges get a small bonus. Example: distance 5 with range 4 scores 1 -
                // 0.25 = 0.75. A range of 0 gets no bonus.
                float icha = Mathf.Abs(dis - actionInfo[i].actionRange) - (actionInfo[i].actionRange > 0f ? 1.0f / actionInfo[i].actionRange : 0f);

                if (icha < mindis)
                {
                    mindis = icha;
                    tar = actionInfo[i];
                }
            }

            // Any CD-rule skill takes priority over the best-scoring one. With no candidates, both
            // tar and curAction end up null and the node fails.
            if (aList.Count == 0)
            {
                curAction = tar;
            }
            else
            {
                int index = UnityEngine.Random.Range(0, aList.Count);
                curAction = aList[index];
            }


            if (curAction != null)
            {
                if (input.dis <= curAction.actionRange)
                {
                    // A chosen but unready skill fails the node; no other candidate is tried.
                    if (input.Skill.SkillIsReady(curAction.actionValue))
                    {
                        // input.type is set on every cast by this node instance.
                        input.type = BevNodeType.AttactSkill;
                        if (skillCount)
                        {
                            skillCount = false;
                        }
                        // The exit delay is random between the attack data's AttackTimeMin and
                        // AttacktimeMax.
                        input.exitTime = UnityEngine.Random.Range(input.AttackData.AttackTimeMin, input.AttackData.AttacktimeMax);
                        input.Skill.UseSkillById(curAction.actionValue, input.targetRole, input.targetRole.GetPos());
                        lastTrueTime = GameTime.time;
                        return true;
                    }
                    return false;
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
