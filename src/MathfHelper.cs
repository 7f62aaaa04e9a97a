using System.Globalization;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    public static class MathfHelper
    {
        /// <summary>
        /// Reads "#RRGGBB" as an opaque colour, the inverse of EncodeColor.
        /// </summary>
        public static Color HexToColor(string hex)
        {
            hex = hex.TrimStart('#');
            byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
            byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
            byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
            return new Color32(r, g, b, 255);
        }

        /// <summary>
        /// Writes the colour as "#RRGGBB"; alpha is left out.
        /// </summary>
        public static string EncodeColor(Color32 color)
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}", color.r, color.g, color.b);
        }

        /// <summary>
        /// Intersects the line through linePoint along lineDir with the plane through planePoint.
        /// False when the line runs parallel to the plane.
        /// </summary>
        public static bool CalPlaneLineIntersectPoint(Vector3 planeNormal, Vector3 planePoint, Vector3 lineDir, Vector3 linePoint, out Vector3 hit)
        {
            hit = Vector3.zero;
            float d = Vector3.Dot(lineDir, planeNormal);
            if (Mathf.Approximately(d, 0f))
            {
                return false;
            }
            float t = Vector3.Dot(planePoint - linePoint, planeNormal) / d;
            hit = linePoint + lineDir * t;
            return true;
        }

        /// <summary>
        /// 两直线交点: the intersection of the line through a1 and a2 with the line through b1 and
        /// b2, both in one plane. False when they are parallel.
        /// </summary>
        public static bool CalLineLineIntersectPoint(Vector3 a1, Vector3 a2, Vector3 b1, Vector3 b2, out Vector3 hit)
        {
            hit = Vector3.zero;
            Vector3 da = a2 - a1;
            Vector3 db = b2 - b1;
            Vector3 cross = Vector3.Cross(da, db);
            float sqr = Vector3.Dot(cross, cross);
            if (Mathf.Approximately(sqr, 0f))
            {
                return false;
            }
            float s = Vector3.Dot(Vector3.Cross(b1 - a1, db), cross) / sqr;
            hit = a1 + da * s;
            return true;
        }
    }
}
