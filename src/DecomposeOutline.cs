/*
 * Flattens a FreeType glyph outline into a point list plus a list of contour-end indices.
 * Decompose stores the step fraction and hands the four callbacks to Outline.Decompose. The
 * callbacks append points to shared static lists, and from tracks the current pen position.
 * Decompose then closes the last contour, copies both lists out and clears them. All working state
 * is static, so one decomposition must finish before the next one starts.
 */
using System.Collections.Generic;
using PriviZo.FlyingText3D.Triangulation;
using SharpFont;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    public class DecomposeOutline
    {
        /// <summary>
        /// Pen position: the end point of the last segment added, which is where the next line or
        /// curve starts.
        /// </summary>
        static Vertex from;
        /// <summary>
        /// These lists are created on first use, with capacity taken from the first outline, and
        /// reused afterwards. The contour list holds the index of the last point of each contour.
        /// </summary>
        static List<Vertex> tempBezierPoints;
        static List<int> tempContours;

        /// <summary>
        /// Step between curve samples, copied from Decompose's t so the callbacks, which receive no
        /// such argument, can read it.
        /// </summary>
        static float tempT;
        static float progress;

        public static bool Decompose(Outline outline, float t, out Vertex[] bezierPoints, out int[] contours)
        {
            // A t of 0 or less would keep the sampling loops below from ever reaching 1, and a t
            // of 1 or more would give no samples. Both fall back to 0.5, which is one midpoint per
            // curve.
            if (t <= 0 || t >= 1)
                t = 0.5f;

            tempT = t;

            if (tempBezierPoints == null) tempBezierPoints = new List<Vertex>(outline.Points.Length);
            if (tempContours == null) tempContours = new List<int>(outline.ContoursCount);

            try
            {
                // FreeType hands each point on as (p << shift) - delta; with 0 and 0 the points stay
                // in em, as the glyph metrics and the scaling by size expect.
                OutlineFuncs funcs = new OutlineFuncs(MoveToFunc, LineToFunc, ConicToFunc, CubicToFunc, 0, 0);
                outline.Decompose(funcs, System.IntPtr.Zero);
            }
            catch
            {
                bezierPoints = tempBezierPoints.ToArray();
                contours = tempContours.ToArray();
                tempBezierPoints.Clear();
                tempContours.Clear();
                return false;
            }

            // No callback ends the last contour, so its end index is added here unless it is
            // already recorded or the outline has no points.
            if (tempBezierPoints.Count > 0 && (tempContours.Count == 0 || tempContours[tempContours.Count - 1] < tempBezierPoints.Count - 1))
                tempContours.Add(tempBezierPoints.Count - 1);

            bezierPoints = tempBezierPoints.ToArray();
            contours = tempContours.ToArray();

            // The arrays above are copies, so clearing the shared lists here does not affect what
            // the caller received. The failure path above clears them too.
            tempBezierPoints.Clear();
            tempContours.Clear();

            return true;
        }

        /// <summary>
        /// Starts a new contour and records the index of the last point added so far as the end of
        /// the previous one. Before any point exists, last is -1 and nothing is recorded.
        /// </summary>
        private static int MoveToFunc(ref FTVector to, System.IntPtr user)
        {
            from = FTVectorToVertex(to);

            int last = tempBezierPoints.Count - 1;
            if (last > 0)
                tempContours.Add(last);

            AddDecomposePoint(tempBezierPoints, from);

            // Returning 0 lets FreeType go on to the next segment; a nonzero value would stop the
            // decomposition.
            return 0;
        }

        private static int LineToFunc(ref FTVector to, System.IntPtr user)
        {
            from = FTVectorToVertex(to);
            AddDecomposePoint(tempBezierPoints, from);
            return 0;
        }

        private static int ConicToFunc(ref FTVector control, ref FTVector to, System.IntPtr user)
        {
            Vertex controlVertex = FTVectorToVertex(control);
            Vertex toVertex = FTVectorToVertex(to);

            // Adds the FontMath.Bezier result for progress values t, 2t and so on while below 1,
            // then the end point itself. With t = 0.25 a conic adds the results for 0.25, 0.5 and
            // 0.75 plus its end point, four points in all.
            for (progress = tempT; progress < 1; progress += tempT)
            {
                AddDecomposePoint(tempBezierPoints, FontMath.Bezier(from, toVertex, controlVertex, progress));
            }

            AddDecomposePoint(tempBezierPoints, toVertex);
            // The end point becomes the start of the next segment.
            from = toVertex;

            return 0;
        }

        private static int CubicToFunc(ref FTVector control1, ref FTVector control2, ref FTVector to, System.IntPtr user)
        {
            Vertex control1Vertex = FTVectorToVertex(control1);
            Vertex control2Vertex = FTVectorToVertex(control2);
            Vertex toVertex = FTVectorToVertex(to);

            // Same sampling as the conic case, with both control points passed to the cubic
            // overload.
            for (progress = tempT; progress < 1; progress += tempT)
            {
                AddDecomposePoint(tempBezierPoints, FontMath.Bezier(from, toVertex, control1Vertex, control2Vertex, progress));
            }

            AddDecomposePoint(tempBezierPoints, toVertex);
            from = toVertex;

            return 0;
        }

        static void AddDecomposePoint(List<Vertex> bezierPoints, Vertex point)
        {
            bezierPoints.Add(point);
        }

        private static Vertex FTVectorToVertex(FTVector ftVector)
        {
            return new Vertex(ftVector.X.ToDouble(), ftVector.Y.ToDouble());
        }
    }
}
