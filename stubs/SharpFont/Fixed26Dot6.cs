// Replacement for the SharpFont binding over FreeType, written for this project.
using System.Runtime.InteropServices;

namespace SharpFont
{
    /// <summary>
    /// A 26.6 fixed-point value held in an FT_Pos (64-bit on Linux): raw / 64. FreeType uses it
    /// for char sizes and glyph metrics.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Fixed26Dot6
    {
        private long value;

        internal long Value
        {
            get { return value; }
        }

        /// <summary>
        /// A whole number, so 1024 becomes the raw value 1024 * 64.
        /// </summary>
        public static implicit operator Fixed26Dot6(int value)
        {
            Fixed26Dot6 result;
            result.value = (long)value << 6;
            return result;
        }

        public float ToSingle()
        {
            return value / 64f;
        }
    }
}
