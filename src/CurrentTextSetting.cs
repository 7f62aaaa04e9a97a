/*
 * Keeps one process-wide set of "current" text style values in static fields and exposes them
 * through static properties. GetTextInfo packs part of them into a TextInfo. Most fields start
 * from Text3DSetting, read once when the type is first used. The obsolete default* properties
 * instead read Text3DSetting live on each access. Nothing here validates values or keeps two
 * settings consistent with each other. Every caller sees and changes the same state.
 */
using System;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    public class CurrentTextSetting
    {
        /// <summary>
        /// Each obsolete property forwards straight to the named Text3DSetting member at read time,
        /// so it always reflects that setting's current value.
        /// </summary>
        [Obsolete("Use Text3DSetting.FontColor")]
        public static Color32 defaultColor { get { return Text3DSetting.FontColor; } }
        [Obsolete("Use Text3DSetting.BackColor")]
        public static Color32 defaultBackColor { get { return Text3DSetting.BackColor; } }
        [Obsolete("Use Text3DSetting.HasBackColor")]
        public static bool defaultHasBackColor { get { return Text3DSetting.HasBackColor; } }
        [Obsolete("Use Text3DSetting.FontName")]
        public static string defaultFontFamilyName { get { return Text3DSetting.FontName; } }
        [Obsolete("Use Text3DSetting.FontSize")]
        public static float defaultSize { get { return Text3DSetting.FontSize; } }
        [Obsolete("Use Text3DSetting.Depth")]
        public static float defaultFontDepth { get { return Text3DSetting.Depth; } }
        /// <summary>
        /// Unlike its neighbours, this is a fixed 72 rather than a forward to Text3DSetting.
        /// </summary>
        public static float defaultWordArtSize { get { return 72; } }
        [Obsolete("Use Text3DSetting.WordArtDepth")]
        public static float defaultWordArtDepth { get { return Text3DSetting.WordArtDepth; } }
        [Obsolete("Use Text3DSetting.LineSpacing")]
        public static float defaultLineSpacing { get { return Text3DSetting.LineSpacing; } }
        [Obsolete("Use Text3DSetting.TextWidth")]
        public static float defaultLineWidth { get { return Text3DSetting.TextWidth; } }
        [Obsolete("Use Text3DSetting.CharacterSpacing")]
        public static float defaultCharacterSpacing { get { return Text3DSetting.CharacterSpacing; } }
        [Obsolete("Use Text3DSetting.Justify")]
        public static Justify defaultAlign { get { return Text3DSetting.Justify; } }
        [Obsolete("Use Text3DSetting.VerticalAlign")]
        public static VerticalAlign defaultVerticalAlign { get { return Text3DSetting.VerticalAlign; } }
        [Obsolete("Use Text3DSetting.PaddingWidth")]
        public static float defaultHoriHalfTextPadding { get { return Text3DSetting.PaddingWidth; } }
        [Obsolete("Use Text3DSetting.PaddingHeight")]
        public static float defaultVertHalfTextPadding { get { return Text3DSetting.PaddingHeight; } }
        [Obsolete("Use Text3DSetting.OutlineColor")]
        public static Color32 defaultOutlineColor { get { return Text3DSetting.OutlineColor; } }
        [Obsolete("Use Text3DSetting.OutlineWidth")]
        public static float defaultOutlineWidth { get { return Text3DSetting.OutlineWidth; } }
        [Obsolete("Use Text3DSetting.TextAdaption")]
        public static TextAdaption defaultTextAdaption { get { return Text3DSetting.TextAdaption; } }
        [Obsolete("Use Text3DSetting.TextDirection")]
        public static TextDirection defaultTextDirecton { get { return Text3DSetting.TextDirection; } }
        /// <summary>
        /// A public mutable static field, not a property; any code can overwrite it for every user
        /// of this class.
        /// </summary>
        public static ItemTextBackImageType defaultBackgroundImageType = ItemTextBackImageType.none;

        /// <summary>
        /// Color and back color start from fixed RGBA constants, not from Text3DSetting.FontColor
        /// or BackColor.
        /// </summary>
        private static Color32 color = new Color32(255, 0, 0, 255);
        private static Color32 backColor = new Color32(147, 126, 238, 255);
        /// <summary>
        /// These initializers copy Text3DSetting values once, at static initialization. Later
        /// changes to Text3DSetting do not flow into these fields unless a setter is called.
        /// </summary>
        private static string fontFamilyName = Text3DSetting.FontName;
        private static float size = Text3DSetting.FontSize;
        private static TextNumberType _textnumberType = TextNumberType.None;
        private static float fontDepth = Text3DSetting.Depth;
        private static float lineSpacing = Text3DSetting.LineSpacing;
        private static float lineWidth = Text3DSetting.TextWidth;
        private static Color32 outlineColor = Text3DSetting.OutlineColor;
        /// <summary>
        /// Outline width starts at 0 rather than Text3DSetting.OutlineWidth; the outline color does
        /// come from Text3DSetting.
        /// </summary>
        private static float outlineWidth = 0;
        private static WordArtType wordArtType = WordArtType.None;
        private static TextAdaption textAdaption = Text3DSetting.TextAdaption;
        private static bool bold = false;
        private static bool italic = false;
        private static bool underline = false;
        private static bool strike = false;
        private static bool shadow = false;
        private static bool sup = false;
        private static bool sub = false;
        private static float characterSpacing = Text3DSetting.CharacterSpacing;
        private static Justify alignType = Text3DSetting.Justify;

        /// <summary>
        /// Every property below is a plain get/set over its field with no range or null checks.
        /// </summary>
        public static Color32 Color
        {
            get { return color; }
            set { color = value; }
        }
        public static Color32 BackColor
        {
            get { return backColor; }
            set { backColor = value; }
        }
        public static string FontFamilyName
        {
            get { return fontFamilyName; }
            set { fontFamilyName = value; }
        }
        public static float Size
        {
            get { return size; }
            set { size = value; }
        }
        public static float FontDepth
        {
            get { return fontDepth; }
            set { fontDepth = value; }
        }
        public static float LineSpacing
        {
            get { return lineSpacing; }
            set { lineSpacing = value; }
        }
        public static float LineWidth
        {
            get { return lineWidth; }
            set { lineWidth = value; }
        }
        public static Justify FontAlign
        {
            get { return alignType; }
            set { alignType = value; }
        }

        /// <summary>
        /// textNumberType, WordArtType, FontAlign, OutlineColor, OutlineWidth, Sup and Sub are
        /// stored here but not read by GetTextInfo.
        /// </summary>
        public static TextNumberType textNumberType
        {
            get { return _textnumberType; }
            set { _textnumberType = value; }
        }
        public static Color32 OutlineColor
        {
            get { return outlineColor; }
            set { outlineColor = value; }
        }
        public static float OutlineWidth
        {
            get { return outlineWidth; }
            set { outlineWidth = value; }
        }
        public static WordArtType WordArtType
        {
            get { return wordArtType; }
            set { wordArtType = value; }
        }

        public static TextAdaption TextAdaption
        {
            get { return textAdaption; }
            set { textAdaption = value; }
        }
        public static bool Bold
        {
            get { return bold; }
            set { bold = value; }
        }
        public static bool Italic
        {
            get { return italic; }
            set { italic = value; }
        }
        public static bool Underline
        {
            get { return underline; }
            set { underline = value; }
        }

        public static bool Strike
        {
            get { return strike; }
            set { strike = value; }
        }
        public static bool Shadow
        {
            get { return shadow; }
            set { shadow = value; }
        }
        /// <summary>
        /// Sup and Sub are independent flags; nothing stops both being true.
        /// </summary>
        public static bool Sup
        {
            get { return sup; }
            set { sup = value; }
        }
        public static bool Sub
        {
            get { return sub; }
            set { sub = value; }
        }
        public static float CharacterSpacing
        {
            get { return characterSpacing; }
            set { characterSpacing = value; }
        }
        /// <summary>
        /// Fills only the rich-text style (size, spacing, color, font, depth, underline, strike,
        /// bold, italic, shadow) plus backColor, lineWidth as textWidth, and textAdaption. All
        /// other TextInfo members keep struct defaults: hasBackColor false, columnCount 0, padding
        /// and paragraphInfo null. TextInfo.DefaultTextInfo is the one that fills those.
        /// </summary>
        public static TextInfo GetTextInfo()
        {
            return new TextInfo()
            {
                text = "",
                richInfo = new RichInfo()
                {
                    size = size,
                    characterSpacing = characterSpacing,
                    color = color,
                    fontFamilyName = fontFamilyName,
                    depth = fontDepth,
                    isUnderline = underline,
                    isStrike = strike,
                    isBold = bold,
                    isItalic = italic,
                    isShadow = shadow,
                },
                backColor = backColor,
                textWidth = lineWidth,
                textAdaption = textAdaption,
            };
        }
    }
}
