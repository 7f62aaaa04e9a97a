/*
 * Collects the enums and small data structs shared by the text layout code. They cover box sizing,
 * direction, indents, alignment, line spacing, numbering, underline and strike styles, rich text
 * tag kinds, and the mesh record for generated glyphs. Several enums reserve -1 for None.
 * Description attributes from System.ComponentModel attach display labels that reflection can
 * read.
 */
using System;
using System.ComponentModel;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// The explicit values 0 to 4 keep each mode's number fixed even if the members are reordered.
    /// </summary>
    public enum TextAdaption
    {
        NoAdaption = 0,             // 自定义文本框尺寸 
        AdaptionByWordWhenEdit = 1, // 根据文字适应文本框大小时：文字增加，则增加文本框尺寸；文字减少，保持文本框尺寸。
        AdaptionByWord = 2,         // 根据文字适应文本框大小时：文字增加，则增加文本框尺寸；文字减少，缩小文本框尺寸。
        NoAdaptionButWrapText = 3,  // 自定义文本框尺寸，文本自动换行
        IndentWhenOverflowed = 4,   // 当文本超出容器时，所有行都缩进为第一行所占位置。
    }


    public enum TextDirection
    {
        /// <summary>
        /// Description holds the label shown to users, so renaming a member does not change what
        /// reading that attribute returns.
        /// </summary>
        [Description("横排")]
        Horizontal = 0,         // 横排

        [Description("竖排")]
        Vertical = 1,           // 竖排

        [Description("所有文字旋转90°")]
        Rotate90 = 2,           // 文字逆时针旋转90

        [Description("所有文字旋转270°")]
        Rotate270 = 3,          // 文字顺时针旋转90

        [Description("堆积")]
        Accumulation = 4,       // 堆积
    }

    public enum SpecialFormat
    {
        /// <summary>
        /// None (-1) and Null (0) are separate values, and a default-initialised field reads as
        /// Null. Per the summary on Null, a negative value signals a first-line indent.
        /// </summary>
        None = -1,
        /// <summary>
        /// 设置首行缩进时，第一个参数传第一行，第二个参数传其他行（设为负值时表示首行缩进）
        /// </summary>
        Null = 0,
        
        FirstLineIndent = 1,  // 首行缩进

        HangingIndent = 2,    // 悬挂缩进
    }

    public enum Justify
    {
        /// <summary>
        /// None is -1, below Left at 0, so a default-initialised Justify field reads as Left, not
        /// None.
        /// </summary>
        None = -1,
        Left = 0, 
        Right = 1, 
        Block = 2, 
        Center = 3,
        Stretch = 4 // 主要用于图形
    }

    public enum LineSpacingFormat
    {
        /// <summary>
        /// The ratio members run from 0 to 4 for 1.0 to 3.0 in steps of 0.5; for example, Ratio_2_5
        /// is 3. FixedValue and Ratio_Mulit fall outside that step, and a default field is
        /// Ratio_1_0, not None.
        /// </summary>
        [Description("无")]
        None = -1,

        [Description("1.0")]
        Ratio_1_0 = 0,
        [Description("1.5")]
        Ratio_1_5 = 1,
        [Description("2.0")]
        Ratio_2_0 = 2,
        [Description("2.5")]
        Ratio_2_5 = 3,
        [Description("3.0")]
        Ratio_3_0 = 4,

        [Description("固定值")]
        FixedValue = 5,

        [Description("多倍行距")]
        Ratio_Mulit = 6,
    }

    public enum LineSpacingType
    {
        /// <summary>
        /// Level n carries the label for a spacing of 1.0 + 0.5 × n, so Level3 gives 2.5. This
        /// matches the labels of the first five ratios in LineSpacingFormat.
        /// </summary>
        [Description("1.0")]
        Level0 = 0,
        [Description("1.5")]
        Level1 = 1,
        [Description("2.0")]
        Level2 = 2,
        [Description("2.5")]
        Level3 = 3,
        [Description("3.0")]
        Level4 = 4,
    }


    public enum VerticalAlign
    {
        /// <summary>
        /// Values 3 to 5 repeat Upper, Middle and Lower with Center added, in the same order.
        /// </summary>
        Upper = 0, 
        Middle = 1, 
        Lower = 2,
        UpperCenter = 3,
        MiddleCenter = 4,
        LowerCenter = 5,
    }

    public enum WordArtType
    {
        /// <summary>
        /// Only None has an explicit value; Magma, Neon and Filling follow as 1, 2 and 3.
        /// </summary>
        None = 0,
        Magma,
        Neon,
        Filling
    }

    public enum WordArtGlyphType
    {
        /// <summary>
        /// Type n has the value n − 1, so Type4 is 3, and a default field is Type1 rather than
        /// None.
        /// </summary>
        None = -1,
        Type1 = 0,
        Type2 = 1,
        Type3 = 2,
        Type4 = 3,
        Type5 = 4,
        Type6 = 5,
        Type7 = 6,
    }

    public enum ZAnchor
    {
        /// <summary>
        /// Front is 0, so Middle and Back take 1 and 2.
        /// </summary>
        Front = 0,
        Middle,
        Back
    }
    public enum ItemTextBackImageType
    {
        /// <summary>
        /// none at 0 is what an unset field holds.
        /// </summary>
        none = 0,
        Image = 1,
        ThreeDModel = 2
    }

    public enum ItemTextBackImageCategory
    {
        none = 0,
        all = 1,
        nature = 2,
        ancient = 3,
        science = 4
    }

    /// <summary>
    /// 段落参数类型
    /// </summary>
   public enum ParagraphParamType
    {
        /// <summary>
        /// Names which paragraph setting a parameter refers to; None at 0 is the default.
        /// </summary>
        None = 0,
        Index = 1,
        JustifyType = 2,
        LineSpacing = 3,
        PaddingLeft = 4,
        BeforeParagraphLineSpacing = 5,
        AfterParagraphLineSpacing = 6,
        TextNumberType = 7,
        ParagraphExtendType = 8
    }

    public enum TextNumberType
    {
        /// <summary>
        /// Values 1 to 7 are bullet styles, including the custom-image Mark and Arrow. Values 8 to
        /// 14 are counting styles.
        /// </summary>
        None =0, //不设置

        FillBigCircle = 1,  // 实心大圆
        FillSquare = 2,     // 实心方块
        FillDiamond = 3,    // 实心菱形
        HollowSquare = 4,   // 空心方形
        Mark = 5,//自定义图片
        Arrow = 6,//自定义图片
        FillCircle = 7, //圆点
        NormalNumber = 8,  // 数字
        CircleNumber = 9,   // 大圆圈数字
        RomanNumeral = 10,  //罗马数字
        Capital = 11,       //大写字母
        LowercaseRightParenthesis = 12, //小写字母加右括号
        Lowercase = 13,     //小写字母
        ChineseNumerals = 14, // 中文数字

    }

    public enum UnderLineType
    {
        /// <summary>
        /// Values run from 0 to 9 with None at 0, so an unset field means no underline.
        /// </summary>
        None = 0,
        Solid = 1,
        DoubleSolid = 2,
        Dash = 3,
        DotDash=4,
        DotDotDash = 5,
        Dotted = 6,
        LongDash = 7,
        Wave = 8,
        DoubleWave=9
    }

    public enum StrikeLineType
    {
        /// <summary>
        /// The values are implicit: None is 0, Single is 1 and Double is 2.
        /// </summary>
        None,
        Single, 
        Double
    }

    public enum RichTextTagType
    {
        /// <summary>
        /// Values are explicit and run without gaps from 0 to 29, so each int maps back to exactly
        /// one tag.
        /// </summary>
        None = 0,
        Color = 1,
        Size = 2,
        Bold = 3,
        Italic =4,
        Underline = 5,
        Strike =6,
        Align = 7,
        Kerning = 8,
        Shadow = 9,
        FontType = 10,
        LineSpacing = 11,
        Depth = 12,
        Sup = 13,
        Sub = 14,
        Caret = 15,
        /// <summary>
        /// The obsolete members keep their numbers 16 and 18 so that later values do not shift.
        /// Code that uses them gets an Obsolete warning.
        /// </summary>
        [Obsolete("Use EdgeColor replace.")]
        OutlineColor = 16,
        OutlineWidth = 17,
		[Obsolete("Don't use this.")]
		HasOutline = 18,
        WordArtType = 19,
        Case = 20,

        EdgeColor = 21,
        GradientColor = 22,
        EdgeGradientColor = 23,
        WordArtGlyphType = 24,
        FillType = 25,
        EdgeFillType = 26,
        Texture = 27,
        EdgeTexture = 28,
        MinOutlineWidth = 29
    }

    public struct InputRichTag
    {
        /// <summary>
        /// Pairs a tag kind with its value kept as text; RichTagInfo below has the same shape under
        /// different field names.
        /// </summary>
        public RichTextTagType richTagType;
        public string richTagValue;
    }

    public struct RichTagInfo
    {
        public RichTextTagType tagType;
        public string tagValue;
    }

    public struct WordMesh
    {
        /// <summary>
        /// Holds one glyph mesh: vertex positions, triangle indices, and start offsets that mark
        /// where the front, back and edge vertex sections and the triangle groups begin.
        /// </summary>
        public Vector3[] vertices;
        public int[] triangles;
        public int fronVerticeStartIndex;
        public int backVerticeStartIndex;
        public int edgeVerticeStartIndex;
        public int subMeshCount;
        public int triangleStartIndex;
        public int wordArtTriangleStartIndex;
        public int edgeTriangleStartIndex;
    }

    public enum ParagraphMarksType
    {
        /// <summary>
        /// Only None is numbered explicitly; Circular through Point take 1 to 7 in order.
        /// </summary>
        [Description("无")]
        None = 0,   //无
        [Description("圆形")]
        Circular,   //圆形
        [Description("方块")]
        Square,     //方块
        [Description("菱形")]
        Diamond,    //菱形
        [Description("方框")]
        Box,      //方框
        [Description("勾选")]
        Check,      //勾选
        [Description("箭头")]
        Arrow,      //箭头
        [Description("圆点")]
        Point       //圆点

    }

    public enum ParagraphSelectedType
    {
        /// <summary>
        /// CursorPositon alone calls for moving the cursor. Values 2 to 6 keep the paragraph count
        /// and only refresh paragraph properties.
        /// </summary>
        None = 0,  //无
        CursorPositon = 1,  //光标落点                                        // 需要更改cursor位置数据
        SelectedOne = 2,  //选中一个段落                                     // 因为段落数量不变，需要更新文字块中段落属性
        SelectedMultipleContinuous = 3,  //选中多个连续段落               // 因为段落数量不变，需要更新文字块中段落属性      
        SelectedMultipleDiscrete = 4,  //选中多个不连续段落               // 因为段落数量不变，需要更新文字块中段落属性
        SelectedAll = 5,  //选中文字块中所有段落                          // 因为段落数量不变，需要更新文字块中段落属性
        SelectedEditControl = 6  //选中文本框容器                        // 因为段落数量不变，需要更新文字块中段落属性
    }

}
