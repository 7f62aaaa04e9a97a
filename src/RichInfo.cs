/*
 * Holds the complete formatting state of one character, including separate text and outline fills.
 * SetDefautValue loads defaults from Text3DSetting and makes sure both fills exist, and CharInfo's
 * constructor calls it, so every new character starts formatted. ConvertToRichInfo turns the state
 * into a list of tag-type and string-value pairs for storage, and Clone gives a copy that owns its
 * own fills.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    [Serializable]
    public class RichInfo : IRichInfo
    {
        ///ICloneable
        public object Clone()
        {
            // MemberwiseClone copies every field shallowly, and the two Filling objects are then
            // replaced by clones so that editing a fill on the copy can't reach the source. The
            // font name string stays shared, which is harmless because strings can't change.
            IRichInfo clone = MemberwiseClone() as IRichInfo;
            clone.textFilling = clone.textFilling == null ? clone.textFilling : clone.textFilling.Clone() as Filling;
            clone.outlineFilling = clone.outlineFilling == null ? clone.outlineFilling : clone.outlineFilling.Clone() as Filling;
            return clone;
        }

        /// <summary>
        /// 字体大小
        /// 单位：毫米
        /// </summary>
        public float size { get; set; }

        /// <summary>
        /// 字体额外间距.
        /// 以字体大小为对象
        /// 单位：百分比
        /// </summary>
        public float characterSpacing { get; set; }

        /// <summary>
        /// 文本颜色
        /// </summary>
        public Color32 color { get; set; }
        /// <summary>
        /// 背景颜色
        /// </summary>
        public Color32 backgroundColor { get; set; }

        /// <summary>
        /// 字体名
        /// </summary>
        public string fontFamilyName { get; set; }
        /// <summary>
        /// 厚度
        /// </summary>
        public float depth { get; set; }

        /// <summary>
        /// 文本描边颜色
        /// </summary>
        [Obsolete("Please use outlineFilling replace.")]
        public Color32 outlineColor { get; set; }

        /// <summary>
        /// 文本勾边宽度
        /// </summary>
        [Obsolete("Please use outlineFilling replace.")]
        public float outlineWidth { get; set; }

        /// <summary>
        /// 是否有勾边
        /// </summary>
        [Obsolete("Please use outlineFilling replace.")]
        public bool hasOutline { get; set; }

        /// <summary>
        /// 艺术字
        /// </summary>
        public WordArtType wordArtType { get; set; }
        /// <summary>
        /// 艺术字类型
        /// </summary>
        public WordArtGlyphType wordArtGlyphType { get; set; }

        /// <summary>
        /// 是否显示下划线
        /// </summary>
        public bool isUnderline { get; set; }
        /// <summary>
        /// 下划线颜色
        /// </summary>
        public Color32 underLineColor { get; set; }
        /// <summary>
        /// 下划线类型
        /// </summary>
        public UnderLineType underLineType { get; set; }
        /// <summary>
        /// 下划线是否粗体
        /// </summary>
        public bool isUnderLineBold { get; set; }

        /// <summary>
        /// 是否有删除线
        /// </summary>
        public bool isStrike { get; set; }
        /// <summary>
        /// 删除线类型
        /// </summary>
        public StrikeLineType strikeLineType { get; set; }

        /// <summary>
        /// 是否加粗
        /// </summary>
        public bool isBold { get; set; }
        /// <summary>
        /// 是否是斜体
        /// </summary>
        public bool isItalic { get; set; }
        /// <summary>
        /// 是否有阴影
        /// </summary>
        public bool isShadow { get; set; }

        /// <summary>
        /// 是否是上标
        /// </summary>
        public bool isSup { get; set; }
        /// <summary>
        /// 上标
        /// 偏移指定距离比例
        /// </summary>
        public float supOffsetPercent { get; set; }

        /// <summary>
        /// 是否是下标
        /// </summary>
        public bool isSub { get; set; }
        /// <summary>
        /// 下标
        /// 偏移指定距离比例
        /// 正数偏移
        /// </summary>
        public float subOffsetPercent { get; set; }

        /// <summary>
        /// 文本填充
        /// </summary>
        public Filling textFilling { get; set; }
        /// <summary>
        /// 轮廓线填充
        /// </summary>
        public Filling outlineFilling { get; set; }

        /// <summary>
        /// 设置富文本标签的默认值
        /// </summary>
        public void SetDefautValue()
        {
            //富文本信息
            size = Text3DSetting.FontSize;
            // Defaults are read from Text3DSetting at call time, and the text color and both fills
            // take the font color.
            characterSpacing = Text3DSetting.CharacterSpacing;
            color = Text3DSetting.FontColor;
            fontFamilyName = Text3DSetting.FontName;

            depth = Text3DSetting.Depth;

            // All seven style flags start off.
            isUnderline = false;
            isStrike = false;
            isBold = false;
            isItalic = false;
            isShadow = false;
            isSup = false;
            isSub = false;

            // The obsolete outline fields get OutlineColor, zero width and no outline.
            // backgroundColor, the underline color, type and bold flag, and the strike type are
            // not touched, so a reset keeps them.
            outlineColor = Text3DSetting.OutlineColor;
            outlineWidth = 0f;
            hasOutline = false;
            wordArtType = WordArtType.None;
            wordArtGlyphType = WordArtGlyphType.None;
            // Offset defaults are 0.3 for superscript and -0.25 for subscript.
            supOffsetPercent = 0.3f;
            subOffsetPercent = -0.25f;

            // An existing fill is reused and only its type, color and expand are reset, so its
            // gradient and texture survive and any other holder of the same Filling sees the
            // change.
            if (textFilling == null)
            {
                textFilling = new Filling();
            }

            textFilling.fillingType = FillingType.TrueColor;
            textFilling.color = color;
            textFilling.expand = 0f;

            // The outline fill is handled the same way and also starts with the font color, not
            // OutlineColor.
            if (outlineFilling == null)
            {
                outlineFilling = new Filling();
            }

            outlineFilling.fillingType = FillingType.TrueColor;
            outlineFilling.color = color;
            outlineFilling.expand = 0f;
        }

        /// <summary>
        /// 将富文本信息转换成文本中带富文本标记的格式
        /// 用于转储
        /// </summary>
        /// <returns></returns>
        public List<RichTagInfo> ConvertToRichInfo()
        {
            // Emits 24 tags in a fixed order, one for each listed tag type. Numbers use ToString,
            // which follows the current culture, bools give "True" or "False", enums give their
            // integer value, colors use MathfHelper.EncodeColor, and gradients and textures become
            // JSON through JsonUtility. Both fills and fontFamilyName must be non-null or the call
            // throws; SetDefautValue ensures the fills. The outline values come from
            // outlineFilling, so EdgeColor and OutlineColor carry the same color and OutlineWidth
            // is its expand.
            List<RichTagInfo> tags = new List<RichTagInfo>();
            //size
            tags.Add(GetRichTag(RichTextTagType.Size, size.ToString()));
            //characterSpacing
            tags.Add(GetRichTag(RichTextTagType.Kerning, characterSpacing.ToString()));
            //fillingType
            tags.Add(GetRichTag(RichTextTagType.FillType, ((int)textFilling.fillingType).ToString()));
            //outlineFillingType
            tags.Add(GetRichTag(RichTextTagType.EdgeFillType, ((int)outlineFilling.fillingType).ToString()));
            //color
            tags.Add(GetRichTag(RichTextTagType.Color, MathfHelper.EncodeColor(textFilling.color)));
            //gradientColor
            tags.Add(GetRichTag(RichTextTagType.GradientColor, JsonUtility.ToJson(textFilling.gradientColor)));
            //texture
            tags.Add(GetRichTag(RichTextTagType.Texture, JsonUtility.ToJson(textFilling.texture)));
            //outlineColor
            tags.Add(GetRichTag(RichTextTagType.EdgeColor, MathfHelper.EncodeColor(outlineFilling.color)));
            //outlineGradientColor
            tags.Add(GetRichTag(RichTextTagType.EdgeGradientColor, JsonUtility.ToJson(outlineFilling.gradientColor)));
            //outlineTexture
            tags.Add(GetRichTag(RichTextTagType.EdgeTexture, JsonUtility.ToJson(outlineFilling.texture)));
            //fontFamilyName
            tags.Add(GetRichTag(RichTextTagType.FontType, fontFamilyName.ToString()));
            //depth
            tags.Add(GetRichTag(RichTextTagType.Depth, depth.ToString()));
            //underLine
            tags.Add(GetRichTag(RichTextTagType.Underline, isUnderline.ToString()));
            //isStrike
            tags.Add(GetRichTag(RichTextTagType.Strike, isStrike.ToString()));
            //isBold
            tags.Add(GetRichTag(RichTextTagType.Bold, isBold.ToString()));
            //isItalic
            tags.Add(GetRichTag(RichTextTagType.Italic, isItalic.ToString()));
            //isShadow
            tags.Add(GetRichTag(RichTextTagType.Shadow, isShadow.ToString()));
            //isSup
            tags.Add(GetRichTag(RichTextTagType.Sup, isSup.ToString()));
            //isSub
            tags.Add(GetRichTag(RichTextTagType.Sub, isSub.ToString()));
            //edgeColor
            tags.Add(GetRichTag(RichTextTagType.OutlineColor, MathfHelper.EncodeColor(outlineFilling.color)));
            //edgeWidth
            tags.Add(GetRichTag(RichTextTagType.OutlineWidth, outlineFilling.expand.ToString()));
            //hasEdge
            tags.Add(GetRichTag(RichTextTagType.HasOutline, "True"));
            //wordArtType
            tags.Add(GetRichTag(RichTextTagType.WordArtType, ((int)wordArtType).ToString()));
            //wordArtGlyphType
            tags.Add(GetRichTag(RichTextTagType.WordArtGlyphType, ((int)wordArtGlyphType).ToString()));

            // HasOutline is written as "True" whatever hasOutline holds, and members such as
            // backgroundColor, the underline color and type, and the offset percents are not
            // written at all.
            return tags;
        }

        private RichTagInfo GetRichTag(RichTextTagType tagType, string tagValue)
        {
            // Pairs a tag type with its already formatted value; nothing is checked or escaped
            // here.
            return new RichTagInfo { tagType = tagType, tagValue = tagValue };
        }
    }
}
