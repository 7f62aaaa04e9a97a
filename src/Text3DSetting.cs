using System;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// The library's global settings: the default text style that new text starts from, and the
    /// scene objects and options that generation reads. Set them before the first text is built;
    /// CurrentTextSetting copies some of them once, when it is first used.
    /// </summary>
    public static class Text3DSetting
    {
        /// <summary>
        /// Set by LoadFont to the first installed font of DefaultFontNameOrder, else to the first
        /// font loaded.
        /// </summary>
        public static string FontName = "";
        public static float FontSize = 36;
        public static Color32 FontColor = new Color32(255, 0, 0, 255);
        public static Color32 BackColor = new Color32(147, 126, 238, 255);
        public static bool HasBackColor = false;
        public static float Depth = 3;
        /// <summary>
        /// Depth that word art (other than Filling) takes when the text still has the plain Depth.
        /// </summary>
        public static float WordArtDepth = 10;
        /// <summary>
        /// Divides the tiling of word-art textures; never 0.
        /// </summary>
        public static float WordArtTextureScale = 1;
        public static float LineSpacing = 1;
        public static float TextWidth = 400;
        public static float TextHeight = 200;
        /// <summary>
        /// 1 is the font's own spacing; below 1 narrows the characters, above 1 adds the excess
        /// in em (TextDataConversionUtility.ParseCharacterSpacing).
        /// </summary>
        public static float CharacterSpacing = 1;
        public static Justify Justify = Justify.Left;
        public static VerticalAlign VerticalAlign = VerticalAlign.Upper;
        public static float PaddingWidth = 2;
        public static float PaddingHeight = 2;
        public static Color32 OutlineColor = new Color32(0, 0, 0, 255);
        public static float OutlineWidth = 0;
        public static TextAdaption TextAdaption = TextAdaption.NoAdaption;
        public static TextDirection TextDirection = TextDirection.Horizontal;
        public static bool splitWord = false;
        /// <summary>
        /// Curve steps per outline segment: curves are sampled at 1/Resolution.
        /// </summary>
        public static int Resolution = 6;
        public static TextAnchor TextAnchor = TextAnchor.UpperLeft;
        public static ZAnchor ZAnchor = ZAnchor.Front;
        /// <summary>
        /// Puts the side walls of text with depth into an object of their own.
        /// </summary>
        public static bool SeparateEdge = false;
        public static Material FontMaterial;
        public static Material RichEffectMaterial;
        public static Material EdgeMaterial;
        public static float BackgroundColorZOffset = 0.5f;
        /// <summary>
        /// Positive moves the highlight toward the front.
        /// </summary>
        public static float HightlightZOffset = 0.1f;
        public static float ShadowZOffset = 1f;
        public static bool ReceiveShadows = false;
        /// <summary>
        /// When set, turns the path of a filling texture into the path it is loaded from.
        /// </summary>
        public static Func<string, string> ConvertPath;
        public static bool UseText3DCursor = true;
        /// <summary>
        /// The camera the mouse rays of the text input go through; the scene sets it.
        /// </summary>
        public static Camera TextCamera;
        public static bool CanSetTagAndLayer = false;
        public static string TextTag = "Text3D";
        public static string UILayerName = "UI";
        public static string TextLayerName = "Default";
    }
}
