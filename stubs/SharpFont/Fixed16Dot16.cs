// Replacement for the SharpFont binding over FreeType, written for this project.
using System;
using System.Runtime.InteropServices;

namespace SharpFont
{
    /// <summary>
    /// A 16.16 fixed-point value held in an FT_Pos (64-bit on Linux): raw / 65536. FTVector reads
    /// outline coordinates this way; see FTVector for what that means in units.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Fixed16Dot16
    {
        private long value;

        public static Fixed16Dot16 FromSingle(float value)
        {
            Fixed16Dot16 result;
            result.value = (long)Math.Round(value * 65536.0);
            return result;
        }

        public float ToSingle()
        {
            return (float)(value / 65536.0);
        }

        public double ToDouble()
        {
            return value / 65536.0;
        }
    }
}
