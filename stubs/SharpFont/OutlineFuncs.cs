// Replacement for the SharpFont binding over FreeType, written for this project.
using System;
using System.Runtime.InteropServices;

namespace SharpFont
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int MoveToFunc(ref FTVector to, IntPtr user);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int LineToFunc(ref FTVector to, IntPtr user);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int ConicToFunc(ref FTVector control, ref FTVector to, IntPtr user);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int CubicToFunc(ref FTVector control1, ref FTVector control2, ref FTVector to, IntPtr user);

    /// <summary>
    /// The callbacks for Outline.Decompose (FT_Outline_Funcs). A callback returns 0 to go on;
    /// any other value stops the walk and becomes its error. The callbacks are called straight
    /// from native code, so they must not throw.
    /// </summary>
    public class OutlineFuncs
    {
        // The delegates are held here so they live as long as the function pointers in Rec.
        private readonly MoveToFunc moveTo;
        private readonly LineToFunc lineTo;
        private readonly ConicToFunc conicTo;
        private readonly CubicToFunc cubicTo;

        internal OutlineFuncsRec Rec;

        public OutlineFuncs(MoveToFunc moveTo, LineToFunc lineTo, ConicToFunc conicTo, CubicToFunc cubicTo, int shift, int delta)
        {
            this.moveTo = moveTo;
            this.lineTo = lineTo;
            this.conicTo = conicTo;
            this.cubicTo = cubicTo;
            Rec.move_to = Marshal.GetFunctionPointerForDelegate(moveTo);
            Rec.line_to = Marshal.GetFunctionPointerForDelegate(lineTo);
            Rec.conic_to = Marshal.GetFunctionPointerForDelegate(conicTo);
            Rec.cubic_to = Marshal.GetFunctionPointerForDelegate(cubicTo);
            Rec.shift = shift;
            Rec.delta = delta;
        }
    }
}
