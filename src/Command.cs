/*
 * Enumerates the 21 rich-text tag kinds, with None at ordinal 0. The values are implicit, so
 * inserting a member shifts every later ordinal.
 */
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 富文本标签枚举
    /// </summary>
    public enum Command
    {
        None,
        Size,
        Color,
        Font,
        Zpos,
        Depth,
        Space,
        Justify,
        Bold,
        Italic,
        Kerning,
        Underline,
        Strike,
        Shadow,
        sup,
        sub,
        Caret,
        OutlineColor,
        OutlineWidth,
        HasOutline,
        WordArtType
    }
}
