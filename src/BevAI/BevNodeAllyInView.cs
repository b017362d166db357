/*
 * 视野范围内是否有其他的友方单位: passes when a living ally stands within the role's view range
 * (ATT_VIEW_RANGE).
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace BevAI
{
    /// <summary>
    /// Condition node with no settings of its own, so it overrides nothing for reading, writing or
    /// copying.
    /// </summary>
    public class BevNodeAllyInView : BevNodeCondition
    {

        public override bool Evaluate(BevNodeInputParam input)
        {
            // Range is read once per evaluation; an ally exactly at that distance still counts,
            // since the test uses <=.
            float view = input.Att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_VIEW_RANGE);
            List<Role> allies = SceneManager.RoleMan.GetAllyRole(input.role);
            for (int i = 0; i < allies.Count; i++)
            {
                // Null and dead entries are skipped, and so is the role itself should the ally
                // list contain it.
                if (allies[i] == null || allies[i] == input.role || allies[i].IsDead())
                    continue;
                if (Vector3.Distance(input.role.GetPos(), allies[i].GetPos()) <= view)
                {
                    // The first ally in range ends the scan.
                    lastTrueTime = GameTime.time;
                    return true;
                }
            }
            return false;
        }
    }
}
