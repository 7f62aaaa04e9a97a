// Replacement for the SharpFont binding over FreeType, written for this project.
using System.Runtime.InteropServices;

namespace SharpFont
{
    /// <summary>
    /// Glyph metrics, laid out as FT_Glyph_Metrics. For a scaled, outline glyph they are 26.6
    /// pixels at the face's char size, so ToSingle() gives pixels.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct GlyphMetrics
    {
        private Fixed26Dot6 width;
        private Fixed26Dot6 height;
        private Fixed26Dot6 horiBearingX;
        private Fixed26Dot6 horiBearingY;
        private Fixed26Dot6 horiAdvance;
        private Fixed26Dot6 vertBearingX;
        private Fixed26Dot6 vertBearingY;
        private Fixed26Dot6 vertAdvance;

        public Fixed26Dot6 Width
        {
            get { return width; }
        }

        public Fixed26Dot6 Height
        {
            get { return height; }
        }

        public Fixed26Dot6 HorizontalBearingX
        {
            get { return horiBearingX; }
        }

        public Fixed26Dot6 HorizontalBearingY
        {
            get { return horiBearingY; }
        }

        public Fixed26Dot6 HorizontalAdvance
        {
            get { return horiAdvance; }
        }

        public Fixed26Dot6 VerticalBearingX
        {
            get { return vertBearingX; }
        }

        public Fixed26Dot6 VerticalBearingY
        {
            get { return vertBearingY; }
        }

        public Fixed26Dot6 VerticalAdvance
        {
            get { return vertAdvance; }
        }
    }
}
