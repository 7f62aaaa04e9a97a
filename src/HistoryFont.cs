using System.Collections.Generic;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// The fonts used lately, as their SharpFontInfo.indexInList. LoadFont
    /// renumbers it whenever it sorts the fonts.
    /// </summary>
    public static class HistoryFont
    {
        public static List<int> histroyFonts = new List<int>();
    }
}
