using UnityEngine;
namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// Paragraph-level settings. Each paragraph holds one, and the item holds another whose justify,
    /// lineSpacing and lineSpacingFormat ReplaceText copies into new paragraphs. Setting ItemText.FontAlign also
    /// writes justify into every paragraph.
    /// </summary>
    public interface IParagraphExtend : System.ICloneable
    {
        /// <summary>
        /// Largest font size found in the paragraph.
        /// </summary>
        float maxFontSize { get;set;}
        /// <summary>
        /// 段落对齐方式
        /// </summary>
        [System.Obsolete("Please use justify replace.")]
        Justify justifyType { get;set;}
        /// <summary>
        /// 段落左右缩进距离
        /// </summary>
        [System.Obsolete("Please use paddingLeft replace.")]
        float paragraphPaddingLeft { get;set;}

        /// <summary>
        /// 段落特殊格式属性类型
        /// </summary>
        SpecialFormat specialFormatType { get;set; }

        /// <summary>
        /// 段落特殊格式属性值
        /// </summary>
        float measurementsValue { get;set;}

        /// <summary>
        /// 段前行间距
        /// </summary>
        float beforeParagraphLineSpacing { get;set; }
        /// <summary>
        /// 段后行间距
        /// </summary>
        float afterParagraphLineSpacing { get;set; }

        /// <summary>
        /// 段落行间距
        /// </summary>
        [System.Obsolete("Please use lineSpacing replace.")]
        float lineSpacingValue { get;set; }
        /// <summary>
        /// 行间距格式
        /// </summary>
        LineSpacingFormat lineSpacingFormat { get;set; }
        /// <summary>
        /// 行间距
        /// </summary>
        float lineSpacing { get; set; }
        /// <summary>
        /// 对齐方式
        /// </summary>
        Justify justify { get; set; }
        /// <summary>
        /// 缩进
        /// </summary>
        float paddingLeft { get; set; }
        /// <summary>
        /// 编号类型
        /// </summary>
        TextNumberType numberType { get; set; }
    }
}
