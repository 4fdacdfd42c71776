using System.Collections.Generic;
using UnityEngine;

namespace Dralavel
{
    public static class DralavelMath
    {
        /// <summary>
        /// The point at t (0..1) on the Bezier curve of the control points.
        /// </summary>
        public static Vector3 CalcBezierPos(List<Vector3> controlPoints, float t)
        {
            var points = new List<Vector3>(controlPoints);
            for (int n = points.Count - 1; n > 0; n--)
            {
                for (int i = 0; i < n; i++)
                {
                    points[i] = Vector3.Lerp(points[i], points[i + 1], t);
                }
            }
            return points[0];
        }

        /// <summary>
        /// The direction's angle from the x axis, in degrees (-180..180).
        /// </summary>
        public static float VecToDeg(Vector2 vec)
        {
            return Mathf.Atan2(vec.y, vec.x) * Mathf.Rad2Deg;
        }

        /// <summary>
        /// Offset of a body thrown at speed v0 and deg degrees above the horizontal direction,
        /// once it has gone x along it, under Physics.gravity.
        /// </summary>
        public static Vector3 GetParabolaPos(float v0, float deg, float x, Vector3 horizontalDir)
        {
            float rad = deg * Mathf.Deg2Rad;
            float cos = Mathf.Cos(rad);
            float gravity = Mathf.Abs(Physics.gravity.y);
            float y = x * Mathf.Tan(rad) - gravity * x * x / (2f * v0 * v0 * cos * cos);
            return horizontalDir.normalized * x + Vector3.up * y;
        }
    }
}
