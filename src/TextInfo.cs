/*
 * Carries all content, style and layout data for one 3D text block as a serializable struct. The
 * ParseTextInfo overloads build one from a text object, an input field, an item or item data.
 * ConvertTextInfo writes one back onto a text object. DefaultTextInfo and DefaultITextInfo build
 * one from Text3DSetting defaults. Clone deep-copies the reference members. The color, size,
 * characterSpacing, fontFamilyName and depth properties read and write through richInfo. They
 * therefore need a non-null richInfo, and changing them changes the rich-info object that every
 * copy sharing it sees.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// Assigning this struct copies the value members, but richInfo, padding, paragraphExtend,
    /// backImageData and the paragraph list are references that stay shared. Use Clone for an
    /// independent copy.
    /// </summary>
    [Serializable]
    public struct TextInfo : ITextInfo, ICloneable
    {
        /// <summary>
        /// 文本内容
        /// </summary>
        public string text { get; set; }
        /// <summary>
        /// 富文本信息
        /// </summary>
        public IRichInfo richInfo { get; set; }
        /// <summary>
        /// 整体文本背景颜色
        /// </summary>
        public Color32 backColor { get; set; }
        /// <summary>
        /// 是否有背景色
        /// </summary>
        public bool hasBackColor { get; set; }
        /// <summary>
        /// 文本宽度
        /// </summary>
        public float textWidth { get; set; }
        /// <summary>
        /// 文本高度
        /// </summary>
        public float textHeight { get; set; }
        /// <summary>
        /// 文本方向
        /// </summary>
        public TextDirection textDirection { get; set; }
        /// <summary>
        /// 文本内边框宽度
        /// </summary>
        public IPadding padding { get; set; }
        /// <summary>
        /// 段落
        /// </summary>
        public List<IParagraph> paragraphInfo { get; set; }
        /// <summary>
        /// 段落拓展
        /// </summary>
        public IParagraphExtend paragraphExtend { get; set; }
        /// <summary>
        /// 垂直对齐方式
        /// </summary>
        public VerticalAlign verticalAlign { get; set; }
        /// <summary>
        /// 文本宽度最大值
        /// </summary>
        public float maxWidth { get; set; }
        /// <summary>
        /// 字体自适应
        /// </summary>
        public TextAdaption textAdaption { get; set; }
        /// <summary>
        /// 文本最小的宽高
        /// </summary>
        public Vector2 minSize { get; set; }
        /// <summary>
        /// 文本列数
        /// </summary>
        public int columnCount { get; set; }
        /// <summary>
        /// 文本列距
        /// </summary>
        public float columnInterval { get; set; }
        /// <summary>
        /// 文本图片背景数据
        /// </summary>
        public ITextBackImageModel backImageData { get; set; }
        /// <summary>
        /// 背景类型
        /// </summary>
        public ItemTextBackImageType backgroundImageType { get; set; }
        /// <summary>
        /// 忽略换行
        /// </summary>
        public bool isInfinityLineWidth { get; set; }
        /// <summary>
        /// 自己的位置
        /// </summary>
        public Vector3 localPosition { get; set; }
        /// <summary>
        /// 编辑状态
        /// </summary>
        public bool isInputing { get; set; }
        /// <summary>
        /// 父级对象的位置
        /// </summary>
        public Vector3 parentLocalPosition { get; set; }
        /// <summary>
        /// 父级对象的旋转值
        /// </summary>
        public Vector3 parentLocalRotation { get; set; }
        /// <summary>
        /// 父级对象的比例
        /// </summary>
        public Vector3 parentLocalScale { get; set; }
        /// <summary>
        /// 可拆分文字。
        /// true - 将录入的字符串拆分为单独的文字字符串。
        /// <para>例如： "Hello" -> "H" "e" "l" "l" "o"</para>
        /// <para>false - 将录入的完整字符串添加到文本最后一行</para>
        /// </summary>
        public bool splitWord { get; set; }
        /// <summary>
        /// 颜色
        /// </summary>
        public Color32 color { get { return richInfo.color; } set { richInfo.color = value; } }
        /// <summary>
        /// 文字大小
        /// </summary>
        public float size { get { return richInfo.size; } set { richInfo.size = value; } }
        /// <summary>
        /// 字符间距
        /// </summary>
        public float characterSpacing { get { return richInfo.characterSpacing; } set { richInfo.characterSpacing = value; } }
        /// <summary>
        /// 字体
        /// </summary>
        public string fontFamilyName { get { return richInfo.fontFamilyName; } set { richInfo.fontFamilyName = value; } }
        /// <summary>
        /// FontDepth
        /// </summary>
        public float depth { get { return richInfo.depth; } set { richInfo.depth = value; } }

        /// <summary>
        /// 判断2个TextInfo是否全部相等
        /// </summary>
        public bool Equal(TextInfo textInfo)
        {
            // Compares every instance field found by reflection, including the auto-properties'
            // backing fields, with object.Equals. Reference members compare by their own Equals.
            // For the paragraph List that means identity, so two infos with equal but separate
            // lists return false.
            Type type = textInfo.GetType();
            System.Reflection.FieldInfo[] fields = type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static);
            for (var i = 0; i < fields.Length; i++)
            {
                var field = fields[i];
                // GetValue boxes both structs; value members such as Color32 and Vector3 then
                // compare by value.
                if (!object.Equals(field.GetValue(this), field.GetValue(textInfo)))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Copies references, not clones: editing the result's richInfo or paragraph list edits the
        /// source object's too. localPosition is the parent's local position, or zero with no
        /// parent. isInputing and the parent transform members stay at defaults.
        /// </summary>
        public static TextInfo ParseTextInfo(TextObjectInfo info)
        {
            return new TextInfo()
            {
                text = info.text,
                richInfo = info.richInfo,
                backColor = info.backColor,
                hasBackColor = info.hasBackColor,
                textWidth = info.width,
                textHeight = info.height,
                textDirection = info.textDirection,
                padding = info.padding,
                paragraphInfo = info.paragraphInfo,
                paragraphExtend = info.paragraphExtend,
                verticalAlign = info.verticalAlign,
                maxWidth = info.maxWidth,
                textAdaption = info.textAdaption,
                minSize = info.minSize,
                columnCount = info.columnCount,
                columnInterval = info.columnInterval,
                backImageData = info.backImageData,
                backgroundImageType = info.backgroundImageType,
                isInfinityLineWidth = info.isInfinityLineWidth,
                splitWord = info.splitWord,
                localPosition = info.transform.parent == null ? Vector3.zero : info.transform.parent.localPosition
            };
        }
        /// <summary>
        /// text, size and direction and the paragraphs come from the input itself; every other
        /// member comes from its textInfo. Only this overload marks the result as being edited.
        /// </summary>
        public static TextInfo ParseTextInfo(FlyingText3DInput input)
        {
            return new TextInfo()
            {
                text = input.text,
                richInfo = input.textInfo.richInfo,
                backColor = input.textInfo.backColor,
                hasBackColor = input.textInfo.hasBackColor,
                textWidth = input.textWidth,
                textHeight = input.textHeight,
                textDirection = input.textDirection,
                padding = input.textInfo.padding,
                paragraphInfo = input.ParagraphInfo,
                paragraphExtend = input.textInfo.paragraphExtend,
                verticalAlign = input.textInfo.verticalAlign,
                maxWidth = input.textInfo.maxWidth,
                textAdaption = input.textInfo.textAdaption,
                minSize = input.textInfo.minSize,
                columnCount = input.textInfo.columnCount,
                columnInterval = input.textInfo.columnInterval,
                backImageData = input.textInfo.backImageData,
                backgroundImageType = input.textInfo.backgroundImageType,
                isInfinityLineWidth = input.textInfo.isInfinityLineWidth,
                localPosition = input.textInfo.transform.parent == null ? Vector3.zero : input.textInfo.transform.parent.localPosition,
                splitWord = input.textInfo.splitWord,
                isInputing = true,
            };
        }
        /// <summary>
        /// splitWord is forced to false here; localPosition is zero when TransModel is null.
        /// </summary>
        public static TextInfo ParseTextInfo(PriviZo.FlyingText3D.ItemText.ItemText itemText)
        {
            return new TextInfo()
            {
                text = itemText.Text,
                richInfo = itemText.RichInfo,
                backColor = itemText.BackColor,
                hasBackColor = itemText.HasBackColor,
                textWidth = itemText.Width,
                textHeight = itemText.Height,
                textDirection = itemText.TextDirection,
                padding = itemText.Padding,
                paragraphInfo = itemText.ParagraphInfo,
                paragraphExtend = itemText.ParagraphExtend,
                verticalAlign = itemText.VerticalAlign,
                maxWidth = itemText.MaxWidth,
                textAdaption = itemText.TextAdaption,
                minSize = itemText.MinSize,
                columnCount = itemText.ColumnCount,
                columnInterval = itemText.ColumnInterval,
                backImageData = itemText.BackImageData,
                backgroundImageType = itemText.BackgroundImageType,
                isInfinityLineWidth = itemText.IsInfinityLineWidth,
                splitWord = false,
                localPosition = itemText.TransModel == null ? Vector3.zero : itemText.TransModel.localPosition,
            };
        }

        /// <summary>
        /// Like the ItemText overload, but the position comes directly from data.Position.
        /// </summary>
        public static TextInfo ParseTextInfo(PriviZo.FlyingText3D.ItemText.IItemDataText data)
        {
            return new TextInfo()
            {
                text = data.Text,
                richInfo = data.RichInfo,
                backColor = data.BackColor,
                hasBackColor = data.HasBackColor,
                textWidth = data.Width,
                textHeight = data.Height,
                textDirection = data.TextDirection,
                padding = data.Padding,
                paragraphInfo = data.ParagraphInfo,
                paragraphExtend = data.ParagraphExtend,
                verticalAlign = data.VerticalAlign,
                maxWidth = data.MaxWidth,
                textAdaption = data.TextAdaption,
                minSize = data.MinSize,
                columnCount = data.ColumnCount,
                columnInterval = data.ColumnInterval,
                backImageData = data.BackImageData,
                backgroundImageType = data.BackgroundImageType,
                isInfinityLineWidth = data.IsInfinityLineWidth,

                splitWord = false,
                localPosition = data.Position,
            };
        }

        /// <summary>
        /// Writes onto an existing object instead of returning a new one, sharing the same
        /// reference members. localPosition and the parent transform values are not written.
        /// </summary>
        public static void ConvertTextInfo(ITextInfo textInfo, TextObjectInfo textObjectInfo)
        {
            textObjectInfo.text = textInfo.text;
            textObjectInfo.richInfo = textInfo.richInfo;
            textObjectInfo.backColor = textInfo.backColor;
            textObjectInfo.hasBackColor = textInfo.hasBackColor;
            textObjectInfo.minSize = textInfo.minSize;
            textObjectInfo.width = textInfo.textWidth;
            textObjectInfo.height = textInfo.textHeight;
            textObjectInfo.textDirection = textInfo.textDirection;
            textObjectInfo.padding = textInfo.padding;
            textObjectInfo.paragraphInfo = textInfo.paragraphInfo;
            textObjectInfo.paragraphExtend = textInfo.paragraphExtend;
            textObjectInfo.verticalAlign = textInfo.verticalAlign;
            textObjectInfo.maxWidth = textInfo.maxWidth;
            textObjectInfo.textAdaption = textInfo.textAdaption;
            textObjectInfo.columnCount = textInfo.columnCount;
            textObjectInfo.columnInterval = textInfo.columnInterval;
            textObjectInfo.backImageData = textInfo.backImageData;
            textObjectInfo.backgroundImageType = textInfo.backgroundImageType;
            textObjectInfo.isInfinityLineWidth = textInfo.isInfinityLineWidth;
            textObjectInfo.isInputing = textInfo.isInputing;
            textObjectInfo.splitWord = textInfo.splitWord;
        }

        /// <summary>
        /// Each call creates fresh RichInfo, Padding, paragraph list, ParagraphExtend and
        /// TextBackImageModel instances, so results never share them. maxWidth 0, columnCount 1 and
        /// zero minSize are fixed values; the rest come from Text3DSetting.
        /// </summary>
        public static TextInfo DefaultTextInfo()
        {
            TextInfo defaultTextInfo = new TextInfo();
            defaultTextInfo.text = string.Empty;
            defaultTextInfo.richInfo = new RichInfo();
            defaultTextInfo.richInfo.SetDefautValue();
            defaultTextInfo.backColor = Text3DSetting.BackColor;
            defaultTextInfo.hasBackColor = Text3DSetting.HasBackColor;
            defaultTextInfo.textWidth = Text3DSetting.TextWidth;
            defaultTextInfo.textHeight = Text3DSetting.TextHeight;
            defaultTextInfo.textDirection = Text3DSetting.TextDirection;
            Padding padding = new Padding();
            padding.Init();
            defaultTextInfo.padding = padding;
            defaultTextInfo.paragraphInfo = new List<IParagraph>();
            defaultTextInfo.paragraphExtend = new ParagraphExtend();
            defaultTextInfo.verticalAlign = Text3DSetting.VerticalAlign;
            defaultTextInfo.maxWidth = 0;
            defaultTextInfo.textAdaption = Text3DSetting.TextAdaption;
            defaultTextInfo.minSize = Vector2.zero;
            defaultTextInfo.columnCount = 1;
            defaultTextInfo.columnInterval = 0;
            defaultTextInfo.backImageData = new TextBackImageModel();
            defaultTextInfo.backgroundImageType = ItemTextBackImageType.none;
            defaultTextInfo.isInfinityLineWidth = false;
            defaultTextInfo.splitWord = Text3DSetting.splitWord;
            return defaultTextInfo;
        }

        /// <summary>
        /// Same as DefaultTextInfo; assigning through the interface boxes the struct, so all writes
        /// land on the returned copy.
        /// </summary>
        public static ITextInfo DefaultITextInfo()
        {
            ITextInfo defaultTextInfo = new TextInfo();
            defaultTextInfo.text = string.Empty;
            // richInfo must be assigned before SetDefautValue is called on it through the
            // property.
            defaultTextInfo.richInfo = new RichInfo();
            defaultTextInfo.richInfo.SetDefautValue();
            defaultTextInfo.backColor = Text3DSetting.BackColor;
            defaultTextInfo.hasBackColor = Text3DSetting.HasBackColor;
            defaultTextInfo.textWidth = Text3DSetting.TextWidth;
            defaultTextInfo.textHeight = Text3DSetting.TextHeight;
            defaultTextInfo.textDirection = Text3DSetting.TextDirection;
            Padding padding = new Padding();
            padding.Init();
            defaultTextInfo.padding = padding;
            defaultTextInfo.paragraphInfo = new List<IParagraph>();
            defaultTextInfo.paragraphExtend = new ParagraphExtend();
            defaultTextInfo.verticalAlign = Text3DSetting.VerticalAlign;
            defaultTextInfo.maxWidth = 0;
            defaultTextInfo.textAdaption = Text3DSetting.TextAdaption;
            defaultTextInfo.minSize = Vector2.zero;
            defaultTextInfo.columnCount = 1;
            defaultTextInfo.columnInterval = 0;
            defaultTextInfo.backImageData = new TextBackImageModel();
            defaultTextInfo.backgroundImageType = ItemTextBackImageType.none;
            defaultTextInfo.isInfinityLineWidth = false;
            defaultTextInfo.splitWord = Text3DSetting.splitWord;
            return defaultTextInfo;
        }

        /// <summary>
        /// richInfo and padding must be non-null, since both are cloned without a check;
        /// paragraphExtend and backImageData may be null. The paragraph list goes through
        /// ParagraphHelper.CloneListParagraph. splitWord and the three parent transform values are
        /// not carried over, so the clone has false and zero vectors there.
        /// </summary>
        public object Clone()
        {
            return new TextInfo
            {
                text = text,
                richInfo = richInfo.Clone() as IRichInfo,
                backColor = backColor,
                hasBackColor = hasBackColor,
                textWidth = textWidth,
                textHeight = textHeight,
                textDirection = textDirection,
                padding = padding.Clone() as IPadding,
                paragraphInfo = ParagraphHelper.CloneListParagraph(paragraphInfo),
                paragraphExtend = paragraphExtend == null ? null : paragraphExtend.Clone() as IParagraphExtend,
                verticalAlign = verticalAlign,
                maxWidth = maxWidth,
                textAdaption = textAdaption,
                minSize = minSize,
                columnCount = columnCount,
                columnInterval = columnInterval,
                backImageData = backImageData == null ? null : backImageData.Clone() as ITextBackImageModel,
                backgroundImageType = backgroundImageType,
                isInfinityLineWidth = isInfinityLineWidth,
                localPosition = localPosition,
                isInputing = isInputing,
            };
        }
    }
}
