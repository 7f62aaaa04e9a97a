// Replacement for the SharpFont binding over FreeType, written for this project.
namespace SharpFont
{
    /// <summary>
    /// An outline's fill orientation (FT_Orientation).
    /// </summary>
    public enum Orientation
    {
        TrueType = 0,
        PostScript = 1,
        FillRight = TrueType,
        FillLeft = PostScript,
        None = 2
    }
}
