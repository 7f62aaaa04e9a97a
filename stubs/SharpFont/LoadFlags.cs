// Replacement for the SharpFont binding over FreeType, written for this project.
namespace SharpFont
{
    /// <summary>
    /// FT_LOAD_* flags for Face.LoadGlyph.
    /// </summary>
    public enum LoadFlags
    {
        Default = 0
    }
}
