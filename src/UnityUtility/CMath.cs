/*
 * Static, stateless math helpers: easing curves that map time t in 0..d to a value going from b to
 * b + c, quadratic and cubic Bezier evaluation, rotation of a vector about an arbitrary axis, and
 * the intersection point of two 3D lines.
 */
using UnityEngine;
namespace UnityUtility
{
    class CMath
    {
        /// <summary>
        /// 通用弹出动画 EaseOutExponential
        /// </summary>
        public static float ExponentialOut(float t, float b, float c, float d)
        {
            // The formula alone gives about b + 0.999c at t == d, so the end is snapped to exactly
            // b + c; t = d/2 gives b + 0.96875c.
            if (t == d)
                return b + c;
            return c * (-Mathf.Pow(2, -10 * t / d) + 1) + b;
        }

        /// <summary>
        ///  通用弹出动画   EaseInExponential
        /// </summary>
        public static float ExponentialIn(float t, float b, float c, float d)
        {
            // The formula gives b + c/1024 at t == 0, so the start is snapped to exactly b; at t
            // == d it yields b + c.
            if (t == 0)
                return b;
            return c * Mathf.Pow(2, 10 * (t / d - 1)) + b;
        }

        /// <summary>
        ///通用弹出动画  EaseOutElastic
        /// </summary>
        public static float ElasticOut(float t, float b, float c, float d, float a, float p)
        {
            float s = 0;
            const float EPSILON = 0.00001f;

            if (t == 0)
            {
                return b;
            }
            // From here t is normalized to 0..1, and times within 0.00001 of d snap to exactly b +
            // c.
            t /= d;
            if (Mathf.Abs(t - 1) < EPSILON)
            {
                return b + c;
            }
            if (p == 0)
            {
                // A zero period defaults to 0.3 * d, in time units, because the sine below reads t
                // * d rather than the normalized t.
                p = d * 0.3f;
            }
            // The phase s makes the oscillation term equal -c at t = 0 (with a = c, s = p/4 gives
            // sin(-pi/2) = -1), so the curve starts at b; a larger amplitude gets its phase from
            // asin(c / a) for the same effect.
            if (a == 0 || a < Mathf.Abs(c))
            {
                a = c;
                s = p / 4;
            }
            else
            {
                s = p / (2 * Mathf.PI) * Mathf.Asin(c / a);
            }
            return a * Mathf.Pow(2, -10 * t) * Mathf.Sin((t * d - s) * (2 * Mathf.PI) / p) + c + b;
        }

        /// <summary>
        /// 通用弹出动画 EaseInOutExponential
        /// </summary>
        public static float ExponentialInOut(float t, float b, float c, float d)
        {
            if (t == 0)
                return b;
            if (t == d)
                return b + c;
            // t is rescaled to 0..2; at t = d/2 the second branch gives b + c/2, matching the
            // first branch's limit, and --t maps the second half back to 0..1.
            if ((t /= d / 2) < 1)
                return c / 2 * Mathf.Pow(2, 10 * (t - 1)) + b;
            return c / 2 * (-Mathf.Pow(2, -10 * --t) + 2) + b;
        }

        /// <summary>
        ///  通用弹出动画 EaseInOutCubic
        /// </summary>
        public static float CubicInOut(float t, float b, float c, float d)
        {
            if ((t /= d / 2) < 1)
                return c / 2 * t * t * t + b;
            // C# evaluates the leftmost factor first, so all three factors see t - 2 (range
            // -1..0); t = d gives t = 0 and so b + c.
            return c / 2 * ((t -= 2) * t * t + 2) + b;
        }

        /// <summary>
        /// 通用弹出动画（正弦曲线）  EaseInSine
        /// </summary>
        public static float SineIn(float t, float b, float c, float d)
        {
            // At t = 0 the cosine is 1, giving b; at t = d it is 0, giving b + c.
            return -c * Mathf.Cos(t / d * (Mathf.PI / 2)) + c + b;
        }

        /// <summary>
        /// 通用弹出动画（正弦曲线）EaseInOutSine
        /// </summary>
        public static float SineInOut(float t, float b, float c, float d)
        {
            return -c / 2 * (Mathf.Cos(Mathf.PI * t / d) - 1) + b;
        }

        /// <summary>
        /// 通用弹出动画（正弦曲线）EaseOutSine
        /// </summary>
        public static float SineOut(float t, float b, float c, float d)
        {
            return c * Mathf.Sin(t / d * (Mathf.PI / 2)) + b;
        }

        /// <summary>
        /// 通用弹出动画 EaseInCubic
        /// </summary>
        public static float CubicIn(float t, float b, float c, float d)
        {
            // t /= d runs before the other factors read t, so this is c * (t/d)^3 + b.
            return c * (t /= d) * t * t + b;
        }

        /// <summary>
        /// 通用弹出动画 CubicOut
        /// </summary>
        public static float CubicOut(float t, float b, float c, float d)
        {
            return c * ((t = t / d - 1) * t * t + 1) + b;
        }




        /// <summary>
        /// 两点间贝塞尔曲线  point1 point3 为头尾两个点   point2为任意定的第二个定位点
        /// </summary>
        public static Vector3 Curve_Bezier3(Vector3 point1, Vector3 point2, Vector3 point3, float t)
        {
            float rt = 1 - t;
            // The weights (1-t)^2, 2t(1-t) and t^2 sum to 1; the curve hits point1 at t = 0 and
            // point3 at t = 1 but usually misses point2, and t = 0.5 weighs the points 0.25, 0.5
            // and 0.25.
            Vector3 p = point1 * (rt * rt) + 2 * point2 * rt * t + point3 * (t * t);

            return p;
        }

        /// <summary>
        /// 两点间贝塞尔曲线  point1 point4 为头尾两个点   point2 point3 为任意定的 第二 三  两个定位点
        /// </summary>
        public static Vector3 Curve_Bezier4(Vector3 point1, Vector3 point2, Vector3 point3, Vector3 point4, float t)
        {
            float tt = t * t;
            float ttt = tt * t;
            float rt = 1 - t;
            float rtt = rt * rt;
            float rttt = rtt * rt;

            // Cubic weights; t = 0.5 gives 1/8, 3/8, 3/8 and 1/8. t is not clamped, so values
            // outside 0..1 extrapolate.
            Vector3 p = point1 * rttt + 3 * point2 * t * rtt + 3 * point3 * tt * rt + point4 * ttt;

            return p;
        }

        public static Vector3 RotateVectorByAxe(float degree, Vector3 axe, Vector3 vec)
        {
            Vector3 axeN = axe.normalized;
            // Degrees become radians with the sign flipped, so the matrix rotates by -degree: axe
            // (0,0,1) with degree 90 maps (1,0,0) to (0,-1,0). MultiplyVector treats vec as a
            // direction and ignores translation.
            degree *= -1 / 57.29578f;
            float cos = Mathf.Cos(degree);
            float sin = Mathf.Sin(degree);
            Matrix4x4 matrix;
            matrix = new Matrix4x4();
            matrix.m00 = axeN.x * axeN.x * (1 - cos) + cos;
            matrix.m01 = axeN.x * axeN.y * (1 - cos) - axeN.z * sin;
            matrix.m02 = axeN.x * axeN.z * (1 - cos) + axeN.y * sin;
            matrix.m10 = axeN.x * axeN.y * (1 - cos) + axeN.z * sin;
            matrix.m11 = axeN.y * axeN.y * (1 - cos) + cos;
            matrix.m12 = axeN.y * axeN.z * (1 - cos) - axeN.x * sin;
            matrix.m20 = axeN.x * axeN.z * (1 - cos) - axeN.y * sin;
            matrix.m21 = axeN.z * axeN.y * (1 - cos) + axeN.x * sin;
            matrix.m22 = axeN.z * axeN.z * (1 - cos) + cos;
            matrix.m03 = matrix.m13 = matrix.m23 = 0;
            matrix.m30 = matrix.m31 = matrix.m32 = 0;
            matrix.m33 = 1;
            return matrix.MultiplyVector(vec);
        }

        //求两个线之间交叉的点
        public static Vector3 GetCrossLinePoint(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4)
        {
            // Vector3.zero is returned, after a log message, when the lines coincide, are skew or
            // are parallel.
            Vector3 crossLinePoint = Vector3.zero;

            float vectorX1 = p2.x - p1.x;
            float vectorX2 = p3.x - p1.x;
            float vectorX3 = p4.x - p1.x;
            float vectorY1 = p2.y - p1.y;
            float vectorY2 = p3.y - p1.y;
            float vectorY3 = p4.y - p1.y;
            float vectorZ1 = p2.z - p1.z;
            float vectorZ2 = p3.z - p1.z;
            float vectorZ3 = p4.z - p1.z;

            // If p3 and p4 are both collinear with p1-p2, the two lines coincide.
            if (vectorX1 * vectorY2 == vectorY1 * vectorX2
                && vectorX1 * vectorZ2 == vectorZ1 * vectorX2
                && vectorX1 * vectorY3 == vectorY1 * vectorX3
                && vectorX1 * vectorZ3 == vectorZ1 * vectorX3)
            {
                Debug.Log("two line is one");
            }
            else if ((vectorX1 * vectorY2 * vectorZ3 + vectorX2 * vectorY3 * vectorZ1 + vectorX3 * vectorY1 * vectorZ2
                    - vectorX3 * vectorY2 * vectorZ1 - vectorX1 * vectorY3 * vectorZ2 - vectorX2 * vectorY1 * vectorZ3) != 0)
            {
                // A nonzero scalar triple product of the three offsets from p1 means the four
                // points are not coplanar.
                Debug.Log("two line is not in one plane");
            }
            else if ((vectorX3 - vectorX2) * vectorY1 == (vectorY3 - vectorY2) * vectorX1
                && (vectorX3 - vectorX2) * vectorZ1 == (vectorZ3 - vectorZ2) * vectorX1)
            {
                // Coplanar points with p4 - p3 parallel to p2 - p1 mean distinct parallel lines.
                Debug.Log("two line has not cross point ");

            }
            else
            {
                // The intersection parameter along line 1 is solved with cross products in the
                // plane of both lines, so it works for any orientation of that plane.
                Vector3 dir1 = new Vector3(vectorX1, vectorY1, vectorZ1);
                Vector3 dir2 = new Vector3(vectorX3 - vectorX2, vectorY3 - vectorY2, vectorZ3 - vectorZ2);
                Vector3 normal = Vector3.Cross(dir1, dir2);
                // Example: p1 (0,0,0), p2 (1,0,0), p3 (2,-1,0) and p4 (2,1,0) give dir2 (0,2,0),
                // normal (0,0,2) and s = 8 / 4 = 2, so the point is (2,0,0).
                float s = Vector3.Dot(Vector3.Cross(new Vector3(vectorX2, vectorY2, vectorZ2), dir2), normal) / normal.sqrMagnitude;
                crossLinePoint = p1 + dir1 * s;
            }

            return crossLinePoint;
        }


    }
}
