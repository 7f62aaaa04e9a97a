// Replacement for the SharpFont binding over FreeType, written for this project.
using System;

namespace SharpFont
{
    /// <summary>
    /// A FreeType library instance (FT_Library). Disposing it frees every face still open on it.
    /// </summary>
    public class Library : IDisposable
    {
        internal IntPtr Reference;

        public Library()
        {
            FT.Check(FT.FT_Init_FreeType(out Reference));
        }

        public void Dispose()
        {
            if (Reference != IntPtr.Zero)
            {
                FT.FT_Done_FreeType(Reference);
                Reference = IntPtr.Zero;
            }
        }
    }
}
