using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 富文本格式信息结构体
    /// </summary>
    public interface IRichInfo : System.ICloneable
    {
        /// <summary>
        /// 文本大小
        /// </summary>
        float size { get;set;}
        /// <summary>
        /// 文字间距
        /// </summary>
        float characterSpacing { get;set;}
        /// <summary>
        /// 文字颜色
        /// </summary>
        Color32 color { get;set;}
        /// <summary>
        /// 文字背景颜色
        /// </summary>
        Color32 backgroundColor { get;set;}
        /// <summary>
        /// 文字字体库名称
        /// </summary>
        string fontFamilyName { get;set;}
        /// <summary>
        /// 文字Z轴偏移距离
        /// </summary>
        float depth { get;set;}
        /// <summary>
        /// 字体轮廓颜色（轮廓关闭时无效）
        /// </summary>
        [System.Obsolete("Please use outlineFilling replace.")]
        Color32 outlineColor { get;set; }
        /// <summary>
        /// 字体轮廓宽度（轮廓关闭时无效）
        /// </summary>
        [System.Obsolete("Please use outlineFilling replace.")]
        float outlineWidth { get;set; }
        /// <summary>
        /// 是否打开轮廓
        /// </summary>
        [System.Obsolete("Please use outlineFilling replace.")]
        bool hasOutline { get;set; }
        /// <summary>
        /// 艺术字样式
        /// </summary>
        WordArtType wordArtType { get;set; }
        /// <summary>
        /// Glyph variant used together with wordArtType. Any wordArtType other than No adds extra
        /// depth in ItemText.GetTextMaxDepth.
        /// </summary>
        WordArtGlyphType wordArtGlyphType { get;set; }
        /// <summary>
        /// 是否开启下划线
        /// </summary>
        bool isUnderline { get;set; }
        /// <summary>
        /// 下划线颜色
        /// </summary>
        Color32 underLineColor { get;set; }
        /// <summary>
        /// 下划线样式
        /// </summary>
        UnderLineType underLineType { get;set; }
        /// <summary>
        /// 下划线是否加粗
        /// </summary>
        bool isUnderLineBold { get;set; }

        /// <summary>
        /// 是否开启删除线
        /// </summary>
        bool isStrike { get;set; }
        /// <summary>
        /// 删除线类型
        /// </summary>
        StrikeLineType strikeLineType { get;set; }

        /// <summary>
        /// 是否加粗
        /// </summary>
        bool isBold { get;set; }
        /// <summary>
        /// 是否倾斜
        /// </summary>
        bool isItalic { get;set; }
        /// <summary>
        /// 是否开启阴影
        /// </summary>
        bool isShadow { get;set; }
        /// <summary>
        /// 是否为上标
        /// </summary>
        bool isSup { get;set; }
        /// <summary>
        /// Offset applied when isSup is set, given as a percentage.
        /// </summary>
        float supOffsetPercent { get;set; }
        /// <summary>
        /// 是否为下标
        /// </summary>
        bool isSub { get;set; }
        /// <summary>
        /// Offset applied when isSub is set, given as a percentage.
        /// </summary>
        float subOffsetPercent { get;set;}
        /// <summary>
        /// 字体填充类型
        /// </summary>
        Filling textFilling { get;set;}
        /// <summary>
        /// 字体轮廓类型
        /// </summary>
        Filling outlineFilling { get;set;}
        /// <summary>
        /// 设置为默认值
        /// </summary>
        void SetDefautValue();

        /// <summary>
        /// Turns these settings into a list of rich text tags. Besides size, colour and font, the
        /// item's characters share this instance unless they carry their own.
        /// </summary>
        List<RichTagInfo> ConvertToRichInfo();
    }
}
