/*
 * Text helpers of the action-script files: one node per line, tokens separated by tabs, and the
 * conversion of a typed parameter (VALUE_TYPE, text) into the value a script or condition takes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace ActionScript
{
    public class Function
    {
        /// <summary>
        /// Tokens are split on this one tab character, and CombineString joins with the same one. A
        /// line that is split and then joined comes back unchanged, as long as no token holds a
        /// tab.
        /// </summary>
        public const char SEPARATOR = '\t';

        public static string[] SplitString(string line)
        {
            // A null line gives an empty array rather than throwing. An empty string still gives
            // one empty token.
            if (line == null)
            {
                return new string[0];
            }
            return line.Split(SEPARATOR);
        }

        /// <summary>
        /// An empty list gives an empty string, and a null list throws.
        /// </summary>
        public static string CombineString(List<string> list)
        {
            return string.Join(SEPARATOR.ToString(), list.ToArray());
        }

        /// <summary>
        /// The value of text as the given kind, or null when the text does not parse.
        /// Points are written "x,y,z" / "x,y"; a role is "roleType,typeId" or empty/0 for the
        /// player; attributes, comparisons and message positions are their enum numbers.
        /// </summary>
        public static object ConvertParam(VALUE_TYPE type, string text)
        {
            // Only these two exceptions are caught. A number too large for its type
            // (OverflowException) or a null text still throws out of ConvertParam.
            try
            {
                switch (type)
                {
                    case VALUE_TYPE.INT:
                    case VALUE_TYPE.EFFECT:
                    case VALUE_TYPE.ITEM:
                    case VALUE_TYPE.MESSSAGE_POS:
                        // The invariant culture keeps '.' as the decimal point whatever the
                        // device's locale.
                        return int.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
                    case VALUE_TYPE.FLOAT:
                        return float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
                    case VALUE_TYPE.STRING:
                        return text;
                    case VALUE_TYPE.BOOL:
                    case VALUE_TYPE.ROLE_SHOW:
                        // Only "1" or "true" in any letter case give true. Any other text, empty
                        // included, gives false rather than null, so a boolean always converts.
                        return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
                    case VALUE_TYPE.POINT_3D:
                        {
                            // Fewer than three parts throw IndexOutOfRangeException, which gives
                            // null, and parts past the third are ignored. ParseFloat trims each
                            // part, so " 1, 2.5 ,3" gives (1, 2.5, 3).
                            string[] v = text.Split(',');
                            return new Vector3(ParseFloat(v[0]), ParseFloat(v[1]), ParseFloat(v[2]));
                        }
                    case VALUE_TYPE.POINT_2D:
                        {
                            string[] v = text.Split(',');
                            return new Vector2(ParseFloat(v[0]), ParseFloat(v[1]));
                        }
                    case VALUE_TYPE.ATT:
                        // The number is cast without a range check, so an integer with no named
                        // member still becomes an enum value.
                        return (ATTRIBUTE_TYPE)int.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
                    case VALUE_TYPE.COMPARE:
                        return (COMPARE_TYPE)int.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
                    case VALUE_TYPE.ROLE:
                        return GetRole(text);
                }
            }
            catch (FormatException)
            {
            }
            catch (IndexOutOfRangeException)
            {
            }
            return null;
        }

        static float ParseFloat(string s)
        {
            return float.Parse(s.Trim(), System.Globalization.CultureInfo.InvariantCulture);
        }

        static Role GetRole(string text)
        {
            if (string.IsNullOrEmpty(text) || text == "0")
            {
                return Player.Instance;
            }
            string[] v = text.Split(',');
            int roleType = int.Parse(v[0], System.Globalization.CultureInfo.InvariantCulture);
            // Without a second cell the type id is 0, so "2" looks up type id 0 of that role kind.
            int typeId = v.Length > 1 ? int.Parse(v[1], System.Globalization.CultureInfo.InvariantCulture) : 0;
            if ((ROLETYPE)roleType == ROLETYPE.MAINPLAYER)
            {
                return Player.Instance;
            }
            // Every role type other than MONSTER, unknown numbers included, is looked up as an
            // NPC. A failed lookup's null is returned as is, so it looks like a parse failure to
            // the caller.
            ROLE_TYPE rt = (ROLETYPE)roleType == ROLETYPE.MONSTER ? ROLE_TYPE.RT_MONSTER : ROLE_TYPE.RT_NPC;
            return SceneManager.RoleMan.GetRoleByType(rt, typeId);
        }

        /// <summary>
        /// a (compare) b.
        /// </summary>
        public static bool Compare(float a, COMPARE_TYPE compare, float b)
        {
            switch (compare)
            {
                // Mathf.Approximately lets values that differ only by float rounding count as
                // equal, for example 0.1f * 3 against 0.3f.
                case COMPARE_TYPE.EQUAL: return Mathf.Approximately(a, b);
                case COMPARE_TYPE.BIGGER: return a > b;
                case COMPARE_TYPE.BIGEQU: return a >= b;
                case COMPARE_TYPE.SMALL: return a < b;
                case COMPARE_TYPE.SMAEQU: return a <= b;
                case COMPARE_TYPE.NOTEQU: return !Mathf.Approximately(a, b);
            }
            // An unknown comparison kind gives false, so a condition with a bad compare number
            // never holds.
            return false;
        }
    }
}
