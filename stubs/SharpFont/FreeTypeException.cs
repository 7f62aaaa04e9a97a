// Replacement for the SharpFont binding over FreeType, written for this project.
using System;

namespace SharpFont
{
    /// <summary>
    /// Thrown when a FreeType call returns an error code.
    /// </summary>
    public class FreeTypeException : Exception
    {
        public FreeTypeException(int error)
            : base(string.Format("FreeType error 0x{0:X2}", error))
        {
        }
    }
}
