// Replacement for the SharpFont binding over FreeType, written for this project.
namespace SharpFont
{
    /// <summary>
    /// FT_LOAD_TARGET_* values for Face.LoadGlyph, combined with the load flags.
    /// </summary>
    public enum LoadTarget
    {
        Normal = 0
    }
}
