/*
 * Describes one piece of styled text: a char, a CharType of Char, Formula or Emoji, an extra
 * string, a position and an IRichInfo style, plus optional hyperlink data with a clicked flag.
 * ItemText reads richInfo on every character.
 */
using System;
using PriviZo.Hyperlink;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    public enum CharType
    {
        Char,
        Formula,
        Emoji
    }
    public interface ICharInfo:ICloneable
    {
        char charStr { get; set; }

        CharType charType { get; set; }

        string extendStr { get; set; }

        int index { get; set; }

        IRichInfo richInfo { get; set; }

        ICharHyperlinkInfo hyperlinkInfo { get; set; }

        bool hasHyperlink { get; }

        void ResetRichInfo();
    }

    public interface ICharHyperlinkInfo : ICloneable
    {
        bool isClicked { get; set; }
        IHyperlinkData hyperlinkData { get; set; }
        bool hasHyperlink { get; }
    }
}
