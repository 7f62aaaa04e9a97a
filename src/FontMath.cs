/*
 * Evaluates linear, quadratic and cubic Bezier curves by repeated linear interpolation (the de
 * Casteljau construction), first on float and double scalars and then axis by axis for Unity
 * Vector2, FreeType FTVector and Triangulation.Vertex points. Each point overload splits its
 * points into coordinates and calls the matching scalar overload, so every path ends in the
 * two-value interpolation. In every overload the two endpoints come before the control points.
 */
using SharpFont;

namespace PriviZo.FlyingText3D
{
    public class FontMath
    {
        /// <summary>
        /// Linear interpolation: t = 0 gives a, t = 1 gives b and t = 0.5 gives the midpoint.
        /// Nothing clamps t, so a value outside 0..1 extrapolates along the line.
        /// </summary>
        public static float Bezier(float a, float b, float t)
        {
            return (1 - t) * a + t * b;
        }

        /// <summary>
        /// Quadratic curve with the control point c passed last. It interpolates a toward c and c
        /// toward b, then interpolates between those two results. With a = 0, b = 10, c = 10 and t
        /// = 0.5: q1 = 5, q2 = 10, and the result is 7.5.
        /// </summary>
        public static float Bezier(float a, float b, float c, float t)
        {
            float q1 = Bezier(a, c, t);
            float q2 = Bezier(c, b, t);
            return Bezier(q1, q2, t);
        }

        /// <summary>
        /// Cubic curve: three first-level interpolations are reduced with the quadratic overload,
        /// whose order is start, end, control, so q2 is passed last. With a = b = 0, c1 = c2 = 4
        /// and t = 0.5: q1 = 2, q2 = 4, q3 = 2, and the result is 3.
        /// </summary>
        public static float Bezier(float a, float b, float c1, float c2, float t)
        {
            float q1 = Bezier(a, c1, t);
            float q2 = Bezier(c1, c2, t);
            float q3 = Bezier(c2, b, t);
            return Bezier(q1, q3, q2, t);
        }

        public static double Bezier(double a, double b, double t)
        {
            return (1 - t) * a + t * b;
        }

        public static double Bezier(double a, double b, double c, double t)
        {
            double q1 = Bezier(a, c, t);
            double q2 = Bezier(c, b, t);
            return Bezier(q1, q2, t);
        }

        public static double Bezier(double a, double b, double c1, double c2, double t)
        {
            double q1 = Bezier(a, c1, t);
            double q2 = Bezier(c1, c2, t);
            double q3 = Bezier(c2, b, t);
            return Bezier(q1, q3, q2, t);
        }

        public static UnityEngine.Vector2 Bezier(UnityEngine.Vector2 from, UnityEngine.Vector2 to, UnityEngine.Vector2 c, float t)
        {
            return new UnityEngine.Vector2(
                Bezier(from.x, to.x, c.x, t),
                Bezier(from.y, to.y, c.y, t));
        }

        public static UnityEngine.Vector2 Bezier(UnityEngine.Vector2 from, UnityEngine.Vector2 to, UnityEngine.Vector2 c1, UnityEngine.Vector2 c2, float t)
        {
            return new UnityEngine.Vector2(
                Bezier(from.x, to.x, c1.x, c2.x, t),
                Bezier(from.y, to.y, c1.y, c2.y, t));
        }

        /// <summary>
        /// FTVector coordinates are 16.16 fixed-point. They are converted to float for the
        /// calculation and back again, so the result is rounded to the fixed-point grid.
        /// </summary>
        public static FTVector Bezier(FTVector from, FTVector to, FTVector c, float t)
        {
            return new FTVector(
                SharpFont.Fixed16Dot16.FromSingle(Bezier(from.X.ToSingle(), to.X.ToSingle(), c.X.ToSingle(), t)),
                SharpFont.Fixed16Dot16.FromSingle(Bezier(from.Y.ToSingle(), to.Y.ToSingle(), c.Y.ToSingle(), t)));
        }

        public static FTVector Bezier(FTVector from, FTVector to, FTVector c1, FTVector c2, float t)
        {
            return new FTVector(
                SharpFont.Fixed16Dot16.FromSingle(Bezier(from.X.ToSingle(), to.X.ToSingle(), c1.X.ToSingle(), c2.X.ToSingle(), t)),
                SharpFont.Fixed16Dot16.FromSingle(Bezier(from.Y.ToSingle(), to.Y.ToSingle(), c1.Y.ToSingle(), c2.Y.ToSingle(), t)));
        }

        /// <summary>
        /// Vertex curves use the double overloads, so t is a double and no float rounding enters
        /// the result.
        /// </summary>
        public static Triangulation.Vertex Bezier(Triangulation.Vertex from, Triangulation.Vertex to, Triangulation.Vertex c, double t)
        {
            return new Triangulation.Vertex(
                Bezier(from.x, to.x, c.x, t),
                Bezier(from.y, to.y, c.y, t));
        }

        public static Triangulation.Vertex Bezier(Triangulation.Vertex from, Triangulation.Vertex to, Triangulation.Vertex c1, Triangulation.Vertex c2, double t)
        {
            return new Triangulation.Vertex(
                Bezier(from.x, to.x, c1.x, c2.x, t),
                Bezier(from.y, to.y, c1.y, c2.y, t));
        }
    }
}
