// Replacement for the SharpFont binding over FreeType, written for this project.
using System.Runtime.InteropServices;

namespace SharpFont
{
    /// <summary>
    /// A bounding box, laid out as FT_BBox (xMin, yMin, xMax, yMax as FT_Pos).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct BBox
    {
        private long xMin;
        private long yMin;
        private long xMax;
        private long yMax;

        public int Left
        {
            get { return (int)xMin; }
        }

        public int Bottom
        {
            get { return (int)yMin; }
        }

        public int Right
        {
            get { return (int)xMax; }
        }

        public int Top
        {
            get { return (int)yMax; }
        }
    }
}
