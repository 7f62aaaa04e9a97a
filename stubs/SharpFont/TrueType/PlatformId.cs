// Replacement for the SharpFont binding over FreeType, written for this project.
namespace SharpFont.TrueType
{
    /// <summary>
    /// The platform of an sfnt name record (TT_PLATFORM_*).
    /// </summary>
    public enum PlatformId : ushort
    {
        AppleUnicode = 0,
        Macintosh = 1,
        Iso = 2,
        Microsoft = 3,
        Custom = 4,
        Adobe = 7
    }
}
