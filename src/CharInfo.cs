/*
 * Holds one laid-out character: its char, its type, an extra string for emoji or formula
 * characters, its position in the paragraph and optional hyperlink data, with all formatting kept
 * in a separate rich-info object. The constructor fills that object with Text3DSetting defaults,
 * and the formatting properties below read and write straight through it. Two CharInfo instances
 * that share one rich-info object therefore change together, which is why Clone copies it. Setting
 * richInfo to null makes the forwarding properties and ResetRichInfo throw NullReferenceException.
 */
namespace PriviZo.FlyingText3D
{
    using System;
    using UnityEngine;

    /// <summary>
    /// 文本布局字符信息
    /// </summary>
    [Serializable]
    public class CharInfo : ICharInfo
    {
        /// <summary>
        /// Each new instance gets its own RichInfo at the defaults, so the formatting properties
        /// work right after construction without assigning richInfo.
        /// </summary>
        public CharInfo()
        {
            RichInfo richInfo = new RichInfo();
            richInfo.SetDefautValue();
            this.richInfo = richInfo;
        }

        ///ICloneable
        public object Clone()
        {
            // The object initializer runs after the constructor, so the default RichInfo built
            // there is replaced by a clone of this instance's one. The rich-info and hyperlink
            // objects are cloned rather than shared, so formatting the copy leaves the source
            // untouched, and a null on the source stays null on the copy. The as casts yield null
            // for any clone result that doesn't implement the interface.
            CharInfo clone = new CharInfo
            {
                charStr = charStr,
                charType = charType,
                extendStr = extendStr,
                index = index,
                richInfo = richInfo == null ? richInfo : richInfo.Clone() as IRichInfo,
                hyperlinkInfo = hyperlinkInfo == null ? hyperlinkInfo : hyperlinkInfo.Clone() as ICharHyperlinkInfo
            };
            return clone;
        }

        ///ICharInfo

        /// <summary>
        /// 字符
        /// </summary>
        public char charStr { get; set; }

        /// <summary>
        /// 字符类型
        /// </summary>
        public CharType charType { get; set; }

        /// <summary>
        /// 扩展字符串
        /// 扩展字符为emoji或公式
        /// 由这些字符解析而来
        /// </summary>
        public string extendStr { get; set; }

        /// <summary>
        /// 段落内字符索引
        /// </summary>
        public int index { get; set; }

        /// <summary>
        /// 排版信息
        /// </summary>
        public IRichInfo richInfo { get; set; }

        /// <summary>
        /// 字符超链接信息
        /// </summary>
        public ICharHyperlinkInfo hyperlinkInfo { get; set; }

        /// <summary>
        /// Restores defaults in place on the existing rich-info object rather than replacing it, so
        /// any other holder of that object sees the reset. Values SetDefautValue doesn't assign,
        /// such as backgroundColor and the underline color and type, keep their current values.
        /// </summary>
        public void ResetRichInfo()
        {
            richInfo.SetDefautValue();
        }

        /// <summary>
        /// This property and the ones after it store nothing themselves; the value lives only in
        /// richInfo, so reading it here or on richInfo gives the same result.
        /// </summary>
        public float size
        {
            get
            {
                return richInfo.size;
            }
            set
            {
                richInfo.size = value;
            }
        }
        /// <summary>
        /// 字体额外间距.
        /// 以字体大小为对象
        /// 单位：百分比
        /// </summary>

        public float characterSpacing
        {
            get
            {
                return richInfo.characterSpacing;
            }
            set
            {
                richInfo.characterSpacing = value;
            }
        }
        /// <summary>
        /// 文本颜色
        /// </summary>
        [Obsolete("Please use textFilling replace.")]
        public Color32 color
        {
            get
            {
                // The obsolete color reads the text fill's color, and falls back to
                // Text3DSetting.FontColor, not richInfo.color, when there is no text fill.
                if (richInfo.textFilling != null)
                    return richInfo.textFilling.color;
                else
                    return Text3DSetting.FontColor;
            }
            set
            {
            }
        }

        /// <summary>
        /// 背景颜色
        /// </summary>
        public Color32 backgroundColor
        {
            get
            {
                // SetDefautValue never assigns backgroundColor, so on a fresh character it is
                // default(Color32) until set.
                return richInfo.backgroundColor;
            }
            set
            {
                richInfo.backgroundColor = value;
            }
        }
        /// <summary>
        /// 字体名
        /// </summary>
        public string fontFamilyName
        {
            get
            {
                return richInfo.fontFamilyName;
            }
            set
            {
                richInfo.fontFamilyName = value;
            }
        }

        /// <summary>
        /// 厚度
        /// </summary>
        public float depth
        {
            get
            {
                return richInfo.depth;
            }
            set
            {
                richInfo.depth = value;
            }
        }

        /// <summary>
        /// 文本描边颜色
        /// </summary>
        [Obsolete("Please use richInfo.outlineFilling replace")]
        public Color32 outlineColor
        {
            get
            {
                // Forwards to the legacy outline field, not to outlineFilling; SetDefautValue sets
                // this one to Text3DSetting.OutlineColor while outlineFilling.color starts as the
                // font color.
                return richInfo.outlineColor;
            }
            set
            {
                richInfo.outlineColor = value;
            }
        }

        /// <summary>
        /// 文本勾边宽度
        /// </summary>
        [Obsolete("Please use richInfo.outlineFilling replace")]
        public float outlineWidth
        {
            get
            {
                // Legacy width, started at 0 by SetDefautValue; ConvertToRichInfo writes the
                // outline width from outlineFilling.expand, not from this value.
                return richInfo.outlineWidth;
            }
            set
            {
                richInfo.outlineWidth = value;
            }
        }

        /// <summary>
        /// 是否有勾边
        /// </summary>
        [Obsolete("Please use richInfo.outlineFilling replace")]
        public bool hasOutline
        {
            get
            {
                return richInfo.hasOutline;
            }
            set
            {
                richInfo.hasOutline = value;
            }
        }

        /// <summary>
        /// 艺术字
        /// </summary>
        public WordArtType wordArtType
        {
            get
            {
                // Only the art type is exposed here; RichInfo's wordArtGlyphType has no wrapper on
                // CharInfo.
                return richInfo.wordArtType;
            }
            set { richInfo.wordArtType = value; }
        }

        /// <summary>
        /// 是否显示下划线
        /// </summary>
        public bool isUnderline
        {
            get
            {
                return richInfo.isUnderline;
            }
            set
            {
                richInfo.isUnderline = value;
            }
        }
        /// <summary>
        /// 下划线类型
        /// </summary>
        public UnderLineType underLineType
        {
            get
            {
                return richInfo.underLineType;
            }
            set
            {
                richInfo.underLineType = value;
            }
        }

        /// <summary>
        /// 下划线颜色
        /// </summary>
        public Color32 underLineColor
        {
            get
            {
                return richInfo.underLineColor;
            }
            set
            {
                richInfo.underLineColor = value;
            }
        }

        /// <summary>
        /// 下划线是否粗体
        /// </summary>
        public bool isUnderLineBold
        {
            get
            {
                return richInfo.isUnderLineBold;
            }
            set
            {
                richInfo.isUnderLineBold = value;
            }
        }

        /// <summary>
        /// 是否有删除线
        /// </summary>
        public bool isStrike
        {
            get
            {
                return richInfo.isStrike;
            }
            set { richInfo.isStrike = value; }
        }
        /// <summary>
        /// 删除线类型
        /// </summary>
        public StrikeLineType strikeLineType
        {
            get
            {
                return richInfo.strikeLineType;
            }
            set
            {
                richInfo.strikeLineType = value;
            }
        }

        /// <summary>
        /// 是否加粗
        /// </summary>
        public bool isBold
        {
            get
            {
                return richInfo.isBold;
            }
            set
            {
                richInfo.isBold = value;
            }
        }

        /// <summary>
        /// 是否是斜体
        /// </summary>
        public bool isItalic
        {
            get
            {
                return richInfo.isItalic;
            }
            set { richInfo.isItalic = value; }
        }
        /// <summary>
        /// 是否有阴影
        /// </summary>
        public bool isShadow
        {
            get
            {
                return richInfo.isShadow;
            }
            set { richInfo.isShadow = value; }
        }

        /// <summary>
        /// 是否是上标
        /// </summary>
        public bool isSup
        {
            get
            {
                // Superscript and subscript both start false, with offsets of 0.3 and -0.25 set by
                // SetDefautValue.
                return richInfo.isSup;
            }
            set
            {
                richInfo.isSup = value;
            }
        }
        /// <summary>
        /// 上标
        /// 偏移指定距离比例
        /// </summary>
        public float supOffsetPercent
        {
            get
            {
                return richInfo.supOffsetPercent;
            }
            set { richInfo.supOffsetPercent = value; }
        }

        /// <summary>
        /// 是否是下标
        /// </summary>
        public bool isSub
        {
            get
            {
                return richInfo.isSub;
            }
            set
            {
                richInfo.isSub = value;
            }
        }
        /// <summary>
        /// 下标
        /// 偏移指定距离比例
        /// 正数偏移
        /// </summary>
        public float subOffsetPercent
        {
            get
            {
                return richInfo.subOffsetPercent;
            }
            set { richInfo.subOffsetPercent = value; }
        }

        public bool hasHyperlink
        {
            get
            {
                // False when no hyperlink object is attached; otherwise that object's own flag
                // decides, so an attached object whose hasHyperlink is false also gives false.
                return hyperlinkInfo != null && hyperlinkInfo.hasHyperlink;
            }
        }
    }
}
