/*
 * Action node that casts a healing skill on a random ally whose HP percent is below a threshold.
 * Each Evaluate clears ResumeSkillList, takes the role's useable group-1 skills whose static
 * target type is SKT_Party, and pairs each with every ally from GetAllyRole below partyBloodAct.
 * One pair is picked uniformly and cast with UseSkillById, with input.type set to SkillForParty.
 * partyBloodAct defaults to 0.2 and is the only parameter read, written and copied.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
namespace BevAI
{
    /// <summary>
    /// 自己队伍内部群攻技能（加血）
    /// </summary>
    public class BevNodeSkillforParty : BevNodeAction
    {
        /// <summary>
        /// 队友血量需要结算在多少以内
        /// </summary>
        float partyBloodAct = 0.2f;

        /// <summary>
        /// One candidate heal: the skill and the ally it is aimed at.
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
        public List<UseSkillAction> ResumeSkillList = new List<UseSkillAction>();

        /// <summary>
        /// UseSkillAction does not override Equals, so Contains compares references and each new
        /// pair is added.
        /// </summary>
        public void AddResumeskillList(UseSkillAction ms)
        {
            if (!ResumeSkillList.Contains(ms))
            {
                ResumeSkillList.Add(ms);
            }
        }
        public override bool Evaluate(BevNodeInputParam input)
        {

            /// 清空可用的技能ID缓存
            ResumeSkillList.Clear();
            /// 获取治疗技能
            List<MonsterSkill> mylist = input.role.GetUseableSkill(1);
            for (int i = 0; i < mylist.Count; i++)
            {
                if (Singleton<CSkillStaticManager>.GetInstance().GetSkill(mylist[i].SkillID).TargetType == CSkillEffect.SKT_Party)
                {
                    // The ally list is fetched again for each party skill, and the same allies
                    // appear for every such skill.
                    List<Role> roles = SceneManager.RoleMan.GetAllyRole(input.role);
                    for (int j = 0; j < roles.Count; j++)
                    {
                        if (roles[j].GetCurHpPercent() < partyBloodAct)//判断是否满足使用技能条件
                        {
                            UseSkillAction partyAction = new UseSkillAction(mylist[i], roles[j]);
                            AddResumeskillList(partyAction);
                        }
                    }
                }
            }
            //随机释放
            if (ResumeSkillList.Count != 0)
            {
                // The pick is uniform over pairs, not over skills. With 2 party skills and 1 low
                // ally there are 2 pairs, each 50%; a skill matching more low allies is chosen
                // more often.
                int idx = Random.Range(0, ResumeSkillList.Count);
                UseSkillAction partyAction = ResumeSkillList[idx];
                if (partyAction.target != null)
                {
                    input.type = BevNodeType.SkillForParty;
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

        public override bool ReadData(string[] param, ref int idx)
        {
            if (idx < 0 || idx >= param.Length)
            {
                return false;
            }
            // Convert.ToSingle parses using the current culture's number format.
            partyBloodAct = System.Convert.ToSingle(param[idx]);
            idx++;
            return true;
        }

        public override bool ReadData(ref BinaryReader br)
        {
            partyBloodAct = br.ReadSingle();
            return true;
        }

        public override void CopyDataFromNode(BevNode node)
        {
            base.CopyDataFromNode(node);
            BevNodeSkillforParty realTypeNode = node as BevNodeSkillforParty;
            if (realTypeNode == null)
            {
                return;
            }
            // Only copied when the source is also this node type; otherwise the current threshold
            // stays.
            partyBloodAct = realTypeNode.partyBloodAct;
        }

        public override bool WriteData(ref BinaryWriter bw)
        {
            bw.Write(partyBloodAct);
            return true;
        }
    }
}
