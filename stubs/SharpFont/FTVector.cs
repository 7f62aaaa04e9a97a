// Replacement for the SharpFont binding over FreeType, written for this project.
using System.Runtime.InteropServices;

namespace SharpFont
{
    /// <summary>
    /// A point, laid out as FT_Vector (x, y as FT_Pos), so the outline callbacks receive
    /// FreeType's own vectors by reference.
    /// Units: outline points are 26.6 pixels at the face's char size, and X and Y read them as
    /// 16.16, i.e. pixels / 1024. The project sets 1024 pixels per em (SetCharSize(0, 1024, 0,
    /// 72)), so ToDouble() gives em, before the shift and delta that Decompose applies.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct FTVector
    {
        private Fixed16Dot16 x;
        private Fixed16Dot16 y;

        public FTVector(Fixed16Dot16 x, Fixed16Dot16 y)
        {
            this.x = x;
            this.y = y;
        }

        public Fixed16Dot16 X
        {
            get { return x; }
        }

        public Fixed16Dot16 Y
        {
            get { return y; }
        }
    }
}
