/*
 * Stores the paragraph-level layout settings: largest font size, alignment, special first-line
 * format and its measure, spacing before and after, line spacing and its format, left padding and
 * number type. Some settings start from Text3DSetting when an instance is created, and the rest
 * start at zero or their type's default. Two pairs of properties, justify with justifyType and
 * lineSpacing with lineSpacingValue, each share one backing field, so writing either name changes
 * both.
 */
using System;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    [Serializable]
    public class ParagraphExtend : IParagraphExtend
    {
        ///ICloneable
        public object Clone()
        {
            // The clone starts with its own Text3DSetting defaults, which the stored values then
            // overwrite. Writing justifyType and then justify sets the same field twice, and
            // lineSpacing alone carries the shared line spacing.
            ParagraphExtend clone = new ParagraphExtend();
            clone.maxFontSize = maxFontSize;
            clone.justifyType = justifyType;
            clone.paragraphPaddingLeft = paragraphPaddingLeft;
            clone.specialFormatType = specialFormatType;
            clone.measurementsValue = measurementsValue;
            clone.beforeParagraphLineSpacing = beforeParagraphLineSpacing;
            clone.afterParagraphLineSpacing = afterParagraphLineSpacing;
            clone.lineSpacingFormat = lineSpacingFormat;
            clone.justify = justify;
            clone.lineSpacing = lineSpacing;
            clone.paddingLeft = paddingLeft;
            clone.numberType = numberType;
            return clone;
        }

        /// <summary>
        /// 段落中字号大小
        /// </summary>
        private float _maxFontSize = Text3DSetting.FontSize;
        public float paragraphPaddingLeft { get; set; }

        /// <summary>
        /// The start value is read from Text3DSetting.FontSize as each instance is built, so later
        /// changes to that setting don't reach existing paragraphs.
        /// </summary>
        public float maxFontSize
        {
            get { return _maxFontSize; }
            set { _maxFontSize = value; }
        }

        /// <summary>
        /// 段落文本水平对齐方式
        /// </summary>
        private Justify _justifyType = Text3DSetting.Justify;
        [Obsolete("Please use justify replace.")]
        public Justify justifyType
        {
            get { return _justifyType; }
            set { _justifyType = value; }
        }
        /// <summary>
        /// 本行文字特殊选项
        /// </summary>
        private SpecialFormat _specialFormatType = SpecialFormat.Null;
        public SpecialFormat specialFormatType
        {
            get { return _specialFormatType; }
            set { _specialFormatType = value; }
        }
        /// <summary>
        /// 除特殊设置段落第一行以外
        /// 设置的量度值
        /// </summary>
        public float measurementsValue { get; set; }
        /// <summary>
        /// 段前间距
        /// </summary>
        public float beforeParagraphLineSpacing { get; set; }
        /// <summary>
        /// 段后间距
        /// </summary>
        public float afterParagraphLineSpacing { get; set; }
        /// <summary>
        /// 行间距值
        /// </summary>
        private float _lineSpacing = Text3DSetting.LineSpacing;
        [Obsolete("Please use lineSpacing replace.")]
        public float lineSpacingValue
        {
            get { return _lineSpacing; }
            set { _lineSpacing = value; }
        }
        /// <summary>
        /// 行间距格式
        /// </summary>
        private LineSpacingFormat _lineSpacingFormat = LineSpacingFormat.Ratio_1_0;
        public LineSpacingFormat lineSpacingFormat
        {
            get { return _lineSpacingFormat; }
            set { _lineSpacingFormat = value; }
        }
        /// <summary>
        /// Same backing field as the obsolete justifyType, so both names always return the same
        /// alignment.
        /// </summary>
        public Justify justify
        {
            get { return _justifyType; }
            set { _justifyType = value; }
        }
        /// <summary>
        /// Shares its field with the obsolete lineSpacingValue and starts at
        /// Text3DSetting.LineSpacing; lineSpacingFormat starts at Ratio_1_0.
        /// </summary>
        public float lineSpacing
        {
            get { return _lineSpacing; }
            set { _lineSpacing = value; }
        }
        /// <summary>
        /// 段落左右填充
        /// </summary>
        public float paddingLeft { get; set; }
        /// <summary>
        /// 数字类型
        /// </summary>
        public TextNumberType numberType { get; set; }
    }
}
