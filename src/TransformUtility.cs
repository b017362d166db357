/*
 * Static math helpers for transforms: child lookup, angle and distance, decimal rounding, XZ
 * rects, Euler wrapping, matrix decomposition and range mapping. Each method stands alone, except
 * that MapFloatIn01 calls MapFloat and MapFloat calls Clamp.
 */
using UnityEngine;

public class TransformUtility {

    /// <summary>
    /// 搜索子结点
    /// </summary>
    /// <param name="comp"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static Transform findChild(UnityEngine.Component comp, string name)
    {
        // Includes comp's own transform and, by default, skips inactive children. The first name
        // match in the returned order wins.
        Transform[] transArray = comp.GetComponentsInChildren<Transform>();

        foreach (Transform t in transArray)
        {
            if (t.name == name)
                return t;
        }
        return null;
    }


    /// <summary>
    /// 旋转向量夹角
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    /// <returns></returns>
    public static float AngleFromTwoEulerAngles(Vector3 from, Vector3 to)
    {

        // Compares the two orientations, not the raw angles, so (0,0,0) against (0,270,0) gives
        // 90, and the result lies from 0 to 180.
        float angle = Quaternion.Angle(Quaternion.Euler(from), Quaternion.Euler(to)); ;
        return angle;

    }

    /// <summary>
    /// 两点之间的距离
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    /// <returns></returns>
    public static float DistanceFromTwoVector(Vector3 from, Vector3 to)
    {
        return Vector3.Distance(from, to);
    }



    /// <summary>
    /// 按小数点后几位 保留浮点数
    /// </summary>
    /// <param name="vector3"></param>
    /// <param name="aint"></param>
    /// <returns></returns>
    public static Vector3 CutVector3(Vector3 vector3, int aint)
    {
        // With aint 2, 1.236 becomes round(123.6)/100 = 1.24. A negative aint rounds to tens, so
        // aint -1 turns 123 into 120. Mathf.Round sends halves to the even neighbour.
        float now = Mathf.Pow(10, aint);
        return new Vector3(Mathf.Round(vector3.x * now) / now, Mathf.Round(vector3.y * now) / now, Mathf.Round(vector3.z * now) / now);
    }

    /// <summary>
    /// 按小数点后几位 保留浮点数
    /// </summary>
    /// <param name="f"></param>
    /// <param name="aint"></param>
    /// <returns></returns>
    public static float CutFloat(float f, int aint)
    {
        float now = Mathf.Pow(10, aint);
        return Mathf.Round(f * now) / now;
    }

    /// <summary>
    /// 通过世界坐标得出其在XZ轴平面的物理
    /// </summary>
    /// <param name="bound"></param>
    /// <returns></returns>
    public static Rect GetXZFromBound(Bounds bound)
    {
        // Bounds centered at the origin with size (4,2,6) give Rect(-2,-3,4,6): x and width come
        // from X, y and height from Z.
        return new Rect(bound.min.x, bound.min.z, bound.size.x, bound.size.z);
    }

    /// <summary>
    /// inrect是否在outrect里面
    /// </summary>
    /// <param name="inrect"></param>
    /// <param name="outrect"></param>
    /// <returns></returns>
    public static bool IsRectInRect(Rect inrect, Rect outrect)
    {
        // Each of inrect's four corners must pass outrect.Contains. The z of the test points is
        // ignored.
        if (!outrect.Contains(new Vector3(inrect.xMin, inrect.yMin, 0)))
            return false;
        if (!outrect.Contains(new Vector3(inrect.xMax, inrect.yMin, 0)))
            return false;
        if (!outrect.Contains(new Vector3(inrect.xMin, inrect.yMax, 0)))
            return false;
        if (!outrect.Contains(new Vector3(inrect.xMax, inrect.yMax, 0)))
            return false;
        return true;
    }


    //规整
    public static Vector3 ClampRot(Vector3 target)
    {
        // C# % keeps the sign of the dividend, so 370 becomes 10 but -30 stays -30.
        return new Vector3(target.x % 360, target.y % 360, target.z % 360);

    }

    //趋近 一定是从小到大
    public static Vector3 CatchBRot(Vector3 source, Vector3 target)
    {

        // On each axis, keeps source's whole turns and takes target's remainder: source 370 and
        // target 20 give 370 + 20 - 10 = 380.
        return new Vector3(source.x + target.x % 360 - source.x % 360, source.y + target.y % 360 - source.y % 360, source.z + target.z % 360 - source.z % 360);
    }

    /// <summary>
    /// 从source出发，按正方向趋近target的角度
    /// </summary>
    public static Vector3 CatchRot(Vector3 source, Vector3 target)
    {

        // Each axis moves by the forward gap between the wrapped angles. Source 350 and target 10
        // give 10 - 350 = -340, plus 360 is 20, so the result is 370.
        target = ClampRot(target);
        Vector3 s2 = ClampRot(source);

        float x;
        x = target.x - s2.x;
        if (x < 0)
        {
            x = x + 360;
        }

        float y;
        y = target.y - s2.y;
        if (y < 0)
        {
            y = y + 360;
        }


        float z;
        z = target.z - s2.z;
        if (z < 0)
        {
            z = z + 360;
        }


        return new Vector3(source.x + x, source.y + y, source.z + z);

    }

    /// <summary>
    /// 矩阵转换为四元数
    /// </summary>
    public static Quaternion MatrixToQuaternion(Matrix4x4 matrix)
    {
        Quaternion qua = new Quaternion();
        // 前3个计算
        float sqrt, half;
        int i, j, k;
        // Cyclic successor of each axis index, used to pick j and k after i.
        int[] next = new int[] { 1, 2, 0 };

        sqrt = matrix.m00 + matrix.m11 + matrix.m22;
        // The trace chooses between the two formulas. For the identity the trace is 3, so w =
        // sqrt(4)/2 = 1 and x, y and z are 0.
        if (sqrt > 0.0)
        {
            sqrt = Mathf.Sqrt(sqrt + 1.0f);
            half = 0.5f / sqrt;
            qua[3] = sqrt * 0.5f;
            qua[0] = (matrix.m21 - matrix.m12) * half;
            qua[1] = (matrix.m02 - matrix.m20) * half;
            qua[2] = (matrix.m10 - matrix.m01) * half;
        }
        else
        {
            i = 0;

            // i ends on the largest diagonal entry, which keeps the square root well above zero.
            // For a 180 degree turn about Y the diagonal is (-1,1,-1), so i = 1, j = 2, k = 0 and
            // sqrt = 2. That gives y = 1 and w = (m02 - m20)/4 = 0.
            if (matrix.m11 > matrix.m00)
            {
                i = 1;
            }

            if (matrix.m22 > matrix[i, i])
                i = 2;

            j = next[i];
            k = next[j];

            sqrt = Mathf.Sqrt((matrix[i, i] - (matrix[j, j] + matrix[k, k])) + 1);

            half = 1.0f / (2.0f * sqrt);

            qua[i] = 0.5f * sqrt;

            //计算最后一个


            qua[3] = (matrix[k, j] - matrix[j, k]) * half;

            //计算当前轴
            qua[j] = (matrix[j, i] + matrix[i, j]) * half;

            qua[k] = (matrix[k, i] + matrix[i, k]) * half;

        }

        return qua;


    }

    /// <summary>
    /// 矩阵转换为位置
    /// </summary>
    /// <param name="matrix"></param>
    /// <returns></returns>
    public static Vector3 MatrixToPosition(Matrix4x4 matrix)
    {
        // Column 3 holds the translation of a TRS matrix. The implicit Vector4 to Vector3
        // conversion drops w.
        return matrix.GetColumn(3);
    }

    /// <summary>
    /// 求局部矩阵
    /// </summary>
    public static Matrix4x4 GetLocalMatrix(Matrix4x4 child, Matrix4x4 parent)
    {
        // If child = parent * local, then parent.inverse * child recovers local.
        return parent.inverse * child;
    }

    /// <summary>
    /// 比值的差
    /// </summary>
    /// <returns></returns>
    public static float MapFloat(float in1, float from1, float to1, float from2, float to2, bool clamp)
    {


        // A zero-width input range would divide by zero, so from2 is returned instead.
        if (from1 == to1)
        {
            return from2;
        }

        // Mapping 5 from 0..10 onto 100..200 gives res 0.5 and result 150. With clamp on, 15 gives
        // 250, which is then clamped to 200.
        float res = (in1 - from1) / (to1 - from1);
        float result = (to2 - from2) * res + from2;// 比值的差

        if (clamp)
        {
            result = Clamp(result, from2, to2);
        }

        return result;
    }

    /// <summary>
    /// 将0到1范围的值映射到指定范围
    /// </summary>
    /// <param name="in1"></param>
    /// <param name="from2"></param>
    /// <param name="to2"></param>
    /// <param name="clamp"></param>
    /// <returns></returns>
    public static float MapFloatIn01(float in1, float from2, float to2, bool clamp)
    {
        return MapFloat(in1, 0.0f, 1.0f, from2, to2, clamp);
    }

    /// <summary>
    /// 数值限定为指定范围内的值。

    /// </summary>
    /// <param name="value"></param>
    /// <param name="min"></param>
    /// <param name="max"></param>
    /// <returns></returns>
    public static float Clamp(float value, float min, float max)
    {
        // Reversed bounds are swapped first, so Clamp(15, 10, 0) gives 10, and reversed output
        // ranges from MapFloat still clamp.
        float temp = min;
        if (min > max)
        {
            min = max;
            max = temp;
        }
        return Mathf.Clamp(value, min, max);
    }

    public static int Clamp(int value, int min, int max)
    {
        int temp = min;
        if (min > max)
        {
            min = max;
            max = temp;
        }
        return Mathf.Clamp(value, min, max);
    }
}
