/*
 * Static helpers. AnalyticalStringValue and AnalyticalIntValue convert between nested int lists
 * and text in which '|' separates groups and '&' separates values within a group. The rest turn
 * escape sequences into real characters, cast a ray down to the ground, find a perpendicular
 * vector, build points along an arc, and list enum values as ints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace UnityUtility
{
    public class UtilityFunction
    {
        public UtilityFunction()
        {

        }

        public static List<List<int>> AnalyticalStringValue(string str)
        {
            // For example, "1&2|3" gives [[1,2],[3]]. Any empty or non-numeric piece, as in
            // "1||2", a trailing '|' or an empty string, makes Convert.ToInt32 throw
            // FormatException.
            string[] strings = str.Split(new char[] { '|' });
            List<List<int>> ints = new List<List<int>>();
            ints.Clear();
            foreach (string s in strings)
            {
                string[] ss = s.Split(new char[] { '&' });
                List<int> vs = new List<int>();

                foreach (string v in ss)
                {
                    vs.Add(Convert.ToInt32(v));
                }
                if (vs.Count > 0)
                {
                    ints.Add(vs);
                }

            }
            return ints;
        }

        public static string AnalyticalIntValue(List<List<int>> value)
        {
            string result = string.Empty;
            foreach (List<int> list in value)
            {
                string str_line = string.Empty;
                foreach (int i in list)
                {
                    str_line += i.ToString() + "&";
                }
                // Drops the trailing '&' left by the loop; the outer step does the same for '|'.
                // So [[1,2],[3]] ends as "1&2|3".
                if (str_line.Length > 0)
                    str_line = str_line.Substring(0, str_line.Length - 1);

                result += str_line + "|";
            }
            if (result.Length > 0)
                result = result.Substring(0, result.Length - 1);

            return result;
        }

        public static string ConvertSpace(string s)
        {
            // Turns the two-character sequences backslash-n and backslash-t into a real newline
            // and tab.
            s = s.Replace("\\n", "\n");
            s = s.Replace("\\t", "\t");
            return s;
        }

        public static Vector3 GetDownRayCastPoint(Vector3 sourcePoint, float distance)
        {
            RaycastHit hit;
            if (Physics.Raycast(sourcePoint, -Vector3.up, out hit, distance))
            {
                return hit.point;
            }
            // Vector3.zero means nothing was hit within distance, so a real hit at the origin
            // cannot be told apart from a miss.
            return Vector3.zero;
        }

        public static Vector3 GetAplombVector(Vector3 vec)
        {
            if (vec == Vector3.zero)
                return Vector3.zero;

            Vector3 or = Vector3.up;
            //如果输入的向量与默认垂直方向相平行，则需要先转换垂直方向
            float dot = Vector3.Dot(vec, or);
            if (dot == 1 || dot == -1)
            {
                or = Vector3.right;
            }
            // OrthoNormalize normalizes vec and makes or a unit vector perpendicular to it, and or
            // is returned. For example, vec (1,2,0) gives about (-0.89,0.45,0).
            Vector3.OrthoNormalize(ref vec, ref or);

            return or;
        }

        public static Vector3[] GetSectorPoint(Vector3 center, Vector3 from, Vector3 to, float minAngle)
        {
            Vector3 toV = to - center;
            Vector3 fromV = from - center;
            Vector3 axeV = (-Vector3.Cross(fromV, toV));

            // The angle is unsigned, from 0 to 180, so the arc always takes the shorter way from
            // from to to.
            float angle = Vector3.Angle(fromV, toV);

            // For example, 90 degrees with minAngle 20 truncates to count 4, giving 22.5-degree
            // steps and 5 returned points. Angles under twice minAngle return only the two
            // endpoints.
            int count = (int)(angle / minAngle);
            if (count <= 1)
                return new Vector3[] { from, to };

            float angle_step = angle / count;

            float lengh_from = fromV.magnitude;
            float lengh_to = toV.magnitude;

            // The radius changes linearly from |fromV| to |toV| in fractions of from's length. For
            // example, lengths 2 and 4 with count 4 give a step of 0.25, so the radii are 2.5, 3
            // and 3.5. A zero-length fromV divides by zero.
            float length_step = (lengh_to / lengh_from - 1) / count;
            Vector3[] tmp_points = new Vector3[count - 1];

            for (int i = 0; i < count - 1; i++)
            {
                tmp_points[i] = CMath.RotateVectorByAxe((i + 1) * angle_step, axeV, fromV).normalized;
                float length_tmp = 1+ length_step * (i+1);

                tmp_points[i] = tmp_points[i] * length_tmp * lengh_from;
            }

            // Keeps the given endpoints exactly and places the count-1 interior points, shifted
            // back by center, between them.
            Vector3[] return_points = new Vector3[count + 1];
            return_points[0] = from;
            return_points[count] = to;

            for (int i = 0; i < tmp_points.Length; i++)
            {
                return_points[i + 1] = tmp_points[i] + center;
            }

            return return_points;
        }

        //枚举
        public static int[] GetEnumValues(Type type)
        {
            System.Array obj = System.Enum.GetValues(type);
            List<int> ints = new List<int>();
            foreach (object o in obj)
            {
                // Unboxing to int succeeds only when the enum's underlying type is int; other
                // underlying types throw InvalidCastException.
                ints.Add((int)o);
            }
            return ints.ToArray();
        }
    }


}
