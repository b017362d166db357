/*
 * The condition tests that ConditionOne nodes name by id. Each takes its converted parameters
 * (ActionScript.Function.ConvertParam) in the order below and answers whether it holds:
 *   0 COMPARE_VALUE   (float a, COMPARE_TYPE, float b)           a compared with b
 *   1 ROLE_ATTRIBUTE  (Role, ATTRIBUTE_TYPE, COMPARE_TYPE, float)   the role's attribute value
 *   2 ROLE_HP_PERCENT (Role, COMPARE_TYPE, float)                 current HP / max HP (0..1)
 *   3 GAME_HASH       (int key, COMPARE_TYPE, int value)          GameData's saved flag
 *   4 ROLE_DEAD       (Role, bool)                                whether the role is dead
 *   5 ROLE_IN_RANGE   (Role, Vector3 point, float radius)         role within radius of point
 * A missing or wrongly typed parameter makes the test false.
 */
using System;
using UnityEngine;

namespace ActionScript
{
    public class ConditionFunction
    {
        public const int COMPARE_VALUE = 0;
        public const int ROLE_ATTRIBUTE = 1;
        public const int ROLE_HP_PERCENT = 2;
        public const int GAME_HASH = 3;
        public const int ROLE_DEAD = 4;
        public const int ROLE_IN_RANGE = 5;

        public static bool ConditionAnalyse(int conditionID, object[] param)
        {
            try
            {
                switch (conditionID)
                {
                    case COMPARE_VALUE:
                        return Function.Compare(Convert.ToSingle(param[0]), (COMPARE_TYPE)param[1], Convert.ToSingle(param[2]));
                    case ROLE_ATTRIBUTE:
                        {
                            Role role = param[0] as Role;
                            if (role == null)
                                return false;
                            ModAttribute att = role.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
                            if (att == null)
                                return false;
                            float value = att.GetAttributeValue((ATTRIBUTE_TYPE)param[1]);
                            return Function.Compare(value, (COMPARE_TYPE)param[2], Convert.ToSingle(param[3]));
                        }
                    case ROLE_HP_PERCENT:
                        {
                            Role role = param[0] as Role;
                            if (role == null)
                                return false;
                            ModAttribute att = role.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
                            if (att == null)
                                return false;
                            float max = att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MAXHP);
                            float percent = max > 0 ? att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HP) / max : 0;
                            return Function.Compare(percent, (COMPARE_TYPE)param[1], Convert.ToSingle(param[2]));
                        }
                    case GAME_HASH:
                        {
                            if (GameData.Instance == null)
                                return false;
                            float value = Convert.ToSingle(GameData.Instance.GetHash(Convert.ToInt32(param[0])));
                            return Function.Compare(value, (COMPARE_TYPE)param[1], Convert.ToSingle(param[2]));
                        }
                    case ROLE_DEAD:
                        {
                            Role role = param[0] as Role;
                            bool dead = role == null || role.IsDead();
                            return dead == (bool)param[1];
                        }
                    case ROLE_IN_RANGE:
                        {
                            Role role = param[0] as Role;
                            if (role == null)
                                return false;
                            Vector3 point = (Vector3)param[1];
                            return (role.GetPos() - point).magnitude <= Convert.ToSingle(param[2]);
                        }
                }
            }
            catch (InvalidCastException)
            {
            }
            catch (IndexOutOfRangeException)
            {
            }
            catch (NullReferenceException)
            {
            }
            return false;
        }
    }
}
