/*
 * Pairs one source role with candidate target roles. Each target runs its own QTE from template
 * m_iTargetQTEId, held in targetQTE at the same index as the role. Update removes null or dead
 * targets and advances the shared static QTEBase.theOnlyQTE while it runs. When no next QTE is
 * running and the button is pressed, Update filters candidates through the select rules and picks
 * one with the priority rule, then starts the next QTE for that pair. Because the static slot
 * holds one QTE, at most one next QTE runs at a time. Quit tears everything down.
 */
using UnityEngine;
using System.Collections.Generic;

// 士兵的角色准备 (比方说该松鼠按起跳的按钮了，松鼠会选择一个士兵，并且进行起跳的过程）
public class QTERolePrelude : QTEBase
{
    // 下一个QTE （松鼠的起跳会带来士兵某个QTE)
    private int m_iNextQteID;
    // 配置QTE的Id号 （即士兵QTE的起跳过程)
    private int m_iTargetQTEId;
    // 按键的Id号 （替换成起跳的按键)
    private int m_iKeyId;

    // 优先排序的规则
    private PriorityRuleBase priorityRule = null;

    // 选择角色列表
    private List<SelectRuleBase> selectRule = new List<SelectRuleBase>();
	
	// 源角色
	private Role m_SourceRole;

    // 选择角色列表 
    private List<Role> targetRoleList = new List<Role>();
    // 选择角色列表对应的QTE （二者都有相同的顺序)
    private List<QTEBase> targetQTE = new List<QTEBase>();

    private QTEButtonBase qteButton;

    public QTERolePrelude()
    {
 
    }

    public QTERolePrelude(QTERolePrelude clone)
        : base(clone)
    {
        // Select rules are cloned for each copy, but the priority rule object is shared with the
        // template. The role and QTE lists start empty.
        m_iNextQteID = clone.m_iNextQteID;
        m_iTargetQTEId = clone.m_iTargetQTEId;
        m_iKeyId = clone.m_iKeyId;

        selectRule.Clear();
        foreach (SelectRuleBase tmp in clone.selectRule)
        {
            selectRule.Add(tmp.Clone());
        }

        priorityRule = clone.priorityRule;
    }

    public override QTEBase Clone()
    {
        return new QTERolePrelude(this);
    }

    /// <summary>
    /// Tokens come in this order: base fields, next QTE ID, target QTE ID, key ID, select rule
    /// count, and each rule's type name followed by its tokens. Then comes a flag, optionally
    /// followed by the priority rule's type and tokens.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iNextQteID = int.Parse(infoList[index++]);
        m_iTargetQTEId = int.Parse(infoList[index++]);
        m_iKeyId = int.Parse(infoList[index++]);

        int num = int.Parse(infoList[index++]);
        selectRule.Clear();
        for (int i = 0; i < num; ++i)
        {
            string type = infoList[index++];
            SelectRuleBase rule = System.Activator.CreateInstance(System.Type.GetType(type)) as SelectRuleBase;
            rule.TextRead(infoList, ref index);

            selectRule.Add(rule);
        }

        // The flag token is consumed either way. A flag that does not start with TRUE leaves
        // priorityRule unchanged, which is null on a fresh instance.
        if (infoList[index++].StartsWith("TRUE"))
        {
            string type = infoList[index++];
            PriorityRuleBase rule = System.Activator.CreateInstance(System.Type.GetType(type)) as PriorityRuleBase;
            rule.TextRead(infoList, ref index);

            priorityRule = rule;
        }

    }

    public override bool Init(Role sourceRole, Role targetRole)
    {
		if(sourceRole == null || targetRole == null)
		{
			return false;
		}
		
		// Only the first call, or the first call after Quit, fixes the source and looks up the
		// button. Later calls keep that source and only add the target.
		if(m_SourceRole == null)
		{
			m_SourceRole = sourceRole;
			
			qteButton = Singleton<QTEButtonManager>.GetInstance().GetQTEButtonByID(m_iKeyId);
		}
		
        AddTargetRole(targetRole);
        return true;
    }

    public override void AddTargetRole(Role role)
    {
        if (role == null)
        {
            return;
        }

        // Duplicate roles are ignored. A null QTE from the manager is still added, so that both
        // lists keep the same indexes.
        if (!targetRoleList.Contains(role))
        {
            targetRoleList.Add(role);
			
            QTEBase qte = Singleton<QTEManager>.GetInstance().GetQTE(m_iTargetQTEId);
            if (qte != null)
            {
                qte.Init(role);
            }
			
            targetQTE.Add(qte);
        }
    }

    public override void RemoveTargetRole(Role role)
    {
        if (role == null)
        {
            return;
        }

        if (targetRoleList.Contains(role))
        {
            int index = targetRoleList.IndexOf(role, 0);
            RemoveTargetRole(index);
        }
    }

    private void RemoveTargetRole(int index)
    {
        // The bound is checked against targetRoleList, which relies on both lists always having
        // the same length.
        if (index < 0 || index >= targetRoleList.Count)
        {
            return;
        }

        // The per-target QTE is quit before both entries are removed at the same index.
        if (targetQTE[index] != null)
        {
            targetQTE[index].Quit();
        }
        targetQTE.RemoveAt(index);

        targetRoleList.RemoveAt(index);
    }

    public override bool Update()
    {
        if(m_SourceRole == null)
		{
			return false;
		}

         // 检查所有的目标角色，如果目标角色不符合要求那么删除 
        if (targetRoleList.Count == 0 && QTEBase.theOnlyQTE == null)
		{
			return false;
		}
		
        if (targetRoleList.Count > 0)
        {
            // The loop runs backwards, so removing an entry never shifts the indexes still to be
            // visited.
            for (int i = targetRoleList.Count - 1; i >= 0; --i)
            {
                if (targetRoleList[i] == null)
                {
                    RemoveTargetRole(i);
                }
                else if (!targetRoleList[i].isAlive())
                {
                    RemoveTargetRole(i);
                }
            }
        }

        // 如果只有一个QTE那么更新一个
        if(QTEBase.theOnlyQTE != null)
		{
			if(!QTEBase.theOnlyQTE.Update()) 
			{
                // Clearing the static slot lets the next button press start another QTE.
                QTEBase.theOnlyQTE = null;
			}
		}
        else if (targetRoleList.Count == 0)
        {
            // Quit clears the source, so later Updates return false, but this call still falls
            // through and returns true.
            Quit();
        }
		
        if (targetRoleList.Count > 0)
        {	
	        // Input is read only while no next QTE runs, which keeps it to one at a time.
	        if(qteButton != null && QTEBase.theOnlyQTE == null  && qteButton.CheckInput())
	        {
                // 检查所有的目标角色，如果目标角色不符合要求那么删除 
                Role[] aryTmpRole = targetRoleList.ToArray();
                if (selectRule.Count > 0)
		        {
			        for (int i = 0; i < selectRule.Count; ++i)
			        {
				        if (aryTmpRole.Length > 0)
				        {
					        // Each rule narrows the array, and the chain stops once it is empty.
					        // For example, with 4 candidates, if the first rule keeps 2 and the
					        // second keeps 0, no target is selected.
					        aryTmpRole = selectRule[i].Evaluate(aryTmpRole, m_SourceRole);
				        }
				        else
				        {
					        break;
				        }
			        }
		        }

                Role selectTargetRole = null;
                // The priority rule is consulted only with two or more candidates. Without a
                // priority rule, the earliest added survivor wins.
                if (priorityRule != null)
                {
                    if (aryTmpRole.Length > 1)
                    {
                        selectTargetRole = priorityRule.Evaluate(aryTmpRole, m_SourceRole);
                    }
                    else if (aryTmpRole.Length == 1)
                    {
                        selectTargetRole = aryTmpRole[0];
                    }
                }
                else if (aryTmpRole.Length > 0)
                {
                    selectTargetRole = aryTmpRole[0];
                }


                if (selectTargetRole != null)
                {
                    StartNextQTE(m_iNextQteID, m_SourceRole, selectTargetRole);
                }
            }
            // Per-target QTEs that finish are dropped from both lists here without Quit being
            // called. Null entries are never updated and stay in the lists.
            for (int i = targetQTE.Count - 1; i >= 0; --i)
            {
                QTEBase qte = targetQTE[i];
                if (qte != null)
                {
                    if (!qte.Update())
                    {
                        targetRoleList.RemoveAt(i);
                        targetQTE.RemoveAt(i);
                    }
                }
            }

        }
        return true;
    }

    // 起跳条件满足以后，使用哪个Role
    private void StartNextQTE(int id, Role source, Role target)
    {
        // The static slot is assigned before the null check. If the manager has no QTE for this
        // ID, the slot is left null and nothing else changes.
        QTEBase.theOnlyQTE = Singleton<QTEManager>.GetInstance().GetQTE(id);
        if (QTEBase.theOnlyQTE != null)
        {
            // 保证拒绝QTE只有一个
            int index = targetRoleList.IndexOf(target, 0);
            // The target is detached from its per-target QTE before RemoveTargetRole quits that
            // QTE and removes the pair. The next QTE is then initialised with the source and the
            // chosen target.
            if (index >= 0 && index < targetRoleList.Count && targetQTE[index] != null)
            {
                targetQTE[index].RemoveTargetRole();
            }

            RemoveTargetRole(target);

            QTEBase.theOnlyQTE.Init(source, target);
        }
    }

    // 用于外部调用，重置一旦重置那么所有的都的清楚 
    public override void Quit()
    {
        // Rules and IDs survive Quit. Because the source is cleared, the next Init fetches the
        // source and button again.
        if (targetQTE.Count > 0)
        {
            foreach (QTEBase qte in targetQTE)
            {
                if (qte != null)
                {
                    qte.Quit();
                }
            }
        }

        if(QTEBase.theOnlyQTE != null)
        {
            QTEBase.theOnlyQTE.Quit();
            QTEBase.theOnlyQTE = null;
        }

        m_SourceRole = null;
        targetRoleList.Clear();
        targetQTE.Clear();
    }
}
