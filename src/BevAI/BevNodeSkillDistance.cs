/*
 * Condition that picks one usable skill of the role as curAction and holds when the target
 * distance is within that skill's range. Skills with ID 0 are skipped, and ranges come from the
 * static skill table. Skills with the CD use rule take priority: if any exist, one is picked at
 * random; otherwise the scoring below chooses the range closest to the current distance.
 */
namespace BevAI
{
	using UnityEngine;
	using System.Collections.Generic;
	public class BevNodeSkillDistance : BevNodeCondition
	{
		public enum ActionType
		{
			normal_attack,
			skill_attack
		}

		public class Action
		{
			public ActionType at; //行为类型，如技能，普通攻击
			public int actionValue;
			public float actionRange;//范围
            public SkillUselRule useRule;
        }

		/// <summary>
		/// Overwritten on each evaluation that gets past the target and skill checks, and set to
		/// null when every usable skill has ID 0.
		/// </summary>
		public Action curAction; //根据自身条件选取当前行为，作用对象

		public override bool Evaluate(BevNodeInputParam input)
		{
			// The condition fails when there is no current target.
			if (input.targetRole == null)
			{
				return false;
			}
			float fDis = Vector3.Distance( input.targetRole.GetPos() , input.role.GetPos() );
			List<Action> curCanUseActionList = new List<Action>();
			
			Action tmpAction = new Action();
            List<MonsterSkill> lst = input.role.GetUseableSkill();
            if (lst.Count == 0)
            {
                return false;
            }
            for (int i = 0; i < lst.Count; i++)
			{
                if (lst[i].SkillID == 0) continue;
				tmpAction = new Action();
				tmpAction.at = ActionType.skill_attack;
                tmpAction.actionValue = lst[i].SkillID;
                tmpAction.useRule = lst[i].UseRule;
                tmpAction.actionRange = Singleton<CSkillStaticManager>.GetInstance().GetSkill(tmpAction.actionValue).Distance;
				curCanUseActionList.Add(tmpAction);
			}
			
			float minDisOffset = float.MaxValue;
			Action selectAction = null;

            List<Action> bon = new List<Action>();
            for (int i = 0; i < curCanUseActionList.Count; i++)
            {
				if (curCanUseActionList[i].useRule == SkillUselRule.CD)
                {
                    bon.Add(curCanUseActionList[i]);
                }
				// Prefers the range closest to the current distance, with a 1/range bonus
				// favouring shorter ranges. For example, at distance 5, range 4 scores 1 − 0.25 =
				// 0.75 and range 6 scores 1 − 0.167 ≈ 0.83, so range 4 wins. A zero range gets no
				// bonus.
				float disOffset = Mathf.Abs( fDis  - curCanUseActionList[i].actionRange) - (curCanUseActionList[i].actionRange > 0f ? 1/curCanUseActionList[i].actionRange : 0f);
                if (disOffset < minDisOffset)
				{
					minDisOffset = disOffset;
					selectAction = curCanUseActionList[i];
                }
            }
            if (bon.Count == 0)
            {
                curAction = selectAction;
            }
            else
            {
                // Random.Range with integer bounds excludes the upper bound, so every index of bon
                // can be chosen.
                int iCnt = UnityEngine.Random.Range(0, bon.Count);
                curAction = bon[iCnt];
            }
            

			if (curAction != null)
			{
				// The range check uses input.dis from the caller, whereas the scoring used fDis,
				// measured between the two positions.
				if (input.dis <= curAction.actionRange)
				{
					lastTrueTime = GameTime.time;
					return true;
				}
				else
				{
					return false;
				}
			}

			return false; 
		}
	}
}
