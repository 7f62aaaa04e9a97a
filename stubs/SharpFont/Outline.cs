// Replacement for the SharpFont binding over FreeType, written for this project.
using System;

namespace SharpFont
{
    /// <summary>
    /// A glyph outline (FT_Outline), read in place from the glyph slot.
    /// </summary>
    public class Outline
    {
        private readonly IntPtr reference;

        internal Outline(IntPtr reference)
        {
            this.reference = reference;
        }

        private unsafe OutlineRec* Rec
        {
            get { return (OutlineRec*)reference; }
        }

        /// <summary>
        /// A copy of the outline's points.
        /// </summary>
        public unsafe FTVector[] Points
        {
            get
            {
                FTVector[] points = new FTVector[Rec->n_points];
                FTVector* source = (FTVector*)Rec->points;
                for (int i = 0; i < points.Length; i++)
                    points[i] = source[i];
                return points;
            }
        }

        public unsafe int ContoursCount
        {
            get { return Rec->n_contours; }
        }

        /// <summary>
        /// Walks the outline, calling funcs for each segment. FreeType passes every point as
        /// (p &lt;&lt; shift) - delta. Throws FreeTypeException if FreeType or a callback
        /// (by returning non-zero) reports an error.
        /// </summary>
        public void Decompose(OutlineFuncs funcs, IntPtr user)
        {
            int error = FT.FT_Outline_Decompose(reference, ref funcs.Rec, user);
            GC.KeepAlive(funcs);
            FT.Check(error);
        }

        public Orientation GetOrientation()
        {
            return FT.FT_Outline_Get_Orientation(reference);
        }

        /// <summary>
        /// Reverses the drawing direction of every contour, in place.
        /// </summary>
        public void Reverse()
        {
            FT.FT_Outline_Reverse(reference);
        }
    }
}
